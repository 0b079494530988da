/*
 * Runs single board operations over a caller-supplied F32xMCUCommunication: I2C transactions to
 * digital potentiometers and other slave devices, setting, clearing and reading digital port bits,
 * reading the analog voltage, and raw USB drive-state commands. Every device method opens the link
 * for the given serial number, sends one request and closes the link in finally, so the object is
 * closed after each call whether it succeeded or threw. Reads return byte 1 of the reply buffer,
 * except ReadVoltage, which joins bytes 1 and 2. SetBit and ClearBit only compute bytes and touch
 * no device.
 */
using System;
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB;
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
	/// <summary>
	/// Summary description for MCUOperations
	/// </summary>
	/// 
	public class MCUOperations
	{
		#region MEMBERS
		/// <summary>
		/// Values 0–3 are used as port indexes in the address byte: directly by the 5254 helpers,
		/// shifted to bits 5–6 by the 5242 ones.
		/// </summary>
		public enum DigipotPort
		{Port1=0, Port2=1, Port3=2, Port4=3};
		static private byte FLEX_CLOCK;
		static private byte DIGI_POT_3;
		static private byte DIGI_POT_4;
		static private byte DIGI_POT_5;
		static private byte V_SENS;
		static private byte V_SENS_SCALING;
		#endregion
		
		#region
		#region << Constructors >>

		public MCUOperations()
		{			
		}
		#endregion

		#region Methods
		#region << Public Methods >>
		/********************************************************************
		 * READ/WRITE/SET/CLEAR Functions from MCUInterface Layer
		 ********************************************************************/
		#region << DigiPot 5254 Operations >>
		public static void Digipot5254Write(F32xMCUCommunication mcu,string sn, byte I2CAddress, DigipotPort port, byte portData)
		{
			// initialize port address byte
			byte portAddress = 0x00;
			// The port index is the whole address byte, so Port3 yields 0x02. The three 5254
			// helpers differ in the leading instruction byte: 0x02 with a data byte here, 0x01 and
			// 0x00 without one.
			portAddress += (byte) port;
			// Create and init instruction
			byte[] instruct = new byte[]{0x02, portAddress, portData};
			//create the MCU communication object MCU()
			try 
			{
				mcu.Open(sn);
				mcu.CommunicateWithSlaveDevice(I2CAddress, ref instruct, 0x02, 0x00);
			}
			catch (CommunicationException e)
			{
				throw e;
			}
			finally
			{
				mcu.Close();
			}
		}// Digipot5254Write()
		
		/// <summary>
		/// Sends the two-byte frame {0x01, port} with no data byte; the reply is discarded.
		/// </summary>
		public static void Digipot5254WriteInstruction(F32xMCUCommunication mcu,string sn, byte I2CAddress, DigipotPort port)
		{
			// initialize port address byte
			byte portAddress = 0x00;
			portAddress += (byte) port;
			// Create and init instruction
			byte[] instruct = new byte[]{0x01, portAddress};
			//create the MCU communication object MCU()
			try 
			{
				mcu.Open(sn);
				mcu.CommunicateWithSlaveDevice(I2CAddress, ref instruct, 0x02, 0x00);
			}
			catch (CommunicationException e)
			{
				throw e;
			}
			finally
			{
				mcu.Close();
			}
		}// Digipot5254WriteInstruction()
		
		/// <summary>
		/// Returns byte 1 of the buffer CommunicateWithSlaveDevice hands back.
		/// </summary>
		public static byte Digipot5254Read(F32xMCUCommunication mcu,string sn, byte I2CAddress, DigipotPort port)
		{
			// initialize port address byte
			byte portAddress = 0x00;
			portAddress += (byte) port;
			// Create and init instruction
			byte[] instruct = new byte[]{0x00, portAddress};
			//create the MCU communication object MCU()
			byte[] result;
			try 
			{
				mcu.Open(sn);
				result = mcu.CommunicateWithSlaveDevice(I2CAddress, ref instruct, 0x02, 0x00);
			}
			catch (CommunicationException e)
			{
				throw e;
			}
			finally
			{
				mcu.Close();
			}
			return result[1];
		}// Digipot5254Read()
		#endregion << DigiPot 5254 Operations >>

		#region << DigiPot 5242 Operations >>
		public static void DigipotWrite(F32xMCUCommunication mcu,string sn, byte I2CAddress, DigipotPort port, byte portData, ref bool[] oEnabled)
		{
			// initialize port address byte
			byte portAddress = 0x00;

			// A null oEnabled leaves bits 2 and 1 clear; otherwise the array must be long enough
			// to index CLK0a and CLK0b.
			if (oEnabled != null)
			{
				if (oEnabled[(int)F32xMCUCommunication.Output.CLK0a])
					portAddress |= 0x04;	// 0000-0100, bit 2
				if (oEnabled[(int)F32xMCUCommunication.Output.CLK0b])
					portAddress |= 0x02;	// 0000-0010, bit 1
			}
			// The port index moves to bits 5–6 above the enable bits: Port2 with only CLK0a
			// enabled gives 0x04 | (1 << 5) = 0x24, and Port4 with neither gives 0x60.
			portAddress = (byte) (portAddress | (((byte) port) << 5));
			// Create and init instruction
			byte[] instruct = new byte[]{0x02, portAddress, portData};
			//create the MCU communication object MCU()
			try 
			{
				mcu.Open(sn);
				byte[] result = mcu.CommunicateWithSlaveDevice(I2CAddress, ref instruct, 0x02, 0x00);
			}
			catch (CommunicationException e)
			{
				throw e;
			}
			finally
			{
				mcu.Close();
			}
		}// Digipot5242Write()
		
		/// <summary>
		/// Builds the address byte exactly as DigipotWrite does but sends only {0x01, address},
		/// with no data.
		/// </summary>
		public static void DigipotWriteInstruction(F32xMCUCommunication mcu,string sn, byte I2CAddress, DigipotPort port, ref bool[] oEnabled)
		{
			// initialize port address byte
			byte portAddress = 0x00;

			if (oEnabled != null)
			{
				if (oEnabled[(int)F32xMCUCommunication.Output.CLK0a])
					portAddress |= 0x04;		// 0000-0100, bit 2
				if (oEnabled[(int)F32xMCUCommunication.Output.CLK0b])
					portAddress |= 0x02;		// 0000-0010, bit 1
			}
			portAddress = (byte) (portAddress | (((byte) port) << 5));
			// Create and init instruction
			byte[] instruct = new byte[]{0x01, portAddress};
			//create the MCU communication object MCU()
			try 
			{
				mcu.Open(sn);
				byte[] result = mcu.CommunicateWithSlaveDevice(I2CAddress, ref instruct, 0x02, 0x00);
			}
			catch (CommunicationException e)
			{
				throw e;
			}
			finally
			{
				mcu.Close();
			}
		}// Digipot5242WriteInstruction()
		
		/// <summary>
		/// Same address rules as DigipotWrite; returns byte 1 of the reply.
		/// </summary>
		public static byte DigipotRead(F32xMCUCommunication mcu,string sn, byte I2CAddress, DigipotPort port, ref bool[] oEnabled)
		{
			// initialize port address byte
			byte portAddress = 0x00;
			if (oEnabled != null)
			{
				if (oEnabled[(int)F32xMCUCommunication.Output.CLK0a])
					portAddress |= 0x04;	// 0000-0100, bit 2
				if (oEnabled[(int)F32xMCUCommunication.Output.CLK0b])
					portAddress |= 0x02;	// 0000-0010, bit 1
			}
			portAddress = (byte) (portAddress | (((byte) port) << 5));
			// Create and init instruction
			byte[] instruct = new byte[]{0x00, portAddress};
			//create the MCU communication object MCU()
			byte[] result;
			try 
			{
				mcu.Open(sn);
				result = mcu.CommunicateWithSlaveDevice(I2CAddress, ref instruct, 0x02, 0x00);
			}
			catch (CommunicationException e)
			{
				throw e;
			}
			finally
			{
				mcu.Close();
			}
			return result[1];
		}// Digipot5242Read()
		#endregion << DigiPot 5242 Operations >>

		#region << PIN Operations >>
		/// <summary>
		/// Masks the pin in byte 1 of the port query and shifts it down, so the result is 0 or 1:
		/// pin 3 with a port byte of 0x0C gives (0x0C &amp; 0x08) &gt;&gt; 3 = 1. mcuPort is cast
		/// straight to PortNumberType.
		/// </summary>
		public static byte ReadPinOnPort(F32xMCUCommunication mcu, string sn, byte mcuPort, byte mcuPin)
		{
			// Convert pin number to pattern (Pin = 0, Pattern = 1)
			byte bMask = (byte) System.Math.Pow(2, mcuPin);
			
			try
			{
				mcu.Open(sn);
				return (byte) ( (mcu.QueryDigitalIOPort(	(F32xMCUCommunication.PortNumberType) mcuPort
												)[1] & bMask ) >> mcuPin);
			}
			catch (CommunicationException e)
			{
				throw e;
			}
			finally
			{
				mcu.Close();
			}

		}// QueryPinOnPort
		public static void ClearMCUBit(F32xMCUCommunication mcu, string sn, byte portNumber, byte bitNumber)
		{
			//convert bit position to hex (0x01 or 0x02...)
			byte bMask = (byte) System.Math.Pow(2, bitNumber);
			
			try
			{
				mcu.Open(sn);	
				// portNumber picks which of the five mask arguments carries the bit; a value above
				// 4 matches no case, so the link is opened and closed with nothing sent.
				switch(portNumber)
				{
					case 0:
					mcu.ClearDigitalBits(bMask,0x00,0x00,0x00,0x00);
					break;
					
					case 1:
					mcu.ClearDigitalBits(0x00,bMask,0x00,0x00,0x00);
					break;
					
					case 2:
					byte[] result = mcu.ClearDigitalBits(0x00,0x00,bMask,0x00,0x00);
					break;
					
					case 3:
					byte[] result1 = mcu.ClearDigitalBits(0x00,0x00,0x00,bMask,0x00);
					break;
					
					case 4:
					mcu.ClearDigitalBits(0x00,0x00,0x00,0x00,bMask);
					break;
				}
			}
			catch (CommunicationException e)
			{
				throw e;
			}
			finally
			{
				mcu.Close();
			}
		}// clearMCUBit
		
		public static void SetMCUBit(F32xMCUCommunication mcu, string sn, byte portNumber, byte bitNumber)
		{
			//convert bit position to hex (0x01 or 0x02...)
			byte bMask = (byte) System.Math.Pow(2, bitNumber);
			try 
			{
				mcu.Open(sn);
				// Mirrors ClearMCUBit, calling SetDigitalBits with the mask in the slot for
				// portNumber.
				switch(portNumber)
				{
					case 0:
					byte[] result = mcu.SetDigitalBits(bMask,0x00,0x00,0x00,0x00);
					break;
					
					case 1:
					byte[] result1 = mcu.SetDigitalBits(0x00,bMask,0x00,0x00,0x00);
					break;
					
					case 2:
					mcu.SetDigitalBits(0x00,0x00,bMask,0x00,0x00);
					break;
					
					case 3:
					mcu.SetDigitalBits(0x00,0x00,0x00,bMask,0x00);
					break;
					
					case 4:
					byte[] result2 = mcu.SetDigitalBits(0x00,0x00,0x00,0x00,bMask);
					break;
				}
			}
			catch (CommunicationException e)
			{
				throw e;
			}
			finally
			{
				mcu.Close();
			}

		}// setMCUBit()
		#endregion << PIN Operations >>

		#region << SMBUS Operations >>
		/// <summary>
		/// Sends {command, data} to the slave at I2CAddress; the reply is received but not used.
		/// </summary>
		public static void DoAWrite(F32xMCUCommunication mcu, string sn, byte I2CAddress, byte command, byte data)
		{
			//create the MCU communication object MCU()
			byte[] result;
			try 
			{
				mcu.Open(sn);

				byte[] inst= new byte[2]{command, data};
				result = mcu.CommunicateWithSlaveDevice(I2CAddress, ref inst, 0x02, 0x00);
			}
			catch (CommunicationException e)
			{
				throw e;
			}
			finally
			{
				mcu.Close();
			}
			
		}// DoAWrite()

		/// <summary>
		/// Sends {command, 0xFF} to the slave and returns byte 1 of the reply.
		/// </summary>
		public static byte DoARead(F32xMCUCommunication mcu, string sn, byte I2CAddress, byte command)
		{
			//create the MCU communication object MCU()
			byte[] result;
			try 
			{
				mcu.Open(sn);
				byte[] inst= new byte[2]{command, (byte)0xFF};
				result = mcu.CommunicateWithSlaveDevice(I2CAddress, ref inst, 0x02, 0x00);
			}
			catch (CommunicationException e)
			{
				throw e;
			}
			finally
			{
				mcu.Close();
			}

			return result[1];
		}// DoARead()
		#endregion << SMBUS Operations >>
		#endregion << Public Methods >>

		#region << Private Methods >>
		/// <summary>
		/// SetBit(3, 0x01) gives 0x09.
		/// </summary>
		public static byte SetBit(byte bitNumber, byte data)
		{
			byte bMask = (byte) System.Math.Pow(2, bitNumber);
			return (byte) (data | bMask);
		}
		
		/// <summary>
		/// ClearBit(0, 0x09) gives 0x08; the complement is taken in int and cut back to a byte.
		/// </summary>
		public static byte ClearBit(byte bitNumber, byte data)
		{
			byte bMask = (byte) System.Math.Pow(2, bitNumber);
			return (byte)(data & ~bMask);
		}
		#endregion << Private Methods >>

		#region ANALOG INTERFACE
		/// <summary>
		/// Joins reply bytes 1 and 2 high byte first, so 0x03 and 0xE8 give 1000; the result lies
		/// in 0–65535.
		/// </summary>
		public static int ReadVoltage(F32xMCUCommunication mcu, string sn)
		{
			try 
			{
				mcu.Open(sn);
				byte[] result = mcu.QueryAnalogVoltage();
				// data is in the 2nd and 3rd postion
				//shift the first data byte and add it to the 2nd shift
				int f = ((int)result[1] << 8) + (int)result[2];
				return f;
			}
			catch (CommunicationException e)
			{
				throw e;
			}
			finally
			{
				mcu.Close();
			}
		}
		#endregion
		#region COMMON CLOCK

		/// <summary>
		/// Sends {0x45, port, pattern} as a raw USB transaction expecting one reply byte; pin 2
		/// gives pattern 0x04.
		/// </summary>
		public static void SetDriveState(F32xMCUCommunication mcu, string sn, byte portNumber, byte portPin)
		{
			//convert bit position to hex (0x01 or 0x02...)
			byte portPattern = (byte) System.Math.Pow(2, portPin);

			byte[] inst= new byte[3]{0x45, portNumber, portPattern};
			try 
			{
				mcu.Open(sn);
				byte[] result = mcu.DoUSBTransaction(inst,0x01, 0x00);
			}
			catch (CommunicationException e)
			{
				throw e;
			}
			finally
			{
				mcu.Close();
			}
		}

		/// <summary>
		/// Same frame as SetDriveState with leading byte 0x46.
		/// </summary>
		public static void ClearDriveState(F32xMCUCommunication mcu, string sn, byte portNumber, byte portPin)
		{
			//convert bit position to hex (0x01 or 0x02...)
			byte portPattern = (byte) System.Math.Pow(2, portPin);

			byte[] inst= new byte[3]{0x46, portNumber, portPattern};
			try 
			{
				mcu.Open(sn);
				mcu.DoUSBTransaction(inst,0x01, 0x00);
			}//try
			catch (CommunicationException e)
			{
				throw e;
			}
			finally
			{
				mcu.Close();
			}
		}
		
		/// <summary>
		/// Sends {0x47, port}, expects two reply bytes and returns byte 1.
		/// </summary>
		public static byte QueryDriveState(F32xMCUCommunication mcu, string sn, byte portNumber)
		{
			byte[] inst= new byte[2]{0x47, portNumber};
			try 
			{
				mcu.Open(sn);
				byte[] result = mcu.DoUSBTransaction(inst, 0x02, 0x00);
				return result[1];
			}//try
			catch (CommunicationException e)
			{
				throw e;
			}
			finally
			{
				mcu.Close();
			}
		}//end QueryDriveState
		#endregion - COMMON CLOCK
		#endregion
		#endregion
    }// public class MCUOperations
}// namespace 
