/*
 * Describes the helper behind an EVB window: it holds the device API, builds the main and control
 * panels, refreshes them for an EVBControlRefreshReason, and decides which status bar panels show
 * and what they hold. Panels returned by the Create_ methods have settable properties of matching
 * types, while All_Panels is read-only. DUT_Identification_State has only a getter, so this
 * interface changes it only through the asynchronous Set_DUT_Identification_State method.
 */
using A;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using DevExpress.Xpf.Grid;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc
{
    public interface IEVBGUIHelper
    {
        IDUTEVBDeviceAPI API { get; }
        Window Window { get; set; }
        IEnumerable<EVBGUIPanel> Main_Panels { get; set; }
        EVBGUIPanel Control_Panel { get; set; }
        IRefreshableEVBControl FP_Control { get; set; }
        IEnumerable<EVBGUIPanel> All_Panels { get; }
        DUTIdentificationState DUT_Identification_State { get; }

        IEnumerable<EVBGUIPanel> Create_Main_Panels();
        EVBGUIPanel Create_Control_Panel();
        void Refresh_Panels(EVBControlRefreshReason reason);
        void Design_Written(ISingleDeviceDesignWithPlan design);
        void GUI_Shown();

        bool Show_Status_Bar_Panel(StatusBarPanelID panel_id);
        object Status_Bar_Panel_Content(StatusBarPanelID panel_id);
        Task Set_DUT_Identification_State(DUTIdentificationState state);

        int Num_Register_Address_Bytes_Normal { get; }
        int Num_Register_Address_Bytes_Factory { get; }
        StatusSnapshotControl.GlobalOptions Create_Status_Snapshot_Control_Options();
    }
    public interface IEVBGUIHelperWithPrefs : IEVBGUIHelper
    {
        IEVBGUIPrefs Prefs { get; set; }
    }
    /// <summary>
    /// Holds just the setter with IEVBGUIHelper's signature, but IEVBGUIHelper does not inherit
    /// from this interface.
    /// </summary>
    public interface ISetDUTIdentificationState
    {
        Task Set_DUT_Identification_State(DUTIdentificationState state);
    }

    /// <summary>
    /// Values run from 0 for EVB_MCU_Info to 5 for MCU_VELOCITY, so Activity is 6 and LockPort 7.
    /// </summary>
    public enum StatusBarPanelID
    {
        EVB_MCU_Info,
        DUT_Info,
        DUT_Comms_Mode,
        DUT_Board,
        SPARE_2,
        // The Si55xx CEVB helper hides it on USBiO_1a boards
        MCU_VELOCITY,
        // The ClockBuilder app's EVB window's status items: two of their own (activity, the port lock)
        Activity = MCU_VELOCITY + 1,
        LockPort
    }
}
