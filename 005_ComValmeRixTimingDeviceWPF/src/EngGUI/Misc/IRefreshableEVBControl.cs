using System.Threading.Tasks;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc
{
    /// <summary>
    /// Implemented by controls that reload their state when the board screen refreshes.
    /// </summary>
    public interface IRefreshableEVBControl
    {
        Task Refresh(EVBControlRefreshReason reason = EVBControlRefreshReason.InitialLoad);
    }

	public enum EVBControlRefreshReason { InitialLoad, UserInitiated, FieldProgrammerScanFinished, MajorDUTWriteFinished, FirmwareUpdated, NVMReload, First_Access, HelperRequest, Tab_Selected, Activation, None, SERDES_APPLIED_CHANGED, UserRefresh = UserInitiated, DeviceNVMReload = NVMReload,
    // The app's EVB GUI's names (030): the chip written (a settings file or a design), the part's firmware downloaded.
    Chip_Changed = MajorDUTWriteFinished, Part_Download = FirmwareUpdated,
		// The Si538x EVB views' names: the first update and the NVM reload; a changed DUT is a reason of its own.
		INITIAL_UPDATE = InitialLoad, NVM_Reload = NVMReload, DUT_CHANGED = SERDES_APPLIED_CHANGED + 1 }
}
