/*
 * Keyed table mapping a TKey to the test and generator project paths.
 */
namespace Com.ValmeRix.Timing.Device.Misc.EVBTesting
{
    public class EVBTestProjectTable<TKey> : Com.ValmeRix.Timing.Misc.KeyedTable<TKey, EVBTestProjectInfo>
    {
    }
}
