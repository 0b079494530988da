// The three loss-of-lock views that the LOL host (Si538xLOLAnyControl) creates, under the names it gives them:
// the 1 PPS firmware's LOL editor, the multi-PLL LOL view and the single-PLL LOL view.
namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
    internal class Si538xLOLAny1ppsControl : global::A.Firmware1ppsLOLControl, Com.ValmeRix.Timing.Device.Si538x.WPF.Misc.ISi538xBindDesign
    {
    }

    internal class Si538xLOLAnyMultiPLLControl : Config.Internal.Si538xLOLMultiPLLControl, Com.ValmeRix.Timing.Device.Si538x.WPF.Misc.ISi538xBindDesign
    {
    }

    internal class Si538xLOLAnySinglePLLControl : global::A.Si538xLOLUserControl
    {
    }
}
