using System;
using Com.ValmeRix.Timing.ProgOsc.MCUInterface;

namespace Com.ValmeRix.Timing.ProgOsc
{
	/// <summary>
	/// Register-level access to the oscillator on the evaluation board through its MCU: select the
	/// bus address, set a register address, then read or write one byte (the same command set as
	/// the FlexClock boards' low-level control).
	/// </summary>
	public class LowLevelControl
	{
		private static byte _I2cSmbusAddress = 0x80;
		private static byte _SetRegCmd = 0x40;
		private static byte _TriggerReadCmd = 0xC0;
		private static byte _SetAddressCmd = 0x00;

		private F32xMCUCommunication _Communication;

		public LowLevelControl()
		{
			_Communication = new F32xMCUCommunication();
			_Communication.CommunicationWithDUTMode = F32xMCUCommunication.CommunicationModeType.I2C;
		}

		public F32xMCUCommunication.CommunicationModeType CommunicationMode
		{
			get { return _Communication.CommunicationWithDUTMode; }
			set { _Communication.CommunicationWithDUTMode = value; }
		}

		public void Open(string evbSerialNumber)
		{
			_Communication.Open(evbSerialNumber, F32xMCUCommunication.ConnectedControllerStringOption.SerialNumber);
		}

		public void Open(string evbSerialNumber, int i2cAddress)
		{
			Open(evbSerialNumber);
			SetI2CSlaveAddress((byte)i2cAddress);
		}

		public void Close()
		{
			_Communication.Close();
		}

		public void SetI2CSlaveAddress(byte address)
		{
			if (address > 0x7F)
				throw new CommunicationException("I2c slave address exceeds 7-bit address range.");
			try
			{
				_Communication.CommunicateWithDUT(_I2cSmbusAddress, address, 0);
			}
			catch (CommunicationException e)
			{
				throw new CommunicationException(e.Status, "Failed to set the I2C slave address. " + e.Message);
			}
		}

		public void SetAddress(int address)
		{
			if (address > 255 || address < 0)
				throw new ArgumentOutOfRangeException("address", "Register address is out of range.");
			try
			{
				_Communication.CommunicateWithDUT(_SetAddressCmd, (byte)address, 0);
			}
			catch (CommunicationException e)
			{
				throw new CommunicationException(e.Status, "Failed to set the register address. " + e.Message);
			}
		}

		public byte Read()
		{
			try
			{
				byte[] retBytes = _Communication.CommunicateWithDUT(_TriggerReadCmd, 0xFF, 0);
				return retBytes[1];
			}
			catch (CommunicationException e)
			{
				throw new CommunicationException(e.Status, "Failed to read the register. " + e.Message);
			}
		}

		public void Write(byte data)
		{
			try
			{
				_Communication.CommunicateWithDUT(_SetRegCmd, data, 0);
			}
			catch (CommunicationException e)
			{
				throw new CommunicationException(e.Status, "Failed to write the register. " + e.Message);
			}
		}

		/// <summary>
		/// Ends a large frequency change of the Si57x: clears Freeze DCO (register 137 bit 4), then
		/// sets NewFreq (register 135 bit 6) so the DCO recalibrates to the new dividers.
		/// </summary>
		public void UnfreezeAndIcal()
		{
			SetAddress(137);
			byte freeze = Read();
			SetAddress(137);
			Write((byte)(freeze & ~0x10));
			SetAddress(135);
			Write(0x40);
		}

		/// <summary>The MCU's firmware version (major.minor, debug digit last).</summary>
		public double QueryFirmwareVersion()
		{
			return _Communication.QueryMicrocodeVersion();
		}

		/// <summary>Reply bytes 1 and 2 of the analog voltage query, big-endian, in millivolts.</summary>
		public int ReadVoltage()
		{
			byte[] retBytes = _Communication.QueryAnalogVoltage();
			return (retBytes[1] << 8) + retBytes[2];
		}
	}
}
