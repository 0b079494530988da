using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;

namespace Com.ValmeRix.Timing.Device.Si55xx.IO
{
    /// <summary>
    /// A register of the Si55xx map; its lock level follows from the address range it lies in.
    /// </summary>
    public class Si55xxRegmapRegister : RegmapRegister
    {
        public Si55xxRegmapRegister()
            : base()
        {
        }

        /// <summary>
        /// The lock level of the address range that holds the register; an address outside every
        /// known range counts as a user register.
        /// </summary>
        [XmlIgnore]
        public Si55xxRegisterLockLevel Lock_Level
        {
            get
            {
                Si55xxAddressRange range = Si55xxUtils.Reg_Address_Info(Addr);
                return (range != null) ? range.Lock_Level : Si55xxRegisterLockLevel.User;
            }
        }
    }
}
