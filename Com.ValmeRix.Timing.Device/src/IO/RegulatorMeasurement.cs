namespace Com.ValmeRix.Timing.Device.IO
{
    /// <summary>
    /// One regulator's reading, with voltage taken both at the regulator and at the pin, so the two
    /// values can differ.
    /// </summary>
    public class RegulatorMeasurement
    {
        /// <summary>
        /// V @ Si5345
        /// </summary>
        public double Voltage_Reg;
        /// <summary>
        /// V @ pin
        /// </summary>
        public double Voltage_Pin;
        /// <summary>
        /// A
        /// </summary>
        public double Current;
        /// <summary>
        /// W
        /// </summary>
        public double Power;

        public override string ToString()
        {
            // Numbers use the current culture's default formatting, so the decimal separator
            // follows the machine's locale.
            return $"Pin={Voltage_Pin} V, Reg={Voltage_Reg} V, {Current} A, {Power} W";
        }
    }
}
