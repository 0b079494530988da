/*
 * Supplies fixed identity values for a Si538x device: part number and its two bytes, grade, die
 * and device revision, and board ID.
 */
using System;
using System.Text;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
	public static class Si538xDUTMasquerade
	{
		public static ushort Part_Number
		{
			get { return 21398; }
		}
		public static byte Part_Number_Addr_2
		{
			// Addr_2 takes byte 1 and Addr_3 takes byte 0 of GetBytes, which are the high and low
			// bytes on a little-endian host.
			get { return (BitConverter.GetBytes(Part_Number))[1]; }
		}
		public static byte Part_Number_Addr_3
		{
			get { return (BitConverter.GetBytes(Part_Number))[0]; }
		}
		public static string Grade_Letter
		{
			get { return "F"; }
		}
		public static byte Grade
		{
			// Enum.Parse throws if Grade_Letter is not a DeviceGradeLetter member name.
			get { return (byte)(DeviceGradeLetter)Enum.Parse (typeof (DeviceGradeLetter), Grade_Letter); }
		}
		public static byte Die_Rev
		{
			get { return 0x06; }
		}
		public static byte Device_Rev
		{
			get { return 0; }
		}
		public static byte CEVB_Board_ID
		{
			get { return 0x10; }
		}
	}
}
