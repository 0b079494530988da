using Com.ValmeRix.Timing.Device.Common1.IO;

namespace Com.ValmeRix.Timing.Device.Si535x.IO {
	/// <summary>
	/// Pin-keyed signal type for Si535x; all behaviour comes from the generic base.
	/// </summary>
	public class Si535xDUTSignal : DUTSignal<Si535xPinID> {

		public Si535xDUTSignal() : base() { }

	} // class

} // namespace
