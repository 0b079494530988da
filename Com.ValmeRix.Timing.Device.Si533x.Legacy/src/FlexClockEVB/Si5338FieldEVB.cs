/*
 * Drives a board's VDD supply and a few control pins through an MCU link. A supply's voltage is
 * set by writing two digipot values, taken either from a fixed setting or from a voltage converted
 * by a linear formula. The supply is switched by writing an on/off array whose state is kept in
 * this object between calls. Pins are set, cleared or read by mapping each pin name to a device
 * address and bit. Most operations return quietly when Connected is false, but ReadDigipotR2Port
 * and SetDigipot do not check it, and MCU errors are rethrown with the supply or pin named in the
 * message.
 */
using System;
using MCU = Com.ValmeRix.Timing.Device.Common1.IO.CommonLegacyMCU1;
using MCUException = Com.ValmeRix.Timing.Device.Si533x.Legacy.MCUInterfaceExpanded.CommunicationException;
using Com.ValmeRix.Timing.Device.Si533x.Legacy;

namespace Com.ValmeRix.Timing.Device.Si533x.Legacy.FlexClockEVB
{
    public class Si5338FieldEVB
    {
        /// <summary>
        /// VDD is the only supply, and getSupplyPorts and SetSupplyState act on it alone.
        /// </summary>
        public enum PowerSupply
        {
            VDD
        }
        public enum VoltageType
        {
            P3V3, NVM_BURN
        }

        public enum PinName
        {
            TP17, TP18, TP19, TP20, FAIL_LED, PASS_LED
        }
        /// <summary>
        /// PinGet returns DISCONNECTED only when not connected, and PinSet rejects it.
        /// </summary>
        public enum PinOption
        {
            LOGIC_1, LOGIC_0, DISCONNECTED
        }
        

        private static Byte MAX_DIGIPOT_VALUE = 255;
        /// <summary>
        /// The two R2 values equal the literals SetSupply uses for VoltageType.P3V3 and NVM_BURN.
        /// </summary>
        public static Byte DIGIPOT_R1_VALUE = 75;
        public static Byte DIGIPOT_R2_VALUE_3V3 = 189;
        public static Byte DIGIPOT_R2_VALUE_NVM_BURN = 245;

        /// <summary>
        /// Holds one on/off flag per supply output, all false at start; element 0 is VDD's output
        /// port 1. getSupplyPorts hands out this same array, so writes through a FunctionStack
        /// change it.
        /// </summary>
        private Boolean[] m_isTurnedOn;
        private Boolean isConnected;
        private String evbSerialNumber;
        private MCU mcu;

        public Si5338FieldEVB()
        {
            isConnected = false;
            // The serial defaults to Identifier.EVB_IDENTIFIER until Open supplies one.
            evbSerialNumber = Identifier.EVB_IDENTIFIER;

            m_isTurnedOn = new Boolean[2];
            for (int i = 0; i < m_isTurnedOn.Length; i++)
                m_isTurnedOn[i] = false;
            
        }
        public Si5338FieldEVB(MCU mcu) : this()
        {
            this.mcu = mcu;
        }

        /// <summary>
        /// Stores the serial and the connection flag. An MCU is created from the serial only when
        /// none was given to the constructor, so an injected MCU is kept even if the serial
        /// differs.
        /// </summary>
        public void Open(String evbSerialNumber, Boolean connect)
        {
            isConnected = connect;
            this.evbSerialNumber = evbSerialNumber;

            if (mcu == null)
            {
                mcu = MCU.Create(evbSerialNumber);
            }
        }
        public Boolean Connected
        {
            get { return isConnected; }
            set { isConnected = value; }
        }

        /// <summary>
        /// Only updates the cached flag for the supply; nothing reaches the MCU until EnableSupply
        /// sends the array.
        /// </summary>
        public void SetSupplyState(PowerSupply supply, Boolean isOn)
        {
            Byte index = 0;
            switch (supply)
            {
                case PowerSupply.VDD:
                    index = 1;
                    m_isTurnedOn[index - 1] = isOn;
                    break;
            }
        }

