using Com.ValmeRix.Timing.Device.Common1.IO;

namespace Com.ValmeRix.Timing.Device.Si512x.IO
{
	/// <summary>
	/// Pin-keyed signal type for Si512x; all behaviour comes from the generic base.
	/// </summary>
	public class Si512xDUTSignal : DUTSignal<Si512xPinID>
	{
		public Si512xDUTSignal() : base() { }

		/// <summary>
		/// None of the pins that the CEVB reaches carries I2C or SPI.
		/// </summary>
		public override bool Is_Comm_Pin
		{
			get { return false; }
		}
	}

	public class Si512xDUTSignalDictionary : DUTSignalDictionary<Si512xPinID, Si512xDUTSignal>
	{
		public Si512xDUTSignalDictionary() : base() { }

		protected override string GUI_Label(Si512xPinID id)
		{
			return id.ToString();
		}
	}
}
