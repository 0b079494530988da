using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Common1.IO
{
	/// <summary>
	/// One row of a CEVB's board table: the part the board carries, its package and label, and the
	/// ID code the board reports, by which Determine_Board finds it.
	/// </summary>
	public class BoardInfoBase
	{
		public PartID Part_ID { get; set; }
		public string Package { get; set; }
		public string Board { get; set; }
		public byte ID_Code { get; set; }

		public override string ToString()
		{
			return Board;
		}
	}
}
