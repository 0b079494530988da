/*
 * Register map entry that adds an integer address, which XML serialization reads and writes as an
 * attribute.
 */
using System.Xml.Serialization;

using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Common1.IO;


namespace Com.ValmeRix.Timing.Device.SiMock2.IO
{
	public class SiMock2RegmapRegister : RegmapRegister
	{
        public SiMock2RegmapRegister()
			: base()
		{
		}

        /// <summary>
        /// Backing store for Addr_Int; it is a long, so addresses beyond the int range still fit.
        /// </summary>
        private long internal_Addr_Int;
        [XmlAttribute]
        public long Addr_Int
        {
            get { return this.internal_Addr_Int; }
            set { this.internal_Addr_Int = value; }
        }
    }
}
