using Com.ValmeRix.Timing.Device.Si538x.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Misc
{
    /// <summary>
    /// A Si538x control that shows and edits a design once it is bound to it.
    /// </summary>
    public interface ISi538xBindDesign
    {
        void Bind(Si538xDesign design);
    }
}
