using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.Generic
{
    /// <summary>
    /// Status-bar content shared by the Common1 EVB windows: the board, the part and the DUT.
    /// </summary>
    public static class CommonEVB1GUI
    {
        public static object Status_Bar_Panel_Content(StatusBarPanelID panel_id, IDUTEVBDeviceAPI api)
        {
            switch (panel_id)
            {
                case StatusBarPanelID.EVB_MCU_Info: return api.Board?.ToString() ?? "";
                case StatusBarPanelID.DUT_Info: return api.Part_ID_Or_Fallback.ToString();
                case StatusBarPanelID.DUT_Comms_Mode: return api.DUT?.ToString() ?? "";
                default: return "";
            }
        }
    }
}
