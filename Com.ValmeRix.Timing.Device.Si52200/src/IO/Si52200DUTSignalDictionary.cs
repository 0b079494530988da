using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device.Si52200.IO
{
	public class Si52200DUTSignalDictionary : DUTSignalDictionary<Si52200PinID, Si52200DUTSignal>
	{
		public Si52200DUTSignalDictionary() : base()
		{
		}

		/// <summary>
		/// Every pin is labeled with its enum name.
		/// </summary>
		protected override string GUI_Label(Si52200PinID id)
		{
			return id.ToString();
		}
	}
}
