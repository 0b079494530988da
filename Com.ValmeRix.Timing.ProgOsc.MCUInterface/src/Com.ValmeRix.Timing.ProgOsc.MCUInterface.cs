using System;
using System.Xml.Serialization;
using System.Threading;
using Com.ValmeRix.Timing.USBXp;


namespace Com.ValmeRix.Timing.ProgOsc.MCUInterface
{
	#region F32xMCUCommunication Class

	/// <summary>
	/// Host-side wrapper around one USBXpress handle. Every command builds a small packet whose
	/// first byte is the command code and runs it through DoATransaction, which checks that the
	/// first reply byte is zero.
	/// </summary>
	public class F32xMCUCommunication
	{
	    private IntPtr _mcuHandle;
	    private bool _deviceOpen;
		private CommunicationModeType _communicationMode;

		private uint _deviceNumber;

		/// <summary>
		/// Command codes sent as packet[0]. The C1 methods also use offsets from cmd_C1_Interface
		/// (-2, -1, +1, +2), so keep the codes around 0x85 free for them.
		/// </summary>
		private static byte cmd_UART_Transaction = 0x20;
		private static byte cmd_I2C_Transaction = 0x21;
		private static byte cmd_Set_Digital = 0x40;
		private static byte cmd_Clear_Digital = 0x41;
		private static byte cmd_Toggle_Digital = 0x42;
		private static byte cmd_Write_Digital_IO = 0x43;
		private static byte cmd_Query_Digital_IO = 0x44;

		private static byte cmd_Set_Analog_MUXes = 0x61;
		private static byte cmd_Query_Analog_Voltage = 0x60;

		private static byte cmd_Query_Microcode_Version = 0x80;

		private static byte cmd_C1_Interface = 0x85;


        /// <summary>
        /// When true, the board was opened elsewhere. Open and Close then return at once and leave
        /// the handle alone.
        /// </summary>
        public bool alreadyOpened = false;



	    public F32xMCUCommunication()
	    {
	        // The handle stays zero until an Open succeeds. _deviceOpen, not the handle, is what
	        // the command methods check.
	        _mcuHandle = new IntPtr(0);
	        _deviceOpen = false;
	        _communicationMode = CommunicationModeType.SingleWire;
	    }
	
	    /// <summary>
	    /// Returns a reference to the object representing the MCU in the operating system.
	    /// </summary>
	    public IntPtr Handle
	    {
	        get
	        {
	            return _mcuHandle;
	        }
	    }
	
	    /// <summary>
	    /// Indicates whether or not an MCU has been successfully opened.
	    /// </summary>
	    public bool Opened
	    {
	        get
	        {
	            return _deviceOpen;
	        }
	    }
	
		
		/// <summary>
		/// Property which specifies the current mode by which this class communicates with the DUT.
		/// </summary>
		public CommunicationModeType CommunicationWithDUTMode
		{
			get
			{
				return _communicationMode;
			}
			set
			{
				_communicationMode = value;
			}
		}
		
	    /// <summary>
	    /// Given a particular serial number, open it and prepare it for communications
	    /// </summary>
	    /// <param name="deviceNumber">The number corresponding to the device to look for.  A number between 0 and the length of the arry returned by GetConnectedUSBXpressControllers</param>
	    /// <returns>Nothing</returns>
	    private void OpenWithSerialNumber (int deviceNumber)
	    {
	        // Read and write timeouts are set for the whole driver before opening. Later calls
	        // also wait for their own timeout_ms while polling the RX queue.
	        USBXpress.SetTimeouts(5000, 5000);

	        try 
	        {
	            try
	            {
	                // The inner catch wraps any open failure. A negative deviceNumber makes
	                // Convert.ToUInt32 throw OverflowException before Open is called, and the
	                // outer catch handles that.
	                _mcuHandle = USBXpress.Open(Convert.ToUInt32(deviceNumber));
	            }
	            catch (Exception e)
	            {
	                throw new CommunicationException ("Unable to open the USBXpress device.  Exception thrown: " + e.Message);
	            }
	            // The index is kept so ReopenPort can open the same device slot again.
	            _deviceNumber = Convert.ToUInt32(deviceNumber);
	        }
	        catch (OverflowException e)
	        {
	            throw new CommunicationException ("Unable to open a connection with the device specified." + e.Message);
	        }
	
	        // Set only after both the open and the index conversion have worked.
	        _deviceOpen = true;
	    }
	
	    /// <summary>
	    /// Given a particular serial number, open it and prepare it for communications
	    /// </summary>
	    /// <param name="deviceNumber">The number corresponding to the device to look for.  A number between 0 and the length of the arry returned by GetConnectedUSBXpressControllers</param>
	    /// <returns>Nothing</returns>
	    public void Open (int deviceNumber)
	    {
       		// already opened in factory method
       		if (alreadyOpened)
       		{
       			return;
       		}
	    	int foundDeviceCount = 0;
	    	try
	    	{
	    		// Any failure to query the driver is reported as a missing driver, whatever the
	    		// real cause.
	    		foundDeviceCount = USBXpress.Get_Num_Devices();
	    	}
	    	catch   {
	    		throw new CommunicationException("A USBXpress 2.6+ driver is not installed on this computer.");
	    	}
	
	        // check to see if there are any connected devices.
	        if ((foundDeviceCount == 0) || ((foundDeviceCount < deviceNumber)))
	        {
	            throw new CommunicationException("A controller with the specified serial number could not be found.  Please make sure that your module is properly connected to the computer and that the specified serial number is correct.");
	        }
	
	        // one or more devices found....open the device
	        OpenWithSerialNumber (deviceNumber);
	    }
	
