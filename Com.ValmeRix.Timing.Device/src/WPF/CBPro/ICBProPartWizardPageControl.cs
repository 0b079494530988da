using Com.ValmeRix.Timing.Device.WPF;
using Com.ValmeRix.Timing.Device.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.CBPro
{
    public interface ICBProPartWizardPageControl
    {
        /// <summary>
        /// When true, the CalcPlan button is enabled and the user may start the calculation process
        /// </summary>
        bool Ready_For_Calculation { get; }
        /// <summary>
        /// When true, the user interface blocks while the plan is being calculated.
        /// </summary>
        bool Plan_Calc_Is_Modal { get; }
    }
}
