namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls
{
    #region Using Directives

    using System.Threading.Tasks;

    using Com.ValmeRix.Timing.Device.API;
    using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;

    #endregion Using Directives

    /// <summary>
    /// The status snapshot view of an EVB window's status registers panel: a StatusSnapshotControl
    /// bound to the board's DUT and status map, with the helper's options and the window's saved
    /// status snapshot prefs; StatusSnapshotEVBControlHelper drives its reads and clears.
    /// </summary>
    public class StatusSnapshotEVBControl : StatusSnapshotControl, IRefreshableEVBControl
    {
        public StatusSnapshotEVBControlHelper Status_Helper { get; private set; }

        public StatusSnapshotEVBControl(IDUTEVBDeviceAPI api, IEVBGUIHelperWithPrefs helper)
        {
            Bind(api.DUT, api.Status_Map, helper.Create_Status_Snapshot_Control_Options(), helper.Prefs.Status_Snapshot);

            Status_Helper = new StatusSnapshotEVBControlHelper(api.DUT, helper.Prefs.Status_Registers);
            Status_Helper.Bind(this);
        }

        public async Task Refresh(EVBControlRefreshReason reason)
        {
            await Status_Helper.Read(reason == EVBControlRefreshReason.UserInitiated);
        }
    }
}