	    /// <summary>
	    /// Given an identifier, search all connected USBXpress controllers for that identifier, if found open it and prepare it for communications
	    /// </summary>
	    /// <param name="mcuIdentifier">The identifier of the MCU to find</param>
	    /// <param name="searchOption">The field of the USBXpress device to search in</param>
	    /// <returns>Nothing</returns>
	    public void Open (string mcuIdentifier, USBXpress.DeviceStringID searchOption)
	    {
       		// already opened in factory method
       		if (alreadyOpened)
       		{
       			return;
       		}
	
	        if (mcuIdentifier == null) throw new CommunicationException("Invalid MCU identifier (null)");
	        if (mcuIdentifier.Length == 0) throw new CommunicationException("Invalid MCU identifier (cannot be length-0 string)");
	
	        // get an array with all of the connected devices serial numbers in it
	        int i = 0;
	        bool deviceFound = false;
	
	        // Returns null both when no device is attached and when any single string query fails.
	        string[] allDevices = GetConnectedUSBXpressControllers(searchOption);
	        if (allDevices == null)
	        {
	            throw new CommunicationException("Unable to find a connected USBXpress device");
	        }
	
	        // loop through the list and check to see if any of them match the one we're
	        // looking for.  If found then open it.
	        for (i = 0; i < allDevices.Length; i++)
	        {
	            // A case-insensitive substring match, and the first match wins. For example, "12"
	            // matches a serial "A123" if that device comes before one with an exact serial.
	            deviceFound = (allDevices[i].ToLower().IndexOf(mcuIdentifier.ToLower()) > -1);
	            if (deviceFound)
	            {
	                break;
	            }
	        }
	
	        if (deviceFound)
	        {
	                // i here is the index of the matching entry, which is also the driver's device
	                // index.
	                OpenWithSerialNumber (i);
	        } else
	        {
	            throw new CommunicationException("Could not find a device with the specified identifier: " + mcuIdentifier);
	        }
	    }
	
	    /// <summary>
	    /// Given an identifier, search all connected USBXpress controllers for that identifier, if found open it and prepare it for communications
	    /// </summary>
	    /// <param name="mcuIdentifier">The identifier of the MCU to find</param>
	    /// <returns>Nothing</returns>
	    public void Open (string mcuIdentifier)
	    {
       		// already opened in factory method
       		if (alreadyOpened)
       		{
       			return;
       		}

	        // first try to find the device based on the serial number
	        try
	        {
	            // Search order is serial number, then description, then product ID, then vendor
	            // ID. Only the "not found" message lets the next field be tried; any other failure
	            // is rethrown at once.
	            Open(mcuIdentifier, ConnectedControllerStringOption.SerialNumber);
	            // found...returning
	            return;
	        }
	        catch (CommunicationException e)
	        {
	            // Detection depends on the exact wording of the message thrown in Open(string,
	            // DeviceStringID). If that text changes, this fallback stops working.
	            if (e.Message.IndexOf("Could not find a device with the specified") >= 0)
	            {
	                // otherwise try to find it by the description
	                // Attempt to just ignore if not found
	            }
	            else
	            {
	                // 'throw e' resets the stack trace to this point.
	                throw e;
	            }
	        }
	
	        // if that fails then try to find the device based on the device description
	        try
	        {
	            Open(mcuIdentifier, ConnectedControllerStringOption.Description);
	            // found...returning
	            return;
	        }
	        catch (CommunicationException e)
	        {
	            if (e.Message.IndexOf("Could not find a device with the specified") >= 0)
	            {
	                // otherwise try to find it by the product ID
	                // Attempt to just ignore if not found
	            } else
	            {
	                throw e;
	            }
	        }
	
	        try
	        {    
	            Open(mcuIdentifier, ConnectedControllerStringOption.ProductID);
	            // found...returning
	            return;
	        }
	        catch (CommunicationException e)
	        {
	            if (e.Message.IndexOf("Could not find a device with the specified") >= 0)
	            {
	                // otherwise try to find it by the vendor ID
	                // Attempt to just ignore if not found
	            }
	            else
	            {
	                throw e;
	            }
	        }
	
	        // finally, try to find it by the vendor ID
	        Open(mcuIdentifier, ConnectedControllerStringOption.VendorID);
	    }
	
	    /// <summary>
	    /// Returns a stringarray which specifies the serial number of all connected USBXpress controllers.
	    /// </summary>
	    /// <returns>string array where each string contains a USBXpress serial number</returns>
	    public static string[] GetConnectedUSBXpressControllers()
	    {
	        return GetConnectedUSBXpressControllers(ConnectedControllerStringOption.SerialNumber);
	    }
	
