using System;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface
{
	/// <summary>
	/// Encapsulates all of the communication protocol methods used to communicate with an F32x
	/// MCU (as programmed in the Timing Evaluation Platform)
	/// </summary>
	public class F32xMCUCommunication
	{
		// Property enums
		public enum CommunicationModeType { SingleWire, SPI, I2C };
		public enum ConnectedControllerStringOption { SerialNumber, Description, VendorID, ProductID };
		public enum PortNumberType { Port0, Port1, Port2, Port3, Port4 };
		/// <summary>The two clock outputs whose enable bits go into a digipot address byte.</summary>
		public enum Output { CLK0a, CLK0b };
		
		// Internal Variables
		private uint handle;
		private bool opened;
		private CommunicationModeType communicationMode;
		private uint connectedDeviceID;

		// Command bytes - ADDED IN PRE_VERSION_2 to eliminate magic numbers
		private	const byte KB_DevicePresentCommand = 0x20;
		private	const byte KB_SlaveCommand = 0x21;
		private	const byte KB_SetDigitalBitsCommand = 0x40;
		private	const byte KB_ClearDigitalBitsCommand = 0x41;
		private	const byte KB_ToggleDigitalBitsCommand = 0x42;
		private	const byte KB_WriteSinglePortCommand = 0x43;
		private	const byte KB_ReadSinglePortCommand = 0x44;
		private	const byte KB_WriteAnalogMUXCommand = 0x61;
		private	const byte KB_ReadAnalogVoltageCommand = 0x60;
		private	const byte KB_ReadMicrocodeVersionCommand = 0x80;

		public bool		alreadyOpened;

		public F32xMCUCommunication()
		{
			this.handle = Convert.ToUInt32(255);
			this.opened = false;
			this.communicationMode = CommunicationModeType.SingleWire;
		}

		public uint Handle
		{
			get
			{
				return (this.handle);
			}
		}

		public bool Opened
		{
			get
			{
				return (this.opened);
			}
		}
		
		public CommunicationModeType CommunicationWithDUTMode
		{
			get
			{
				return (this.communicationMode);
			}

			set
			{
				this.communicationMode = value;
			}
		}
		
		// Private worker method to perform all the common tasks of opening the
		// USBXpress device.
		private void WorkerOpen(int deviceNumber)
		{
			int error;

			error = USBXpress.SI_SetTimeouts(5000, 5000);
			if (error != 0)
				throw new CommunicationException(error, "(#CoM#,32003)E:# USBXpress Error: " + USBXpress.GetUSBXpressError(error));

			try
			{
				error = USBXpress.SI_Open(Convert.ToUInt32(deviceNumber), ref this.handle);
				if (error != 0)
					throw new CommunicationException(error, "(#CoM#,32080)Failed to open USBXpress device. USBXpress error from attempt to open: " + USBXpress.GetUSBXpressError(error));
				this.connectedDeviceID = Convert.ToUInt32(deviceNumber);
			}
			catch (OverflowException e)
			{
				throw new CommunicationException(error, "(#CoM#,32143)Failed to open USBXpress device. Device ID is too large compared to the API limit. Detailed Error: " + e.Message);
			}
		
			this.opened = true;
		}

		/// <summary>
		/// Open the USBXpress device by simply indicating its number. 
		/// </summary>
		/// <param name="deviceNumber"></param>
		public void Open(int deviceNumber)
		{
            // When alreadyOpened is set, Open and Close do nothing, so the caller that set the
            // flag owns the device's lifetime.
            if (this.alreadyOpened)
            {
                return;
            }

            uint numDevices = 0;
			int error = USBXpress.SI_GetNumDevices(ref numDevices);
			if (error != 0)
				throw new CommunicationException("(#CoM#,32281)Failed to open USBXpress device, see additional details.");

			// This check is required in case the returned value is null but no error was flagged.
			if (numDevices == 0)
				throw new CommunicationException("(#CoM#,32364)Failed to open USBXpress device. No USBXpress Devices Found.");

			// Force cast into proper type for comparison.
			if (numDevices < deviceNumber)
				throw new CommunicationException("(#CoM#,32364)Failed to open USBXpress device. No USBXpress Devices Found.");

			// Worker method to do the dirty work
			this.WorkerOpen(deviceNumber);
		}

		/// <summary>
		/// Open the USBXpress device and search for the specified product by the specified ID attribute (use with caution).
		/// </summary>
		/// <param name="mcuIdentifier">Search by this value</param>
		/// <param name="searchOption">Which attribute of the controller to search by.</param>
		public void Open(string mcuIdentifier, ConnectedControllerStringOption searchOption)
		{
            if (this.alreadyOpened)
            {
                return;
            }

            if (mcuIdentifier == null)
				throw new CommunicationException("(#CoM#,32584)Failed to open USBXpress device. Device identifier is not valid.");
			else if (mcuIdentifier.Length == 0)
				throw new CommunicationException("(#CoM#,32584)Failed to open USBXpress device. Device identifier is not valid.");
			
			int deviceNumber = 0;
			bool found = false;

			string[] connectedControllers = GetConnectedUSBXpressControllers(searchOption);
			if (connectedControllers == null)
				throw new CommunicationException("(#CoM#,32679)Failed to open USBXpress device. No V2.0 USBXpress devices found.");
			
			// Do a LINEAR search to matching Product ID string.
			for (deviceNumber=0; deviceNumber < connectedControllers.Length; deviceNumber++)
			{
				// The match is a case-insensitive substring test, so the first controller whose
				// string merely contains the identifier wins. For example, "12" would match
				// "A123".
				found = (connectedControllers[deviceNumber].ToLower().IndexOf(mcuIdentifier.ToLower()) > -1);
				if (found)
					break;
			}

			if ( found )
				// Worker method to do the dirty work
				this.WorkerOpen(deviceNumber);
			else
				throw new CommunicationException("(#CoM#,32764)Failed to open USBXpress device. Specified device ID not found (" + mcuIdentifier);
		}

		/// <summary>
		/// Open the USBXpress device and search for the specified product by its ID attribute(s).
		/// 
		/// PRE_VERSION_2 change: search order for USBXpress device is now: Serial Number, Description, ProductID, VendorID.
		/// </summary>
		public void Open(string mcuIdentifier)
        {
            if (this.alreadyOpened)
            {
                return;
            }

            try
			{
				// First attempt to find via serial number (helpful if they know exactly the mcu they are looking for)
				this.Open(mcuIdentifier, ConnectedControllerStringOption.SerialNumber);
			}
			catch (CommunicationException e)
			{
				// The order of attempts is serial number, then description, then product ID, then
				// vendor ID. Only a not-found failure moves on to the next attribute; any other
				// failure is rethrown at once.
				if (e.Message.IndexOf("Specified device ID not found") >= 0)
				{
					try
					{
						this.Open(mcuIdentifier, ConnectedControllerStringOption.Description);
					}
					catch (CommunicationException el)
					{
						if (el.Message.IndexOf("Specified device ID not found") >= 0)
						{
							try
							{
								// Next attempt to find via product ID string (helpful if they just see an MCU plugged in)
								this.Open(mcuIdentifier, ConnectedControllerStringOption.ProductID);
							}
							catch (CommunicationException ex)
							{
								if (ex.Message.IndexOf("Specified device ID not found") >= 0)
								{
									// Finally attempt to find via vendor ID string
									this.Open(mcuIdentifier, ConnectedControllerStringOption.VendorID);
								}
								else
									throw ex;
							}
						}
						else
							throw el;
					}
				}
				else
					throw e;
			}
		}

		/// <summary>
		/// Returns a list of connected USBXpress controller serial number strings.
		/// </summary>
		/// <returns></returns>
		public static string[] GetConnectedUSBXpressControllers()
		{
			// Ask for the serial numbers of the connected controllers.
			return GetConnectedUSBXpressControllers(ConnectedControllerStringOption.SerialNumber);
		}

		public static string[] GetConnectedUSBXpressControllers(ConnectedControllerStringOption searchOption)
		{
			// Get the number of devices
			uint numDevices = 0;
			int error = USBXpress.SI_GetNumDevices(ref numDevices);
			if (numDevices == 0)
				return(null);

			byte[] tempBuffer = new byte[256];
			string[] controllerStrings = new string[numDevices];

			// Iterate all devices collecting the controller string represetations
			for (uint x=0; x < numDevices; x++)
			{
				// Every device reuses the same 256-byte buffer. If any single query fails, the
				// whole result is null, as it is when no devices are present. The error from
				// SI_GetNumDevices is ignored here.
				if (USBXpress.SI_GetProductString(x, ref tempBuffer[0], (uint) searchOption) != 0)
					return (null);

				controllerStrings[x] = USBXpress.ConvertToString(tempBuffer);
			}

			return(controllerStrings);
		}

		/// <summary>
		/// Send a 1-byte command packet and data byte to the Device Under Test. 
		/// The following protocol for the USB packet is observed:
		/// 
		/// Using the format:       USB_Packet[size](Definition) Default Value (Note)
		/// 
		/// USB_Packet[0](Flag) 32 HEX (It is always 32 hex. It indicates command for DUT.)
		/// USB_Packet[1](Subflags/Reg_Addr) 
		///			Single Wire
		///			0xFF (The F32x will then send and receive 1 byte
		///			of data to/from a DUT supporting single wire
		///			communication.)
		///			SPI
		///			0xF0 (Perform a single 16-bit read from address
		///			specified in USB_Packet[2] (the Reg_Addr) AND the
		///			specified bit-mask value in USB_Packet[3] (the Data).)
		///			0xF1 (Perform a single 8-bit write to address
		///			specified in USB_Packet[2] (the Reg_Addr) AND the
		///			specified bit-mask value in USB_Packet[3] (the Data).)
		/// USB_Packet[2](Data/Reg_Addr) Command Byte or SPI Register Address
		/// USB_Packet[3](N_Bytes/Data) Corresponding Byte Count or SPI bit-mask value.
		/// 
		/// </summary>
		/// <param name="command"></param>
		/// <param name="data"></param>
		public byte[] CommunicateWithDUT(byte command, byte data, int timeout_ms)
		{
			return(this.CommunicateWithDUT(command, data, null, timeout_ms));
		}

		/// <summary>
		/// Communicate with the DUT using the optional data packet as specified above.
		/// </summary>
		/// <param name="command"></param>
		/// <param name="data"></param>
		/// <param name="optionalPacket"></param>
		public byte[] CommunicateWithDUT(byte command, byte data, byte[] optionalPacket, int timeout_ms)
		{
			if (!this.opened)
				throw new CommunicationException("(#CoM#,32947)To communicate with DUT, the communication device must first be opened.");

			byte[] packet;

			if (optionalPacket == null)
				packet = new byte[4];
			else
			{
				// Four header bytes plus at most 28 payload bytes keeps the packet within 32
				// bytes. For example, a 28-byte payload gives a 32-byte packet.
				if (optionalPacket.Length > 28)
					throw new CommunicationException("(#CoM#,33038)A total USB packet (4 bytes plus optionalPacket length) may not exceed 32 bytes of information. The specified packet is " + (4 + optionalPacket.Length).ToString());
				
				packet = new byte[4 + optionalPacket.Length];

				optionalPacket.CopyTo(packet, 4);
			}

			// CHANGED IN PRE_VERSION_2 to support new packet protocol.
			packet[0] = 0x20; // DFT control subflag
			// The cast takes the enum ordinal, so the values are SingleWire=0, SPI=1 and I2C=2.
			// Reordering CommunicationModeType would change the mode byte sent to the MCU.
			packet[1] = (byte)this.communicationMode;
			packet[2] = command;
			packet[3] = data;

            StatusLogFile.WriteLine("CommunicateWithDUT: ", packet);

            return(this.DoUSBTransaction(ref packet, 2, "(#CoM#,33275)Failure to communicate with DUT", timeout_ms) );
		}

		/// <summary>
		/// NOTE: DEFECT IN F32x SETTING THIS FLAG AS NOT SUPPORTED.
		/// 
		/// Communicate with the DUT using the specified data packet as specified above. This allows
		/// much larger (on the order of 28-bytes of information to be sent to the DUT.
		/// </summary>
		/// <param name="command"></param>
		/// <param name="dataPacket"></param>
		public byte[] CommunicateWithDUT(byte command, byte[] dataPacket, int timeout_ms)
		{
			if (!this.opened)
				throw new CommunicationException("(#CoM#,32947)To communicate with DUT, the communication device must first be opened.");

			// A null dataPacket throws NullReferenceException here, before any length check can
			// run.
			if (dataPacket.Length > 28)
				throw new CommunicationException("(#CoM#,33312)A total USB packet (4 bytes plus " + ") may not exceed 32 bytes of information.");
				
			byte[] packet = new byte[4 + dataPacket.Length];

			dataPacket.CopyTo(packet, 4);

			// CHANGED IN PRE_VERSION_2 to support new packet protocol.
			packet[0] = 0x20; // DFT control subflag
			packet[1] = (byte)this.communicationMode;
			packet[2] = command;
			// In this variant, byte 3 carries the payload length instead of a data byte. The reply
			// read is also 1 byte here, not 2.
			packet[3] = (byte)dataPacket.Length;

			StatusLogFile.WriteLine("CommunicateWithDUT: ", packet);

			return( this.DoUSBTransaction(ref packet, 1, "(#CoM#,33275)Failure to communicate with DUT", timeout_ms) );
		}

		/// <summary>
		/// Communicate with a specific SLAVE device. This usually bypasses the DUT command parser and
		/// sends the code over an I2C/SPI bus to the specified slave address.
		/// 
		/// Using the format:       USB_Packet[size](Definition) Default Value (Note)
		/// 
		/// USB_Packet[0](Flag) 33 HEX (It is always 33 hex. It indicates command for SLAVE device.)
		/// USB_Packet[1](Data/Reg_Addr) 8-bit I2C/SPI address for slave device
		/// USB_Packet[2](N_Bytes/Data) Byte Count (send)
		/// USB_Packet[3](Unused/N_Read_Bytes) Byte Count (receive)
		/// >>> Additional bytes as specified by byte count in USB_Packet[2]
		/// </summary>
		/// <param name="slaveAddress"></param>
		public byte[] CommunicateWithSlaveDevice(byte slaveAddress, ref byte[] slaveDataPacket, byte numberOfBytesToReceiveFromSlave, int timeout_ms)
		{
			if (!this.opened)
				throw new CommunicationException("(#CoM#,33450)To communicate with slave device, the communication device must first be opened.");

			byte byteCount = 0;
			byte[] packet = new byte[4];
			
			if (slaveDataPacket != null)
			{
				if (slaveDataPacket.Length > 28)
					throw new CommunicationException("(#CoM#,33557)A total USB packet (4 bytes plus optionalPacket length) may not exceed 32 bytes of information. The specified packet is " + (4 + slaveDataPacket.Length).ToString());
				
				byteCount = (byte)slaveDataPacket.Length;
				packet = new byte[4 + byteCount];
				
				slaveDataPacket.CopyTo(packet, 4);
			}

			// Setup the packet to send to the slave
			packet[0] = KB_SlaveCommand;
			packet[1] = slaveAddress;
			packet[2] = byteCount;
			packet[3] = numberOfBytesToReceiveFromSlave;

			StatusLogFile.WriteLine("CommunicateWithSlaveDevice: ", packet);

			// The reply length equals the number of bytes requested from the slave. A request of 0
			// therefore skips the read in DoUSBTransaction_Worker.
			return(this.DoUSBTransaction(ref packet, numberOfBytesToReceiveFromSlave, "(#CoM#,33828)Failed to communicate with slave device", timeout_ms) );
		}
		
		/// <summary>
		/// Used for general digital I/O purposes, this allows the user to set certain bits.
		/// Example:
		///			
		///	USB_Packet[size] Bits set include
		///		USB_Packet[6] 40 HEX (Set Par IO Port0) It is always 40 hex.
		///		USB_Packet[7] Dx Dx indicates the bit(s) you wish to set in ParIO bit0
		///							through bit3. E.g., 0xD1 sets both bit8 and bit0.
		///		USB_Packet[8] Dx Dx indicates the bit(s) you wish to set in ParIO bit4
		///							through bit7. E.g., 0xD1 sets both bit12 and bit4.
		///		USB_Packet[9] xD xD indicates the bit(s) you wish to set in ParIO bit8
		///							through bit11. E.g., 0x1D sets both bit10 and bit8.
		///		USB_Packet[10] xD xD indicates the bit(s) you wish to set in ParIO bit12
		///							through bit15. E.g., 0x1D sets both bit14 and bit12.
		/// </summary>
		public byte[] SetDigitalBits(byte port0Mask, byte port1Mask, byte port2Mask, byte port3Mask, byte port4Mask)
		{
			if (!this.opened)
				throw new CommunicationException("(#CoM#,33881)To set the digital IO bits, the communication device must first be opened.");

			byte[] packet = new byte[6];

			packet[0] = KB_SetDigitalBitsCommand;
			packet[1] = port0Mask;
			packet[2] = port1Mask;
			packet[3] = port2Mask;
			packet[4] = port3Mask;
			packet[5] = port4Mask;

			StatusLogFile.WriteLine("SetDigitalBits: ", packet);

			return(this.DoUSBTransaction(ref packet, 6, "(#CoM#,33997)Failed to set digital IO bit", 100) );
		}
		
		/// <summary>
		/// Used for general digital I/O purposes, this allows the user to clear certain bits.
		/// Example:
		///
		/// USB_Packet[size] Bits cleared include
		///		USB_Packet[6] 41 HEX (Clr Par IO Port0-3) It is always 41 hex.
		///		USB_Packet[7] Dx Dx indicates the bit(s) you wish to clear in ParIO bit0
		///							through bit3. E.g., 0xD1 clears both bit8 and bit0.
		///		USB_Packet[8] Dx Dx indicates the bit(s) you wish to clear in ParIO bit4
		///							through bit7. E.g., 0xD1 clears both bit12 and bit4.
		///		USB_Packet[9] xD xD indicates the bit(s) you wish to clear in ParIO bit8
		///							through bit11. E.g., 0x1D clears both bit10 and bit8.
		///		USB_Packet[10] xD xD indicates the bit(s) you wish to clear in ParIO bit12
		///							through bit15. E.g., 0x1D clears both bit14 and bit12.
		///	
		/// </summary>
		public byte[] ClearDigitalBits(byte port0Mask, byte port1Mask, byte port2Mask, byte port3Mask, byte port4Mask)
		{
			if (!this.opened)
				throw new CommunicationException("(#CoM#,34026)To clear the digital IO bits, the communication device must first be opened.");

			byte[] packet = new byte[6];

			packet[0] = KB_ClearDigitalBitsCommand;
			packet[1] = port0Mask;
			packet[2] = port1Mask;
			packet[3] = port2Mask;
			packet[4] = port3Mask;
			packet[5] = port4Mask;

			StatusLogFile.WriteLine("ClearDigitalBits: ", packet);

			return(this.DoUSBTransaction(ref packet, 6, "(#CoM#,34150)Failed to clear digital IO bit", 100));
		}
		
		/// <summary>
		/// Used for general digital I/O purposes, this allows the user to toggle certain bits.
		/// 
		/// USB_Packet[size] Bits toggled include
		///		USB_Packet[6] 42 HEX (Toggle Par IO Port0-3) It is always 42 hex.
		///		USB_Packet[7] Dx Dx indicates the bit(s) you wish to toggle in ParIO bit0
		///							through bit3. E.g., 0xD1 toggles both bit8 and bit0.
		///		USB_Packet[8] Dx Dx indicates the bit(s) you wish to toggle in ParIO bit4
		///							through bit7. E.g., 0xD1 toggles both bit12 and bit4.
		///		USB_Packet[9] xD xD indicates the bit(s) you wish to toggle in ParIO bit8
		///							through bit11. E.g., 0x1D toggles both bit10 and bit8.
		///		USB_Packet[10] xD xD indicates the bit(s) you wish to toggle in ParIO bit12
		///							through bit15. E.g., 0x1D toggles both bit14 and bit12.
		///	
		/// </summary>
		public byte[] ToggleDigitalBits(byte port0Mask, byte port1Mask, byte port2Mask, byte port3Mask, byte port4Mask)
		{
			if (!this.opened)
				throw new CommunicationException("(#CoM#,34183)To toggle the digital IO bits, the communication device must first be opened.");

			byte[] packet = new byte[6];

			packet[0] = KB_ToggleDigitalBitsCommand;
			packet[1] = port0Mask;
			packet[2] = port1Mask;
			packet[3] = port2Mask;
			packet[4] = port3Mask;
			packet[5] = port4Mask;

			StatusLogFile.WriteLine("ToggleDigitalBits: ", packet);

			return(this.DoUSBTransaction(ref packet, 6, "(#CoM#,34311)Failed to toggle digital IO bits", 100));
		}
		
		/// <summary>
		/// Write data to a single 8-bit port (0, 1, 2, 3, or 4).
		/// 
		/// Example:
		///
		/// USB_Packet[size] Bits cleared include
		///		USB_Packet[6] 43 HEX (Write Specified Par IO Port0-3) It is always 43 hex.
		///		USB_Packet[7] 0xFF Send 11111111 to select ParIO port 0 
		///		USB_Packet[8] Dx Specified 8-bit value to write to ParIO port 0
		///			ParIO port 1 0xFF Send 11111111 to select ParIO port 1 
		///			Specified 8-bit value to write to ParIO port 1
		///		USB_Packet[9] ParIO port 2 0x0F Send 00001111 to select ParIO port 2 
		///			Specified 8-bit value to write to ParIO port 2
		///		USB_Packet[10] ParIO port 3 0x0F Send 00001111 to select ParIO port 3 
		///			Specified 8-bit value to write to ParIO port 3
		/// </summary>
		/// <param name="portNumber"></param>
		/// <param name="portData"></param>
		public byte[] WriteDigitalIOPort(PortNumberType portNumber, byte portData)
		{
			if (!this.opened)
				throw new CommunicationException("(#CoM#,34346)To write the digital IO port, the communication device must first be opened.");

			byte[] packet = new byte[3];

			packet[0] = KB_WriteSinglePortCommand;
			packet[1] = (byte) portNumber;
			packet[2] = portData;

			StatusLogFile.WriteLine("WriteDigitalIOPort: ", packet);

			byte[] retData = this.DoUSBTransaction(ref packet, 2, "(#CoM#,34480)Failed to write digital IO bits", 100);

			// The reply echoes the port value in byte 1. A mismatch is treated as a failed write,
			// even though the USB transaction itself succeeded.
			if (retData[1] != portData)
				throw new CommunicationException("(#CoM#,34517)USBXpress communication failed to write data read back from port doesn't match. Wrote: 0x" + portData.ToString("X") + " read back: 0x" + retData[1].ToString("X") + ".");

			return (retData);
		}

		/// <summary>
		/// Query an 8-bit port that was previously programmed as an input (or output) on the F32x.
		/// 
		/// Example:
		///
		///
		/// USB_Packet[size] Bits cleared include
		///		USB_Packet[6] 44 HEX (Read Specified Par IO Port0-3) It is always 44 hex.
		///		USB_Packet[7] 0xFF Send 11111111 to select ParIO port 0 
		/// </summary>
		/// <param name="portNumber"></param>
		public byte[] QueryDigitalIOPort(PortNumberType portNumber)
		{
			if (!this.opened)
				throw new CommunicationException("(#CoM#,34720)To query the digital IO port, the communication device must first be opened.");

			byte[] packet = new byte[3];

			packet[0] = KB_ReadSinglePortCommand;
			packet[1] = (byte) portNumber;

			StatusLogFile.WriteLine("QueryDigitalIOPort: ", packet);

			return( this.DoUSBTransaction(ref packet, 2, "(#CoM#,34854)Failed to read digital IO bits", 100) );
		}

		/// <summary>
		/// Use this command to route the appropriate differential channel to channel zero of
		/// the chip's integrated 11-bit ADC. That is, if you select 0, 1 for the positive 
		/// and negative differential channel, then you will route 0 to channel zero of ADC
		/// and 1 to channel one of the ADC. This command is intended to quickly scan differential
		/// channels. The remaining ADC channels (two through eleven) are not controlled by 
		/// this command.
		/// 
		/// Example:
		///
		///
		/// USB_Packet[size] Bits cleared include
		///		USB_Packet[6] 61 HEX (Write DC_MUX) It is always 61 hex.
		///		USB_Packet[7] Dx positiveMux  channel mask
		///		USB_Packet[8] Dx/xD negativeMux  channel mask
		/// 
		/// </summary>
		/// <param name="positiveMux">Mask of the differential input on the positive end of the labelled controller</param>
		/// <param name="negativeMux">Mask of the differential input on the negative end of the labelled controller</param>
		public byte[] SetAnalogMUX(byte positiveMux, byte negativeMux)
		{
			if (!this.opened)
				throw new CommunicationException("(#CoM#,34891)To set the analog mux, the communication device must first be opened.");

			byte[] packet = new byte[3];

			packet[0] = KB_WriteAnalogMUXCommand;
			packet[1] = positiveMux;
			packet[2] = negativeMux;

			StatusLogFile.WriteLine("SetAnalogMUX: ", packet);

			return(this.DoUSBTransaction(ref packet, 1, "(#CoM#,34999)Failed to set the analog mux", 100) );
		}
		
		/// <summary>
		/// Use this command to select the states of the 12-channel differential multiplexer 
		/// and convert the selected channel on the differential input to a 12-bit digital value.
		/// Depending upon the mask bits selected, this command can be used to perform faster
		/// scans of the inputs. Even if all bits mask bits are selected (a full scan), the
		/// MCU compresses the data into a 2-byte packet. So, a full scan of all channels in a 
		/// device can be accomplished from another platform in a single usb xpress packet
		///	transaction.
		///
		///	Please note: In some cases it is desirable to wait a few miliseconds after switching 
		///	differential inputs before asking for the 12-bit conversion. We have seen cases where
		///	this is a necessity due to the RC constants of the targeted hardware, so please use
		///	with caution.	
		///
		/// ASSUMPTIONS: The DC Multiplexer needs to manually transitions, in 0 to Vcc, Vcc to 0
		/// pairs. Actively toggle the mux initially and then assume that you can capture multiple
		/// channels very quicly (400ms+/- to acquire all the channels using these settings):
		///
		/// Example:
		///
		/// USB_Packet[size] Bits cleared include
		///		USB_Packet[6] 60 HEX (Write DC_MUX) It is always 60 hex.
		///		USB_Packet[7] Dx channel mask 1
		///		USB_Packet[8] Dx channel mask 0
		///	Note both mask values shall be zero for normal usage as only command 0x61 (Set DC_MUX)
		///	is useful for routing a desired differential value to ADC channel 0.
		/// </summary>
		public byte[] QueryAnalogVoltage()
		{
			if (!this.opened)
				throw new CommunicationException("(#CoM#,35024)To set the DC bits, the communication device must first be opened.");

			byte[] packet = new byte[1];

			packet[0] = KB_ReadAnalogVoltageCommand;

			StatusLogFile.WriteLine("QueryAnalogVoltage: ", packet);

			return( this.DoUSBTransaction(ref packet, 3, "(#CoM#,35156)Failed to write DC bits", 100) );
		}

		/// <summary>
		/// Use this command to read the microcode version for the MCU. It returns a three
		/// byte sequence using the format:
		/// 
		/// USB_Packet[size] Bits toggled include
		///		USB_Packet[0] Always 0x03
		///		USB_Packet[1] Integer portion of microcode version (1 for version 1.0)
		///		USB_Packet[2] Remainder portion of microcode version shifted left by 4 and mod 10.
		///				For example, version 1.12 = 0x1C 
		/// </summary>
		/// <returns></returns>
		public double QueryMicrocodeVersion()
		{
			if (!this.opened)
				throw new CommunicationException("(#CoM#,35193)To read the MCU microcode version, the communication device must first be opened.");

			byte[] packet = new byte[1];

			packet[0] = KB_ReadMicrocodeVersionCommand;

			StatusLogFile.WriteLine("QueryMicrocodeVersion: ", packet);

			byte[] result = this.DoUSBTransaction(ref packet, 3, "(#CoM#,35337)Failed to read microcode version", 100);

			// The second byte holds two packed decimal digits. For example, result[1]=1 and
			// result[2]=0x12 give 1 + 0.1 + 0.02 = 1.12. Because the arithmetic is in double, the
			// result is subject to binary rounding.
			return( ( result[1] ) // Primary decimal
				  + (((result[2] & 0xF0) >> 4 ) * 0.1) // First secondary decimal
				  + ( (result[2] & 0x0F )     * 0.01) // Second secondary decimal
				  );
		}

		public byte[] DoUSBTransaction(byte[] packet, int numBytesToRead, int timeout_ms)
		{
			return( DoUSBTransaction(ref packet, numBytesToRead, "", timeout_ms) );
		}
		
		/// <summary>
		/// Give the library a chance to force close and re-enumerate the previously connnected device
		/// before giving up on a failure to communicate.
		/// </summary>
		/// <param name="callingMethod"></param>
		private void Retry(string callingMethod)
		{
			int error = 0;
			
			// opened stays false until the reopen succeeds. If the close or the open fails, the
			// object is left unusable until Open is called again.
			this.opened = false;

			// Close the device first
			error = USBXpress.SI_Close(this.handle);
			if (error != 0)
				throw new CommunicationException(error, callingMethod + "Failed to close if previously connected USBXpress device. USBXpress error: " + USBXpress.GetUSBXpressError(error));

			// Now re-open the previously connected device.
			error = USBXpress.SI_Open(this.connectedDeviceID, ref this.handle);
			if (error != 0)
				throw new CommunicationException(error, callingMethod + "Failed to re-open USBXpress device. USBXpress error from attempt to re-open: " + USBXpress.GetUSBXpressError(error));

			this.opened = true;

			// Flush the buffers to reset the device to a good state
			error = USBXpress.SI_FlushBuffers(this.handle, 1 , 1);
			if (error != 0)
				throw new CommunicationException(error, callingMethod + "Failed to flush TX/RX buffers after communication error. USBXpress error: " + USBXpress.GetUSBXpressError(error));
		}

		/// <summary>
		/// Helper function to perform a single USB I/O transaction with the connected device. The 
		/// caller optionally supplies a calling context for error propogation. This
		/// API performs all tests for open connection and conversion of an unsigned
		/// return value to an integer.
		/// </summary>
		/// <param name="packet"></param>
		/// <param name="numBytesToRead"></param>
		/// <param name="callingMethod"></param>
		/// <returns></returns>
		private byte[] DoUSBTransaction_Worker(ref byte[] packet, int numBytesToRead, string callingMethod, int timeout_ms)
		{
			uint numBytesInQueue = 0;
			uint queueStatus = 0;

			int Convert_NumBytesSent = 0;
			int Convert_NumBytesToRead = numBytesToRead;
			int error = 0;

			// The return buffer is allocated before the negative check below. A negative count
			// therefore fails here with an overflow from the array size, and the
			// CommunicationException below is never reached.
			byte[] returnData = new byte[Convert.ToInt32(numBytesToRead)];

			// LEGACY CHECK (PRE_VERSION_2): why would the callers ever call with negative?
			if (numBytesToRead < 0)
				throw new CommunicationException(callingMethod + "(#CoM#,35824)Failed to determine how many bytes returned from MCU.");

			// Invoke Read/Write operation
			error = USBXpress.SI_Write(this.handle, ref packet[0], packet.Length, ref Convert_NumBytesSent, 0);
			
			if (error != 0)
				throw new CommunicationException(error, callingMethod + "(#CoM#,35978)USBXpress failed to write data: " + packet.Length.ToString() + " byte(s) to be written (Bytes written: " +  Convert_NumBytesSent.ToString() + "). Error code is " + USBXpress.GetUSBXpressError(error));

			// ----------------------------------------------------------------------
			// Attempt the read ... in some cases we may send bytes back that are 
			// irrelevant to the calling command, in which case don't read.           
			// ----------------------------------------------------------------------

			// PRE_VERSION_2: new loop based read delays
			if (timeout_ms > 0)
			{
				int iteration;
				// Each pass sleeps about 1 ms, so timeout_ms counts polls rather than exact
				// milliseconds. The real wait can be longer, because the sleep granularity and the
				// SI_CheckRXQueue call both add time. A timeout of 0 or less skips the wait
				// entirely and reads whatever is already queued.
				for(iteration = 0; iteration < timeout_ms; iteration++)
				{
					error = USBXpress.SI_CheckRXQueue(this.handle, ref numBytesInQueue, ref queueStatus);

					if (error != 0)
						throw new CommunicationException(error, callingMethod + "(#CoM#,36128)Failure to determine if all bytes were available from MCU before read was issued: " + USBXpress.GetUSBXpressError(error));

					// A status of 2 together with at least the expected byte count ends the wait
					// early. The same pair of conditions is checked again after the loop, so that
					// running out of polls is reported as a timeout.
					if ((Convert.ToInt32(queueStatus) == 2) && (numBytesInQueue >= Convert_NumBytesToRead))
						break;

					System.Threading.Thread.Sleep(1); // wait a ms before trying again.
				}

				// we didn't get the correct status/# bytes.
				if ((Convert.ToInt32(queueStatus) != 2) || (numBytesInQueue < Convert_NumBytesToRead))
					throw new CommunicationException(error, callingMethod + "(#CoM#,36199)Failure to perform read. MCU took longer than expected (" + timeout_ms.ToString() + "ms) to respond. Bytes in queue: " + numBytesInQueue.ToString() + ", Convert_NumBytesToRead = " + Convert_NumBytesToRead.ToString() + " Flag status" + queueStatus.ToString());
			}

			// Now actually do the read
			if (returnData.Length > 0)
				error = USBXpress.SI_Read(this.handle, ref returnData[0], returnData.Length, ref Convert_NumBytesToRead, 0);

			if (error != 0)
				throw new CommunicationException(error, callingMethod + "(#CoM#,36474)USBXpress failed to read data: " + numBytesToRead.ToString() + " byte(s) from the MCU (Actual bytes read: " +  Convert_NumBytesToRead.ToString() + "). USBXpress error code is " + USBXpress.GetUSBXpressError(error));

			// Clear the buffers so that the next time this call is being used a clean state is present
			error = USBXpress.SI_FlushBuffers(this.handle, 1 , 1);
			if (error != 0)
				throw new CommunicationException(error, callingMethod + "(#CoM#,36616)Failed to flush TX/RX buffers after communication to MCU. USBXpress error: " + USBXpress.GetUSBXpressError(error));

			// Check for errors on the Slave Device
			if ((returnData.Length > 0) && (returnData[0] != 0))
				throw new CommunicationException((int) returnData[0], callingMethod + "(#CoM#,36717)USB communication yielded slave error code: 0x" + returnData[0].ToString("X") + ".");

			return(returnData);
		}

		/// <summary>
		/// Helper function to perform a single USB I/O transaction with the connected device. The 
		/// caller optionally supplies a calling context for error propogation.
		/// </summary>
		/// <param name="packet"></param>
		/// <param name="numBytesToRead"></param>
		/// <param name="callingMethod"></param>
		/// <returns></returns>
		private byte[] DoUSBTransaction(ref byte[] packet, int numBytesToRead, string callingMethod, int timeout_ms)
		{
			try
			{
				return(this.DoUSBTransaction_Worker(ref packet, numBytesToRead, callingMethod, timeout_ms));
			}
			catch 
			{
				this.Retry(callingMethod);
				// When the first attempt throws for any reason, the device is closed, reopened and
				// flushed, and then the transaction runs exactly once more. A second failure
				// propagates to the caller, and so does any failure inside Retry itself. Callers
				// therefore see at most two writes of the same packet.
				return(this.DoUSBTransaction_Worker(ref packet, numBytesToRead, callingMethod, timeout_ms));
			}	
		}

		/// <summary>
		/// Close the currently connected USBXpress device so that other software may communicate with
		/// the USBXpress device.
		/// </summary>
		public void Close()
		{
            if (this.alreadyOpened)
            {
                return;
            }

            // Both the handle of 255 set by the constructor and the value -1 are treated as
            // meaning no device has been opened.
            if ((this.handle != unchecked((uint)-1)) && (this.handle != Convert.ToUInt32(255)))
            {
                USBXpress.SI_Close(this.handle);
            }
            this.opened = false;
		}
	}
}
