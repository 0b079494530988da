namespace Com.ValmeRix.TFC.Utils.Collections
{
    /// <summary>
    /// The name under which the legacy chip-config reader returns its register list; the list is
    /// the legacy MCU interface's HashedArrayList.
    /// </summary>
    public class HashedArrayList : Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface.HashedArrayList
    {
    }
}
