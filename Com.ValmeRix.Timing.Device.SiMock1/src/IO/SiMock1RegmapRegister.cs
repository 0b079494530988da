/*
 * A SiMock1 register entry that adds a 64-bit address, serialized as the XML attribute Addr_Int.
 */
using System;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.IO;


namespace Com.ValmeRix.Timing.Device.SiMock1.IO
{
	public class SiMock1RegmapRegister : RegmapRegister
	{
		private Int64 addr_int;

		[XmlAttribute]
		public Int64 Addr_Int	{ get { return addr_int; } set { addr_int = value; } }
	}
}
