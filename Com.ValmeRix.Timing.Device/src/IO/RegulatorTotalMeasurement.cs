namespace Com.ValmeRix.Timing.Device.IO
{
    /// <summary>
    /// Summed current and power across regulators; no voltage is kept.
    /// </summary>
    public class RegulatorTotalMeasurement
    {
        /// <summary>
        /// A
        /// </summary>
        public double Current;
        /// <summary>
        /// W
        /// </summary>
        public double Power;
    }
}
