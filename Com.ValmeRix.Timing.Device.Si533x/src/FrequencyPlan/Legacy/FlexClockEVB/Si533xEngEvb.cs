/*
 * Runs an evaluation board through an MCU link. It selects and reads ADC channels to measure rail
 * voltages and currents, reads and drives device pins along with their Hi-Z control register,
 * flips single board-signal bits, and programs digipots that set and enable power supplies. Every
 * hardware access goes through the MCUOperations static helpers and passes the shared _mcu
 * connection and the _sn string. Callers set the connected flag through Open or Connected first;
 * while it is false, most public methods return a placeholder (-999, DISCONNECTED, Disconnected)
 * or do nothing. Four two-element bool arrays cache the last requested enable state of each supply
 * pair and go by reference to the digipot helpers on every supply write, while register edits read
 * a byte, set or clear one bit and write it back so the other bits keep their values.
 */
using System;
using System.Threading;
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
    /// <summary>
    /// Holds one board's connection flag, serial string, MCU link and cached supply enables.
    /// Derived classes can reach the protected members (_mcu, _sn, DoAWrite, DoARead, SetBit,
    /// ClearBit and the GPIO bytes), while the channel, pin, signal and supply lookup tables stay
    /// private.
    /// </summary>
    public class Si533xEngEvb
    {
        // Gpio Pin connections
        protected static byte GPIO_WRITE_PORT_0 = 0x60;
        /// <summary>
        /// These port bytes are static, so every instance and every derived class sees the same
        /// value.
        /// </summary>
        protected static byte GPIO_WRITE_PORT_1 = 0x61;
        protected static byte GPIO_READ_PORT_0 = 0x64;
        protected static byte GPIO_READ_PORT_1 = 0x65;

        //constants for the digipots

        public static byte DIGIPOT_R1_VALUE = 129;
        /// <summary>
        /// R2 settings per target voltage. SetSupply(PowerSupply, VoltageType) writes the same
        /// numbers as literals. The double overload's formula lands on the 3.3 V value: 3.3 / 0.803
        /// = 4.1096, minus 1.045 = 3.0646, times 62 = 190.00, over 0.9436 = 201.36, rounded to 201.
        /// </summary>
        public static byte DIGIPOT_R2_VALUE_3V3 = 201;
        public static byte DIGIPOT_R2_VALUE_2V5 = 135;
        /// <summary>
        /// SetSupply picks the values with VTT in the name when the target supply is VTT. Each one
        /// is higher than the plain value for the same voltage, e.g. 99 against 54 at 1.5 V and 132
        /// against 78 at 1.8 V.
        /// </summary>
        public static byte DIGIPOT_R2_VALUE_VTT_2V5 = 207;
        public static byte DIGIPOT_R2_VALUE_1V8 = 78;
        public static byte DIGIPOT_R2_VALUE_VTT_1V8 = 132;
        public static byte DIGIPOT_R2_VALUE_1V5 = 54;
        public static byte DIGIPOT_R2_VALUE_VTT_1V5 = 99;
        public static byte DIGIPOT_R2_VALUE_VTT_0V75 = 18;
        public static byte DIGIPOT_R2_VALUE_0V9 = 8;
        public static byte DIGIPOT_R2_VALUE_VTT_0V9 = 35;
        public static byte DIGIPOT_R2_VALUE_1V25 = 35;
        public static byte DIGIPOT_R2_VALUE_VTT_1V25 = 72;
        public static byte DIGIPOT_R2_VALUE_1V48 = 53;
        public static byte DIGIPOT_R2_VALUE_VTT_1V48 = 97;

                                                                                 //this arrays will tell to the side UI that uses this class if some supplies are ON, according to the instruction sent to the MCU
        private bool[] _vddo01Enabled = new bool[2];                            // VDDO0, VDDO1 work by this array
        /// <summary>
        /// SetSupplyState uses port minus one as the index into these arrays, and SelectPort uses k
        /// minus one. VDDO0 goes to [0] and VDDO1 to [1] in the array above; VDDO2 goes to [0] and
        /// VDDO3 to [1] here.
        /// </summary>
        private bool[] _vddo23Enabled = new bool[2];                            // VDDO2, VDDO3 work by this array
        /// <summary>
        /// Index 0 holds VDDD and index 1 holds VDDA, as SetSupplyState and SelectPort both map
        /// them.
        /// </summary>
        private bool[] _coreSupplyEnabled = new bool[2];                        // VDDA, VDDD work by this array
        /// <summary>
        /// Index 0 holds VDDIO and index 1 holds VTT. In each array, both supplies also share one
        /// ss value in SelectPort (47 for this pair).
        /// </summary>
        private bool[] _vttVddioEnabled = new bool[2];                          // VTT, VDDIO work by this array

        /// <summary>
        /// Only Open and the Connected setter assign this flag; nothing here derives it from the
        /// MCU link itself.
        /// </summary>
        protected bool _connected;
        /// <summary>
        /// Starts as Identifier.EVB_IDENTIFIER until Open replaces it, and goes with every MCU
        /// call.
        /// </summary>
        protected string _sn;
        protected F32xMCUCommunication _mcu;

        /// <summary>
        /// Starts disconnected with a new F32xMCUCommunication. The loop bound uses the first
        /// array's length, which covers all four arrays because each is created with two elements.
        /// </summary>
        public Si533xEngEvb()
        {
            _connected = false;
            _sn = Identifier.EVB_IDENTIFIER;
            _mcu = new F32xMCUCommunication();

            for (int i = 0; i < _vddo01Enabled.Length; i++)
            {
                _vddo01Enabled[i] = false;
                _vddo23Enabled[i] = false;
                _vttVddioEnabled[i] = false;
                _coreSupplyEnabled[i] = false;
            }
        }

        /// <summary>
        /// this() runs first, so a default F32xMCUCommunication is built and then replaced by the
        /// given one. A null mcu is stored as it is.
        /// </summary>
        public Si533xEngEvb(F32xMCUCommunication mcu)
            : this()
        {
            _mcu = mcu;
        }

        /// <summary>
        /// Only records the serial string and the flag; nothing is sent to the MCU, so connect =
        /// true does not prove the board answers.
        /// </summary>
        public void Open(string evbSerialNumber, bool connect)
        {
            _connected = connect;
            _sn = evbSerialNumber;
        }

        /// <summary>
        /// Lets callers switch the gate on or off without touching _sn.
        /// </summary>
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

        //the meassurement is done by sendign instructions to the MCU itself
        public double MeasureVoltage(MeasSignal signal)
        {
            // Returns volts for a connected board and -999 when disconnected. The -999 is a
            // sentinel, not an exception, so callers must check for it. On failure, a
            // CommunicationException is rethrown with the same Status and the signal name added to
            // the message.
            double vdd = 0;

            if (_connected)
            {
                try
                {
                    double ADC_voltage_reference = 2.5;

                    // The channel switch has to come before the wait and the read; otherwise the
                    // ADC samples whatever channel the muxes were left on.
                    SelectMeasurementChannel(signal);

                    // A fixed 10 ms gap separates the mux change from the conversion request.
                    Thread.Sleep(10);

                    //talking to MCU to ask for the measurment       
                    int ADC = ReadMCUVoltage();

                    // Reading = ADC / 1024 × 2.5 V × divider. For the rails the divider is (100 +
                    // 100) / 100 = 2, so ADC 512 gives 512 / 1024 × 2.5 × 2 = 2.5 V. P5V is the
                    // only signal scaled by its own constant instead of 2.
                    if (signal == MeasSignal.P5V)
                        //Divider resistors to read P5V with ADC.
                        vdd = (ADC / 1024.0) * ADC_voltage_reference * 2.3941176470588235;
                    else
                        //Divider resistors to read power rails with ADC.
                        vdd = (ADC / 1024.0) * ADC_voltage_reference * ((100.0 + 100.0) / 100.0);
                }
                catch (CommunicationException ex)
                {
                    throw new CommunicationException(ex.Status, "Error occurred on MCU while measuring voltage. MCU Signal: " + signal.ToString() + "\n" + ex.Message + "\n" + ex.StackTrace);
                }
            }
            else
            {
                vdd = -999;
            }

            return vdd;
        }

        private int ReadMCUVoltage()
        {
            // Raw count from the MCU. MeasureVoltage divides it by 1024, so the count is treated
            // as 10 bits.
            return MCUOperations.ReadVoltage(_mcu, _sn);
        }

        public double MeasureCurrent(MeasCurrSignal signal)
        {
            // Current comes from two voltage readings across a sense resistance: (pin − rail) /
            // resistance × 1000. With the kOhm units stated below, VREG0 at 1.23 V on the pin and
            // 1.20 V on the rail gives 0.03 / 3.0 × 1000 = 10, in microamps. A negative result
            // means the rail read higher than the pin. Disconnected boards get -999 without any
            // MCU call.
            double current = 0;

            // These defaults are always overwritten, because the switch has a case for every
            // MeasCurrSignal value.
            MeasSignal mcusignal1 = MeasSignal.VREG0;
            MeasSignal mcusignal2 = MeasSignal.VREG0;
            double resistance = 1.0;

            if (_connected)
            {
                // resistance values in kOhm
                switch (signal)
                {
                    case MeasCurrSignal.VREG0:
                        mcusignal1 = MeasSignal.VREG0_pin;
                        mcusignal2 = MeasSignal.VREG0;
                        // VREG0 uses 3.0; VTT, P3V3 and P2V8 use 2.0; the rest use 10.0. A wrong
                        // value here scales the reported current by the same ratio.
                        resistance = 3.0;
                        break;
                    case MeasCurrSignal.VREG1:
                        mcusignal1 = MeasSignal.VREG1_pin;
                        mcusignal2 = MeasSignal.VREG1;
                        resistance = 10.0;
                        break;
                    case MeasCurrSignal.VREG2:
                        mcusignal1 = MeasSignal.VREG2_pin;
                        mcusignal2 = MeasSignal.VREG2;
                        resistance = 10.0;
                        break;
                    case MeasCurrSignal.VREG3:
                        mcusignal1 = MeasSignal.VREG3_pin;
                        mcusignal2 = MeasSignal.VREG3;
                        resistance = 10.0;
                        break;
                    case MeasCurrSignal.VREG4:
                        mcusignal1 = MeasSignal.VREG4_pin;
                        mcusignal2 = MeasSignal.VREG4;
                        resistance = 10.0;
                        break;
                    case MeasCurrSignal.VREG5:
                        mcusignal1 = MeasSignal.VREG5_pin;
                        mcusignal2 = MeasSignal.VREG5;
                        resistance = 10.0;
                        break;
                    case MeasCurrSignal.VDDIO:
                        mcusignal1 = MeasSignal.VDDIO_pin;
                        mcusignal2 = MeasSignal.VDDIO;
                        resistance = 10.0;
                        break;
                    case MeasCurrSignal.VTT:
                        mcusignal1 = MeasSignal.VTT_pin;
                        mcusignal2 = MeasSignal.VTT;
                        resistance = 2.0;
                        break;
                    case MeasCurrSignal.P3V3:
                        mcusignal1 = MeasSignal.P3V3_pin;
                        mcusignal2 = MeasSignal.P3V3;
                        resistance = 2.0;
                        break;
                    case MeasCurrSignal.P2V8:
                        mcusignal1 = MeasSignal.P2V8_pin;
                        mcusignal2 = MeasSignal.P2V8;
                        resistance = 2.0;
                        break;
                    case MeasCurrSignal.P1V2:
                        mcusignal1 = MeasSignal.P1V2_pin;
                        mcusignal2 = MeasSignal.P1V2;
                        resistance = 10.0;
                        break;
                }
                try
                {
                    //we get 2 measurments to have the voltage difference between them amd calculate the current
                    double voltagepin = MeasureVoltage(mcusignal1);
                    // The two readings are taken one after the other, each with its own channel
                    // switch and 10 ms wait, so a load change between them shows up in the
                    // difference.
                    double voltagevdd = MeasureVoltage(mcusignal2);

                    current = ((voltagepin - voltagevdd) / resistance) * 1000.0;
                }
                catch (CommunicationException ex)
                {
                    // MeasureVoltage has already wrapped its error once, so this message nests
                    // both contexts and both stack traces.
                    throw new CommunicationException(ex.Status, "Error occurred on MCU while measuring current. MCU Signal: " + signal.ToString() + "\n" + ex.Message + "\n" + ex.StackTrace);
                }
            }
            else
            {
                current = -999;
                return current;
            }

            return current;
        }

        //translate the measurement signal into a mux command and channel, which are sent to the MCU
        private void SelectMeasurementChannel(MeasSignal signal)
        {
            // Turns one MeasSignal into a mux address from 0x4C to 0x4F, which DoAWrite receives
            // as I2CAddress, and a channel index from 0 to 7; every enum value has a case. All
            // four muxes are then written 0 with command 1, and only after that does the chosen
            // mux get the one-hot byte 2^index (index 5 gives 32, index 7 gives 128). Because the
            // clears come first, at most one channel is on when the method ends. Reversing the
            // order would switch the new channel off again, since its mux is one of those being
            // cleared.
            byte timingCommand = 0;         // This is the timing command, tells to muxes which is the channel we want to measure 
            byte muxChannelIndex = 0;       // choose within the row

            switch (signal)
            {

                case MeasSignal.VDDO0:
                    // 0x4C holds the eight single rails and buffers. 0x4D, 0x4E and 0x4F hold the
                    // pin/rail pairs, each _pin entry on an even channel with its rail on the next
                    // odd one, and P5V sits alone on channel 6 of 0x4F.
                    timingCommand = 0x4C;
                    muxChannelIndex = 0;
                    break;
                case MeasSignal.VDDO1:
                    timingCommand = 0x4C;
                    muxChannelIndex = 1;
                    break;
                case MeasSignal.VDDO2:
                    timingCommand = 0x4C;
                    muxChannelIndex = 2;
                    break;
                case MeasSignal.VDDO3:
                    timingCommand = 0x4C;
                    muxChannelIndex = 3;
                    break;
                case MeasSignal.VDDD:
                    timingCommand = 0x4C;
                    muxChannelIndex = 4;
                    break;
                case MeasSignal.VDDA:
                    timingCommand = 0x4C;
                    muxChannelIndex = 5;
                    break;
                case MeasSignal.VDDIOatChip:
                    timingCommand = 0x4C;
                    muxChannelIndex = 6;
                    break;
                case MeasSignal.DEBUG_BUF:
                    timingCommand = 0x4C;
                    muxChannelIndex = 7;
                    break;
                case MeasSignal.VREG0_pin:
                    timingCommand = 0x4D;
                    muxChannelIndex = 0;
                    break;
                case MeasSignal.VREG0:
                    timingCommand = 0x4D;
                    muxChannelIndex = 1;
                    break;
                case MeasSignal.VREG1_pin:
                    timingCommand = 0x4D;
                    muxChannelIndex = 2;
                    break;
                case MeasSignal.VREG1:
                    timingCommand = 0x4D;
                    muxChannelIndex = 3;
                    break;
                case MeasSignal.VREG2_pin:
                    timingCommand = 0x4D;
                    muxChannelIndex = 4;
                    break;
                case MeasSignal.VREG2:
                    timingCommand = 0x4D;
                    muxChannelIndex = 5;
                    break;
                case MeasSignal.VREG3_pin:
                    timingCommand = 0x4D;
                    muxChannelIndex = 6;
                    break;
                case MeasSignal.VREG3:
                    timingCommand = 0x4D;
                    muxChannelIndex = 7;
                    break;
                case MeasSignal.VREG4_pin:
                    timingCommand = 0x4E;
                    muxChannelIndex = 0;
                    break;
                case MeasSignal.VREG4:
                    timingCommand = 0x4E;
                    muxChannelIndex = 1;
                    break;
                case MeasSignal.VREG5_pin:
                    timingCommand = 0x4E;
                    muxChannelIndex = 2;
                    break;
                case MeasSignal.VREG5:
                    timingCommand = 0x4E;
                    muxChannelIndex = 3;
                    break;
                case MeasSignal.VDDIO_pin:
                    timingCommand = 0x4E;
                    muxChannelIndex = 4;
                    break;
                case MeasSignal.VDDIO:
                    timingCommand = 0x4E;
                    muxChannelIndex = 5;
                    break;
                case MeasSignal.P3V3_pin:
                    timingCommand = 0x4E;
                    muxChannelIndex = 6;
                    break;
                case MeasSignal.P3V3:
                    timingCommand = 0x4E;
                    muxChannelIndex = 7;
                    break;
                case MeasSignal.VTT_pin:
                    timingCommand = 0x4F;
                    muxChannelIndex = 0;
                    break;
                case MeasSignal.VTT:
                    timingCommand = 0x4F;
                    muxChannelIndex = 1;
                    break;
                case MeasSignal.P1V2_pin:
                    timingCommand = 0x4F;
                    muxChannelIndex = 2;
                    break;
                case MeasSignal.P1V2:
                    timingCommand = 0x4F;
                    muxChannelIndex = 3;
                    break;
                case MeasSignal.P2V8_pin:
                    timingCommand = 0x4F;
                    muxChannelIndex = 4;
                    break;
                case MeasSignal.P2V8:
                    timingCommand = 0x4F;
                    muxChannelIndex = 5;
                    break;
                case MeasSignal.P5V:
                    timingCommand = 0x4F;
                    muxChannelIndex = 6;
                    break;
            }

            // All outputs to off between reads to prevent conflicts- sending a 0 to all outputs will take out all 1's in previous config
            DoAWrite(0x4C, 1, 0);
            DoAWrite(0x4D, 1, 0);
            DoAWrite(0x4E, 1, 0);
            DoAWrite(0x4F, 1, 0);

            // calculation 2^exponent
            byte exponent = (byte)Math.Pow(2, muxChannelIndex);

            // Chip select write 
            DoAWrite(timingCommand, 1, exponent);
        }

        //given the pin of the Si533x EVB, we return its state
        public PinOption PinGet(Si533xPin pin)
        {
            // Returns DISCONNECTED without MCU traffic when not connected. For every pin except
            // INTR, it first reads register 0x20 with command regD2Addr and tests the bit whose
            // index is in regD6PinMask; a set bit returns HIGHZ without reading the level.
            // Otherwise the level is read from MCU port `port`, pin regD6WrAddr.
            byte regD2Addr = 0;                       // Command used to read the output control register of the pin
            byte regD6WrAddr = 0;                     // Pin on the MCU port that reads the device pin
            byte regD6PinMask = 0;                    // Bit of the pin in the output control register
            byte port = 0;                            // Port N6 is connected to the pin
            byte outputControlWrAddr = 0x20;          // Output Control Register: this is the register the switch between Hi-Z and No-Hi-Z modes
            byte pinValue = 0;


            if (!_connected)
            {
                return PinOption.DISCONNECTED;
            }


            switch (pin)
            {                                                                //given the name of the pin, we assign a hard-codded value of the variables named above, 
                case Si533xPin.CLKIN:                                     //these values are defined in the MCU code and EVB which are the same pretty much as well as the post/ports related to them
                    port = 1;
                    regD6WrAddr = 0x03;
                    regD2Addr = 0x00;
                    regD6PinMask = 0x00;
                    break;
                // Example: CLKINB uses bit index 1, so the mask is 2^1 = 2. A register value of
                // 0x03 gives (3 & 2) >> 1 = 1, which returns HIGHZ.
                case Si533xPin.CLKINB:
                    port = 1;
                    regD6WrAddr = 0x07;
                    regD2Addr = 0x00;
                    regD6PinMask = 0x01;
                    break;
                case Si533xPin.CMOS:
                    port = 2;
                    regD6WrAddr = 0x00;
                    regD2Addr = 0x00;
                    regD6PinMask = 0x02;
                    break;
                case Si533xPin.CMOSFB:
                    port = 2;
                    regD6WrAddr = 0x01;
                    regD2Addr = 0x00;
                    regD6PinMask = 0x03;
                    break;
                // DEBUG is the only pin whose Hi-Z bit is read with command 1; the others use
                // command 0.
                case Si533xPin.DEBUG:
                    port = 2;
                    regD6WrAddr = 0x06;
                    regD2Addr = 0x01;
                    regD6PinMask = 0x03;
                    break;
                case Si533xPin.FBCLK:
                    port = 2;
                    regD6WrAddr = 0x02;
                    regD2Addr = 0x00;
                    regD6PinMask = 0x04;
                    break;
                case Si533xPin.FBCLKB:
                    port = 2;
                    regD6WrAddr = 0x03;
                    regD2Addr = 0x00;
                    regD6PinMask = 0x05;
                    break;
                // INTR leaves the register fields at 0 and is never checked for Hi-Z; only its
                // level on MCU port 0, pin 6 is read.
                case Si533xPin.INTR:
                    port = 0;
                    regD6WrAddr = 0x06;
                    break;
                case Si533xPin.SCL:
                    port = 2;
                    regD6WrAddr = 0x04;
                    regD2Addr = 0x00;
                    regD6PinMask = 0x06;
                    break;
                case Si533xPin.SDA:
                    port = 2;
                    regD6WrAddr = 0x05;
                    regD2Addr = 0x00;
                    regD6PinMask = 0x07;
                    break;
            }


            try
            {
                if (pin != Si533xPin.INTR)
                {
                    // Turns the bit index into a single-bit mask, e.g. 3 gives 8. The shift in the
                    // test then brings that bit down to 0 or 1.
                    byte outputControlPinMask = (byte)Math.Pow(2, regD6PinMask);

                    if (((DoARead(outputControlWrAddr, regD2Addr) & outputControlPinMask) >> regD6PinMask) == 1)
                    {
                        return PinOption.HIGHZ;
                    }
                }
                pinValue = SignalMCUGet(port, regD6WrAddr);
            }
            catch (CommunicationException ex)
            {
                // This wrapper uses the message-only constructor, so no Status is passed on from
                // the inner exception.
                throw new CommunicationException("Error occurred on MCU while retrieving pin option: " + ex.Message + "\n" + ex.StackTrace);
            }

            // translate the value obtained of "read pin" into the pin option
            if (pinValue == 0)
            {
                // Levels come from SignalMCUGet, and only 0 and 1 map to a PinOption.
                return PinOption.OFF;
            }
            if (pinValue == 1)
            {
                return PinOption.ON;
            }
            // This throw sits outside the try, so callers get a plain Exception here, not a
            // CommunicationException.
            throw new Exception("Unexpected pin value read from MCU; was expecting 0 or 1 but got: " + pinValue.ToString());
        }

        //return the value of a signal sent from the "device" in the EVB via MCU
        private byte SignalMCUGet(byte port, byte pin)
        {
            return MCUOperations.ReadPinOnPort(_mcu, _sn, port, pin);
        }

        //the name says it all
        public void PinSet(Si533xPin pin, PinOption option)
        {
            // Does nothing when disconnected, and rejects DISCONNECTED and INTR with
            // ArgumentOutOfRangeException before any MCU traffic. HIGHZ only sets the pin's bit in
            // register 0x20. ON and OFF drive the MCU pin first and then clear that bit. Both
            // paths read the register with command regD6RdAddr, change the bit at index
            // regD2PinMask, and write the byte back with command regD6PinMask, so the Hi-Z bits of
            // other pins are kept.
            byte port = 0;
            byte regD6WrAddr = 0, regD6RdAddr = 0;          // Pin on the MCU port, and command used to read the output control register
            byte regD6PinMask = 0;                          // Command used to write the output control register
            byte regD2PinMask = 0;                          // Bit of the pin in the output control register
            byte outputControlWrAddr = 0x20;


            if (!_connected)
            {
                return;
            }

            if (option == PinOption.DISCONNECTED)
            {
                throw new ArgumentOutOfRangeException("option", "Cannot set a pin to disconnected!");
            }

            switch (pin)
            {
                case Si533xPin.CLKIN:
                    port = 1;
                    regD6WrAddr = 0x03;
                    regD6RdAddr = 0x00;
                    regD6PinMask = 0x02;
                    regD2PinMask = 0x00;
                    break;
                case Si533xPin.CLKINB:
                    port = 1;
                    regD6WrAddr = 0x07;
                    regD6RdAddr = 0x00;
                    regD6PinMask = 0x02;
                    regD2PinMask = 0x01;
                    break;
                case Si533xPin.CMOS:
                    port = 2;
                    regD6WrAddr = 0x00;
                    regD6RdAddr = 0x00;
                    regD6PinMask = 0x02;
                    regD2PinMask = 0x02;
                    break;
                case Si533xPin.CMOSFB:
                    port = 2;
                    regD6WrAddr = 0x01;
                    regD6RdAddr = 0x00;
                    regD6PinMask = 0x02;
                    regD2PinMask = 0x03;
                    break;
                // DEBUG pairs read command 1 with write command 3; every other pin pairs 0 with 2,
                // the same pairing CheckSignal uses.
                case Si533xPin.DEBUG:
                    port = 2;
                    regD6WrAddr = 0x06;
                    regD6RdAddr = 0x01;
                    regD6PinMask = 0x03;
                    regD2PinMask = 0x03;
                    break;
                case Si533xPin.FBCLK:
                    port = 2;
                    regD6WrAddr = 0x02;
                    regD6RdAddr = 0x00;
                    regD6PinMask = 0x02;
                    regD2PinMask = 0x04;
                    break;
                case Si533xPin.FBCLKB:
                    port = 2;
                    regD6WrAddr = 0x03;
                    regD6RdAddr = 0x00;
                    regD6PinMask = 0x02;
                    regD2PinMask = 0x05;
                    break;
                // INTR can be read through PinGet but not set.
                case Si533xPin.INTR:
                    throw new ArgumentOutOfRangeException("pin", "The option sent for INTR is not appropriate!");
                case Si533xPin.SCL:
                    port = 2;
                    regD6WrAddr = 0x04;
                    regD6RdAddr = 0x00;
                    regD6PinMask = 0x02;
                    regD2PinMask = 0x06;
                    break;
                case Si533xPin.SDA:
                    port = 2;
                    regD6WrAddr = 0x05;
                    regD6RdAddr = 0x00;
                    regD6PinMask = 0x02;
                    regD2PinMask = 0x07;
                    break;
            }

            // High Z specific register
            try
            {
                // HIGHZ leaves the MCU output level as it was; only the Hi-Z bit changes.
                if (option == PinOption.HIGHZ)
                {
                    // read
                    byte outputControlValue = DoARead(outputControlWrAddr, regD6RdAddr);

                    // set bit
                    byte setBitValue = SetBit(regD2PinMask, outputControlValue);

                    // write
                    DoAWrite(outputControlWrAddr, regD6PinMask, setBitValue);
                }
                else
                {
                    // turning pin off
                    if (option == PinOption.OFF)
                    {
                        // The level is driven before the Hi-Z bit is cleared below. If the order
                        // were swapped, the pin could briefly drive its previous level once
                        // released.
                        SignalMCUClear(port, regD6WrAddr);
                    }
                    // turning pin on
                    else if (option == PinOption.ON)
                    {
                        SignalMCUSet(port, regD6WrAddr);
                    }

                    // read
                    byte outputControlValue = DoARead(outputControlWrAddr, regD6RdAddr);

                    // clear bit
                    byte clearBitValue = ClearBit(regD2PinMask, outputControlValue);

                    // write
                    DoAWrite(outputControlWrAddr, regD6PinMask, clearBitValue);
                }


            }
            catch (CommunicationException ex)
            {
                throw new CommunicationException("Error occurred on MCU while setting pin option: " + ex.Message + "\n" + ex.StackTrace);
            }
        }

        private void SignalMCUClear(byte port, byte pin)
        {
            MCUOperations.ClearMCUBit(_mcu, _sn, port, pin);
        }

        private void SignalMCUSet(byte port, byte pin)
        {
            MCUOperations.SetMCUBit(_mcu, _sn, port, pin);
        }

        /// <summary>
        /// Looks up the signal's register address, read command and bit through CheckSignal, reads
        /// the byte and isolates that bit. For bit 5, the mask is 32 and (value &amp; 32) &gt;&gt;
        /// 5 gives 0 or 1, which maps to Logic0 or Logic1. Disconnected boards return Disconnected
        /// without MCU traffic.
        /// </summary>
        public SignalState SignalGet(SignalName signal)
        {
            if (!_connected)
            {
                return SignalState.Disconnected;
            }

            SignalValues signalVals = CheckSignal(signal);

            try
            {
                // check state
                byte calcBit = (byte)Math.Pow(2, signalVals.bit);
                // rd is the read command, and addr is used as the I2C address for both reading and
                // writing.
                byte state = (byte)((DoARead(signalVals.addr, signalVals.rd) & calcBit) >> signalVals.bit);

                if (state == 0)
                {
                    return SignalState.Logic0;
                }
                else if (state == 1)
                {
                    return SignalState.Logic1;
                }
                else
                {
                    throw new Exception("Unexpected value read from MCU; was expecting 0 or 1 but got: " + state.ToString());
                }
            }
            catch (CommunicationException ex)
            {
                throw new CommunicationException(ex.Status, "Error occurred on MCU while retrieving signal state: " + signal.ToString() + "\n" + ex.Message + "\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Changes one bit by reading the register with the signal's rd command, clearing or
        /// setting its bit, and writing the byte back with the wr command. Neighbouring signals in
        /// the same register keep their state. Does nothing when disconnected.
        /// </summary>
        public void SignalSet(SignalName signal, SignalState state)
        {
            if (!_connected)
            {
                return;
            }

            SignalValues signalVals = CheckSignal(signal);

            try
            {
                // read the state
                byte reg = DoARead(signalVals.addr, signalVals.rd);
                byte wr = 0;

                // calculate new state
                // if we're turning it off, clear the bit
                if (state == SignalState.Logic0)
                {
                    wr = ClearBit(signalVals.bit, reg);
                }
                // if we're turning it on, set the bit
                else if (state == SignalState.Logic1)
                {
                    wr = SetBit(signalVals.bit, reg);
                }

                // write the new state
                DoAWrite(signalVals.addr, signalVals.wr, wr);

            }
            catch (CommunicationException ex)
            {
                throw new CommunicationException(ex.Status, "Error occurred on MCU while setting signal state: Signal-> " + signal.ToString() + "; State-> " + state.ToString() + "\n" + ex.Message + "\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Filled by CheckSignal: addr is the register address, rd the command given to DoARead, wr
        /// the command given to DoAWrite, and bit the bit index inside the byte.
        /// </summary>
        protected class SignalValues
        {
            public byte addr;
            public byte wr;
            public byte rd;
            public byte bit;
        }

        /// <summary>
        /// Maps each SignalName to register 0x20 or 0x21, a bit index and a command pair; every
        /// enum value has a case. The pairs are read 0 with write 2, or read 1 with write 3, the
        /// same pairing PinSet uses on register 0x20.
        /// </summary>
        private SignalValues CheckSignal(SignalName signal)
        {
            byte registerWrAddress = 0;   // I2C address of the port expander
            byte registerRdAddress = 0;   // Command used to write the port
            byte readCommand = 0;         // Command used to read the port
            byte bitIndex = 0;            // bit within the byte
            

            //from the outputs antries from the Si533x class, we write them as bytes
            switch (signal)
            {
                // Each register byte carries signals from several groups. For example, 0x21 with
                // read command 1 holds VTT2, DC_LOAD2, VTT3, DC_LOAD3, CMOSFB_SMA and AC_LOAD1–3
                // across all eight bits, so a one-bit change must keep the other seven as they
                // are.
                case SignalName.AC_LOAD0_en:
                    registerWrAddress = 0x21;
                    registerRdAddress = 0x02;
                    readCommand = 0;
                    bitIndex = 0;
                    break;

                case SignalName.AC_LOAD1_en:
                    registerWrAddress = 0x21;
                    registerRdAddress = 0x03;
                    readCommand = 1;
                    bitIndex = 5;
                    break;

                case SignalName.AC_LOAD2_en:
                    registerWrAddress = 0x21;
                    registerRdAddress = 0x03;
                    readCommand = 1;
                    bitIndex = 6;
                    break;

                case SignalName.AC_LOAD3_en:
                    registerWrAddress = 0x21;
                    registerRdAddress = 0x03;
                    readCommand = 1;
                    bitIndex = 7;
                    break;

                case SignalName.VTT0_en:
                    registerWrAddress = 0x21;
                    registerRdAddress = 0x02;
                    readCommand = 0;
                    bitIndex = 4;
                    break;

                case SignalName.VTT1_en:
                    registerWrAddress = 0x21;
                    registerRdAddress = 0x02;
                    readCommand = 0;
                    bitIndex = 6;
                    break;

                case SignalName.VTT2_en:
                    registerWrAddress = 0x21;
                    registerRdAddress = 0x03;
                    readCommand = 1;
                    bitIndex = 0;
                    break;

                case SignalName.VTT3_en:
                    registerWrAddress = 0x21;
                    registerRdAddress = 0x03;
                    readCommand = 1;
                    bitIndex = 2;
                    break;

                // PECL0 is the only PECL bias signal on register 0x20; PECL1–3 sit on 0x21 with
                // read command 0.
                case SignalName.PECL0_EXTbias_enb:
                    registerWrAddress = 0x20;
                    registerRdAddress = 0x03;
                    readCommand = 1;
                    bitIndex = 7;
                    break;

                case SignalName.PECL1_EXTbias_enb:
                    registerWrAddress = 0x21;
                    registerRdAddress = 0x02;
                    readCommand = 0;
                    bitIndex = 1;
                    break;

                case SignalName.PECL2_EXTbias_enb:
                    registerWrAddress = 0x21;
                    registerRdAddress = 0x02;
                    readCommand = 0;
                    bitIndex = 2;
                    break;

                case SignalName.PECL3_EXTbias_enb:
                    registerWrAddress = 0x21;
                    registerRdAddress = 0x02;
                    readCommand = 0;
                    bitIndex = 3;
                    break;

                case SignalName.CMOSFB_SMA_en:
                    registerWrAddress = 0x21;
                    registerRdAddress = 0x03;
                    readCommand = 1;
                    bitIndex = 4;
                    break;

                case SignalName.XTAL_en:
                    registerWrAddress = 0x20;
                    registerRdAddress = 0x03;
                    readCommand = 1;
                    bitIndex = 1;
                    break;

                case SignalName.CMOSFB_enb:
                    registerWrAddress = 0x20;
                    registerRdAddress = 0x03;
                    readCommand = 1;
                    bitIndex = 2;
                    break;

                case SignalName.ACFB_enb:
                    registerWrAddress = 0x20;
                    registerRdAddress = 0x03;
                    readCommand = 1;
                    bitIndex = 4;
                    break;

                case SignalName.FBCLK_SMA_en:
                    registerWrAddress = 0x20;
                    registerRdAddress = 0x03;
                    readCommand = 1;
                    bitIndex = 5;
                    break;

                case SignalName.FBCLKB_SMA_en:
                    registerWrAddress = 0x20;
                    registerRdAddress = 0x03;
                    readCommand = 1;
                    bitIndex = 6;
                    break;

                case SignalName.DC_LOAD0_en:
                    registerWrAddress = 0x21;
                    registerRdAddress = 0x02;
                    readCommand = 0;
                    bitIndex = 5;
                    break;

                case SignalName.DC_LOAD1_en:
                    registerWrAddress = 0x21;
                    registerRdAddress = 0x02;
                    readCommand = 0;
                    bitIndex = 7;
                    break;

                case SignalName.DC_LOAD2_en:
                    registerWrAddress = 0x21;
                    registerRdAddress = 0x03;
                    readCommand = 1;
                    bitIndex = 1;
                    break;

                case SignalName.DC_LOAD3_en:
                    registerWrAddress = 0x21;
                    registerRdAddress = 0x03;
                    readCommand = 1;
                    bitIndex = 3;
                    break;

            }

            // The local registerRdAddress (2 or 3) goes into wr and readCommand (0 or 1) into rd.
            // This matches how SignalGet reads with rd and SignalSet writes with wr.
            SignalValues signalVals = new SignalValues();

            signalVals.addr = registerWrAddress;
            signalVals.bit = bitIndex;
            signalVals.rd = readCommand;
            signalVals.wr = registerRdAddress;

            return signalVals;
        }

        /// <summary>
        /// Updates only the cached enable flag, with no connection check and no MCU traffic. The
        /// next EnableSupply, SetDigipot or ReadDigipotR2Port call on a supply that shares that
        /// array sends the new flag along. The slot is port − 1, the same slot SelectPort marks
        /// with k.
        /// </summary>
        public void SetSupplyState(PowerSupply supply, bool isOn)
        {
            byte port = 0;

            switch (supply)
            {
                case PowerSupply.VTT:
                    port = 2;
                    _vttVddioEnabled[port - 1] = isOn;
                    break;

                case PowerSupply.VDDA:
                    port = 2;
                    _coreSupplyEnabled[port - 1] = isOn;
                    break;

                case PowerSupply.VDDD:
                    port = 1;
                    _coreSupplyEnabled[port - 1] = isOn;
                    break;

                case PowerSupply.VDDIO:
                    port = 1;
                    _vttVddioEnabled[port - 1] = isOn;
                    break;

                case PowerSupply.VDDO0:
                    port = 1;
                    _vddo01Enabled[port - 1] = isOn;
                    break;

                case PowerSupply.VDDO1:
                    port = 2;
                    _vddo01Enabled[port - 1] = isOn;
                    break;

                case PowerSupply.VDDO2:
                    port = 1;
                    _vddo23Enabled[port - 1] = isOn;
                    break;

                case PowerSupply.VDDO3:
                    port = 2;
                    _vddo23Enabled[port - 1] = isOn;
                    break;
            }
        }

        /// <summary>
        /// Picks a fixed R2 byte per voltage, with a separate value for VTT, and passes it to
        /// SetDigipot. P0V75 is accepted only for VTT and P3V3 only for the other supplies; both
        /// refusals throw before any MCU write. Every VoltageType value has a case, so the byte is
        /// always assigned unless an exception is thrown.
        /// </summary>
        public void SetSupply(PowerSupply supply, VoltageType voltage)
        {
            if (!_connected)
            {
                return;
            }

            byte digipotR2WriteValue = 0;

            switch (voltage)
            {
                case VoltageType.P1V5:
                    if (supply == PowerSupply.VTT)
                    {
                        digipotR2WriteValue = 99;
                    }
                    else
                    {
                        digipotR2WriteValue = 54;
                    }
                    break;

                case VoltageType.P0V75:
                    if (supply == PowerSupply.VTT)
                    {
                        digipotR2WriteValue = 18;
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException("voltageVolts", "P0V75 is only valid for VTT");
                    }
                    break;

                case VoltageType.P0V9:
                    if (supply == PowerSupply.VTT)
                    {
                        digipotR2WriteValue = 35;
                    }
                    else
                    {
                        digipotR2WriteValue = 8;
                    }
                    break;

                case VoltageType.P1V25:
                    if (supply == PowerSupply.VTT)
                    {
                        digipotR2WriteValue = 72;
                    }
                    else
                    {
                        digipotR2WriteValue = 35;
                    }
                    break;

                case VoltageType.P1V48:
                    if (supply == PowerSupply.VTT)
                    {
                        digipotR2WriteValue = 97;
                    }
                    else
                    {
                        digipotR2WriteValue = 53;
                    }
                    break;

                case VoltageType.P1V8:
                    if (supply == PowerSupply.VTT)
                    {
                        digipotR2WriteValue = 132;
                    }
                    else
                    {
                        digipotR2WriteValue = 78;
                    }
                    break;

                case VoltageType.P2V5:
                    if (supply == PowerSupply.VTT)
                    {
                        digipotR2WriteValue = 207;
                    }
                    else
                    {
                        digipotR2WriteValue = 135;
                    }
                    break;

                case VoltageType.P3V3:
                    if (supply == PowerSupply.VTT)
                    {
                        throw new ArgumentOutOfRangeException("supply", "VTT cannot be set to 3.3V");
                    }
                    else
                    {
                        digipotR2WriteValue = 201;
                    }
                    break;
            }

            SetDigipot(supply, digipotR2WriteValue);
        }

        /// <summary>
        /// Accepts 0.7 to 4.0 V, with VTT capped at 2.9 V, turns the voltage into an R2 byte and
        /// calls SetDigipot. The result is clamped to 0–255 before the cast, because a cast of an
        /// out-of-range double to byte does not saturate.
        /// </summary>
        public void SetSupply(PowerSupply supply, double voltageVolts)
        {
            if (!_connected)
            {
                return;
            }

            byte digipotR2WriteValue = 0;

            if (voltageVolts > 4.0)
            {
                throw new ArgumentOutOfRangeException("voltageVolts", "voltageVolts is too high!");
            }
            else if (voltageVolts < 0.7)
            {
                throw new ArgumentOutOfRangeException("voltageVolts", "voltageVolts is too low!");
            }
            else if (supply == PowerSupply.VTT && voltageVolts > 2.9)
            {
                throw new ArgumentOutOfRangeException("voltageVolts", "VTT cannot be set higher than 2.9V");
            }

            // VTT settings are scaled before conversion
            if (supply == PowerSupply.VTT)
            {
                // Example: VTT at 0.75 V becomes 1.0441 V, which converts as (1.0441 / 0.803 −
                // 1.045) × 62 / 0.9436 ≈ 0.2553 × 65.706 ≈ 16.8, rounded to 17.
                voltageVolts = voltageVolts * 1.392156862745098;
            }

            // Example: 1.8 V on VDDO0 gives (2.2416 − 1.045) × 62 / 0.9436 ≈ 78.6, which rounds to
            // 79. At 0.7 V the inner term is 0.8717 − 1.045, below zero, so the byte becomes 0.
            double negativeCheck = ((voltageVolts / 0.803 - 1.045) * 62 / 0.9436);

            if (Math.Sign(negativeCheck) == -1)
            {
                digipotR2WriteValue = 0;
            }
            else if (negativeCheck > 255)
            {
                digipotR2WriteValue = 255;
            }
            else
            {
                // Math.Round uses banker's rounding by default, so an exact .5 goes to the even
                // byte.
                digipotR2WriteValue = (byte)Math.Round((voltageVolts / 0.803 - 1.045) * 62 / 0.9436);
            }


            SetDigipot(supply, digipotR2WriteValue);
        }

        /// <summary>
        /// SelectPort returns the field array itself, so writing outputsArray[k − 1] changes the
        /// cached state before anything is sent, and the flag stays changed if the MCU call throws.
        /// The whole two-element array goes to DigipotWriteInstruction on the outs port, so the
        /// call also carries the flag of the other supply in the pair, e.g. VDDO1 goes with VDDO0.
        /// </summary>
        public void EnableSupply(PowerSupply supply, bool enable)
        {
            if (!_connected)
            {
                return;
            }

            EnableStruct mStruct = SelectPort(supply);

            mStruct.outputsArray[mStruct.k - 1] = enable;

            try
            {
                DigipotWriteInstruction(mStruct.ss, mStruct.outs, ref mStruct.outputsArray);
            }
            catch (CommunicationException ex)
            {
                throw new CommunicationException(ex.Status, "Error occurred on MCU while enabling supply. Supply-> " + supply.ToString() + "\nSupply Port-> " + mStruct.k.ToString() + "\n" + ex.Message + "\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Sends an instruction on the wr port and then reads back on that same port, both with the
        /// selected ss and the cached enable array. There is no connection check, so the MCU calls
        /// go out even when the flag is false.
        /// </summary>
        public byte ReadDigipotR2Port(PowerSupply supply)
        {
            EnableStruct mStruct = SelectPort(supply);

            try
            {
                DigipotWriteInstruction(mStruct.ss, mStruct.wr, ref mStruct.outputsArray);
                byte readVal = DigipotRead(mStruct.ss, mStruct.wr, ref mStruct.outputsArray);
                return readVal;
            }
            catch (CommunicationException ex)
            {
                throw new CommunicationException(ex.Status, "Error occurred on MCU while retrieving digipot R2 port value. Supply-> " + supply.ToString() + "\n" + ex.Message + "\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// ss is the byte shared by each supply pair (44 for VDDO0/1, 45 for VDDO2/3, 46 for
        /// VDDD/VDDA, 47 for VDDIO/VTT). wr receives the R2 value and outs the instruction and the
        /// 0xC1 write. k is the 1-based slot in outputsArray.
        /// </summary>
        private class EnableStruct
        {
            public byte ss;
            public MCUOperations.DigipotPort outs;
            public MCUOperations.DigipotPort wr;                //those variables will be assigned with hard-codded values given the supply
            public byte k = 0;                                
            public bool[] outputsArray;
        }

        /// <summary>
        /// Supplies at k = 1 use Port1 for wr and Port3 for outs; supplies at k = 2 use Port2 and
        /// Port4. Each case stores a reference to one of the four cached arrays, not a copy. Every
        /// PowerSupply value has a case.
        /// </summary>
        private EnableStruct SelectPort(PowerSupply supply)
        {
            EnableStruct mStruct = new EnableStruct();

            switch (supply)
            {
                case PowerSupply.VTT:
                    mStruct.ss = 47;
                    mStruct.wr = MCUOperations.DigipotPort.Port2;
                    mStruct.outs = MCUOperations.DigipotPort.Port4;
                    mStruct.k = 2;
                    mStruct.outputsArray = _vttVddioEnabled;
                    break;

                case PowerSupply.VDDA:
                    mStruct.ss = 46;
                    mStruct.wr = MCUOperations.DigipotPort.Port2;
                    mStruct.outs = MCUOperations.DigipotPort.Port4;
                    mStruct.k = 2;
                    mStruct.outputsArray = _coreSupplyEnabled;
                    break;

                case PowerSupply.VDDD:
                    mStruct.ss = 46;
                    mStruct.wr = MCUOperations.DigipotPort.Port1;
                    mStruct.outs = MCUOperations.DigipotPort.Port3;
                    mStruct.k = 1;
                    mStruct.outputsArray = _coreSupplyEnabled;
                    break;

                case PowerSupply.VDDIO:
                    mStruct.ss = 47;
                    mStruct.wr = MCUOperations.DigipotPort.Port1;
                    mStruct.outs = MCUOperations.DigipotPort.Port3;
                    mStruct.k = 1;
                    mStruct.outputsArray = _vttVddioEnabled;
                    break;

                case PowerSupply.VDDO0:
                    mStruct.ss = 44;
                    mStruct.wr = MCUOperations.DigipotPort.Port1;
                    mStruct.outs = MCUOperations.DigipotPort.Port3;
                    mStruct.k = 1;
                    mStruct.outputsArray = _vddo01Enabled;
                    break;

                case PowerSupply.VDDO1:
                    mStruct.ss = 44;
                    mStruct.wr = MCUOperations.DigipotPort.Port2;
                    mStruct.outs = MCUOperations.DigipotPort.Port4;
                    mStruct.k = 2;
                    mStruct.outputsArray = _vddo01Enabled;
                    break;

                case PowerSupply.VDDO2:
                    mStruct.ss = 45;
                    mStruct.wr = MCUOperations.DigipotPort.Port1;
                    mStruct.outs = MCUOperations.DigipotPort.Port3;
                    mStruct.k = 1;
                    mStruct.outputsArray = _vddo23Enabled;
                    break;

                case PowerSupply.VDDO3:
                    mStruct.ss = 45;
                    mStruct.wr = MCUOperations.DigipotPort.Port2;
                    mStruct.outs = MCUOperations.DigipotPort.Port4;
                    mStruct.k = 2;
                    mStruct.outputsArray = _vddo23Enabled;
                    break;
            }

            return mStruct;
        }

        /// <summary>
        /// Rejects VTT values of 200 or more before any MCU traffic. It then makes two writes in a
        /// fixed order, 0xC1 on the outs port and then the R2 value on the wr port, each carrying
        /// the cached enable array. If the first write fails, the second is never tried. There is
        /// no connection check here; the SetSupply overloads do that before calling in.
        /// </summary>
        public void SetDigipot(PowerSupply supply, byte digipotR2Value)
        {
            EnableStruct mStruct = SelectPort(supply);

            if (supply == PowerSupply.VTT && digipotR2Value >= 200)
            {
                throw new ArgumentOutOfRangeException("digipotR2Value", "digipotR2Value " + digipotR2Value.ToString() + " is too high when setting VTT; limit is " + 0xC1.ToString());
            }

            // switch0forSetDigipot1: sets the address to the max so invalid address can't be written: sets all bits to high on the port


            try
            {
                DigipotWrite(mStruct.ss, mStruct.outs, 0xC1, ref mStruct.outputsArray);
            }
            catch (CommunicationException ex)
            {
                throw new CommunicationException(ex.Status, "Error occurred on MCU while setting digipot. Supply-> " + supply.ToString() + "\nAddress-> " + 0xC1.ToString() + "\n" + ex.Message + "\n" + ex.StackTrace);
            }
            // switch2ForSetDigipot: this writes to the right location
            try
            {
                DigipotWrite(mStruct.ss, mStruct.wr, digipotR2Value, ref mStruct.outputsArray);
            }
            catch (CommunicationException ex)
            {
                throw new CommunicationException(ex.Status,"Error occurred on MCU while setting digipot. Supply-> " +
                                                           supply.ToString() + "\nvalue-> " +
                                                           digipotR2Value.ToString() +
                                                           "\n" + ex.Message +
                                                           "\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// These wrappers add _mcu and _sn, so callers pass only the I2C address, command and data.
        /// </summary>
        protected void DoAWrite(byte I2CAddress, byte command, byte data)
        {
            MCUOperations.DoAWrite(_mcu, _sn, I2CAddress, command, data);
        }

        protected byte DoARead(byte I2CAddress, byte command)
        {
            return MCUOperations.DoARead(_mcu, _sn, I2CAddress, command);
        }

        /// <summary>
        /// SetBit and ClearBit take the bit number first and the byte second, and return the new
        /// byte.
        /// </summary>
        protected byte SetBit(byte bitNumber, byte data)
        {
            return MCUOperations.SetBit(bitNumber, data);
        }

        protected byte ClearBit(byte bitNumber, byte data)
        {
            return MCUOperations.ClearBit(bitNumber, data);
        }

        /// <summary>
        /// The ref arrays come from EnableStruct.outputsArray. If a helper reassigns the parameter,
        /// only that struct field changes, not the class field it was copied from.
        /// </summary>
        private void DigipotWrite(byte ss, MCUOperations.DigipotPort MosiPort, byte value, ref bool[] OutputsEnabled)
        {
            MCUOperations.DigipotWrite(_mcu, _sn, ss, MosiPort, value, ref OutputsEnabled);
        }

        private void DigipotWriteInstruction(byte ss, MCUOperations.DigipotPort MosiPort, ref bool[] outputsArray)
        {
            MCUOperations.DigipotWriteInstruction(_mcu, _sn, ss, MosiPort, ref outputsArray);
        }

        private byte DigipotRead(byte ss, MCUOperations.DigipotPort MisoPort, ref bool[] outputsEnabledArray)
        {
            return MCUOperations.DigipotRead(_mcu, _sn, ss, MisoPort, ref outputsEnabledArray);
        }

        /// <summary>
        /// MeasureCurrent pairs each value with MeasSignal X_pin and X of the same name.
        /// </summary>
        public enum MeasCurrSignal
        {
            VREG0,
            VREG1,
            VREG2,
            VREG3,
            VREG4,
            VREG5,
            VDDIO,
            VTT,
            P2V8,
            P3V3,
            P1V2
        };

        /// <summary>
        /// MeasureCurrent pairs each _pin value with the same-named rail. The first eight values
        /// and P5V are only ever measured as plain voltages here.
        /// </summary>
        public enum MeasSignal
        {
            VDDO0,
            VDDO1,
            VDDO2,
            VDDO3,
            VDDD,
            VDDA,
            VDDIOatChip,
            DEBUG_BUF,
            VTT_pin,
            VTT,
            P1V2_pin,
            P1V2,
            P2V8_pin,
            P2V8,
            P3V3_pin,
            P3V3,
            P5V,
            VREG0_pin,
            VREG0,
            VREG1_pin,
            VREG1,
            VREG2_pin,
            VREG2,
            VREG3_pin,
            VREG3,
            VREG4_pin,
            VREG4,
            VREG5_pin,
            VREG5,
            VDDIO_pin,
            VDDIO
        };

        /// <summary>
        /// DISCONNECTED is only returned by PinGet; PinSet throws if it is passed in.
        /// </summary>
        public enum PinOption
        {
            ON,
            OFF,
            DISCONNECTED,
            HIGHZ,
        };

        /// <summary>
        /// The order of these values does not match the array slots; the slots come from
        /// SetSupplyState and SelectPort.
        /// </summary>
        public enum PowerSupply
        {
            VDDA,
            VDDD,
            VDDIO,
            VDDO0,
            VDDO1,
            VDDO2,
            VDDO3,
            VTT
        };

        /// <summary>
        /// INTR can be read through PinGet but is rejected by PinSet.
        /// </summary>
        public enum Si533xPin
        {
            CLKIN,
            CLKINB,
            CMOS,
            CMOSFB,
            FBCLK,
            FBCLKB,
            SCL,
            SDA,
            DEBUG,
            INTR
        };

        /// <summary>
        /// CheckSignal maps each value to one bit of register 0x20 or 0x21.
        /// </summary>
        public enum SignalName
        {
            ACFB_enb,
            CMOSFB_enb,
            CMOSFB_SMA_en,
            FBCLK_SMA_en,
            FBCLKB_SMA_en,
            PECL0_EXTbias_enb,
            PECL1_EXTbias_enb,
            PECL2_EXTbias_enb,
            PECL3_EXTbias_enb,
            VTT0_en,
            VTT1_en,
            VTT2_en,
            VTT3_en,
            AC_LOAD0_en,
            AC_LOAD1_en,
            AC_LOAD2_en,
            AC_LOAD3_en,
            DC_LOAD0_en,
            DC_LOAD1_en,
            DC_LOAD2_en,
            DC_LOAD3_en,
            XTAL_en
        };

        /// <summary>
        /// Disconnected is what SignalGet returns when the board is not connected.
        /// </summary>
        public enum SignalState
        {
            Logic0,
            Logic1,
            Disconnected
        };

        /// <summary>
        /// In SetSupply, P0V75 is valid only for VTT and P3V3 only for the other supplies.
        /// </summary>
        public enum VoltageType
        {
            P0V75,
            P0V9,
            P1V25,
            P1V48,
            P1V5,
            P1V8,
            P2V5,
            P3V3
        };
    }
}
