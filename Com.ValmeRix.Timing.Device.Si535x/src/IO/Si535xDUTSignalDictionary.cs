/*
 * Keys Si535x signals by pin; each entry's GUI label is simply the pin enum's name.
 */
using Com.ValmeRix.Timing.Device.Common1.IO;

namespace Com.ValmeRix.Timing.Device.Si535x.IO {

	public class Si535xDUTSignalDictionary : DUTSignalDictionary<Si535xPinID, Si535xDUTSignal> {

		public Si535xDUTSignalDictionary() : base() {}

		protected override string GUI_Label(Si535xPinID id) {

			return id.ToString();
		}

	} // class

} // namespace