	    /// <summary>
	    /// Returns a stringarray which specifies the requested string of all connected USBXpress controllers.
	    /// </summary>
	    /// <param name="searchOption">one of four enumerated values representing the various fields which can used to search for a USBXpress device</param>
	    /// <returns>string array where each string contains the requested string of a USBXpress device</returns>
	    public static string[] GetConnectedUSBXpressControllers(USBXpress.DeviceStringID searchOption)
	    {
	        int numDevices = USBXpress.Get_Num_Devices();
	
	        // Returns null, not an empty array, when nothing is connected. Callers test for null.
	        if (numDevices == 0)
	            return null;
	
	        string[] serialNumbers = new string[numDevices];
	
	        for (uint i = 0; i < numDevices; i++)
	        {
	            try
	            {
	                // Array slots line up with driver device indices, which Open(string, ...)
	                // relies on.
	                serialNumbers[i] = USBXpress.Get_Product_String(i, searchOption);
	            }
	            catch
	            {
	                return null;
	            }
	        }
	
	        return serialNumbers;
	    }


		/// <summary>
        /// Communicate with the DUT
        /// </summary>
        /// <param name="command"> Byte specifying the command </param>
		/// <param name="data"> Byte specifying data associated with the command </param>
        /// <param name="timeout_ms"> Timeout in milliseconds, so that the USB communication thread is not blocked</param>
		/// <returns> Byte array containing the packet returned from the device </returns>
		public byte[] CommunicateWithDUT(byte command, byte data, int timeout_ms)
		{
			return CommunicateWithDUT (command, data, null, timeout_ms);
		}
		
		/// <summary>
		/// Packet layout: [UART command][mode][command][data][optional bytes…]. At most 28 extra
		/// bytes may follow the 4-byte header.
		/// </summary>
		public byte[] CommunicateWithDUT(byte command, byte data, byte[] optionalPacket, int timeout_ms)
		{
			if(!_deviceOpen) throw new CommunicationException("Tried to perform microcontroller transaction without communicating with a device.  Check the USB cable.");
			byte[] packet;

			if (optionalPacket == null)
			{
			    packet = new byte[4];

			}
			else
			{
                if (optionalPacket.Length > 28)
                {
                    // The message shows the total length, for example 30 extra bytes gives "(… +
                    // 34".
                    throw new CommunicationException("Microcontroller data packets cannot be larger than 28 bytes.  (4 header bytes + " + (4 + optionalPacket.Length).ToString());
                }

			    packet = new byte[4 + optionalPacket.Length];

                // copy the optional packet into the bigger packet
                optionalPacket.CopyTo(packet, 4);
			}

			packet[0] = cmd_UART_Transaction;
			// The current CommunicationWithDUTMode picks the bus the firmware uses for this
			// transfer.
			packet[1] = (byte) _communicationMode;
			packet[2] = command;
			packet[3] = data;

            StatusLogFile.WriteLine("CommunicateWithDUT",packet);

            // Always reads 2 reply bytes: the status byte plus one data byte.
            return DoATransaction(ref packet, 2, "CommunicateWithDUT(byte command, byte data, timeout_ms)", timeout_ms);
		}
		
		
		/// <summary>
		/// Communicate with the DUT
		/// </summary>
		/// <param name="command"> Byte specifying the command </param>
		/// <param name="dataPacket"> Bytes of data associated with the command </param>
        /// <param name="timeout_ms"> Time in milliseconds before quitting if no response is received from device</param>
		/// <returns> Byte array containing the packet returned from the device </returns>
		public byte[] CommunicateWithDUT(byte command, byte[] dataPacket, int timeout_ms)
		{
			if(! _deviceOpen) throw new CommunicationException("Tried to perform microcontroller transaction without communicating with a device.  Check the USB cable.");

		    // A null dataPacket throws NullReferenceException here, not CommunicationException.
		    if (dataPacket.Length > 28) throw new CommunicationException("Microcontroller data packets cannot be larger than 28 bytes.");

			byte[] packet = new byte[4 + dataPacket.Length];
			
			dataPacket.CopyTo(packet, 4);
			
			packet[0] = cmd_UART_Transaction;
			packet[1] = (byte) _communicationMode;
			packet[2] = command;
			// Byte 3 carries the payload length in this overload, where the other overload puts a
			// data byte there. Length is at most 28, so the cast cannot overflow.
			packet[3] = (byte) dataPacket.Length;

		    StatusLogFile.WriteLine("CommunicateWithDUT", packet);

            // Only the 1-byte status is read back.
            return DoATransaction(ref packet, 1, "CommunicateWithDUT(byte command, byte[] dataPacket, timeout_ms)", timeout_ms);
		}
		
		
		/// <summary>
		/// Reads or writes data from a slave device, attached to the charge pump on pins: P3.3 (SDA), P3.4 (SCL), P3.5 (C2D), P3.6 (Reset), and P2.3 (SS)
		/// </summary>
		/// <param name="slaveAddress"> 8-bit address of the I2C slave to communicate with (7-bit address shifted left by 1)</param>
		/// <param name="slaveDataPacket"> Byte array containing data to write to the slave, with data[0] being the first byte in time.  Pass by reference so that the array is unchanged.  Pass null if no write is desired.</param>
		/// <param name="numberOfBytesToReceiveFromSlave"> Number of bytes to read from the slave.  Pass 0 if no read is desired.</param>
		/// <param name="timeout_ms"> Timeout in milliseconds, so that the USB communication thread is not blocked</param>
		public byte[] CommunicateWithSlaveDevice(byte slaveAddress, ref byte[] slaveDataPacket, byte numberOfBytesToReceiveFromSlave, int timeout_ms)
		{
			if(! _deviceOpen) throw new CommunicationException("Tried to perform microcontroller transaction without communicating with a device.  Check the USB cable.");

			// Count zero bytes sent to slave if writeData is null
			byte numberOfBytesToSendToSlave = 0;

			byte[] packet = new byte[4];

		    if (slaveDataPacket != null)
		    {
		        if (slaveDataPacket.Length > 28)
		        {
		            throw new CommunicationException("Microcontroller data packets cannot be larger than 28 bytes.  (4 header bytes + " + (4 + slaveDataPacket.Length).ToString());
		        }

		        // Safe cast because the length was just limited to 28.
		        numberOfBytesToSendToSlave = (byte)slaveDataPacket.Length;
		        packet = new byte[4 + numberOfBytesToSendToSlave];
		        
			    slaveDataPacket.CopyTo(packet, 4);
		    }
		    
			packet[0] = cmd_I2C_Transaction;
			packet[1] = slaveAddress;
			packet[2] = numberOfBytesToSendToSlave;
			// The reply is a status byte followed by the requested read count of data bytes.
			packet[3] = numberOfBytesToReceiveFromSlave;

		    StatusLogFile.WriteLine("CommunicateWithSlaveDevice", packet);

            return DoATransaction(ref packet, numberOfBytesToReceiveFromSlave + 1, "CommunicateSlaveDevice()", timeout_ms);
		}
	
