/*
 * Holds shared static identifiers and file settings for the evaluation board tools and wraps a few
 * board queries. The static constructor assigns only EVB_IDENTIFIER, and GLOBAL_BUILD_DATE has an
 * initializer; every other static field keeps its default null or zero until set. QueryMCUVersion
 * and QueryEVBType each open the board by serial number through a fresh F32xMCUCommunication, make
 * one request and close it in finally, so the link is released even when the request throws.
 */
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface;
using System;
using static Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB.EVBControl;
using MCU= Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface.F32xMCUCommunication;
#region Header

/***************************************************************
 * Class: Identifier
 * Description: This class holds all the globally used information.
 *				It also performs all the MCU - PC communication # related
 *				functions
 ***************************************************************/
#endregion                      
namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
	public class Identifier
	{
		#region MEMBERS

		#region << Public Members >>
		public static string EVB_IDENTIFIER;
		public static byte FLEX_CLOCK_DEFAULT_I2C_ADDRESS;
		public static string GLOBAL_RELEASE;
		public static string GLOBAL_TITLE;
		public static string GLOBAL_TITLE_SI5351;
		public static readonly string GLOBAL_BUILD_DATE = "08.08.08 Info Unit Sprint";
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
		#endregion

		#endregion
		
		#region 
		#region << Constructors >>
		static Identifier()
		{
			#region Global Strings Declaration
			// This is the USBXpress identifier strings (Identifies the 10010C EVB3)
			EVB_IDENTIFIER = "ValmeRix_Microcode_10010_5_rev3";
			#endregion
		}

		// Constructor by default
		public Identifier()
		{
		}
		#endregion

		#region Methods
		#region << Public Methods >>
		/// <summary>
		/// Lowercases the input, so a null argument throws. Any string containing "version" passes
		/// first; otherwise only the six listed names, matched exactly, are rejected. Example:
		/// "Production" fails, "ProductionVersion" passes.
		/// </summary>
		public static bool IsValidFileVersion(string versionNumber)
		{
			versionNumber= versionNumber.ToLower();
			if (versionNumber.IndexOf("version")>-1)
				return true;

			if (versionNumber.Equals("factestseqtracy")||
				versionNumber.Equals("production")||
				versionNumber.Equals("engineering")||
				versionNumber.Equals("adapter")||
                versionNumber.Equals("oldusb")||
				versionNumber.Equals("bootload"))
				return false;
			else
				return true;
			

		}

		//use VALMERIX USB Xpress Library
		//04/06/2009
		public static string[] GetSerialNumberList()
		{
			// Lists connected USBXpress controllers by serial number; each entry can be handed to
			// the query methods below as their serial argument.
			return Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface.F32xMCUCommunication.GetConnectedUSBXpressControllers(Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface.F32xMCUCommunication.ConnectedControllerStringOption.SerialNumber);
		}
		
		//use VALMERIX USB Xpress Library
		//04/06/2009
		public static string QueryMCUVersion(string sn)
		{
			string inst = "";
			
			//create the MCU communication object
			MCU mcu = new MCU();

			try
			{
				mcu.Open(sn);
				inst	= mcu.QueryMicrocodeVersion().ToString();
			}
			catch(CommunicationException e)
			{
				throw e;
			}
			finally
			{
				mcu.Close();
			}
			return inst;
		}

		public static EVBType QueryEVBType(string serialNumber)
		{
			//create the MCU communication object
			MCU mcu = new MCU();
			byte[] results;
			try
			{
				mcu.Open(serialNumber);
				// Sends the single byte 0x81 and asks for a two-byte reply; byte 1 of the reply is
				// cast to EVBType, and a value with no named member still converts.
				results = mcu.DoUSBTransaction(new byte[]{(byte)0x81}, 2, (byte)0);
			}
			catch(CommunicationException e)
			{
				throw e;
			}
			finally
			{
				mcu.Close();
			}
			return (EVBType)results[1];
		}

		#endregion
		#endregion
		#endregion
	}//class
}
