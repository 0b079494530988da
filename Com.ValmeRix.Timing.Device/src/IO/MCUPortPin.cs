/*
 * Pairs a port byte with a pin byte, and formats them through a looked-up format string with the
 * port first and the pin second.
 */
namespace Com.ValmeRix.Timing.Device.IO
{
    public class MCUPortPin
    {
        #region Constructors

        public MCUPortPin() {}
        public MCUPortPin(byte port,byte pin)
        {
            Port = port;
            Pin = pin;
        }
        #endregion

        public override string ToString()
        {
            return string.Format(A.LN.ZZ(11118), Port, Pin);
        }

        #region Fields
        public byte Port,Pin;
        #endregion

    }
}