		/// <summary>
		/// Sets multiple digital I/O pins on the MCU
		/// </summary>
		/// <param name="port0Mask"> 8-bit mask of I/O pins to set for port 0 </param>
		/// <param name="port1Mask"> 8-bit mask of I/O pins to set for port 1 </param>
		/// <param name="port2Mask"> 8-bit mask of I/O pins to set for port 2 </param>
		/// <param name="port3Mask"> 8-bit mask of I/O pins to set for port 3 </param>
		/// <param name="port4Mask"> 8-bit mask of I/O pins to set for port 4 </param>
		/// <returns> 8-bit mask of States of I/O pins that were set for port 0 </returns>
		public byte[] SetDigitalBits (byte port0Mask, byte port1Mask, byte port2Mask, byte port3Mask, byte port4Mask)
		{
			// The five set/clear/toggle commands share one layout: the command followed by one
			// mask byte per port 0–4, with a 6-byte reply and a fixed 100 ms wait.
			if (! _deviceOpen) throw new CommunicationException("Tried to perform microcontroller transaction without communicating with a device.  Check the USB cable.");
			
			// Set the packet
			byte[] packet = new byte[6];
			packet[0] = cmd_Set_Digital;
			packet[1] = port0Mask;
			packet[2] = port1Mask;
			packet[3] = port2Mask;
			packet[4] = port3Mask;
			packet[5] = port4Mask;

            StatusLogFile.WriteLine("SetDigitalBits", packet);
			
			// number of bytes of response = 6
			return DoATransaction(ref packet, 6, "SetDigitalBits()", 100);
		}
		
		
		/// <summary>
		/// Clears multiple digital I/O pins on the MCU
		/// </summary>
		/// <param name="port0Mask"> 8-bit mask of I/O pins to clear for port 0 </param>
		/// <param name="port1Mask"> 8-bit mask of I/O pins to clear for port 1 </param>
		/// <param name="port2Mask"> 8-bit mask of I/O pins to clear for port 2 </param>
		/// <param name="port3Mask"> 8-bit mask of I/O pins to clear for port 3 </param>
		/// <param name="port4Mask"> 8-bit mask of I/O pins to clear for port 4 </param>
		/// <returns> 8-bit mask of States of I/O pins that were cleared for port 0 </returns>
		public byte[] ClearDigitalBits (byte port0Mask, byte port1Mask, byte port2Mask, byte port3Mask, byte port4Mask)
		{
			if (! _deviceOpen) throw new CommunicationException("Tried to perform microcontroller transaction without communicating with a device.  Check the USB cable.");
			
			// Set the packet
			byte[] packet = new byte[6];
			packet[0] = cmd_Clear_Digital;
			packet[1] = port0Mask;
			packet[2] = port1Mask;
			packet[3] = port2Mask;
			packet[4] = port3Mask;
			packet[5] = port4Mask;

            StatusLogFile.WriteLine("ClearDigitalBits", packet);
			
			// number of bytes of response = 6
			return DoATransaction(ref packet, 6, "ResetDigitalBits()", 100);
		}
		
		
		/// <summary>
		/// Toggless multiple digital I/O pins on the MCU
		/// </summary>
		/// <param name="port0Mask"> 8-bit mask of I/O pins to toggle for port 0 </param>
		/// <param name="port1Mask"> 8-bit mask of I/O pins to toggle for port 1 </param>
		/// <param name="port2Mask"> 8-bit mask of I/O pins to toggle for port 2 </param>
		/// <param name="port3Mask"> 8-bit mask of I/O pins to toggle for port 3 </param>
		/// <param name="port4Mask"> 8-bit mask of I/O pins to toggle for port 4 </param>
		/// <returns> 8-bit mask of States of I/O pins that were cleared for port 0 </returns>
		public byte[] ToggleDigitalBits (byte port0Mask, byte port1Mask, byte port2Mask, byte port3Mask, byte port4Mask)
		{
			if (! _deviceOpen) throw new CommunicationException("Tried to perform microcontroller transaction without communicating with a device.  Check the USB cable.");
			
			// Set the packet
			byte[] packet = new byte[6];
			packet[0] = cmd_Toggle_Digital;
			packet[1] = port0Mask;
			packet[2] = port1Mask;
			packet[3] = port2Mask;
			packet[4] = port3Mask;
			packet[5] = port4Mask;

            StatusLogFile.WriteLine("ToggleDigitalBits", packet);
			
			// number of bytes of response = 6
			return DoATransaction(ref packet, 6, "ToggleDigitalBits()", 100);
		}

		
		/// <summary>
		/// Write the 8 bits of an MCU's digital I/O port.
		/// </summary>
		/// <param name="portNumber"> Port number to write </param>
		/// <param name="portData"> Byte of data to write </param>
		/// <returns> Byte array containing the packet returned from the device </returns>
		public byte[] WriteDigitalIOPort(PortNumberType portNumber, byte portData) 
		{
			if (! _deviceOpen) throw new CommunicationException("Tried to perform microcontroller transaction without communicating with a device.  Check the USB cable.");

			// Set the packet
			byte[] packet = new byte[3];
			packet[0] = cmd_Write_Digital_IO;
			packet[1] = (byte) portNumber;
			packet[2] = portData;

            StatusLogFile.WriteLine("WriteDigitalIOPort", packet);
						
			// The reply's byte 1 echoes the port value. A mismatch counts as a failed write even
			// when the status byte was zero.
			byte[] responsePacket = DoATransaction(ref packet, 2, "WriteDigitalIOPort()", 100);

		    if (responsePacket[1] != portData)
		    {
                throw new CommunicationException("WriteDigitalIOPort() expected to set value of port " + portData.ToString("x2") + " but read back " + responsePacket[1].ToString("x2") + ".");
		    }

		    return responsePacket;
		}
		
