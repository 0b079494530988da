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

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Misc
{
    /// <summary>
    /// A Si538x control that shows and edits one clock of a design, named by the clock's name.
    /// </summary>
    public interface ISi538xBindClock
    {
        void Bind(Si538xDesign design, string clock_name);
    }
}
