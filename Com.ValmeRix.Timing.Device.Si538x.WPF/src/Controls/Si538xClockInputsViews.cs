// The clock inputs' host (Si538xClockInputsAnyControl) takes the view it creates as Controls.Misc.ISi538xBindDesign:
// each view it creates is one, beside the Si538x.WPF.Misc.ISi538xBindDesign its own file names.
namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
    public partial class Si538xClockInputsControl : Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Misc.ISi538xBindDesign
    {
    }

    public partial class Si5342HClockInputsControl : Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Misc.ISi538xBindDesign
    {
    }
}

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal
{
    public partial class Si5347ClockInputsControl : Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Misc.ISi538xBindDesign
    {
    }

    public partial class Si5348ClockInputsControl : Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Misc.ISi538xBindDesign
    {
    }
}