		/// <summary>
		/// Query the 8 bits of an MCU's digital I/O port.
		/// </summary>
		/// <returns> Byte array of data queried from the MUC's digital I/O port </returns>
		public byte[] QueryDigitalIOPort(PortNumberType portNumber) 
		{
			if (! _deviceOpen) throw new CommunicationException("Tried to perform microcontroller transaction without communicating with a device.  Check the USB cable.");
		    
			// Set the packet
			byte[] packet = new byte[3];
			// The packet is 3 bytes long, and the third byte is sent as zero.
			packet[0] = cmd_Query_Digital_IO;			
			packet[1] = (byte)portNumber;

            StatusLogFile.WriteLine("QueryDigitalIOPort", packet);
			
			// device returns 2 bytes: 0 if successful, and byte associated with that port if successful 
			return DoATransaction(ref packet, 2, "QueryDigitalIOPort()", 100);
		}

        public byte[] SetAnalogMUX(byte positiveMux, byte negativeMux) 
		{
			if (! _deviceOpen) throw new CommunicationException("Tried to perform microcontroller transaction without communicating with a device.  Check the USB cable.");

			// Set the packet
			byte[] packet = new byte[3];
			packet[0] = cmd_Set_Analog_MUXes;
			packet[1] = positiveMux;
			packet[2] = negativeMux;

            StatusLogFile.WriteLine("SetAnalogMUX", packet);
						
			return DoATransaction(ref packet, 1, "SetAnalogMUX()", 100);	
	    }

		/// <summary>
		/// Query which of the MCUs Analog Voltages is selected by the multiplexers.
		/// </summary>
		public byte[] QueryAnalogVoltage() 
		{
			if (!_deviceOpen) throw new CommunicationException("Tried to perform microcontroller transaction without communicating with a device.  Check the USB cable.");
			byte[] packet = new byte[1];
		    // Set the packet
			packet[0] = cmd_Query_Analog_Voltage;
            
            StatusLogFile.WriteLine("QueryAnalogVoltage", packet);
			
			// device returns 3 bytes: 
            // 0: success flag
            // 1: Positive multiplexer value, or 0xff if it's the mux 0 is selected
            // 2: Negative multiplexer value, or 0xff if it's the mux 0 is selected
			return DoATransaction(ref packet, 3, "QueryAnalogVoltage()", 100);	
		}

		/// <summary>
		/// Query the MCU for the microcode version
		/// </summary>
		/// <returns> with major version being the whole number and minor release being the first decimal place.  the last (confusingly named) digit is the debug
		/// version number.
		public double QueryMicrocodeVersion() 
		{
			if (! _deviceOpen) throw new CommunicationException("Tried to perform microcontroller transaction without communicating with a device.  Check the USB cable.");
		    
			// Set the packet
			byte[] packet = new byte[1];
			packet[0] = cmd_Query_Microcode_Version;
            
			StatusLogFile.WriteLine("QueryMicrocodeVersion", packet);
			
			// Reply: [status][major][minor nibble | debug nibble].
			byte[] responsePacket = DoATransaction(ref packet, 3, "QueryMicrocodeVersion()", 100);
			
			double version = responsePacket[1];
			// Example: bytes 2 and 0x34 give 2 + 3*0.1 + 4*0.01 = 2.34. Each nibble can reach 15,
			// so the decimal form is ambiguous above 9.
			version += ((responsePacket[2] & 0xf0) >> 4) * .1;
			version += ((responsePacket[2] & 0x0f)) * .01;
			
			return version;
		}

