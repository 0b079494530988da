namespace Com.ValmeRix.Timing.Device.Common1.IO
{
    /// <summary>
    /// The EEVB contract of a board whose DUT signals are of the given types (Si52200's board names it).
    /// </summary>
    public interface ICommonEEVB1<TDUTSignal, TDUTSignalDictionary> : ICommonEEVB1
    {
    }
}
