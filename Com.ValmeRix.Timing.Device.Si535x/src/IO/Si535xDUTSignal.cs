using Com.ValmeRix.Timing.Device.Common1.IO;

namespace Com.ValmeRix.Timing.Device.Si535x.IO {
	/// <summary>
	/// Pin-keyed signal type for Si535x; all behaviour but the communication-pin test comes from the
	/// generic base.
	/// </summary>
	public class Si535xDUTSignal : DUTSignal<Si535xPinID> {

		public Si535xDUTSignal() : base() { }

		// None of the part's pins carries the serial interface (I2C has pins of its own, not listed here).
		public override bool Is_Comm_Pin { get { return false; } }

	} // class

} // namespace
