using System;
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
    /// <summary>
    /// Class that implements the functionality offered by the Si533x 
    /// field EVB (Oct 20 2014 version)
    /// </summary>
    /// <remarks>
    /// Sample usage: Varying the core supply voltage
    /// <code>
    /// Si533xFieldEVB evb = new Si533xFieldEVB();
    /// evb.Connected = true;
    /// evb.EnableSupply(Si533xFieldEVB.PowerSupply.VDD, true);
    /// 
    /// for (double i = 0.7; i <= 4.1; i += 0.25)
    /// {
    ///     evb.SetSupply(Si533xFieldEVB.PowerSupply.VDD, i);
    ///     Console.ReadKey();
    /// }
    /// 
    /// evb.EnableSupply(Si533xFieldEVB.PowerSupply.VDD, false);
    /// </code>
    /// Sample usage: Varying the pin states
    /// <code>
    /// Si533xFieldEVB evb = new Si533xFieldEVB();
    /// evb.Connected = true;
    /// evb.PinSet(Si533xFieldEVB.PinName.TP17, Si533xFieldEVB.PinOption.LOGIC_1);
    /// evb.PinSet(Si533xFieldEVB.PinName.TP17, Si533xFieldEVB.PinOption.LOGIC_0);
    /// evb.PinSet(Si533xFieldEVB.PinName.PASS_LED, Si533xFieldEVB.PinOption.LOGIC_0);
    /// evb.PinSet(Si533xFieldEVB.PinName.PASS_LED, Si533xFieldEVB.PinOption.LOGIC_1);
    /// evb.PinSet(Si533xFieldEVB.PinName.FAIL_LED, Si533xFieldEVB.PinOption.LOGIC_0);
    /// evb.PinSet(Si533xFieldEVB.PinName.FAIL_LED, Si533xFieldEVB.PinOption.LOGIC_1);
    /// </code>
    /// </remarks>
    public class Si533xFieldEVB
    {
        #region Enums

        /// <summary>
        /// Power supplies available for the Si533x Field EVB
        /// </summary>
        public enum PowerSupply
        {
            /// <summary>
            /// VDD, core voltage of Si533x
            /// </summary>
            VDD
        }

        /// <summary>
        /// Per-supply digipot routing: the MCU port value, the digipot read and write ports, a
        /// 1-based bit index into BitsArr, and the on/off array itself.
        /// </summary>
        private struct PotValue{
            public byte PortValue;
            public MCUOperations.DigipotPort WritePort;
            public MCUOperations.DigipotPort ReadPort;
            public byte Bit;
            public bool[] BitsArr;
        }
        
        /// <summary>
        /// Voltage types for the Si533x Field EVB
        /// </summary>
        public enum VoltageType
        {
            P3V3,
            NVM_BURN
        }

        /// <summary>
        /// Test points available for the Si533x Field EVB
        /// </summary>
        public enum PinName
        {
            TP17,
            TP18,
            TP19,
            TP20,
            FAIL_LED,
            PASS_LED
        }

        /// <summary>
        /// Pin options available for the Si533x Field EVB
        /// </summary>
        public enum PinOption
        {
            LOGIC_1,
            LOGIC_0,
            DISCONNECTED
        }

        /// <summary>
        /// Private struct class to hold the MSP430 Port, Pin combination that controls the output value
        /// at a pin
        /// </summary>
        private class RegisterValue
        {
            public byte MSP430_PORT;
            public byte MSP430_PIN;
            public RegisterValue(byte PORT_ADDR, byte PIN_ADDR)
            {
                this.MSP430_PIN = PIN_ADDR;
                this.MSP430_PORT = PORT_ADDR;
            }
        }

        #endregion

        #region Constants

        /// <summary>
        /// Value for R1 potentiometer on the EVB
        /// </summary>
        public static byte DIGIPOT_R1_VALUE;
        /// <summary>
        /// Value for R2 potentiometer for 3.3V operation
        /// of Si533x chip
        /// </summary>
        public static byte DIGIPOT_R2_VALUE_3V3;
        /// <summary>
        /// Value for R2 potentiometer for Si533x NVM burn operations
        /// </summary>
        public static byte DIGIPOT_R2_VALUE_NVM_BURN;
        #endregion

        #region Private variables

        /// <summary>
        /// Connection state of the VDD power supply (ON or OFF)
        /// </summary>
        private bool[] _vddConnState;
        /// <summary>
        /// Connection state of the EVB - connected or not
        /// </summary>
        private bool _connected = false;
        /// <summary>
        /// Serial number of the EVB
        /// </summary>
        private string _evbSerial = Identifier.EVB_IDENTIFIER;
        /// <summary>
        /// The MCU the EVB and its methods are communicating through
        /// </summary>
        private F32xMCUCommunication _mcu = new F32xMCUCommunication();
 
        #endregion        

        #region Public
        public Si533xFieldEVB()
        {
            _connected = false;

            // Two slots are allocated, but only VDD (index 0) is used by the shown code.
            _vddConnState = new bool[2];

            for (int i = 0; i < _vddConnState.Length; i++)
            {
                _vddConnState[i] = false;
            }
        }

        /// <summary>
        /// Constructor to initiate a Si523xFieldEVB with a speceified MCU
        /// </summary>
        /// <param name="mcu">User-specified MCU in use</param>
        public Si533xFieldEVB(F32xMCUCommunication mcu)
            : this()
        {
            // Replaces the default MCU link that the field initialiser created; the chained
            // constructor has already reset the state.
            this._mcu = mcu;
        }

        /// <summary>
        /// Initiates the connection with the evaluation board but does not
        /// modify or turn on/off/set any signals or voltage levels in the EVB
        /// </summary>
        /// <param name="evbSerialNumber">Serial number of the EVB we wish
        /// to connect to</param>
        /// <param name="connect">Flag to signal connect or not. In
        /// case of a versioning change the Connected flag remains false.</param>
        public void Open(string evbSerialNumber, bool connect)
        {
            // Only records the flag and serial; no traffic is sent, so the board state stays as it
            // was.
            this._connected = connect;
            this._evbSerial = evbSerialNumber;
        }

        /// <summary>
        /// A flag to set or read the connection state of the
        /// EVB module
        /// </summary>
        public bool Connected
        {
            get { return this._connected; }
            set { this._connected = value; }
        }

        /// <summary>
        /// Turns the connectivity of a specified power supply ON (true) or OFF (false)
        /// </summary>
        /// <remarks>
        /// By default any power supply starts from an (OFF) state
        /// </remarks>
        /// <param name="supply">Power supply that needs to be configure
        /// with the controlled potentiometer</param>
        /// <param name="isOn">State that the connection will get; if 
        /// true or false connects or disconnects</param>
        public void SetSupplyState(PowerSupply supply, bool isOn)
        {
            // Updates only the cached state; nothing reaches the board until EnableSupply or a
            // digipot write sends BitsArr.
            byte pNum = 0x00;
            switch (supply)
            {
                // pNum is 1-based, so VDD maps to slot 0.
                case PowerSupply.VDD: pNum = 0x01; _vddConnState[pNum - 1] = isOn; break;
            }
        }

        /// <summary>
        /// Sets a power supply to a user-specified voltage level
        /// </summary>
        /// <param name="supply">Power supply to update or change the voltage on</param>
        /// <param name="voltage">Voltage level to be set as output on the EVB</param>
        /// <exception cref="MCUInterface.CommunicationException"></exception>
        /// <exception cref="System.Exception"></exception>
        public void SetSupply(PowerSupply supply, VoltageType voltage)
        {
            // The fixed settings bypass the 0.7 to 4.1 V range check used by the voltage overload.
            if (!this._connected) { return; }

            byte potPos = 0x00;
            switch (voltage)
            {
                case VoltageType.P3V3: potPos = 0xBD; break;
                case VoltageType.NVM_BURN: potPos = 0xF5; break;
                // With only two enum values, the default case would write wiper position 0.
                default: break;
            }

            SetDigipot(supply, potPos);
        }

        /// <summary>
        /// Sets a power supply to a user-specified voltage level
        /// </summary>
        /// <param name="supply">Power supply to update or change the voltage on</param>
        /// <param name="voltageVolts">Voltage level to be set as output on the EVB</param>
        /// <seealso cref="PowerSupply"/>
        public void SetSupply(PowerSupply supply, double voltageVolts)
        {
            if (!this._connected) { return; }

            byte potPos = 0x00;

            // Range is checked before the conversion, so out-of-range values throw instead of
            // being clamped.
            if (voltageVolts > 4.1)
            {
                throw new System.ArgumentOutOfRangeException("SetSupply value", "Requested voltage level is to high! Valid levels are: [0.7V to 4.1V]");
            }
            if (voltageVolts < 0.7)
            {
                throw new System.ArgumentOutOfRangeException("SetSupply value", "Requested voltage level is to low! Valid levels are: [0.7V to 4.1V]");
            }

            // Linear volts-to-wiper mapping; for example 3.3 V gives (3.3/0.803 - 1.045)*57/0.9436
            // ≈ 185.1, which rounds to 185 (0xB9).
            double val = (voltageVolts / 0.803 - 1.045) * 57 / 0.9436;
            // Values are clamped to the byte range of 0 to 255 before the cast, so out-of-range
            // results do not wrap around.
            if (System.Math.Sign(val) == -1)
            {
                potPos = 0x00;
            }
            else if (val > 255.0)
            {
                potPos = 0xFF;
            }
            else
            {
                potPos = (byte)System.Math.Round((voltageVolts / 0.803 - 1.045) * 57 / 0.9436);
            }

            SetDigipot(supply, potPos);
        }

        /// <summary>
        /// Enables or disables the power supply connectivity to the GeckoDILBoard.
        /// </summary>
        /// <param name="supply">Supply to enable or disable connectivity to the DIL Board</param>
        /// <param name="enable">True to enable, false to disable connectivity</param>
        /// <exception cref="MCUInterface.CommunicationException"></exception>
        public void EnableSupply(PowerSupply supply, bool enable)
        {
            if (!this._connected) { return; }

            // str.BitsArr refers to the same array as _vddConnState, so the toggle below also
            // updates the cached state.
            var str = GetPotValue(supply);

            // Toggle selected supply
            str.BitsArr[str.Bit - 1] = enable;

            try
            {
                // Update the ON/OFF state and set the output
                MCUOperations.DigipotWriteInstruction(_mcu, _evbSerial, str.PortValue, str.WritePort, ref str.BitsArr);
            }
            catch (CommunicationException exc)
            {
                throw new CommunicationException(exc.Status, "Si533xFieldEVB.EnableSupply(" + supply.ToString() + ", " + str.Bit.ToString() +
                    System.Environment.NewLine + exc.Message + System.Environment.NewLine + exc.StackTrace);
            }            
        }

        /// <summary>
        /// Reads the digipot current R2 value at a specified supply port
        /// </summary>
        /// <param name="supply">Enumerable power supply type specifying the EVB supply</param>
        /// <exception cref="MCUInterface.CommunicationException"></exception>
        public byte ReadDigipotR2Port(PowerSupply supply)
        {
            // No connection check here, unlike the setters, so this reaches the MCU even while
            // disconnected.
            var str = GetPotValue(supply);

            try
            {
                // The instruction is sent on the read port before the read itself; both calls use
                // the same port and bit array.
                MCUOperations.DigipotWriteInstruction(_mcu, _evbSerial, str.PortValue, str.ReadPort, ref str.BitsArr);
                return MCUOperations.DigipotRead(_mcu, _evbSerial, str.PortValue, str.ReadPort, ref str.BitsArr);
            }
            catch (CommunicationException exc)
            {
                throw new CommunicationException(exc.Status, "Si533xFieldEVB.ReadDigipotR2Port(" + supply.ToString() + System.Environment.NewLine + exc.Message + System.Environment.NewLine + exc.StackTrace);
            }
        }

        /// <summary>
        /// Sets the value of the digipot R2 resistor, which is
        /// associated with the supply selected
        /// </summary>
        /// <remarks>
        /// According to the EVB Design Overview presentation September 2014:
        /// Supply 1 -> R2 5V supply -> P1.6/P3.0
        /// </remarks>
        /// <param name="supply">Enumerable power supply type specifying the EVB supply</param>
        /// <param name="digipotR2Value">8-bit value to store in the volatile memory
        /// of the digipot tolerance resistor (R2)</param>
        /// <exception cref="MCUInterface.CommunicationException"></exception>
        public void SetDigipot(PowerSupply supply, byte digipotR2Value)
        {
            // R1 is written first on the write port with a fixed 0xC6, then R2 on the read port
            // with the caller's value. The R1 write repeats on every call.
            var str = GetPotValue(supply);

            // R1 Setting
            try
            {
                // A failure here throws before R2 is written, so R2 keeps its previous value.
                MCUOperations.DigipotWrite(_mcu, _evbSerial, str.PortValue, str.WritePort, 0xC6, ref str.BitsArr);
            }
            catch (CommunicationException exc)
            {
                throw new CommunicationException(exc.Status, "Si533xFieldEVB.SetDigipot(" + supply.ToString() + ", " +
                    0xC6.ToString() + System.Environment.NewLine + exc.Message +
                    System.Environment.NewLine + exc.StackTrace);
            }

            // R2 Setting
            try
            {
                MCUOperations.DigipotWrite(_mcu, _evbSerial, str.PortValue, str.ReadPort, digipotR2Value, ref str.BitsArr);
            }
            catch (CommunicationException exc)
            {
                throw new CommunicationException(exc.Status, "Si533xFieldEVB.SetDigipot(" + supply.ToString() + ", " +
                    digipotR2Value.ToString() + System.Environment.NewLine + exc.Message +
                    System.Environment.NewLine + exc.StackTrace);
            }
        }

        /// <summary>
        /// Gets the digipot and bit values associated with a power supply
        /// </summary>
        /// <remarks>
        /// According to the EVB Design Overview presentation September 2014:
        /// Supply 1 -> R2 5V supply -> P1.6
        /// </remarks>
        /// <param name="supply">Power supply to the query</param>
        /// <returns>MCU port, digipot port and appropriate 3-bit value as struct</returns>
        private PotValue GetPotValue(PowerSupply supply)
        {
            // For an unknown supply the struct stays zeroed and BitsArr is null, so later callers
            // would fail when they index it.
            PotValue struc = new PotValue();

            switch (supply)
            {
                case PowerSupply.VDD:
                    // VDD routing: MCU port value 46, digipot Port1 for reads and R2, Port3 for
                    // writes and R1.
                    struc.PortValue = 46;
                    struc.ReadPort = MCUOperations.DigipotPort.Port1;
                    struc.WritePort = MCUOperations.DigipotPort.Port3;
                    struc.Bit = 1;
                    // The array reference is shared rather than copied, so bits toggled through
                    // the struct persist in _vddConnState.
                    struc.BitsArr = _vddConnState;
                    break;
                default: break;
            }

            return struc;
        }

        /// <summary>
        /// Function that sets the output of a specified pin
        /// </summary>
        /// <param name="name">Pin to toggle the output for</param>
        /// <param name="option">Pin output value to set - 1 (high),
        /// 0 (low) or disconnected state</param>
        /// <exception cref="MCUInterface.CommunicationException"></exception>
        public void PinSet(PinName name, PinOption option)
        {
            if (!this._connected) { return; }

            // DISCONNECTED is only a value that PinGet reports; it cannot be driven.
            if (option == PinOption.DISCONNECTED)
            {
                throw new ArgumentOutOfRangeException("PinSet", "The PinOption state cannot be set to DISCONNECTED");
            }

            RegisterValue reg = GetRegisterValue(name);

            try
            {
                if (option == Si533xFieldEVB.PinOption.LOGIC_0)
                {
                    MCUOperations.ClearMCUBit(_mcu, _evbSerial, reg.MSP430_PORT, reg.MSP430_PIN);
                }
                else if (option == Si533xFieldEVB.PinOption.LOGIC_1)
                {
                    MCUOperations.SetMCUBit(_mcu, _evbSerial, reg.MSP430_PORT, reg.MSP430_PIN);
                }
            }
            catch (CommunicationException exc)
            {
                // The original status is dropped here and only the message is kept.
                throw new CommunicationException("System.NullReferenceException:: " + exc.Message + System.Environment.NewLine + exc.StackTrace);
            }
        }

        /// <summary>
        /// Gets the PinName's current output setting for a test point or LED
        /// </summary>
        /// <param name="name">Pin to query the output value for</param>
        /// <returns>PinOption specifying state of that specific PinName</returns>
        /// <exception cref="MCUInterface.CommunicationException">
        /// <exception cref="System.ArgumentOutOfRangeException">
        public PinOption PinGet(PinName name)
        {
            if (!this._connected)
            {
                return PinOption.DISCONNECTED;
            }

            RegisterValue reg = GetRegisterValue(name);

            try
            {
                byte val = MCUOperations.ReadPinOnPort(_mcu, _evbSerial, reg.MSP430_PORT, reg.MSP430_PIN);

                if (val == 0) { return Si533xFieldEVB.PinOption.LOGIC_0; }
                else if (val == 1) { return Si533xFieldEVB.PinOption.LOGIC_1; }
                else { throw new System.ArgumentOutOfRangeException("PinGet value", "Invalid bit value read at port/pin: '" + name.ToString() + "' with value " + val.ToString()); }
            }
            catch (CommunicationException exc)
            {
                throw new CommunicationException(exc.Status, "Si533xFieldEVB.PinGet() :: " + exc.Message + System.Environment.NewLine + exc.StackTrace);
            }
        }

        /// <summary>
        /// Private function that will try and return a value for a specified PinName type
        /// </summary>
        /// <param name="name">Pin to read its port&pin configuration</param>
        /// <returns>Register value which is a struct - named RegisterValue - that holds ports that turn on/off
        /// a TP or LED pin</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown if unknown PinName with value: ' "+name.ToString()+"' </exception>
        private RegisterValue GetRegisterValue(PinName name)
        {
            // Each pin maps to an MSP430 (port, pin) pair: test points on port 2 pins 0 to 3, LEDs
            // on port 4 pins 1 and 3.
            switch (name)
            {
                case PinName.TP17: return new RegisterValue(2, 0);
                case PinName.TP18: return new RegisterValue(2, 1);
                case PinName.TP19: return new RegisterValue(2, 2);
                case PinName.TP20: return new RegisterValue(2, 3);
                case PinName.FAIL_LED: return new RegisterValue(4, 1);
                case PinName.PASS_LED: return new RegisterValue(4, 3);
                default: throw new System.ArgumentOutOfRangeException("PinSet value", "Invalid pin selection: '" + name.ToString());
            }
        } 
        #endregion
    }
}
