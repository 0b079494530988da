namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    /// <summary>
    /// The property-grid list of PTP table entries: the grid list under the name the PTP module uses.
    /// </summary>
    public class PTPPropertyGridList<T> : A.HGL<T>
    {
        public PTPPropertyGridList() : base() { }
    }
}
