using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;

namespace A
{
    /// <summary>
    /// The field-programmer helper's name for the status registers panel, LOLMasterControl (LOL
    /// and its sticky HIST_LOL).
    /// </summary>
    internal class NKA : LOLMasterControl
    {
        public NKA(IEVBGUIHelper helper, IDUTEVBDeviceAPI api) : base(helper, api)
        {
        }
    }
}