        /// <summary>
        /// Does a transaction of a specified byte length.  It is generally better to write
        /// a method that formats for a specific type of transaction, but this is here in
        /// cases where there is no such method.
        /// </summary>
        /// <param name="packet"></param>
        /// <param name="numBytesToRead"></param>
        /// <param name="timeout_ms"></param>
        /// <returns></returns>
	    public byte[] DoUSBTransaction(byte[] packet, int numBytesToRead, int timeout_ms)
	    {
	        return DoATransaction(ref packet, numBytesToRead, "DoUSBTransaction", timeout_ms);
	    }

	    /// <summary>
		/// Specifies the 8051 core target to read from.
		/// </summary>
		public enum C1Target
		{
			Data = 0,
			Address = 1
		}
		
		/// <summary>
		/// Read a specified number of bytes from a target on the 8051 core.
		/// </summary>
		/// <param name="target"> Specifies the 8051 core target to read from.  See the C1Target enum </param>
		/// <param name="num_bytes"> The number of bytes to read </param>
		/// <returns> 
		/// The bytes read from the 8051 core.  [0] is the first
		/// byte read from the target, [1] is the second, etc... 
		/// </returns>
		public byte[] C1_Read_Bytes (C1Target target, int num_bytes, int timeout_ms) 
		{
			// The 128 limit keeps num_bytes inside the length byte. It is checked before the open
			// check and throws a plain Exception.
			if (num_bytes > 128)
			{
				throw new Exception("Tried to read more than 128 bytes.");
			}
			if (! _deviceOpen) throw new CommunicationException("Tried to perform microcontroller transaction without communicating with a device.  Check the USB cable.");
		    
			// Set the packet
			byte[] packet = new byte[4];
			packet[0] = cmd_C1_Interface;
			packet[1] = (byte)target;
			// Auto-increment is always on for block reads.
			packet[2] = 1;			// specify auto-increment the return buffer
			packet[3] = (byte)num_bytes;

            StatusLogFile.WriteLine("C1_Read_Bytes", packet);
			
			// device returns the success byte followed by the requested bytes
			byte[] returnPacket = DoATransaction(ref packet, num_bytes+1, "C1_Read()", timeout_ms);		
			
			// Now shave off the success bit.  This byte is useless after verifying the
			// transaction was a success.
			byte[] returnPacket2 = new byte[num_bytes];
			// The status byte has already been checked in the transaction, so only the data bytes
			// are returned.
			Array.Copy(returnPacket, 1, returnPacket2, 0, num_bytes);
			
			return returnPacket2;
		}

        public byte C1_Read(C1Target target, int timeout_ms)
        {
            if (!_deviceOpen) throw new CommunicationException("Tried to perform microcontroller transaction without communicating with a device.  Check the USB cable.");
            byte[] packet = new byte[3];
            // Opcode 0x83 is the single-byte read, and it reads 2 reply bytes: status and data.
            packet[0] = (byte)(cmd_C1_Interface - 2);
            packet[1] = (byte)target;
            packet[2] = 1;	// specify auto-increment the return buffer
            StatusLogFile.WriteLine("C1_Read", packet);
            byte[] returnPacket = DoATransaction(ref packet, 2, "C1_Read()", timeout_ms);

            return returnPacket[1];
        }

        public void C1_Write(C1Target target, byte data, bool auto_increment, int timeout_ms)
        {
            if (!_deviceOpen) throw new CommunicationException("Tried to perform microcontroller transaction without communicating with a device.  Check the USB cable.");

            // Set the packet
            byte[] packet = new byte[5];
            // Opcode 0x84 is the single-byte write. Byte 3 fixes the count at one, and byte 4
            // chooses auto-increment.
            packet[0] = (byte)(cmd_C1_Interface - 1);
            packet[1] = (byte)target;
            packet[2] = data;
            packet[3] = 1;          // Number of data bytes to write is always one
            packet[4] = auto_increment? (byte)1 : (byte)0;

            StatusLogFile.WriteLine("C1_Write", packet);

            // device returns the success byte
            byte[] returnPacket = DoATransaction(ref packet, 1, "C1_Write()", timeout_ms);
        }
		

