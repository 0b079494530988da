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

	public enum EVBControlRefreshReason { InitialLoad, UserInitiated, FieldProgrammerScanFinished, MajorDUTWriteFinished, FirmwareUpdated, NVMReload, First_Access, HelperRequest, Tab_Selected, Activation, None, SERDES_APPLIED_CHANGED,
		// The Si538x EVB views' name: a changed DUT is a reason of its own.
		DUT_CHANGED = SERDES_APPLIED_CHANGED + 1 }
}
