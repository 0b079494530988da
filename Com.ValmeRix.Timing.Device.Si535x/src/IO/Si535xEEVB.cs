/*
 * Si535x EEVB board, identical to the CEVB board, passing its MCU through.
 */
namespace Com.ValmeRix.Timing.Device.Si535x.IO {
	public class Si535xEEVB : Si535xCEVB {

		public Si535xEEVB(Si535xMCU mcu) : base(mcu) {}

	} // class

} // namespace