		/// <summary>
		/// Read a specified number of bytes from a target on the 8051 core.
		/// </summary>
		/// <param name="normalized_address"> Normalized address. </param>
		/// <param name="num_bytes"> The number of bytes to read </param>
		/// <returns> 
		/// The bytes read from the 8051 core.  [0] is the first
		/// byte read from the target, [1] is the second, etc... 
		/// </returns>
		public byte[] C1_Read_Bytes_With_Address (byte normalized_address, byte page, int num_bytes, int timeout_ms) 
		{
			if (num_bytes > 128)
			{
				throw new Exception("Tried to read more than 128 bytes."); 
			}
			if (! _deviceOpen) throw new CommunicationException("Tried to perform microcontroller transaction without communicating with a device.  Check the USB cable.");
		    
			// Set the packet
			byte[] packet = new byte[4];
			// Opcode 0x87 reads with an explicit address and page. The reply is a status byte
			// followed by the data, like C1_Read_Bytes.
			packet[0] = (byte)(cmd_C1_Interface + 2);
			packet[1] = normalized_address;
			packet[2] = page;
			packet[3] = (byte)num_bytes;	 // number of bytes to read

            StatusLogFile.WriteLine("C1_Read_Bytes_With_Address", packet);
			
			// device returns the success byte followed by the requested bytes
			byte[] returnPacket = DoATransaction(ref packet, num_bytes+1, "C1_Read_Bytes_With_Address()", timeout_ms);		
			
			// Now shave off the success bit.  This byte is useless after verifying the
			// transaction was a success.
			byte[] returnPacket2 = new byte[num_bytes];
			Array.Copy(returnPacket, 1, returnPacket2, 0, num_bytes);
			
	        return returnPacket2;
		}

		/// <summary>
		/// Writes a single byte of data to the C1 core 
		/// </summary>
		/// <param name="normalized_address"> Normalized address. </param>
		/// <param name="data"> The byte that will be written to the 8051 core.  </param>
		public void C1_Write_With_Address (byte normalized_address, byte page, byte data, int timeout_ms) 
		{
			if (! _deviceOpen) throw new CommunicationException("Tried to perform microcontroller transaction without communicating with a device.  Check the USB cable.");
		    
			// Set the packet
			byte[] packet = new byte[4]; 
			// Opcode 0x86 writes one byte to an address and page, and reads back only the status.
			packet[0] = (byte)(cmd_C1_Interface + 1);
			packet[1] = normalized_address;
			packet[2] = page;
			packet[3] = data;

            StatusLogFile.WriteLine("C1_Write_With_Address", packet);
			
			// device returns the success byte
			byte[] returnPacket = DoATransaction(ref packet, 1, "C1_Write_With_Address()", timeout_ms);		
		}
		
        
		/// <summary>
		/// Reopens the port as a last resort option if a read fails.
		/// </summary>
		private void ReopenPort(string methodName)
		{
			int exceptionNumber = 0;

			// Cleared first so that the object reports closed if the close or reopen throws.
			_deviceOpen = false;

			// close the handle to the MCU
			try 
			{
				USBXpress.Close(_mcuHandle);
			}
			catch (Exception e) 
			{
				throw new CommunicationException(exceptionNumber, methodName + " unable to close the MCU Handle.  Exception thrown: " + e.Message);
			}


			// reopen the handle to the MCU
			try 
			{
				// Uses the index saved at open time. If devices were re-enumerated in between,
				// this may be a different board.
				_mcuHandle = USBXpress.Open(_deviceNumber);
			}
			catch (Exception e) 
			{							
				throw new CommunicationException(exceptionNumber, methodName + " unable to reopen the MCU Handle.  Exception thrown: " + e.Message);						
			}
			_deviceOpen = true;

            // Flush the buffers right away to get rid of any bogus data
	        try
	        {
	            // Clears stale bytes from before the reopen so the next reply does not pick them
	            // up.
	            USBXpress.Flush_Buffers(_mcuHandle, true, true);
	        }
            catch (Exception e)
	        {
                throw new CommunicationException(exceptionNumber, methodName + " after reopening packet could not flush buffers: " + e.Message);						
	        }		
		}
		