        public void SetSupply(PowerSupply supply, VoltageType voltage)
        {
            // Returns without writing anything when not connected, as do the other overload,
            // EnableSupply and PinSet.
            if (!isConnected) return;
            Byte digpotValue = 0;
            switch (voltage)
            {
                case VoltageType.P3V3:
                    digpotValue = 189;
                    break;
                case VoltageType.NVM_BURN:
                    digpotValue = 245;
                    break;
            }
            SetDigipot(supply, digpotValue);
        }
        public void SetSupply(PowerSupply supply, double voltageVolts)
        {
            if (!isConnected) return;
            // Any voltage outside 0.7 to 4.1 V throws before conversion.
            const double MaxVoltage = 4.1, MinVoltage = 0.7;
            Byte digpotValue = 0;
            if (voltageVolts > MaxVoltage)
            {
                throw new System.ArgumentOutOfRangeException("voltageVolts", "EVB is limited to 4.1V.");
            }
            else if (voltageVolts < MinVoltage)
            {
                throw new System.ArgumentOutOfRangeException("voltageVolts", "EVB is limited to range of 0.7V to 4.1V.");
            }
            // Maps volts linearly to the R2 setting. 3.3 V gives ((3.3 / 0.803) − 1.045) × 57 /
            // 0.9436 ≈ 185.1, rounded to 185, and 4.1 V gives about 245.3, so 245.
            double rw = ((voltageVolts / .803) - 1.045) * 57 / .9436;
            // A negative result, such as about −10.5 for 0.7 V, is clamped to 0, because the byte
            // cast below needs a value from 0 to 255.
            if (Math.Sign(rw) == -1)
            {
                digpotValue = 0;
            }
            else if (rw > 255)
            {
                digpotValue = 255;
            }
            else
            {
                digpotValue = (Byte)Math.Round(((voltageVolts / .803) - 1.045) * 57 / .9436);
            }
            
            SetDigipot(supply, digpotValue);
        }
        /// <summary>
        /// Sets VDD's flag in the shared array, then sends the whole array with
        /// DigipotWriteInstruction; the flag stays changed even if the write throws.
        /// </summary>
        public void EnableSupply(PowerSupply supply, Boolean enable)
        {
            if (!isConnected) return;
            FunctionStack fs = getSupplyPorts(supply);
            fs.m_ports[fs.outputPort-1] = enable;
            try
            {
                MCUOperations.DigipotWriteInstruction(mcu, evbSerialNumber, 
                    fs.addr0, fs.port, ref fs.m_ports);
            }
            catch (MCUException ex)
            {
                throw new MCUException(ex.Status, "Unable to enable power supply " + supply.ToString() + 
                    " on output port " + fs.outputPort.ToString() + "\r\n" + ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Sends an instruction to the R2 port before reading it back; there is no connection check
        /// here.
        /// </summary>
        public Byte ReadDigipotR2Port(PowerSupply supply)
        {
            FunctionStack fs = getSupplyPorts(supply);
            try
            {
                MCUOperations.DigipotWriteInstruction(mcu, evbSerialNumber, fs.addr0, fs.portR2, ref fs.m_ports);
                return MCUOperations.DigipotRead(mcu, evbSerialNumber, fs.addr0, fs.portR2, ref fs.m_ports);
            }
            catch (MCUException ex)
            {
                throw new MCUException(ex.Status, "Could not read digipot for " + supply.ToString() + "\r\n" + ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        public void SetDigipot(PowerSupply supply, byte digipotR2Value)
        {
            FunctionStack fs = getSupplyPorts(supply);
            try
            {
                // The first write always puts 0xC6 on the main port, then the requested value goes
                // to the R2 port. If the first write fails, the second is not attempted.
                MCUOperations.DigipotWrite(mcu, evbSerialNumber, fs.addr0, fs.port, 0xC6, ref fs.m_ports);
            }
            catch (MCUException ex)
            {
                throw new MCUException(ex.Status, "Could not set digipot on " + supply.ToString() + 
                    " to value " + ((Byte)0xC6).ToString() + "\r\n" + ex.Message + "\r\n" + ex.StackTrace);
            }
            try
            {
                MCUOperations.DigipotWrite(mcu, evbSerialNumber, fs.addr0, fs.portR2, digipotR2Value, ref fs.m_ports);
            }
            catch (MCUException ex)
            {
                throw new MCUException(ex.Status, "Could not set digipot on " + supply.ToString() + 
                    " to " + digipotR2Value.ToString() 
                    + "\r\n" + ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// For VDD the mapping is device address 46, R2 on Port1, main digipot on Port3 and enable
        /// flag at output port 1. m_ports refers to m_isTurnedOn itself, since arrays are reference
        /// types.
        /// </summary>
        private FunctionStack getSupplyPorts(PowerSupply supply)
        {
            FunctionStack f = new FunctionStack();
            if (supply == PowerSupply.VDD)
            {
                f.addr0 = 46;
                f.portR2 = MCUOperations.DigipotPort.Port1;
                f.port = MCUOperations.DigipotPort.Port3;
                f.outputPort = 1;
                f.m_ports = m_isTurnedOn;
            }
            return f;
        }
        public void PinSet(PinName name, PinOption option)
        {
            if (!isConnected) return;

            // DISCONNECTED is rejected before any MCU access, because a pin can only be driven
            // high or low.
            if (option == PinOption.DISCONNECTED)
            {
                throw new System.ArgumentOutOfRangeException("option", "You can not set a signal to DISCONNECTED.");
            }
            // An unmapped pin name throws here, before any MCU call.
            DeviceControlPortOnDevice dcDevice = getDeviceControlPin(name);
            try
            {
                if (option == PinOption.LOGIC_0)
                {
                    MCUOperations.ClearMCUBit(mcu, evbSerialNumber, dcDevice.deviceAddress, dcDevice.controlPortNumber);
                }
                else if (option == PinOption.LOGIC_1)
                {
                    MCUOperations.SetMCUBit(mcu, evbSerialNumber, dcDevice.deviceAddress, dcDevice.controlPortNumber);
                }
            }
            catch (MCUException ex)
            {
                throw new MCUException("Could not set device control pin. " + ex.Message + "\r\n" + ex.StackTrace);
            }

        }
        public PinOption PinGet(PinName name)
        {
            if (!isConnected) return PinOption.DISCONNECTED;

            DeviceControlPortOnDevice dcDevice = getDeviceControlPin(name);
            try
            {
                // Any value other than 0 or 1 throws ArgumentOutOfRangeException. The catch below
                // handles only CommunicationException, so that exception passes through unwrapped.
                Byte result = MCUOperations.ReadPinOnPort(mcu, evbSerialNumber, dcDevice.deviceAddress, dcDevice.controlPortNumber);
                if (result == 0)
                {
                    return PinOption.LOGIC_0;
                }
                else if(result == 1)
                {
                    return PinOption.LOGIC_1;
                }
                else
                    throw new System.ArgumentOutOfRangeException("pin", "Could not read pin value for " + name.ToString() +
                        " value read is " + result.ToString());
            }
            catch (MCUException ex)
            {
                throw new MCUException(ex.Status, "Could not read device control pin. " + ex.Message + "\r\n" + ex.StackTrace);
            }
        }
        private DeviceControlPortOnDevice getDeviceControlPin(PinName name)
        {
            
            // TP17 to TP20 are bits 0 to 3 of device 0x2, and the two LEDs are bits 1 and 3 of
            // device 0x4.
            switch (name)
            {
                case PinName.TP17: return new DeviceControlPortOnDevice(0x2, 0);
                case PinName.TP18: return new DeviceControlPortOnDevice(0x2, 1);
                case PinName.TP19: return new DeviceControlPortOnDevice(0x2, 2);
                case PinName.TP20: return new DeviceControlPortOnDevice(0x2, 3);
                case PinName.FAIL_LED: return new DeviceControlPortOnDevice(0x4, 1);
                case PinName.PASS_LED: return new DeviceControlPortOnDevice(0x4, 3);
                default: throw new System.ArgumentOutOfRangeException("name",
                    "Could not find device control pin for " + name.ToString()); 
            }
        }

        /// <summary>
        /// Bundles the addresses, ports and state array for one supply; getSupplyPorts builds a
        /// fresh one on each call.
        /// </summary>
        private class FunctionStack
        {
            public Byte addr0;
            public MCUOperations.DigipotPort port;
            public MCUOperations.DigipotPort portR2;
            public Byte outputPort;
            public Boolean[] m_ports;
        }
        /// <summary>
        /// Pairs a device address with a bit number for one control pin.
        /// </summary>
        private class DeviceControlPortOnDevice
        {
            public Byte deviceAddress;
            public Byte controlPortNumber;
            public DeviceControlPortOnDevice(byte addr, byte controlPort)
            {
                controlPortNumber = controlPort;
                deviceAddress = addr;
            }
        }


    }
}
