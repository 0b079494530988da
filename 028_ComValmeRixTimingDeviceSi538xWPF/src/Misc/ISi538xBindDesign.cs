using Com.ValmeRix.Timing.Device.Si538x.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Misc
{
    /// <summary>
    /// A Si538x control that shows and edits a design once it is bound to it.
    /// </summary>
    public interface ISi538xBindDesign : Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Misc.ISi538xBindDesign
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

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Misc
{
    /// <summary>
    /// The same binding under the name the clock inputs' host control reaches from the Controls namespace
    /// (Misc.ISi538xBindDesign); every Si538x.WPF.Misc.ISi538xBindDesign is one.
    /// </summary>
    public interface ISi538xBindDesign
    {
        void Bind(Si538xDesign design);
    }
}