		/// <summary>
		/// Abstract method which takes a packet and does the proper steps to read and write a response and throws errors accordingly.
		/// </summary>
		private byte[] AXDoATransaction(ref byte[] packet, int numBytesToRead, string methodName, int timeout_ms)
		{
			USBXpress.CheckRXQueueResult checkResponse = null; 
			uint numRXBytes = 0;
			
			// this is for any diagnostics
			int numTries = 0;
			int count = numBytesToRead;
			
			// this is also for diagnostics
			int numActuallyWritten = 0;

            // The array is allocated before the sign check, so a negative count throws
            // OverflowException here rather than the CommunicationException below.
            byte[] response = new byte[Convert.ToInt32(numBytesToRead)];
		
			if (numBytesToRead < 0) 
			{
				throw new CommunicationException (methodName + " Tried to pass in a negative number of bytes to read or write");							
			}
			

			// now write the packet
			try 
			{
				numActuallyWritten = USBXpress.Write(_mcuHandle, packet);
			}
			catch (Exception e) 
			{
				throw new CommunicationException(numActuallyWritten, methodName + " unable to write " + packet.Length.ToString() + " bytes.   Attempt " + numTries.ToString() + ".  Exception thrown: " + e.Message);						
			}

			// A timeout of 0 or less skips polling and reads straight away. The loop waits about
			// timeout_ms one-millisecond steps.
			if (timeout_ms > 0)
			{
				// must wait for RX
				for (int i = 0; i < timeout_ms; i++)
				{
					// check the RX queue
					try 
					{
						checkResponse = USBXpress.Check_RX_Queue(_mcuHandle);			
						numRXBytes = checkResponse.NumBytesInQueue;
						if (checkResponse.Status == USBXpress.RxCode.AllBytesReady)
						{
							// Stops waiting as soon as the queue holds the whole reply. The loop
							// otherwise runs until the timeout ends.
							if (numRXBytes >= numBytesToRead)
							{
								break;
							}
						}
					}
					catch (Exception e)
					{
						throw new CommunicationException(numActuallyWritten, methodName + " encountered an exception while checking the RX queue.  Exception thrown: " + e.Message);												
					}

				    // Sleep(1) often lasts longer than 1 ms on Windows, so the real wait can be
				    // well past timeout_ms.
				    Thread.Sleep(1);
				}
				

				// Throw timeout exception if there was a timeout or a queue exception
				if ((checkResponse.Status != USBXpress.RxCode.AllBytesReady) && (numRXBytes >= numBytesToRead))						
                    throw new CommunicationException(numActuallyWritten, methodName + " encountered an RX queue exception after waiting " + timeout_ms.ToString() + "ms.  RX buffer size is: " + numRXBytes.ToString() + ", but " + numBytesToRead.ToString() + " bytes were expected.  RESULT CODE: " + checkResponse.ToString());												
			}


			// now read the specified number of bytes.
			try 
			{				                
				// response is replaced by the driver's array, so its length is whatever Read
				// returned.
				USBXpress.ReadResult result = USBXpress.Read (_mcuHandle, numBytesToRead);
				response = result.Data;
			}
			catch (Exception e)
			{
				throw new CommunicationException(numActuallyWritten, methodName + " Unable to read " + count.ToString() + " bytes.  Expected " + numBytesToRead.ToString() + ".  Exception thrown: " + e.Message);						
			}	
			
			// Flush the buffers right away to get rid of any bogus data
			try
			{
				// Flushing after every read keeps leftover bytes out of the next transaction.
				USBXpress.Flush_Buffers(_mcuHandle, true, true);
			}
			catch(Exception e)
			{
				throw new CommunicationException(numActuallyWritten, methodName + " after reopening packet could not flush buffers: " + e.Message);						
			}		

	        // check the return code of the device.   response[0] code should be zero to denote no error
            if (response[0] != 0)
            {
                throw new CommunicationException(response[0], methodName + " transaction failed.  Result byte was: " + response[0].ToString("x2") + ".");
            }


			return response;
		}

        /// <summary>
        /// Use this in place of AXDoATransaction so that AXDoATransaction can be a private method and exception handling can be 
        /// done by this method.  Do not call AXDoATransaction directly as exceptions are not handled correctly if called directly.
        /// 
        ///  This method marks the only location where the access level specifier (i.e., public, internal, or private) should be changed
        ///  in order to allow user level access to underlying USB communications, or to forbid it.
        /// </summary>
        /// <param name="packet"></param>
        /// <param name="numBytesToRead"></param>
        /// <param name="methodName"></param>
        /// <param name="timeout_ms"></param>
        /// <returns></returns>
        public byte[] DoATransaction(ref byte[] packet, int numBytesToRead, string methodName, int timeout_ms)
        {
            // Single entry point for all packet I/O. Any retry or handling shared by every command
            // belongs here.
            return AXDoATransaction(ref packet, numBytesToRead, methodName, timeout_ms);
        }

		/// <summary>
		/// Closes the connection to the device.
		/// </summary>
		public void Close()
		{
       		// already opened in factory method
       		if (alreadyOpened)
       		{
       			return;
       		}
	    	// try closing the port if it's currently open.  don't complain if we can't
			// as we've encountered random instances of this causing problems in the
			// past and there is not much we can do anyway.
			if (_mcuHandle.ToInt64() != 0xFFFFFFFFL)
			{
				try 
				{
				    USBXpress.Close(_mcuHandle); 
				} 
				catch 
				{
				}
			}
			// Always cleared, even if Close failed.
			_deviceOpen = false;
		}
		
		/// <summary>
		/// Indicates a specific mode of communciation
		/// </summary>
		public enum CommunicationModeType
		{
			/// <summary>
			/// The value is sent as packet[1] of a UART transaction, so the numbers must match the
			/// firmware.
			/// </summary>
			SingleWire = 0,
			SPI = 1,
			I2C = 2,
			C1 = 3
		}

	    /// <summary>
	    /// Describes the potential values associated with a specific port number to read or write
	    /// </summary>
	    public enum PortNumberType
	    {
	        /// <summary>
	        /// The value is sent as the port byte, so the numbers must match the firmware.
	        /// </summary>
	        Port0 = 0,
	        Port1 = 1,
            Port2 = 2,
            Port3 = 3,
            Port4 = 4
	    }

	    /// <summary>
	    /// USBXpress.DeviceStringID, but for use in C#
	    /// </summary>
	    public class ConnectedControllerStringOption
	    {
	        /// <summary>
	        /// Static fields, not constants, so each one can be passed where a DeviceStringID is
	        /// expected.
	        /// </summary>
	        public static USBXpress.DeviceStringID SerialNumber = USBXpress.DeviceStringID.PrimaryDeviceString;
	        public static USBXpress.DeviceStringID Description = USBXpress.DeviceStringID.SecondaryDeviceString;
	        public static USBXpress.DeviceStringID VendorID = USBXpress.DeviceStringID.IdVendor;
	        public static USBXpress.DeviceStringID ProductID = USBXpress.DeviceStringID.IdProduct;
	    }
	}
	
	#endregion F32xMCUCommunication Class



		
}
