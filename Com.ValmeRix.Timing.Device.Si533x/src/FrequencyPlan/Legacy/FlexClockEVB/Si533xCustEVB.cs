/*
 * Controls a test board through MCUOperations calls that each take the F32xMCUCommunication object
 * and the board serial number. It sets supply voltages by writing digital-potentiometer codes,
 * switches supply outputs, reads voltages through a multiplexed ADC and derives currents from
 * pairs of those readings, and drives or reads logic pins. Most public methods first check the
 * connected flag, which only Open or the Connected setter can raise; when it is false they return
 * silently, return -999 or return DISCONNECTED. Three two-entry flag arrays hold supply enable
 * states, and GetProfile hands them out by reference inside SupplyProfile, so EnableSupply and
 * every digipot write send the current flags.
 */
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface;
using System;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
    public class Si533xCustEvb
    {
        private static byte DIGIPOT_VCC_A2;

        private static byte DIGIPOT_VCC_A1;

        private static byte DIGIPOT_VDD_A2;

        private static byte DIGIPOT_VDD_A1;

        private static byte DIGIPOT_MUX_A2;

        private static byte DIGIPOT_MUX_A1;

        private static byte DIGIPOT_VDD_O1_A1;

        public static byte DIGIPOT_R1_VALUE;

        public static byte DIGIPOT_R2_VALUE_3V3;

        public static byte DIGIPOT_R2_VALUE_2V5;

        public static byte DIGIPOT_R2_VALUE_1V8;

        public static byte DIGIPOT_R2_VALUE_1V5;

        /// <summary>
        /// Enable flags for the two supplies on the potentiometer chip at address 44: VDDO0 at
        /// index 0 and VDDO1 at index 1. GetProfile passes this same array out, so changes made
        /// through a profile land here.
        /// </summary>
        private bool[] vdd01Outputs;

        /// <summary>
        /// Same role as vdd01Outputs, for VDDO2 (index 0) and VDDO3 (index 1) on the chip at
        /// address 45.
        /// </summary>
        private bool[] vdd2Outputs;

        /// <summary>
        /// Enable flags for VDD; only index 0 is touched, through pinO 1 in GetProfile and index 0
        /// in SetSupplyState.
        /// </summary>
        private bool[] vddInput;

        /// <summary>
        /// Gates hardware access; it is false until Open or the Connected setter changes it.
        /// </summary>
        private bool connected;

        /// <summary>
        /// Passed with myF32xMCU on every MCUOperations call to pick the board.
        /// </summary>
        private string evbSerialNumber;

        private F32xMCUCommunication myF32xMCU;

        /// <summary>
        /// Starts disconnected, with the serial taken from Identifier.EVB_IDENTIFIER and every
        /// enable flag true; no hardware is contacted.
        /// </summary>
        public Si533xCustEvb()
        {
            this.connected = false;
            this.evbSerialNumber = Identifier.EVB_IDENTIFIER;
            this.myF32xMCU = new F32xMCUCommunication();
            this.vdd01Outputs = new bool[2];
            this.vdd2Outputs = new bool[2];
            this.vddInput = new bool[2];
            // All three arrays have length 2, so the one bound taken from vdd01Outputs covers each
            // of them.
            for (int num = 0; num < (int)this.vdd01Outputs.Length; num = num + 1)
            {
                this.vdd01Outputs[num] = true;
                this.vdd2Outputs[num] = true;
                this.vddInput[num] = true;
            }
        }

        /// <summary>
        /// Only records the serial and the connection flag; nothing is checked against hardware
        /// here.
        /// </summary>
        public void Open(string evbSerialNumber, bool connect)
        {
            this.connected = connect;
            this.evbSerialNumber = evbSerialNumber;
        }

        public bool Connected
        {
            get
            {
                return this.connected;
            }
            set
            {
                this.connected = value;
            }
        }

        /// <summary>
        /// Selects the signal on the ADC multiplexer, waits, reads the raw ADC value and scales it
        /// linearly. Returns -999 when not connected.
        /// </summary>
        public double MeasureVoltage(Si533xCustEvb.MeasVoltSignal signal)
        {
            double num = 0;
            if (this.connected)
            {
                try
                {
                    this.DigipotAdcMuxValueSet(signal);
                    // Gives the newly selected multiplexer channel 10 ms before the reading is
                    // taken.
                    System.Threading.Thread.Sleep(10);
                    double num1 = (double)MCUOperations.ReadVoltage(this.myF32xMCU, this.evbSerialNumber);
                    // P5V uses a larger scale factor than every other signal. A raw reading of 512
                    // gives 512 / 1024 * 2.5 * 2.0 = 2.5 for the other signals, and about 3.005
                    // for P5V.
                    if (signal != Si533xCustEvb.MeasVoltSignal.P5V)
                    {
                        num = (num1 / 1024 * 2.5 * 2.0);
                    }
                    else
                    {
                        num = (num1 / 1024 * 2.5 * 2.403921568627451);
                    }
                }
                catch (CommunicationException communicationException)
                {
                    // Rewraps the failure keeping the original Status, and adds the signal name
                    // plus the inner message and stack trace to the new message.
                    throw new CommunicationException(communicationException.Status, string.Concat(new string[] { "The measurement of ", signal.ToString(), " has failed with default message: ", communicationException.Message, "\r\n", communicationException.StackTrace }));
                }
            }
            else
            {
                // -999 marks a disconnected board rather than a measured value.
                num = -999;
            }
            return num;
        }

        /// <summary>
        /// Derives a current from two voltage readings of one supply: the supply-side signal and
        /// its _pin counterpart. Their difference is divided by 10 and multiplied by 1000.
        /// </summary>
        public double MeasureCurrent(Si533xCustEvb.MeasCurrSignal signal)
        {
            double num = 0;
            // Both default to VDDO0, so a signal value outside the switch measures VDDO0.
            Si533xCustEvb.MeasVoltSignal measVoltSignal = Si533xCustEvb.MeasVoltSignal.VDDO0;
            Si533xCustEvb.MeasVoltSignal measVoltSignal1 = Si533xCustEvb.MeasVoltSignal.VDDO0;
            double num1 = 10;
            if (this.connected)
            {
                switch (signal)
                {
                    case Si533xCustEvb.MeasCurrSignal.VDDO0:
                        {
                            measVoltSignal = Si533xCustEvb.MeasVoltSignal.VDDO0_pin;
                            measVoltSignal1 = Si533xCustEvb.MeasVoltSignal.VDDO0;
                            break;
                        }
                    case Si533xCustEvb.MeasCurrSignal.VDDO1:
                        {
                            measVoltSignal = Si533xCustEvb.MeasVoltSignal.VDDO1_pin;
                            measVoltSignal1 = Si533xCustEvb.MeasVoltSignal.VDDO1;
                            break;
                        }
                    case Si533xCustEvb.MeasCurrSignal.VDDO2:
                        {
                            measVoltSignal = Si533xCustEvb.MeasVoltSignal.VDDO2_pin;
                            measVoltSignal1 = Si533xCustEvb.MeasVoltSignal.VDDO2;
                            break;
                        }
                    case Si533xCustEvb.MeasCurrSignal.VDDO3:
                        {
                            measVoltSignal = Si533xCustEvb.MeasVoltSignal.VDDO3_pin;
                            measVoltSignal1 = Si533xCustEvb.MeasVoltSignal.VDDO3;
                            break;
                        }
                    case Si533xCustEvb.MeasCurrSignal.VDD:
                        {
                            measVoltSignal = Si533xCustEvb.MeasVoltSignal.VDD_pin;
                            measVoltSignal1 = Si533xCustEvb.MeasVoltSignal.VDD;
                            break;
                        }
                }
                try
                {
                    // The supply-side voltage is read first. A reading of exactly 0 returns 0
                    // without reading the pin side.
                    double num2 = this.MeasureVoltage(measVoltSignal1);
                    if (num2 != 0)
                    {
                        // Example: a supply side of 3.30 and a pin side of 3.35 give 0.05 / 10 *
                        // 1000 = 5.0. A pin side below the supply side yields a negative result.
                        double num3 = this.MeasureVoltage(measVoltSignal) - num2;
                        num = (num3 / num1 * 1000);
                    }
                    else
                    {

                        return 0;
                    }
                }
                catch (CommunicationException communicationException)
                {
                    // Failures inside MeasureVoltage are already wrapped there, so this second
                    // wrap nests both messages.
                    throw new CommunicationException(communicationException.Status, string.Concat(new string[] { "The measurement of ", signal.ToString(), " has failed with default message: ", communicationException.Message, "\r\n", communicationException.StackTrace }));
                }
            }
            else
            {
                num = -999;
            }
            return num;
        }

        /// <summary>
        /// Sums ten MeasureCurrent calls and divides by ten. When connected, each call sleeps at
        /// least once for 10 ms, so the whole call takes at least 100 ms. When disconnected, every
        /// call returns -999, so the average is -999.
        /// </summary>
        public double MeasureCurrentAverage(Si533xCustEvb.MeasCurrSignal signal)
        {
            double num = 0;
            int num1 = 10;
            for (int i = 0; i < num1; i = i + 1)
            {
                num = num + this.MeasureCurrent(signal);
            }
            // num1 * 1 is just num1, so the divisor is 10.
            return num / (double)(num1 * 1);
        }

        /// <summary>
        /// Picks one of two multiplexer targets and a channel index, clears both targets, then
        /// writes a one-hot byte to the chosen target. Target 76 serves the supply-side signals
        /// plus P3V3 and P5V; target 77 serves the _pin signals.
        /// </summary>
        private void DigipotAdcMuxValueSet(Si533xCustEvb.MeasVoltSignal value)
        {
            byte num = 0;
            byte num1 = 0;
            // A value outside these cases leaves target 0 and channel 0, so the final write goes
            // to 0 with mask 1.
            switch (value)
            {
                case Si533xCustEvb.MeasVoltSignal.VDDO0:
                    {
                        num = 76;
                        num1 = 0;
                        break;
                    }
                case Si533xCustEvb.MeasVoltSignal.VDDO1:
                    {
                        num = 76;
                        num1 = 1;
                        break;
                    }
                case Si533xCustEvb.MeasVoltSignal.VDDO2:
                    {
                        num = 76;
                        num1 = 2;
                        break;
                    }
                case Si533xCustEvb.MeasVoltSignal.VDDO3:
                    {
                        num = 76;
                        num1 = 3;
                        break;
                    }
                case Si533xCustEvb.MeasVoltSignal.VDD:
                    {
                        num = 76;
                        num1 = 4;
                        break;
                    }
                case Si533xCustEvb.MeasVoltSignal.P3V3:
                    {
                        num = 76;
                        num1 = 5;
                        break;
                    }
                case Si533xCustEvb.MeasVoltSignal.P5V:
                    {
                        num = 76;
                        num1 = 7;
                        break;
                    }
                case Si533xCustEvb.MeasVoltSignal.VDDO0_pin:
                    {
                        num = 77;
                        num1 = 0;
                        break;
                    }
                case Si533xCustEvb.MeasVoltSignal.VDDO1_pin:
                    {
                        num = 77;
                        num1 = 1;
                        break;
                    }
                case Si533xCustEvb.MeasVoltSignal.VDDO2_pin:
                    {
                        num = 77;
                        num1 = 2;
                        break;
                    }
                case Si533xCustEvb.MeasVoltSignal.VDDO3_pin:
                    {
                        num = 77;
                        num1 = 3;
                        break;
                    }
                case Si533xCustEvb.MeasVoltSignal.VDD_pin:
                    {
                        num = 77;
                        num1 = 4;
                        break;
                    }
            }
            // Both targets are zeroed before the new write, so only the newly selected channel
            // remains set across the two.
            MCUOperations.DoAWrite(this.myF32xMCU, this.evbSerialNumber, 76, 1, 0);
            MCUOperations.DoAWrite(this.myF32xMCU, this.evbSerialNumber, 77, 1, 0);
            // Builds a one-hot mask from the channel index: VDDO2 gives 2^2 = 4 and P5V gives 2^7
            // = 128. Channel 6 is not selected by any case.
            byte num2 = (byte)Math.Pow(2, num1);
            MCUOperations.DoAWrite(this.myF32xMCU, this.evbSerialNumber, num, 1, num2);
        }

        /// <summary>
        /// Only updates the cached enable flags that later digipot writes carry. It sends nothing
        /// and ignores the connected flag.
        /// </summary>
        public void SetSupplyState(Si533xCustEvb.PowerSupply supply, bool isOn)
        {
            byte num = 0;

            switch (supply)
            {
                case (Si533xCustEvb.PowerSupply.VDD):
                    {
                        num = 1;
                        this.vddInput[num - 1] = isOn;

                        break;
                    }
                case (Si533xCustEvb.PowerSupply.VDDO0):
                    {
                        num = 1;
                        this.vdd01Outputs[num - 1] = isOn;
                        break;
                    }
                case (Si533xCustEvb.PowerSupply.VDDO1):
                    {
                        num = 2;
                        this.vdd01Outputs[num - 1] = isOn;
                        break;
                    }
                case (Si533xCustEvb.PowerSupply.VDDO2):
                    {
                        num = 1;
                        this.vdd2Outputs[num - 1] = isOn;
                        break;
                    }
                case (Si533xCustEvb.PowerSupply.VDDO3):
                    {
                        num = 2;
                        this.vdd2Outputs[num - 1] = isOn;
                        break;
                    }
            }

        }

        /// <summary>
        /// Maps a named voltage to a fixed R2 code and writes it with SetDigipot. The codes 78, 135
        /// and 201 are within one step of what the volts overload computes for 1.8, 2.5 and 3.3
        /// (79, 136 and 201).
        /// </summary>
        public void SetSupply(Si533xCustEvb.PowerSupply supply, Si533xCustEvb.VoltageType voltage)
        {
            if (!this.connected)
            {
                return;
            }
            byte num = 0;
            // The only rejected pair is VDD with P1V5. P1V5 on any other supply matches no case
            // below, so code 0 is written.
            if ((supply != Si533xCustEvb.PowerSupply.VDD ? true : voltage != Si533xCustEvb.VoltageType.P1V5))
            {
                switch (voltage)
                {
                    case (Si533xCustEvb.VoltageType.P1V8):
                        {
                            num = 78;
                            break;
                        }
                    case (Si533xCustEvb.VoltageType.P2V5):
                        {
                            num = 135;
                            break;
                        }
                    case (Si533xCustEvb.VoltageType.P3V3):
                        {
                            num = 201;
                            break;
                        }
                }
                this.SetDigipot(supply, num);
                return;
            }
            else
            {
                throw new ArgumentOutOfRangeException("voltage", "Not possible in current configurations.");
            }
        }

        /// <summary>
        /// Converts volts to an R2 code with (v / 0.803 - 1.045) * 62 / 0.9436, rounded and clamped
        /// to 0..255, then writes it with SetDigipot. The connected check comes first, so
        /// out-of-range volts throw nothing while disconnected.
        /// </summary>
        public void SetSupply(Si533xCustEvb.PowerSupply supply, double voltageVolts)
        {
            if (!this.connected)
            {
                return;
            }
            byte num = 0;
            // The accepted range is 0.7 to 4 inclusive; 0.69999999999999996 is the double nearest
            // 0.7.
            if (voltageVolts <= 4)
            {
                if (voltageVolts >= 0.69999999999999996)
                {
                    // Example: 3.3 V gives (4.1096 - 1.045) * 62 / 0.9436 ≈ 201.4, rounded to 201.
                    // 0.7 V gives a negative value and so code 0. 4 V gives about 258.6 and is
                    // clamped to 255.
                    double num1 = (voltageVolts / 0.803 - 1.045) * 62 / 0.9436;
                    if (Math.Sign(num1) != -1)
                    {
                        // Math.Round rounds an exact .5 to the even code by default.
                        num = (num1 > 255 ? (byte)255 : (byte)Math.Round((voltageVolts / 0.803 - 1.045) * 62 / 0.9436));
                    }
                    else
                    {
                        num = 0;
                    }
                    this.SetDigipot(supply, num);
                    return;
                }
                else
                {
                    throw new ArgumentOutOfRangeException("voltage", "The argument must be greater than 0.7 volts.");
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException("voltage", "The argument must be less than 4 volts.");
            }
        }

        /// <summary>
        /// Sets the flag for this supply's pin in the shared array, then writes the whole array to
        /// the chip's R1 port. The flag change persists even if the write throws.
        /// </summary>
        public void EnableSupply(Si533xCustEvb.PowerSupply supply, bool enable)
        {
            if (!this.connected)
            {
                return;
            }
            Si533xCustEvb.SupplyProfile supplyProfile = this.GetProfile(supply);
            // pinO is 1 or 2, so this indexes slot 0 or 1 of the array owned by this instance, not
            // a copy.
            supplyProfile.selectedO[supplyProfile.pinO - 1] = enable;
            try
            {
                MCUOperations.DigipotWriteInstruction(this.myF32xMCU, this.evbSerialNumber, supplyProfile.I2CAddress, supplyProfile.portR1, ref supplyProfile.selectedO);
            }
            catch (CommunicationException communicationException1)
            {
                CommunicationException communicationException = communicationException1;
                throw new CommunicationException(communicationException.Status, string.Concat(new string[] { "Enabling ", supply.ToString(), " digipot has failed for control channel B", supplyProfile.pinO.ToString(), " with default message: ", communicationException.Message, "\r\n", communicationException.StackTrace }));
            }
        }

        /// <summary>
        /// Sends an instruction for R2, then reads R2 back. There is no connected check, so this
        /// calls MCUOperations even when connected is false.
        /// </summary>
        public byte ReadDigipotR2Port(Si533xCustEvb.PowerSupply supply)
        {
            Si533xCustEvb.SupplyProfile supplyProfile = this.GetProfile(supply);
            try
            {
                MCUOperations.DigipotWriteInstruction(this.myF32xMCU, this.evbSerialNumber, supplyProfile.I2CAddress, supplyProfile.portR2, ref supplyProfile.selectedO);
                return MCUOperations.DigipotRead(this.myF32xMCU, this.evbSerialNumber, supplyProfile.I2CAddress, supplyProfile.portR2, ref supplyProfile.selectedO);
            }
            catch (CommunicationException communicationException)
            {
                throw new CommunicationException(communicationException.Status, string.Concat("Reading ", supply.ToString(), " digipot R2 has failed with default message: ", communicationException.Message, "\r\n", communicationException.StackTrace));
            }
        }

        /// <summary>
        /// Writes R1 with the fixed code 193, then writes R2 with the given code. Both writes use
        /// the supply's chip address and ports and carry the cached enable flags. There is no
        /// connected check here, so callers make it. If the R1 write fails, R2 is not attempted.
        /// </summary>
        public void SetDigipot(Si533xCustEvb.PowerSupply supply, byte digipotR2Value)
        {
            Si533xCustEvb.SupplyProfile supplyProfile = this.GetProfile(supply);
            try
            {
                MCUOperations.DigipotWrite(this.myF32xMCU, this.evbSerialNumber, supplyProfile.I2CAddress, supplyProfile.portR1, 193, ref supplyProfile.selectedO);
            }
            catch (CommunicationException communicationException1)
            {
                CommunicationException communicationException = communicationException1;
                throw new CommunicationException(communicationException.Status, string.Concat(new string[] { "Setting ", supply.ToString(), " digipot R1 value of ", 193.ToString(), " has failed with default message: ", communicationException.Message, "\r\n", communicationException.StackTrace }));
            }
            try
            {
                MCUOperations.DigipotWrite(this.myF32xMCU, this.evbSerialNumber, supplyProfile.I2CAddress, supplyProfile.portR2, digipotR2Value, ref supplyProfile.selectedO);
            }
            catch (CommunicationException communicationException1)
            {
                CommunicationException communicationException = communicationException1;
                throw new CommunicationException(communicationException.Status, string.Concat(new string[] { "Setting ", supply.ToString(), " digipot R2 value of ", digipotR2Value.ToString(), " has failed with default message: ", communicationException.Message, "\r\n", communicationException.StackTrace }));
            }
        }

        /// <summary>
        /// Builds a fresh profile on each call, giving the chip address, ports and flag slot a
        /// supply uses. VDDO0 and VDDO1 share address 44, and VDDO2 and VDDO3 share 45, split as
        /// Port1/Port3 for pin 1 and Port2/Port4 for pin 2. VDD alone uses 46.
        /// </summary>
        public Si533xCustEvb.SupplyProfile GetProfile(Si533xCustEvb.PowerSupply supply)
        {
            Si533xCustEvb.SupplyProfile supplyProfile = new Si533xCustEvb.SupplyProfile();
            // A supply value outside the five members leaves default field values, including a
            // null selectedO.
            switch (supply)
            {
                case (Si533xCustEvb.PowerSupply.VDD):
                    {
                        supplyProfile.I2CAddress = 46;
                        supplyProfile.portR2 = MCUOperations.DigipotPort.Port1;
                        supplyProfile.portR1 = MCUOperations.DigipotPort.Port3;
                        supplyProfile.pinO = 1;
                        // Assigns the instance array itself, so writes through selectedO change
                        // this object's state.
                        supplyProfile.selectedO = this.vddInput;
                        break;
                    }
                case (Si533xCustEvb.PowerSupply.VDDO0):
                    {
                        supplyProfile.I2CAddress = 44;
                        supplyProfile.portR2 = MCUOperations.DigipotPort.Port1;
                        supplyProfile.portR1 = MCUOperations.DigipotPort.Port3;
                        supplyProfile.pinO = 1;
                        supplyProfile.selectedO = this.vdd01Outputs;
                        break;
                    }
                case (Si533xCustEvb.PowerSupply.VDDO1):
                    {
                        supplyProfile.I2CAddress = 44;
                        supplyProfile.portR2 = MCUOperations.DigipotPort.Port2;
                        supplyProfile.portR1 = MCUOperations.DigipotPort.Port4;
                        supplyProfile.pinO = 2;
                        supplyProfile.selectedO = this.vdd01Outputs;
                        break;
                    }
                case (Si533xCustEvb.PowerSupply.VDDO2):
                    {
                        supplyProfile.I2CAddress = 45;
                        supplyProfile.portR2 = MCUOperations.DigipotPort.Port1;
                        supplyProfile.portR1 = MCUOperations.DigipotPort.Port3;
                        supplyProfile.pinO = 1;
                        supplyProfile.selectedO = this.vdd2Outputs;
                        break;
                    }
                case (Si533xCustEvb.PowerSupply.VDDO3):
                    {
                        supplyProfile.I2CAddress = 45;
                        supplyProfile.portR2 = MCUOperations.DigipotPort.Port2;
                        supplyProfile.portR1 = MCUOperations.DigipotPort.Port4;
                        supplyProfile.pinO = 2;
                        supplyProfile.selectedO = this.vdd2Outputs;
                        break;
                    }
            }
            return supplyProfile;
        }

        /// <summary>
        /// Drives a pin: LOGIC_0 or LOGIC_1 writes the output bit and then clears the output-enable
        /// bit, while HIGHZ only sets the output-enable bit. DISCONNECTED is always rejected, and
        /// HIGHZ is rejected on pins without HighZSupported.
        /// </summary>
        public void PinSet(Si533xCustEvb.PinName name, Si533xCustEvb.PinOption option)
        {
            if (!this.connected)
            {
                return;
            }
            if (option != Si533xCustEvb.PinOption.DISCONNECTED)
            {
                Si533xCustEvb.PinProfile pinProfile = this.GetPinProfile(name);
                if (pinProfile.HighZSupported || option != Si533xCustEvb.PinOption.HIGHZ)
                {
                    try
                    {
                        // The level is written before the enable bit is cleared, so the pin starts
                        // driving the new level rather than the previous one.
                        if (option != Si533xCustEvb.PinOption.HIGHZ)
                        {
                            if (option == Si533xCustEvb.PinOption.LOGIC_0)
                            {
                                MCUOperations.ClearMCUBit(this.myF32xMCU, this.evbSerialNumber, pinProfile.outPort, pinProfile.outPin);
                            }
                            else if (option == Si533xCustEvb.PinOption.LOGIC_1)
                            {
                                MCUOperations.SetMCUBit(this.myF32xMCU, this.evbSerialNumber, pinProfile.outPort, pinProfile.outPin);
                            }
                            // For pins without high-Z support the profile holds port 0, pin 0
                            // here, so this clear still goes to that bit.
                            MCUOperations.ClearMCUBit(this.myF32xMCU, this.evbSerialNumber, pinProfile.oePort, pinProfile.oePin);
                        }
                        else
                        {
                            MCUOperations.SetMCUBit(this.myF32xMCU, this.evbSerialNumber, pinProfile.oePort, pinProfile.oePin);
                        }
                        return;
                    }
                    catch (CommunicationException communicationException1)
                    {
                        CommunicationException communicationException = communicationException1;
                        // This rewrap uses the message-only constructor, so the original Status is
                        // not carried over, unlike the other handlers.
                        throw new CommunicationException(string.Concat("Setting the value of this signal has failed with default message: ", communicationException.Message, "\r\n", communicationException.StackTrace));
                    }
                }
                else
                {
                    throw new ArgumentOutOfRangeException("option", "The option 'HIGHZ' is not supported on signal: " + name.ToString() + ".");
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException("option", "Use of 'DISCONNECTED' setting is not permitted.");
            }
        }

        /// <summary>
        /// Reads a pin's state back. For pins that support high-Z, the output-enable bit is read
        /// first and 1 means HIGHZ; otherwise the output bit gives LOGIC_0 or LOGIC_1. Returns
        /// DISCONNECTED without I/O when not connected.
        /// </summary>
        public Si533xCustEvb.PinOption PinGet(Si533xCustEvb.PinName name)
        {
            if (!this.connected)
            {
                return Si533xCustEvb.PinOption.DISCONNECTED;
            }
            Si533xCustEvb.PinProfile pinProfile = this.GetPinProfile(name);
            try
            {
                if (pinProfile.HighZSupported)
                {
                    byte num = MCUOperations.ReadPinOnPort(this.myF32xMCU, this.evbSerialNumber, pinProfile.oePort, pinProfile.oePin);
                    if (num == 1)
                    {
                        return Si533xCustEvb.PinOption.HIGHZ;
                    }
                }
                byte num1 = MCUOperations.ReadPinOnPort(this.myF32xMCU, this.evbSerialNumber, pinProfile.outPort, pinProfile.outPin);
                if (num1 == 0)
                {
                    return Si533xCustEvb.PinOption.LOGIC_0;
                }
                else
                {
                    if (num1 == 1)
                    {
                        return Si533xCustEvb.PinOption.LOGIC_1;
                    }
                    else
                    {
                        // This exception is not a CommunicationException, so it passes the catch
                        // below unwrapped.
                        throw new ArgumentOutOfRangeException("option", "The evb firmware returned a value other than 0 or 1 when Getting the pin option of " + name.ToString() + ". The value returned was: " + num1.ToString());
                    }
                }
            }
            catch (CommunicationException communicationException1)
            {
                CommunicationException communicationException = communicationException1;
                throw new CommunicationException(communicationException.Status, "Getting the value of this signal has failed with default message: " + communicationException.Message + "\r\n" + communicationException.StackTrace);
            }
        }

        /// <summary>
        /// Fixed table of output port/pin and output-enable port/pin for each name, in constructor
        /// order: out port, out pin, oe port, oe pin. Only IN1, IN2, IN5 and IN6 support high-Z.
        /// </summary>
        private Si533xCustEvb.PinProfile GetPinProfile(Si533xCustEvb.PinName name)
        {
            switch (name)
            {
                case Si533xCustEvb.PinName.IN1_DRV:
                    return new Si533xCustEvb.PinProfile(1, 3, 3, 1, true);
                case Si533xCustEvb.PinName.IN2_DRV:
                    return new Si533xCustEvb.PinProfile(1, 7, 3, 3, true);
                case Si533xCustEvb.PinName.IN3_DRV:
                    return new Si533xCustEvb.PinProfile(2, 0, 0, 0, false);
                case Si533xCustEvb.PinName.IN4_DRV:
                    return new Si533xCustEvb.PinProfile(2, 1, 0, 0, false);
                case Si533xCustEvb.PinName.IN5_DRV:
                    return new Si533xCustEvb.PinProfile(2, 2, 3, 4, true);
                case Si533xCustEvb.PinName.IN6_DRV:
                    return new Si533xCustEvb.PinProfile(2, 3, 3, 5, true);
                case Si533xCustEvb.PinName.SCL_DRV:
                    return new Si533xCustEvb.PinProfile(2, 4, 0, 0, false);
                case Si533xCustEvb.PinName.SDA_DRV:
                    return new Si533xCustEvb.PinProfile(2, 5, 0, 0, false);
                default:
                    break;
            }
            // Reached only for values outside the PinName members.
            throw new ArgumentOutOfRangeException("name", "Pin name was not found. Name value passed: " + name.ToString());
        }

        /// <summary>
        /// Describes one supply's potentiometer wiring for a single call. selectedO references the
        /// owning object's flag array, and pinO is a 1-based index into it.
        /// </summary>
        public class SupplyProfile
        {
            public byte I2CAddress;

            public MCUOperations.DigipotPort portR1;

            public MCUOperations.DigipotPort portR2;

            public byte pinO;

            public bool[] selectedO;

            public SupplyProfile()
            {
            }
        }

        /// <summary>
        /// Port and bit numbers for a pin's output level and its output-enable bit. The enable bit
        /// is used only when HighZSupported is true.
        /// </summary>
        private class PinProfile
        {
            public byte outPort;

            public byte outPin;

            public byte oePort;

            public byte oePin;

            public bool HighZSupported;

            public PinProfile(byte outPort, byte outPin, byte oePort, byte oePin, bool highZSupported)
            {
                this.outPin = outPin;
                this.outPort = outPort;
                this.oePin = oePin;
                this.oePort = oePort;
                this.HighZSupported = highZSupported;
            }
        }

        /// <summary>
        /// Same order as the first five MeasVoltSignal members and as the numeric values of
        /// PowerSupply.
        /// </summary>
        public enum MeasCurrSignal
        {
            VDDO0,
            VDDO1,
            VDDO2,
            VDDO3,
            VDD
        }

        /// <summary>
        /// Each member maps to a target and channel in DigipotAdcMuxValueSet. The _pin members are
        /// the second reading MeasureCurrent takes for the same five supplies.
        /// </summary>
        public enum MeasVoltSignal
        {
            VDDO0,
            VDDO1,
            VDDO2,
            VDDO3,
            VDD,
            P3V3,
            P5V,
            VDDO0_pin,
            VDDO1_pin,
            VDDO2_pin,
            VDDO3_pin,
            VDD_pin
        }

        public enum PinName
        {
            IN1_DRV,
            IN2_DRV,
            IN3_DRV,
            IN4_DRV,
            IN5_DRV,
            IN6_DRV,
            SCL_DRV,
            SDA_DRV
        }

        /// <summary>
        /// LOGIC_1 is member 0, so default(PinOption) is LOGIC_1.
        /// </summary>
        public enum PinOption
        {
            LOGIC_1,
            LOGIC_0,
            DISCONNECTED,
            HIGHZ
        }

        /// <summary>
        /// Explicit values put VDD at 4, after the four outputs, matching MeasCurrSignal's
        /// numbering even though VDD is declared first.
        /// </summary>
        public enum PowerSupply
        {
            VDD = 4,
            VDDO0 = 0,
            VDDO1 = 1,
            VDDO2 = 2,
            VDDO3 = 3
        }

        /// <summary>
        /// Only P1V8, P2V5 and P3V3 have codes in SetSupply. P1V5 is rejected for VDD and writes
        /// code 0 for any other supply.
        /// </summary>
        public enum VoltageType
        {
            P1V5,
            P1V8,
            P2V5,
            P3V3
        }
    }
}
