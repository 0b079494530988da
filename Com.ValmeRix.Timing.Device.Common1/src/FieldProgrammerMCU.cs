/*
 * Wraps a USB-connected CommonMCU1 and ties its features to firmware versions. The USB constructor
 * rejects firmware older than 0.4, then reads the motherboard board ID and refuses the device if
 * that read fails or returns 0 or 255. The offline constructor skips both checks. I2C_Send_Message
 * needs firmware 0.83 or later, and generic SPI reports 0.82 as its requirement. The explicit
 * IFieldProgrammerMCU members forward to the inherited Fast_Mode, Reset_USB_Communication and
 * Do_Transaction.
 */
using A;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.Common1.IO
{
	public class FieldProgrammerMCU : CommonMCU1, IFieldProgrammerMCU
	{
		public static readonly System.Version Min_Supported_Firmware_Version = new System.Version(0, 4);

		public FieldProgrammerMCU(USBXpressDevice usb)
			: base(usb)
		{
			// Firmware_Version is compared by System.Version ordering, so 0.3 is rejected while
			// 0.4 and 0.10 pass.
			if (Firmware_Version < FieldProgrammerMCU.Min_Supported_Firmware_Version)
			{
				throw new AGL(GRZ.ZZ(78120), new object[]
				{
					Firmware_Version
				});
			}
			try
			{
				byte b = this.Read_Board_ID(EEPROMTarget.Motherboard);
				// A board ID of 0 or 255 counts as no valid board.
				if (b == 0 || b == 255)
				{
					throw new System.Exception();
				}
			}
			catch
			{
				// Both a failed read and a rejected ID end here, so callers get the same fixed
				// message and the first exception is dropped.
				throw new System.Exception(GRZ.ZZ(78241));
			}
		}

		public FieldProgrammerMCU(bool offline)
			: base(offline)
		{
		}

		public override void I2C_Send_Message(byte i2c_bus, bool ignore_ack_nack, params byte[] data)
		{
			System.Version version = new System.Version(0, 83);
			// For example, firmware 0.82 gets a NotSupportedException whose text includes "0.83",
			// while 0.83 or later passes straight to the base implementation.
			if (Firmware_Version < version)
			{
				string str = GRZ.ZZ(77992);
				System.Version version2 = version;
				throw new System.NotSupportedException(str + ((version2 != null) ? version2.ToString() : null) + GRZ.ZZ(78099));
			}
			base.I2C_Send_Message(i2c_bus, ignore_ack_nack, data);
		}

		public override System.Version Version_Required_For_Generic_SPI()
		{
			return new System.Version(0, 82);
		}

		int IFieldProgrammerMCU.Fast_Mode
		{
			get
			{
				return this.Fast_Mode;
			}
			set
			{
				this.Fast_Mode = value;
			}
		}

		void IFieldProgrammerMCU.Reset_USB_Communication()
		{
			this.Reset_USB_Communication();
		}

		byte[] IFieldProgrammerMCU.Do_Transaction(byte[] interface_command, int reply_data_length, string description, int retry, bool is_labtool, bool excluding_presence_timeout)
		{
			return this.Do_Transaction(interface_command, reply_data_length, description, retry, is_labtool, excluding_presence_timeout);
		}
	}
}
