using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device.Si5302.IO
{
	public class Si5302DUTSignal : DUTSignal<Si5302PinID>
	{
		public Si5302DUTSignal() : base() { }

		/// <summary>
		/// The C1 lines carry the single-wire interface; every other signal is general I/O.
		/// </summary>
		public override bool Is_Comm_Pin
		{
			get { return ID == Si5302PinID.C1_DUT0 || ID == Si5302PinID.C1_DUT1; }
		}
	}

	public class Si5302DUTSignalDictionary : DUTSignalDictionary<Si5302PinID, Si5302DUTSignal>
	{
		public Si5302DUTSignalDictionary() : base() { }

		protected override string GUI_Label(Si5302PinID id)
		{
			return id.ToString();
		}
	}
}
