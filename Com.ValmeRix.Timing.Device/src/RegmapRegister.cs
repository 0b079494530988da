/*
 * Describes where one bit field of a setting lives in a byte-wide register. Mask selects the
 * register bits, Start_Bit is the field's lowest position in the register, and LSB is its lowest
 * bit in the setting value. Bit widths and label strings are derived from these values, and
 * Reg_Value maps a setting value onto the register byte.
 */
using Com.ValmeRix.Timing.Core;
using Newtonsoft.Json;
using System;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device
{
	[Serializable]
	public class RegmapRegister : IRegmapRegister
	{
		[JsonIgnore][XmlIgnore]
		public IDUTRegisterMap Regmap { get; internal set; }

		[XmlIgnore]
		public string Setting_Name { get; internal set; }

		[XmlAttribute]
		public virtual uint Addr { get; set; }
		[XmlIgnore]
		public NVMType NVM_Type { get; set; }

		[XmlAttribute]
		public byte Mask { get; set; }

		[XmlAttribute]
		public byte LSB { get; set; }

		/// <summary>
		/// With LSB 4 and Num_Bits 4, MSB is 7, and Setting_Bit_Location reads "7:4".
		/// </summary>
		public byte MSB => (byte)(LSB + Num_Bits - 1);

		[XmlAttribute]
		public byte Start_Bit { get; set; }

		public byte End_Bit => (byte)(Start_Bit + Num_Bits - 1);

		public int Num_Bits => ((ulong)Mask).Count_Num_Bits();

		public string Setting_Bit_Location => Num_Bits == 1 ? $"{LSB}" : $"{MSB}:{LSB}";

		public string Address_Bit_Location => Num_Bits == 1 ? $"{Start_Bit}" : $"{End_Bit}:{Start_Bit}";

		public string Setting_Location => $"{Setting_Name} ({Setting_Bit_Location})";

		public string Address_Location => $"{Regmap.Format_Address(Addr)} ({Address_Bit_Location})";


		/// <summary>
		/// Drops the setting's bits below LSB, moves the field up to Start_Bit, and masks it. For
		/// example, LSB 4, Start_Bit 2, Mask 0x3C and value 0xAB give 0x0A, then 0x28, and 0x28
		/// after masking.
		/// </summary>
		public byte Reg_Value(ulong setting_value)
		{
			byte ret = (byte)((setting_value >> LSB << Start_Bit) & Mask);
			return ret;
		}
	}
}
