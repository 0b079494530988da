/*
 * Declares what an EEVB GUI needs from its host: the device API and board, read/write preferences,
 * whether to show each regulator, display text for each voltage-mux channel, a way to adjust the
 * MCU/DUT status panel, and a factory for a refreshable DUT info control.
 */
namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB
{
    using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
    using Com.ValmeRix.Timing.Device.Common1.API;
    using Com.ValmeRix.Timing.Device.Common1.IO;

    public interface IEEVBGUIHelper
    {
        ICommonEEVBAPI1 API  { get; }

        ICommonEEVB1    EEVB { get; }

        Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB.IEEVBGUIPrefs Prefs { get; set; }

        string Regulator_Note { get; }

        bool Show_Regulator(CommonEEVB1.RegulatorID regulator_id);

        string Voltage_Measurement_Display_Text(CommonEEVB1.VoltageMuxChannel channel);

        void Adjust_MCU_And_DUT_Board_Status_Panel(EEVBInfoControl info_control);

        Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc.IRefreshableEVBControl Create_DUT_Info_Control();
    }
}
