/*
 * Drives an engineering evaluation board through an MCU link. It selects and reads analog
 * voltages, derives supply currents, reads and sets control pins and board signals, programs the
 * digital potentiometers that set supply voltages, switches supply enables and triggers firmware
 * test routines. Most hardware operations first check the connected flag; when it is false they
 * return a sentinel (-999, Disconnected or DISCONNECTED) or return without effect, so the class
 * runs without hardware. ReadDigipotR2Port and SetDigipot skip that check. Open only records the
 * serial number and the flag: the test triggers open and close the MCU around one USB command,
 * while the other operations hand the MCU object and serial number to MCUOperations helpers.
 */
using System;
using System.Linq;
using System.Threading;
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB;
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
    /// <summary>
    /// Holds the connected flag, the serial number and the MCU link that every operation shares. No
    /// hardware is reached until Open or the Connected setter makes the flag true.
    /// </summary>
    public class Si5351EngEvb
    {
        /// <summary>
        /// Board-level signals for SignalGet and SignalSet. The eight I2C enable and relay members
        /// are bits 0 to 7 of register 35, mapped by GetSignalValues. The other ten are pins on MCU
        /// ports 2 and 3, mapped by GetBoardSignal.
        /// </summary>
        public enum Si5351BoardControl
        {
            /// <summary>
            /// 0
            /// </summary>
            TERM_EN,

            /// <summary>
            /// 1
            /// </summary>
            XA_ENB,

            /// <summary>
            /// 2
            /// </summary>
            DRV1_ENB,

            /// <summary>
            /// 3
            /// </summary>
            MCU_P23,

            /// <summary>
            /// 4
            /// </summary>
            MCU_P24,

            /// <summary>
            /// 5
            /// </summary>
            MCU_P25,

            /// <summary>
            /// 6
            /// </summary>
            MCU_P26,

            /// <summary>
            /// 7
            /// </summary>
            MCU_P27,

            /// <summary>
            /// 8
            /// </summary>
            PASS_LED,

            /// <summary>
            /// 9
            /// </summary>
            FAIL_LED,

            /// <summary>
            /// 10
            /// </summary>
            I2C_C3_EN,

            /// <summary>
            /// 11
            /// </summary>
            I2C_C2_EN,

            /// <summary>
            /// 12
            /// </summary>
            I2C_C1_EN,

            /// <summary>
            /// 13
            /// </summary>
            I2C_C0_EN,

            /// <summary>
            /// 14
            /// </summary>
            SPARE_RELAY,

            /// <summary>
            /// 15
            /// </summary>
            VC_RELAY,

            /// <summary>
            /// 16
            /// </summary>
            CLKIN_RELAY,

            /// <summary>
            /// 17
            /// </summary>
            RELAY_TP
        }

        /// <summary>
        /// Supplies that GetDigipotControlSignals maps to a potentiometer address, two wiper ports
        /// and an enable bit. The ordinals differ from MeasCurrSignal, where VDD is last, so
        /// casting one enum to the other picks a different supply.
        /// </summary>
        public enum PowerSupply
        {
            /// <summary>
            /// 0
            /// </summary>
            VDD,

            /// <summary>
            /// 1
            /// </summary>
            VDDOA,

            /// <summary>
            /// 2
            /// </summary>
            VDDOB,

            /// <summary>
            /// 3
            /// </summary>
            VDDOC,

            /// <summary>
            /// 4
            /// </summary>
            VDDOD
        }

        /// <summary>
        /// Preset levels for SetSupply, which turns them into R2 codes 78, 135 and 201.
        /// </summary>
        public enum VoltageType
        {
            /// <summary>
            /// 0
            /// </summary>
            P1V8,

            /// <summary>
            /// 1
            /// </summary>
            P2V5,

            /// <summary>
            /// 2
            /// </summary>
            P3V3
        }

        /// <summary>
        /// Control pins, all on MCU port 0. GetControlPinSignal assigns bits in reverse of the
        /// ordinals, so DRV1_MCU (0) is bit 6 and C0_MCU (6) is bit 0.
        /// </summary>
        public enum Si5351ControlPin
        {
            /// <summary>
            /// 0
            /// </summary>
            DRV1_MCU,

            /// <summary>
            /// 1
            /// </summary>
            XA_MCU,

            /// <summary>
            /// 2
            /// </summary>
            C4_MCU,

            /// <summary>
            /// 3
            /// </summary>
            C3_MCU,

            /// <summary>
            /// 4
            /// </summary>
            C2_MCU,

            /// <summary>
            /// 5
            /// </summary>
            C1_MCU,

            /// <summary>
            ///  6
            /// </summary>
            C0_MCU
        }

        /// <summary>
        /// Analog points that SelectMeasSignal routes to the voltage reading. Each point maps to
        /// one of eight channels on multiplexer 76, 77 or 78.
        /// </summary>
        public enum MeasSignal
        {
            /// <summary>
            /// 0
            /// </summary>
            VDDOA_PIN,

            /// <summary>
            /// 1
            /// </summary>
            VDDOA_REG,

            /// <summary>
            /// 2
            /// </summary>
            VDDOB_PIN,

            /// <summary>
            /// 3
            /// </summary>
            VDDOB_REG,

            /// <summary>
            /// 4
            /// </summary>
            VDDOC_REG,

            /// <summary>
            /// 5
            /// </summary>
            VDDOC_PIN,

            /// <summary>
            /// 6
            /// </summary>
            VDDOD_REG,

            /// <summary>
            /// 7
            /// </summary>
            VDDOD_PIN,

            /// <summary>
            /// 8
            /// </summary>
            VDD_REG,

            /// <summary>
            /// 9
            /// </summary>
            VDD_PIN,

            /// <summary>
            /// 10
            /// </summary>
            P1V2,

            /// <summary>
            /// 11
            /// </summary>
            P3V3,

            /// <summary>
            /// 12
            /// </summary>
            P5V,

            /// <summary>
            /// 13
            /// </summary>
            VDDOA_SENSE,

            /// <summary>
            /// 14
            /// </summary>
            VDDOB_SENSE,

            /// <summary>
            /// 15
            /// </summary>
            VDDOC_SENSE,

            /// <summary>
            /// 16
            /// </summary>
            VDDOD_SENSE,

            /// <summary>
            /// 17
            /// </summary>
            VDD_SENSE
        }

        /// <summary>
        /// Rails whose current MeasureCurrent derives from the PIN and REG voltages of the same
        /// rail.
        /// </summary>
        public enum MeasCurrSignal
        {
            /// <summary>
            /// 0
            /// </summary>
            VDDOA,

            /// <summary>
            /// 1
            /// </summary>
            VDDOB,

            /// <summary>
            /// 2
            /// </summary>
            VDDOC,

            /// <summary>
            /// 3
            /// </summary>
            VDDOD,

            /// <summary>
            /// 4
            /// </summary>
            VDD
        }

        /// <summary>
        /// Result of SignalGet. Disconnected is returned only when the board is not connected.
        /// </summary>
        public enum SignalState
        {
            /// <summary>
            /// 0
            /// </summary>
            Logic0,

            /// <summary>
            /// 1
            /// </summary>
            Logic1,

            /// <summary>
            /// 2
            /// </summary>
            Disconnected
        }

        /// <summary>
        /// Pin states for PinGet and PinSet. PinSet rejects DISCONNECTED. HIGHZ means the drive bit
        /// is cleared while the port bit is left set.
        /// </summary>
        public enum PinOption
        {
            /// <summary>
            /// 0
            /// </summary>
            LOGIC0,

            /// <summary>
            /// 1
            /// </summary>
            LOGIC1,

            /// <summary>
            /// 2
            /// </summary>
            DISCONNECTED,

            /// <summary>
            /// 3
            /// </summary>
            HIGHZ
        }

        /// <summary>
        /// Register location of a board signal. DoARead is called with addr and rd, DoAWrite with
        /// addr and wr, and bit selects the bit within the byte. GetSignalValues fills every entry
        /// with address 35, read code 1 and write code 3.
        /// </summary>
        protected class SignalValues
        {
            public byte addr;
            public byte wr;
            public byte rd;
            public byte bit;
            public SignalValues()
            {

            }

        }

        protected static byte GPIO_WRITE_PORT_0 = 0x55;

        protected static byte GPIO_WRITE_PORT_1 = 0x37;

        protected static byte GPIO_READ_PORT_0 = 0x56;

        protected static byte GPIO_READ_PORT_1 = 0x38;

        public static byte DIGIPOT_R1_VALUE = 78;

        /// <summary>
        /// The 1V8, 2V5 and 3V3 codes equal the numbers hard-coded in SetSupply(PowerSupply,
        /// VoltageType). SetDigipot accepts any byte as its R2 value, these included.
        /// </summary>
        public static byte DIGIPOT_R2_VALUE_3V3 = 201;
        public static byte DIGIPOT_R2_VALUE_2V5 = 135;
        public static byte DIGIPOT_R2_VALUE_1V8 = 78;
        public static byte DIGIPOT_R2_VALUE_1V5 = 58;
        public static byte DIGIPOT_R2_VALUE_0V9 = 13;
        public static byte DIGIPOT_R2_VALUE_1V25 = 45;
        public static byte DIGIPOT_R2_VALUE_1V48 = 53;

        /// <summary>
        /// When false, operations return early with a sentinel or do nothing. Set by Open or the
        /// Connected property.
        /// </summary>
        protected bool _connected;

        /// <summary>
        /// Serial number passed with every MCU call to pick the USB device.
        /// </summary>
        protected string _sn;

        /// <summary>
        /// MCU link shared by all operations. The test triggers open and close it themselves; the
        /// other calls pass it to MCUOperations.
        /// </summary>
        protected F32xMCUCommunication _mcu;

        #region constructor
        /// <summary>
        /// Starts disconnected, with the default serial number and a new MCU link.
        /// </summary>
        public Si5351EngEvb()
        {
            _connected = false;
            _sn = Identifier.EVB_IDENTIFIER; // default serial number
            _mcu = new F32xMCUCommunication();
        }

        /// <summary>
        /// Runs the default constructor first, so the link it creates is replaced by the supplied
        /// one while the flag and serial defaults stay.
        /// </summary>
        public Si5351EngEvb(F32xMCUCommunication mcu)
            : this()
        {
            _mcu = mcu;
        }

        #endregion

        #region Open / connect / disconnect
        /// <summary>
        /// User must supply USB device serial number. Use overload this.Open() if using default,
        /// not reccommended if multiple Valmerix USB devices are connected to host.
        /// </summary>
        /// <param name="evbSerialNumber">device serial number, exactly true, "" for no device</param>
        public void Open(string evbSerialNumber, bool connect)
        {
            // Only stores the values. No USB device is opened here; each operation reaches the MCU
            // when it runs.
            _connected = connect;
            _sn = evbSerialNumber;
        }

        /// <summary>
        /// If true, methods will perform operations on MCU
        /// 
        /// If false, methods will still run to the extent possible, but won't handle the MCU attempting
        /// to send/receive data from the addressable board. Used for testing in absence of actual hardware.
        /// </summary>
        /// <value><c>true</c> if connected; otherwise, <c>false</c>.</value>
        public bool Connected
        {
            get
            {
                return _connected;
            }
            set
            {
                _connected = value;
            }
        }
        #endregion

        #region high level test procedure triggers
        /// <summary>
        /// Sends the single command byte 98 in one USB transaction. It opens the MCU by serial
        /// number before the transaction and closes it after. When not connected it returns without
        /// effect.
        /// </summary>
        public void RunVDDOATestMode()
        {
            if (_connected)
            {
                try
                {
                    _mcu.Open(_sn);

                    byte[] response = _mcu.DoUSBTransaction(new byte[] { (byte)98 }, 1, 0);

                    _mcu.Close();
                }
                catch (CommunicationException ce)
                {
                    // The status of the caught exception is kept and its message is extended, so
                    // the caller sees which trigger failed.
                    throw new CommunicationException(ce.Status, "Si5351 Engineering EVB MCU fails to RunVDDOATestMode()\n" + ce.Message + "\n" + ce.StackTrace);
                }
            }
        }

        /// <summary>
        /// Works like the overload above but sends command 0x64 followed by the delay byte, so the
        /// delay is limited to 0 to 255 ms.
        /// </summary>
        public void RunVDDOATestMode(byte delay_ms)
        {
            if (_connected)
            {
                try
                {
                    _mcu.Open(_sn);

                    byte[] response = _mcu.DoUSBTransaction(new byte[] { (byte)0x64, delay_ms }, 1, 0);

                    _mcu.Close();
                }
                catch (CommunicationException ce)
                {
                    throw new CommunicationException(ce.Status, "Si5351 Engineering EVB MCU fails to RunVDDOATestMode()\n" + ce.Message + "\n" + ce.StackTrace);
                }
            }
        }

        /// <param name="wait_us">wait in microseconds. must be a multiple of 100</param>
        public void RunC4Toggle(int wait_us)
        {
            byte waitDivFactor = 100;
            // This check runs before the connected flag, so a value under 100 throws even without
            // hardware. Values that are not multiples of 100 are accepted and truncated below.
            if (wait_us < waitDivFactor)
            {
                throw new System.ArgumentOutOfRangeException("wait_us", "must be a multiple of 100");
            }
            // Integer division gives the count of 100 µs steps; for example, 250 gives 2. In the
            // default unchecked context the cast keeps only the low byte, so 25600 gives 0.
            byte waitDiv = (byte)(wait_us / waitDivFactor);


            if (_connected)
            {
                try
                {
                    _mcu.Open(_sn);

                    // Command 0x63 followed by the step count.
                    byte[] response = _mcu.DoUSBTransaction(new byte[] { (byte)0x63, waitDiv }, 1, 0);

                    _mcu.Close();
                }
                catch (CommunicationException ce)
                {
                    throw new CommunicationException(ce.Status, "Si5351 Engineering EVB MCU fails to RunC4Toggle()\n" + ce.Message + "\n" + ce.StackTrace);
                }
            }
        }
        #endregion

        #region measurements
        /// <summary>
        /// Returns -999 when not connected. Otherwise it routes the signal through the
        /// multiplexers, waits 5 ms, reads a raw value and scales it to volts.
        /// </summary>
        public double MeasureVoltage(MeasSignal signal)
        {
            double v = 0;

            if (_connected)
            {
                // Scaling is raw / 1024 * 2.5 * 2, so a reading of 512 gives 2.5 V and 1024 gives
                // 5 V. The sleep separates the multiplexer switch from the reading.
                try
                {
                    // set MCU to monitor signal headers
                    SelectMeasSignal(signal);

                    // wait
                    Thread.Sleep(5);

                    // do the reading
                    v = MCUOperations.ReadVoltage(_mcu, _sn);

                    // convert
                    v = v / 1024 * 2.5 * 2; // already in volts for VCC,3.3,5.0 measurements
                }
                catch (CommunicationException ce)
                {
                    // The signal name is added to the message; MeasureCurrent wraps this exception
                    // again under its own name.
                    throw new CommunicationException(ce.Status, "Si5351 Engineering EVB MCU fails to MeasureVoltage()\n" + signal.ToString() + "\n" + ce.Message + "\n" + ce.StackTrace);
                }
            }
            else
            {
                v = -999;
            }

            return v;
        }

        /// <summary>
        /// Reads the PIN and REG voltages of the rail one after the other and divides their
        /// difference by the 20 ohm sense resistance, returning mA. For example, 2.50 V and 2.30 V
        /// give 0.2 / 20 * 1000 = 10 mA.
        /// </summary>
        public double MeasureCurrent(MeasCurrSignal signal)
        {
            double i = 0;

            double res = 20; // resistance across sense resistor in ohms
            // Both ends start at the same point, so a value outside the switch gives 0 mA when
            // connected.
            MeasSignal high = MeasSignal.VDDOA_REG;
            MeasSignal low = MeasSignal.VDDOA_REG;
            switch (signal)
            {
                case MeasCurrSignal.VDD:
                    high = MeasSignal.VDD_PIN;
                    low = MeasSignal.VDD_REG;
                    break;
                case MeasCurrSignal.VDDOA:
                    high = MeasSignal.VDDOA_PIN;
                    low = MeasSignal.VDDOA_REG;
                    break;
                case MeasCurrSignal.VDDOB:
                    high = MeasSignal.VDDOB_PIN;
                    low = MeasSignal.VDDOB_REG;
                    break;
                case MeasCurrSignal.VDDOC:
                    high = MeasSignal.VDDOC_PIN;
                    low = MeasSignal.VDDOC_REG;
                    break;
                case MeasCurrSignal.VDDOD:
                    high = MeasSignal.VDDOD_PIN;
                    low = MeasSignal.VDDOD_REG;
                    break;
            }

            if (_connected)
            {
                try
                {
                    // The two readings are separate selections, each with its own 5 ms wait, not
                    // one simultaneous sample. A negative result means REG read higher than PIN.
                    double highV = MeasureVoltage(high);
                    double lowV = MeasureVoltage(low);
                    i = (highV - lowV) / res * 1000; // in mA
                }
                catch (CommunicationException ce)
                {
                    throw new CommunicationException(ce.Status, "Si5351 Engineering EVB MCU fails to MeasureCurrent()\n" + signal.ToString() + "\n" + ce.Message + "\n" + ce.StackTrace);
                }
            }
            else
            {
                // The -999 sentinel is returned as is, matching MeasureVoltage, not a computed
                // current.
                i = -999;
                return i;
            }

            return i;
        }

        /// <summary>
        /// Maps the signal to a multiplexer address (76, 77 or 78) and a channel from 0 to 7,
        /// covering every MeasSignal member. A value outside the enum falls through with address 0
        /// and channel 0.
        /// </summary>
        private void SelectMeasSignal(MeasSignal signal)
        {
            byte multiplexer = (byte)0;
            byte addr = (byte)0;

            switch (signal)
            {
                case MeasSignal.P1V2:
                    multiplexer = (byte)78;
                    addr = (byte)5;
                    break;
                case MeasSignal.P3V3:
                    multiplexer = (byte)78;
                    addr = (byte)6;
                    break;
                case MeasSignal.P5V:
                    multiplexer = (byte)78;
                    addr = (byte)7;
                    break;
                case MeasSignal.VDD_PIN:
                    multiplexer = (byte)77;
                    addr = (byte)4;
                    break;
                case MeasSignal.VDD_REG:
                    multiplexer = (byte)77;
                    addr = (byte)5;
                    break;
                case MeasSignal.VDD_SENSE:
                    multiplexer = (byte)76;
                    addr = (byte)2;
                    break;
                case MeasSignal.VDDOA_PIN:
                    multiplexer = (byte)78;
                    addr = (byte)0;
                    break;
                case MeasSignal.VDDOA_REG:
                    multiplexer = (byte)78;
                    addr = (byte)1;
                    break;
                case MeasSignal.VDDOA_SENSE:
                    multiplexer = (byte)76;
                    addr = (byte)4;
                    break;
                case MeasSignal.VDDOB_PIN:
                    multiplexer = (byte)77;
                    addr = (byte)6;
                    break;
                case MeasSignal.VDDOB_REG:
                    multiplexer = (byte)77;
                    addr = (byte)7;
                    break;
                case MeasSignal.VDDOB_SENSE:
                    multiplexer = (byte)76;
                    addr = (byte)3;
                    break;
                case MeasSignal.VDDOC_PIN:
                    multiplexer = (byte)77;
                    addr = (byte)2;
                    break;
                case MeasSignal.VDDOC_REG:
                    multiplexer = (byte)77;
                    addr = (byte)3;
                    break;
                case MeasSignal.VDDOC_SENSE:
                    multiplexer = (byte)76;
                    addr = (byte)1;
                    break;
                case MeasSignal.VDDOD_PIN:
                    multiplexer = (byte)77;
                    addr = (byte)0;
                    break;
                case MeasSignal.VDDOD_REG:
                    multiplexer = (byte)77;
                    addr = (byte)1;
                    break;
                case MeasSignal.VDDOD_SENSE:
                    multiplexer = (byte)76;
                    addr = (byte)0;
                    break;
            }

            // All three multiplexers are written with 0 before the chosen one is set. After the
            // call exactly one channel bit is set across them, whatever was selected before.
            MCUOperations.DoAWrite(_mcu, _sn, (byte)77, (byte)1, (byte)0); // direction 0 -> input
            MCUOperations.DoAWrite(_mcu, _sn, (byte)78, (byte)1, (byte)0);
            MCUOperations.DoAWrite(_mcu, _sn, (byte)76, (byte)1, (byte)0);

            // Turns the channel number into a one-hot byte. VDDOB_SENSE is channel 3 on
            // multiplexer 76, giving 2^3 = 8; channel 7 gives 128, so the cast always fits.
            byte muxValue = (byte)Math.Pow(2, (double)addr);
            MCUOperations.DoAWrite(_mcu, _sn, multiplexer, (byte)1, muxValue); // direction 1 -> output, set registers for measurement
        }
        #endregion

        #region control pins
        /// <summary>
        /// Returns DISCONNECTED without contacting the MCU when not connected. Otherwise it reads
        /// the port's drive-state byte and the pin level. A set drive bit means the pin is driven,
        /// and its level gives LOGIC0 or LOGIC1; a clear drive bit with level 1 means HIGHZ.
        /// </summary>
        public PinOption PinGet(Si5351ControlPin pin)
        {
            if (_connected == false)
            {
                return PinOption.DISCONNECTED;
            }

            MCUSignal signal = GetControlPinSignal(pin);
            try
            {
                byte ds = MCUOperations.QueryDriveState(_mcu, _sn, signal.MCUWire);

                byte pinLevel = MCUOperations.ReadPinOnPort(_mcu, _sn, signal.MCUWire, signal.bit);
                // Mask of the pin's bit. C3_MCU is bit 3, so the mask is 8; drive state 0x08 with
                // level 1 gives LOGIC1.
                if ((ds & (byte)Math.Pow(2, (double)signal.bit)) > 0)
                {
                    // pin is being driven, pins are strong, ignore P1 pin state
                    if (pinLevel == 0)
                    {
                        return PinOption.LOGIC0;
                    }
                    else if (pinLevel == 1)
                    {
                        return PinOption.LOGIC1;
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException(pin.ToString(), "Si5351 Engineering EVB MCU could not get level of pin");
                    }
                }
                else
                {
                    // pin on high impedance, so P1 pin reading indicate high Z
                    if (pinLevel == 1)
                    {
                        return PinOption.HIGHZ;
                    }
                    else
                    {
                        // Level 0 with the drive bit clear matches no state PinSet produces, since
                        // its HIGHZ path leaves the port bit set. This
                        // ArgumentOutOfRangeException, like the one above, is not caught by the
                        // CommunicationException handler.
                        throw new ArgumentOutOfRangeException(pin.ToString(), "Si5351 Engineering EVB MCU cannot determine if pin is high impedance");
                    }
                }
            }
            catch (CommunicationException ce)
            {
                throw new CommunicationException(ce.Status, "Si5351 Engineering EVB MCU fails to PinGet()\n" + ce.Message + "\n" + ce.StackTrace); ;
            }
        }

        /// <summary>
        /// Does nothing when not connected, and throws for DISCONNECTED. For HIGHZ it clears the
        /// drive bit, then sets the port bit. For LOGIC0 or LOGIC1 it writes the port bit first,
        /// then enables drive.
        /// </summary>
        public void PinSet(Si5351ControlPin pin, PinOption option)
        {
            if (_connected == false)
            {
                return;
            }

            if (option == PinOption.DISCONNECTED)
            {
                // disconnected doesn't make any sense in set context
                throw new ArgumentOutOfRangeException("option", "Si5351 Engineering EVB MCU cannot set to disconnected");
            }

            MCUSignal signal = GetControlPinSignal(pin);
            try
            {
                // Clearing drive before setting the port bit keeps a pin that was being driven
                // from briefly driving high.
                if (option == PinOption.HIGHZ)
                {
                    MCUOperations.ClearDriveState(_mcu, _sn, signal.MCUWire, signal.bit);
                    MCUOperations.SetMCUBit(_mcu, _sn, signal.MCUWire, signal.bit);
                }
                else
                {
                    if (option == PinOption.LOGIC0)
                    {
                        MCUOperations.ClearMCUBit(_mcu, _sn, signal.MCUWire, signal.bit);
                    }
                    else if (option == PinOption.LOGIC1)
                    {
                        MCUOperations.SetMCUBit(_mcu, _sn, signal.MCUWire, signal.bit);
                    }
                    // Drive is enabled last, so the pin starts out at the level just written
                    // rather than the previous port value.
                    MCUOperations.SetDriveState(_mcu, _sn, signal.MCUWire, signal.bit);
                }
            }
            catch (CommunicationException ce)
            {
                // This rethrow uses the message-only constructor, so the new exception carries no
                // status from ce.
                throw new CommunicationException("Si5351 Engineering EVB MCU fails to PinSet()\n" + ce.Message + "\n" + ce.StackTrace);
            }
        }

        /// <summary>
        /// All control pins sit on port 0. An unlisted value maps to bit 0, the same as C0_MCU.
        /// </summary>
        private MCUSignal GetControlPinSignal(Si5351ControlPin pin)
        {
            switch (pin)
            {
                case Si5351ControlPin.C0_MCU:
                    return new MCUSignal(0, (byte)0);
                case Si5351ControlPin.C1_MCU:
                    return new MCUSignal(0, (byte)1);
                case Si5351ControlPin.C2_MCU:
                    return new MCUSignal(0, (byte)2);
                case Si5351ControlPin.C3_MCU:
                    return new MCUSignal(0, (byte)3);
                case Si5351ControlPin.C4_MCU:
                    return new MCUSignal(0, (byte)4);
                case Si5351ControlPin.XA_MCU:
                    return new MCUSignal(0, (byte)5);
                case Si5351ControlPin.DRV1_MCU:
                    return new MCUSignal(0, (byte)6);
                default:
                    return new MCUSignal(0, (byte)0);
            }
        }
        #endregion

        #region general signals
        /// <summary>
        /// Returns Disconnected when not connected. Signals with a register entry are read from
        /// register 35 and reduced to their bit. The rest are read as a port pin level, where any
        /// nonzero level counts as Logic1.
        /// </summary>
        public SignalState SignalGet(Si5351BoardControl signal)
        {
            if (_connected == false)
            {
                return SignalState.Disconnected;
            }

            SignalValues SciSignal = GetSignalValues(signal);
            // A null entry marks a signal that lives on an MCU port rather than in the register.
            if (SciSignal == null)
            {
                MCUSignal MciSignal = GetBoardSignal(signal);
                try
                {
                    byte pinLevel = MCUOperations.ReadPinOnPort(_mcu, _sn, MciSignal.MCUWire, MciSignal.bit);
                    if (pinLevel == 0)
                    {
                        return SignalState.Logic0;
                    }
                    else
                    {
                        return SignalState.Logic1; // short of garbage
                    }
                }
                catch (CommunicationException ce)
                {
                    throw new CommunicationException("Si5351 Engineering EVB MCU fails to SignalGet()\n" + signal.ToString() + "\n" + ce.Message + "\n" + ce.StackTrace);
                }
            }
            else
            {
                try
                {
                    // Masks and shifts the chosen bit. For CLKIN_RELAY, bit 4: register 0x30 &
                    // 0x10 = 0x10, shifted right by 4 gives 1, so Logic1.
                    byte bitVal = (byte)Math.Pow(2, (double)SciSignal.bit);
                    byte val = MCUOperations.DoARead(_mcu, _sn, SciSignal.addr, SciSignal.rd);
                    val = (byte)((val & bitVal) >> SciSignal.bit);
                    if (val == 0)
                    {
                        return SignalState.Logic0;
                    }
                    else if (val == 1)
                    {
                        return SignalState.Logic1;
                    }
                    else
                    {
                        throw new Exception("Si5351 Engineering EVB MCU signal not 0 or 1, invalid. Value = " + val.ToString());
                    }
                }
                catch (CommunicationException ce)
                {
                    throw new CommunicationException("Si5351 Engineering EVB MCU fails to SignalGet()\n" + signal.ToString() + "\n" + ce.Message + "\n" + ce.StackTrace);
                }
            }
        }

        /// <summary>
        /// Does nothing when not connected. Port pins are set or cleared directly. Register signals
        /// are read, changed and written back, so the other seven bits of register 35 keep their
        /// values.
        /// </summary>
        public void SignalSet(Si5351BoardControl signal, SignalState state)
        {
            if (_connected == false)
            {
                return;
            }

            SignalValues SciSignal = GetSignalValues(signal);
            if (SciSignal == null)
            {
                MCUSignal MciSignal = GetBoardSignal(signal);
                try
                {
                    if (state == SignalState.Logic0)
                    {
                        MCUOperations.ClearMCUBit(_mcu, _sn, MciSignal.MCUWire, MciSignal.bit);
                    }
                    else if (state == SignalState.Logic1)
                    {
                        MCUOperations.SetMCUBit(_mcu, _sn, MciSignal.MCUWire, MciSignal.bit);
                    }
                }
                catch (CommunicationException ce)
                {
                    throw new CommunicationException("Si5351 Engineering EVB MCU fails to SignalSet()\n" + signal.ToString() + " -> " + state.ToString() + "\n" + ce.Message + "\n" + ce.StackTrace);
                }
            }
            else
            {
                try
                {
                    // Read and write use different codes, 1 and 3, on the same address 35. For
                    // example, setting VC_RELAY (bit 5) when the read gives 0x01 writes 0x21.
                    byte val = MCUOperations.DoARead(_mcu, _sn, SciSignal.addr, SciSignal.rd); // read register

                    byte newVal = (byte)0;
                    if (state == SignalState.Logic0)
                    {
                        newVal = MCUOperations.ClearBit(SciSignal.bit, val);
                    }
                    else if (state == SignalState.Logic1)
                    {
                        newVal = MCUOperations.SetBit(SciSignal.bit, val);
                    }
                    MCUOperations.DoAWrite(_mcu, _sn, SciSignal.addr, SciSignal.wr, newVal);
                }
                catch (CommunicationException ce)
                {
                    throw new CommunicationException(ce.Status, "Si5351 Engineering EVB MCU fails to SignalSet()\n" + signal.ToString() + " -> " + state.ToString() + "\n" + ce.Message + "\n" + ce.StackTrace);
                }
            }
        }

        /// <summary>
        /// Returns the register location for the eight I2C enable and relay signals, with the bit
        /// equal to their order from I2C_C0_EN (0) to RELAY_TP (7). It returns null for every other
        /// value, which sends callers down the port-pin path.
        /// </summary>
        private SignalValues GetSignalValues(Si5351BoardControl signal)
        {
            byte addr = (byte)35;
            byte wr = (byte)0;
            byte rd = (byte)0;
            byte bit = (byte)0;

            switch (signal)
            {
                case Si5351BoardControl.I2C_C0_EN:
                    wr = (byte)3;
                    rd = (byte)1;
                    bit = (byte)0;
                    break;
                case Si5351BoardControl.I2C_C1_EN:
                    wr = (byte)3;
                    rd = (byte)1;
                    bit = (byte)1;
                    break;
                case Si5351BoardControl.I2C_C2_EN:
                    wr = (byte)3;
                    rd = (byte)1;
                    bit = (byte)2;
                    break;
                case Si5351BoardControl.I2C_C3_EN:
                    wr = (byte)3;
                    rd = (byte)1;
                    bit = (byte)3;
                    break;
                case Si5351BoardControl.CLKIN_RELAY:
                    wr = (byte)3;
                    rd = (byte)1;
                    bit = (byte)4;
                    break;
                case Si5351BoardControl.VC_RELAY:
                    wr = (byte)3;
                    rd = (byte)1;
                    bit = (byte)5;
                    break;
                case Si5351BoardControl.SPARE_RELAY:
                    wr = (byte)3;
                    rd = (byte)1;
                    bit = (byte)6;
                    break;
                case Si5351BoardControl.RELAY_TP:
                    wr = (byte)3;
                    rd = (byte)1;
                    bit = (byte)7;
                    break;
                default:
                    return null;
            }

            SignalValues retVal = new SignalValues();
            retVal.addr = addr;
            retVal.bit = bit;
            retVal.rd = rd;
            retVal.wr = wr;

            return retVal;
        }

        /// <summary>
        /// Port and bit for the ten signals not kept in register 35: the enable and MCU_P2x lines
        /// on port 2, and the pass and fail LEDs on port 3. Any other value throws
        /// ArgumentOutOfRangeException, which SignalGet and SignalSet do not catch.
        /// </summary>
        private MCUSignal GetBoardSignal(Si5351BoardControl signal)
        {
            switch (signal)
            {
                case Si5351BoardControl.DRV1_ENB:
                    return new MCUSignal(2, (byte)2); // Si5350/51/54 Expansion, Si533x CLK1 EN Active High

                case Si5351BoardControl.FAIL_LED:
                    return new MCUSignal(3, (byte)0);

                case Si5351BoardControl.MCU_P23:
                    return new MCUSignal(2, (byte)3); // LED

                case Si5351BoardControl.MCU_P24:
                    return new MCUSignal(2, (byte)4);// LED

                case Si5351BoardControl.MCU_P25:
                    return new MCUSignal(2, (byte)5); // LED

                case Si5351BoardControl.MCU_P26:
                    return new MCUSignal(2, (byte)6); // LED

                case Si5351BoardControl.MCU_P27:
                    return new MCUSignal(2, (byte)7); // LED

                case Si5351BoardControl.PASS_LED:
                    return new MCUSignal(3, (byte)1);

                case Si5351BoardControl.TERM_EN:
                    return new MCUSignal(2, (byte)0); // Si5350/51 Expansion, Si533x->CLK0 EN Active High

                case Si5351BoardControl.XA_ENB:
                    return new MCUSignal(2, (byte)1); // Si5350/51/54 Expansion, Si533x CLK1 EN Active High

                default:
                    throw new ArgumentOutOfRangeException("signal", "Si5351 Engineering EVB MCU invalid signal = " + signal.ToString()); ;
            }
        }
        #endregion

        #region VDD power supply methods:setting voltages, enabling supplies
        /// <summary>
        /// Does nothing when not connected. Otherwise it turns the preset into an R2 code and has
        /// SetDigipot write both potentiometer wipers.
        /// </summary>
        public void SetSupply(PowerSupply supply, VoltageType voltage)
        {
            if (_connected == false)
            {
                return;
            }

            // A value outside the three presets leaves the code at 0.
            byte digipotR2Value = (byte)0;
            switch (voltage)
            {
                case VoltageType.P1V8:
                    digipotR2Value = (byte)78;
                    break;
                case VoltageType.P2V5:
                    digipotR2Value = (byte)135;
                    break;
                case VoltageType.P3V3:
                    digipotR2Value = (byte)201;
                    break;
            }
            SetDigipot(supply, digipotR2Value);
        }

        /// <summary>
        /// Does nothing when not connected. Otherwise it converts a voltage to an R2 code with
        /// round((V / 0.8 - 1) * 62), clamped to 0..255. For 3.3 V: 3.3 / 0.8 = 4.125, minus 1 is
        /// 3.125, times 62 is 193.75, rounded to 194. Inputs below 0.8 V give 0 and inputs above
        /// about 4.09 V give 255.
        /// </summary>
        public void SetSupply(PowerSupply supply, double voltageVolts)
        {
            if (_connected == false)
            {
                return;
            }

            byte digipotR2Value = (byte)0;

            double num = (voltageVolts / 0.8 - 1) * 62;
            // The bounds are tested on the unrounded value before the cast, so the byte conversion
            // stays in range. Math.Round rounds exact halves to the even neighbour.
            if (Math.Sign(num) == -1)
            {
                digipotR2Value = (byte)0;
            }
            else if (num > 255)
            {
                digipotR2Value = (byte)255;
            }
            else
            {
                digipotR2Value = (byte)(Math.Round((voltageVolts / 0.8 - 1) * 62));
            }
            SetDigipot(supply, digipotR2Value);
        }

        /// <summary>
        /// Does nothing when not connected. Reads register 35 with code 0, sets or clears the
        /// supply's enable bit and writes the byte back with code 2, so the other supplies' enable
        /// bits are kept. For VDDOB (bit 3), enabling when the read gives 0x05 writes 0x0D.
        /// </summary>
        public void EnableSupply(PowerSupply supply, bool enable)
        {
            if (_connected == false)
            {
                return;
            }

            DigipotControlSignals Signal = GetDigipotControlSignals(supply);
            try
            {
                // Same address 35 as the board signals, but with codes 0 and 2 instead of the 1
                // and 3 used by SignalGet and SignalSet.
                byte oldVal = MCUOperations.DoARead(_mcu, _sn, (byte)35, (byte)0x00);

                byte newVal = (byte)0;
                if (enable == false)
                {
                    newVal = MCUOperations.ClearBit(Signal.EnableBit, oldVal);
                }
                else if (enable == true)
                {
                    newVal = MCUOperations.SetBit(Signal.EnableBit, oldVal);
                }

                MCUOperations.DoAWrite(_mcu, _sn, (byte)35, (byte)0x02, newVal);
            }
            catch (CommunicationException ce)
            {
                throw new CommunicationException(ce.Status, "Si5351 Engineering EVB MCU fails to EnableSupply(" + supply.ToString() + ")\n" + ce.Message + "\n" + ce.StackTrace);
            }
        }

        /// <summary>
        /// Has no connected check, so it contacts the MCU even when the flag is false. It writes an
        /// instruction naming the supply's R2 port, then reads that same port.
        /// </summary>
        public byte ReadDigipotR2Port(PowerSupply supply)
        {
            DigipotControlSignals signal = GetDigipotControlSignals(supply);
            try
            {
                MCUOperations.Digipot5254WriteInstruction(_mcu, _sn, signal.Address, signal.R2Port);
                return MCUOperations.Digipot5254Read(_mcu, _sn, signal.Address, signal.R2Port);
            }
            catch (CommunicationException ce)
            {
                throw new CommunicationException(ce.Status, "Si5351 Engineering EVB: EVB MCU fails to ReadDigipotR2Port(" + supply.ToString() + ")\n" + ce.Message + "\n" + ce.StackTrace);
            }
        }

        /// <summary>
        /// Writes R1 with the fixed value 0xC1, then R2 with the given code, on the potentiometer
        /// and ports chosen for the supply. It has no connected check of its own; SetSupply makes
        /// that check before calling it.
        /// </summary>
        public void SetDigipot(PowerSupply supply, byte digipotR2Value)
        {
            DigipotControlSignals signal = GetDigipotControlSignals(supply);

            // Separate try blocks let the message name which wiper write failed and with what
            // value. A failure on R1 leaves R2 unwritten.
            try
            {
                MCUOperations.Digipot5254Write(_mcu, _sn, signal.Address, signal.R1Port, 0xC1);
            }
            catch (CommunicationException ce)
            {
                throw new CommunicationException(ce.Status, "Si5351 Engineering EVB MCU fails to Set Digipot R1 for " + supply.ToString() + " to " + 0xC1.ToString() + "\n" + ce.Message + "\n" + ce.StackTrace);
            }
            try
            {
                MCUOperations.Digipot5254Write(_mcu, _sn, signal.Address, signal.R2Port, digipotR2Value);
            }
            catch (CommunicationException ce)
            {
                throw new CommunicationException(ce.Status, "Si5351 Engineering EVB MCU fails to Set Digipot R2 for " + supply.ToString() + " to " + digipotR2Value.ToString() + "\n" + ce.Message + "\n" + ce.StackTrace);
            }
        }

        /// <summary>
        /// Returns the potentiometer address, the two wiper ports and the enable bit for the
        /// supply. Address 0x2D serves VDD and VDDOB, 0x2C serves VDDOC and VDDOD, and 0x2E serves
        /// VDDOA alone; enable bits 0 to 4 are each used once. An unlisted value returns the object
        /// with default field values.
        /// </summary>
        private DigipotControlSignals GetDigipotControlSignals(PowerSupply supply)
        {
            DigipotControlSignals signals = new DigipotControlSignals();

            switch (supply)
            {
                case PowerSupply.VDD:
                    signals.Address = 0x2D;
                    signals.EnableBit = (byte)2;
                    signals.R1Port = MCUOperations.DigipotPort.Port2; // both Port2
                    signals.R2Port = MCUOperations.DigipotPort.Port1; // both Port1
                    break;
                case PowerSupply.VDDOA:
                    signals.Address = 0x2E;
                    signals.EnableBit = (byte)4;
                    signals.R1Port = MCUOperations.DigipotPort.Port2;
                    signals.R2Port = MCUOperations.DigipotPort.Port1;
                    break;
                case PowerSupply.VDDOB:
                    signals.Address = 0x2D;
                    signals.EnableBit = (byte)3;
                    signals.R1Port = MCUOperations.DigipotPort.Port3;
                    signals.R2Port = MCUOperations.DigipotPort.Port4;
                    break;
                case PowerSupply.VDDOC:
                    signals.Address = 0x2C;
                    signals.EnableBit = (byte)1;
                    signals.R1Port = MCUOperations.DigipotPort.Port3;
                    signals.R2Port = MCUOperations.DigipotPort.Port4;
                    break;
                case PowerSupply.VDDOD:
                    signals.Address = 0x2C;
                    signals.EnableBit = (byte)0;
                    signals.R1Port = MCUOperations.DigipotPort.Port2;
                    signals.R2Port = MCUOperations.DigipotPort.Port1;
                    break;
            }
            return signals;
        }
        #endregion

        #region helper classes
        /// <summary>
        /// Port number and bit position of a pin on the MCU.
        /// </summary>
        private class MCUSignal
        {
            public byte MCUWire; // 0,1, ... for P0, P1 ...
            public byte bit; // 0,1... lsb is 0

            public MCUSignal(byte mcuWire, byte b)
            {
                this.bit = b;
                this.MCUWire = mcuWire;
            }
        }

        /// <summary>
        /// Potentiometer address, its R1 and R2 ports, and the bit in register 35 that enables the
        /// supply.
        /// </summary>
        private class DigipotControlSignals
        {
            public byte Address;
            public MCUOperations.DigipotPort R1Port;
            public MCUOperations.DigipotPort R2Port;
            public byte EnableBit; // relay control

            public DigipotControlSignals()
            {
            }
        }
        #endregion
    }
}
