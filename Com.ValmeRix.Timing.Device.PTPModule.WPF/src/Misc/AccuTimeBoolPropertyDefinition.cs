using DevExpress.Xpf.PropertyGrid;

namespace Com.ValmeRix.Timing.Device.PTPModule.WPF.Misc
{
    /// <summary>
    /// Property grid definition for the config's yes/no rows (the DCO settings).
    /// </summary>
    public class AccuTimeBoolPropertyDefinition : PropertyDefinition
    {
        public AccuTimeBoolPropertyDefinition()
        {
            this.Type = typeof(bool);
            this.TypeMatchMode = TypeMatchMode.Direct;
        }
    }
}
