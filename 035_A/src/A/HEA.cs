namespace A
{
    /// <summary>
    /// The field programmer's status register panel of a Si533x part: the status registers control.
    /// </summary>
    internal class HEA : StatusRegistersControl
    {
        public HEA(Com.ValmeRix.Timing.Device.API.IDUTEVBDeviceAPI api, Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc.IEVBGUIHelper helper)
            : base(api, helper)
        {
        }
    }
}
