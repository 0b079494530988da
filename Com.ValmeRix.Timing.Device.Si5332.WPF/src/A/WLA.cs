using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.WPF.OS.Device.Si5338_Si5332;

namespace A
{
    /// <summary>
    /// The EVB helpers' name for the debugging and forensics panel (the NVM lock buttons, the
    /// C2 unlock button when asked for, and the factory debugging tools).
    /// </summary>
    internal class WLA : Debugging_and_Forensics_Control
    {
        public WLA(IEVBGUIHelper helper, IDUTEVBDeviceAPI evb, bool show_unlock_button) : base(helper, evb, show_unlock_button)
        {
        }
    }
}
