/*
 * Holds static identity and file-format settings for the evaluation board and offers queries
 * against connected USB devices. It can list their serial numbers and, for a chosen serial number,
 * read the MCU firmware version or the board type. Communication exceptions from the MCU are
 * rethrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.Device.Common1.IO;

namespace Com.ValmeRix.Timing.Device.Si533x.Legacy.FlexClockEVB
{
	public class Identifier
	{
		public static string EVB_IDENTIFIER = "ValmeRix/5338BOB";
		public static byte FLEX_CLOCK_DEFAULT_I2C_ADDRESS;
        public static string GLOBAL_RELEASE;
        public static string GLOBAL_TITLE;
        public static string GLOBAL_TITLE_SI5351;
        public static readonly string GLOBAL_BUILD_DATE = "08/09/14";
		public static string XML_FILE_FILTER;
		public static string REG_FILE_FILTER;
		public static string NVM_FILE_FILTER;
		public static byte NVM_FILE_VERSION;
		public static byte CUSTOMER_FILE_VERSION;
		public static byte C_CODE_FILE_VERSION;
		public static byte C_CODE_FILE_VERSION_5351;
		public static string TAG_BEGIN_PROFILE;
		public static string TAG_END_PROFILE;
		public static string TAG_REGISTER_MAP;
		public static string SI5330_XML_FILE;
		public static string SI5334_XML_FILE;

        /// <summary>
        /// Matching ignores case. Any text containing "dev." is accepted, and the exact names beta,
        /// beta1 to beta3, final and final1 are rejected. Anything else is accepted, so "Beta2"
        /// fails while "beta4" and "1.3" pass.
        /// </summary>
        public static bool IsValidFileVersion(string versionNumber)
        {
            versionNumber = versionNumber.ToLower();
            if (versionNumber.IndexOf("dev.") > -1)
                return true;
            if (versionNumber.Equals("beta") || versionNumber.Equals("beta1") ||
                versionNumber.Equals("beta2") || versionNumber.Equals("beta3") ||
                versionNumber.Equals("final") || versionNumber.Equals("final1"))
                return false;
            return true;
        }

        /// <summary>
        /// Discover runs first so that Devices reflects the devices currently attached; the serial
        /// string of each device is returned in list order.
        /// </summary>
        public static string[] GetSerialNumberList()
        {
            USBXpressDevice.Discover(null);
            return ((List<USBXpressDevice>)USBXpressDevice.Devices).Select((dev) => 
            {
                return dev.Strings[USBXpress.DeviceStringID.Serial];
            }).ToArray();
        }

		public static string QueryMCUVersion(string sn)
		{
            string strVer = "";
			try
			{
                // A firmware version of 2.7 is formatted as "MCU FW: v2.7", with Build and
                // Revision dropped.
                System.Version curver = CommonLegacyMCU1.Create(sn).Read_Firmware_Version();
                strVer = string.Format("MCU FW: v{0}.{1}", curver.Major, curver.Minor);
            }
			catch (MCUInterfaceExpanded.CommunicationException ex)
			{
				throw ex;
			}

            return strVer;
		}

        public static EVBType QueryEVBType(string serialNumber)
        {
            byte[] readData;
            try
            {
                // Sends the single byte 0x81 and expects a two-byte reply. The second byte is cast
                // straight to EVBType, so an unknown code yields an undefined enum value rather
                // than an error.
                readData = ((Com.ValmeRix.Timing.Device.IO.MCU)CommonLegacyMCU1.Create(serialNumber)).Do_Transaction(new byte[] {0x81}, 2, "Query Zero PPM Setting", 0, true);
            }
            catch (MCUInterfaceExpanded.CommunicationException ex)
            {
                throw ex;
            }
            return (EVBType)readData[1];
        }
	}
}
