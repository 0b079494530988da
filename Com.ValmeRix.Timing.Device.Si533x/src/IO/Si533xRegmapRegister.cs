/*
 * Extends the common register-map register with an integer address that XmlSerializer reads and
 * writes as an XML attribute named Addr_Int.
 */
using Com.ValmeRix.Timing.Device.IO;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si533x.IO
{
	using T = Si533xRegmapRegister;

	public class Si533xRegmapRegister : RegmapRegister
	{
		private long addr_int;

		public Si533xRegmapRegister()
		{
		}

		[XmlAttribute]
		public long Addr_Int
		{
			get { return addr_int; }
			set { addr_int = value; }
		}
	}

}
