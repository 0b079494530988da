/*
 * Drives a customer evaluation board over an MCU link. It routes analog signals through a mux,
 * turns raw counts into volts, and derives supply currents from two voltage readings. It also
 * switches the supply and programming-voltage enables and sets or reads individual port pins. Each
 * public operation first checks the connected flag set by Open or Connected, and returns early or
 * a sentinel when it is false, so Open(serial, true) must come before any hardware access. All
 * calls share one F32xMCUCommunication instance and the stored serial number, and communication
 * failures are rethrown as CommunicationException with added context.
 */
using System;
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
    public class Si5351CustEvb
    {
        /// <summary>
        /// Gate for every hardware call; while false, methods return early, return -999 or return
        /// DISCONNECTED instead of touching the MCU.
        /// </summary>
        private bool connected;
        /// <summary>
        /// Serial number passed to every MCUOperations call to pick the board; it starts as
        /// Identifier.EVB_IDENTIFIER and is replaced by Open.
        /// </summary>
        private string evbSerialNumStr;
        /// <summary>
        /// Single MCU link shared by every operation of this instance.
        /// </summary>
        private F32xMCUCommunication mcu;

        /// <summary>
        /// Members ending in _pin are routed through the mux written as 0x4D, and all others
        /// through 0x4C, as set in RouteMeasSignal.
        /// </summary>
        public enum MeasVoltSignal
        {
            VDDOA,
            VDDOB,
            VDDOC,
            VDDOD,
            VDD,
            VDD_PRG,
            P5V,
            P3V3,
            VDDOA_pin,
            VDDOB_pin,
            VDDOC_pin,
            VDDOD_pin,
            VDD_pin,
        }

        public enum MeasCurrSignal
        {
            VDDOA,
            VDDOB,
            VDDOC,
            VDDOD,
            VDD,
        }

        /// <summary>
        /// The explicit values are not the enable bit numbers; GetSupplyEnCtrl maps each supply to
        /// its bit, so VDD (4) uses bit 0 and VDDOA (0) uses bit 1.
        /// </summary>
        public enum PowerSupply
        {
            VDD = 4,
            VDDOA = 0,
            VDDOB = 1,
            VDDOC = 2,
            VDDOD = 3,
            VDD_PRG = 5,
        }

        /// <summary>
        /// Holds only a bit number, because EnableSupply always uses port 2.
        /// </summary>
        private class SupplyEnableCtrl
        {
            public byte pin;
        }

        public enum PinName
        {
            P4_DRIVE,
            P3_DRIVE,
            P2_DRIVE,
            P1_DRIVE,
            P0_DRIVE,
            P0_PRG_DRV,
            P1_PRG_DRV,
            P3_PRG_DRV,
            P4_PRG_DRV,
            PASS_LED,
            FAIL_LED
        }

        public enum PinOption
        {
            LOGIC_1,
            LOGIC_0,
            DISCONNECTED,
            HIGHZ
        }

        /// <summary>
        /// Port and bit pair produced by GetPinSettings and passed unchanged to the MCUOperations
        /// pin calls.
        /// </summary>
        private class PinControl
        {
            public byte port;
            public byte pin;

            public PinControl(byte port, byte pin)
            {
                this.pin = pin;
                this.port = port;
            }
        }

        public Si5351CustEvb()
        {
            // Default serial used until Open supplies another one.
            evbSerialNumStr = Identifier.EVB_IDENTIFIER;
            mcu = new F32xMCUCommunication();
        }

        #region Connection and Setup Functions
        /// <summary>
        /// opens a connection to an evb(only 1 evb connection at a time available)
        /// </summary>
        public void Open(string evbSerialNumber, bool connect)
        {
            // Only stores the flag and serial number; no communication happens here, so a true
            // flag is not checked against a real board.
            connected = connect;
            evbSerialNumStr = evbSerialNumber;
        }

        public bool Connected
        {
            get { return connected; }
            set { connected = value; }
        }
        #endregion

        #region General Control

        /// <summary>
        /// Select the si5351 for programming
        /// </summary>
        public void SelectProgComm(bool enable)
        {
            // Silently does nothing while disconnected.
            if (!connected) return;

            try
            {
                // Port 1, bit 3: setting the bit selects programming comm and clearing it
                // deselects.
                if (enable)
                    MCUOperations.SetMCUBit(mcu, evbSerialNumStr, 1, 3);
                else
                    MCUOperations.ClearMCUBit(mcu, evbSerialNumStr, 1, 3);
            }
            catch (CommunicationException mcuEx)
            {
                throw new CommunicationException("Unable to disable programming comm.  " + mcuEx.Message + "\n" + mcuEx.StackTrace);
            }

        }
        #endregion

        #region voltage and current measurement
        /// <summary>
        /// Measures the voltage of the provided supply or the various power supplies available on the customer evb
        /// </summary>
        /// <returns>The measure voltage in volts</returns>
        public double MeasureVoltage(Si5351CustEvb.MeasVoltSignal signal)
        {
            // Returns -999 instead of a reading when disconnected, so callers must tell that
            // sentinel apart from a real voltage.
            double voltage = 0.0;
            const double VscScalingFactor = 2.0;
            const double VdScalingFactor = 2.403921568627451;
            if (connected)
            {
                try
                {
                    // The mux must be switched before reading, and the 10 ms wait separates the
                    // routing write from the read.
                    RouteMeasSignal(signal);
                    System.Threading.Thread.Sleep(10);
                    double dataCounts = MCUOperations.ReadVoltage(mcu, evbSerialNumStr);
                    // Counts are scaled by 2.5/1024 and then by a per-signal factor. For example,
                    // 512 counts gives 512/1024*2.5*2.0 = 2.5 V for most signals, but about 3.005
                    // V for P5V with its 2.4039 factor.
                    if (signal == MeasVoltSignal.P5V)
                        voltage = dataCounts / 1024.0 * 2.5 * VdScalingFactor;
                    else 
                        voltage = dataCounts / 1024.0 * 2.5 * VscScalingFactor;
                }
                catch (CommunicationException mcuEx)
                {
                    // Wraps the error with the signal name and keeps the original Status, inner
                    // message and stack trace text.
                    throw new CommunicationException(mcuEx.Status, "Could not get voltage on pin " + signal.ToString() + ".  " + mcuEx.Message + "\n" + mcuEx.StackTrace);
                }
            }
            else
                voltage = -999;
            return voltage;
        }

        /// <summary>
        /// Measures the current for the si5351 supplies
        /// </summary>
        /// <returns>the measured current in mA</returns>
        public double MeasureCurrent(MeasCurrSignal signal)
        {
            double current = 0.0;
            // Each current reading needs two voltages: the supply side (vddPin) and the pin side
            // (supplyPin); the switch pairs them per supply.
            MeasVoltSignal supplyPin = MeasVoltSignal.VDDOA;
            MeasVoltSignal vddPin = MeasVoltSignal.VDDOA;
            // Resistance in ohms used to turn the voltage difference into current.
            const double VscLoadingResistor = 20;

            if (connected)
            {
                switch (signal)
                {
                    case MeasCurrSignal.VDDOA:
                        supplyPin = MeasVoltSignal.VDDOA_pin;
                        vddPin = MeasVoltSignal.VDDOA;
                        break;
                    case MeasCurrSignal.VDDOB:
                        supplyPin = MeasVoltSignal.VDDOB_pin;
                        vddPin = MeasVoltSignal.VDDOB;
                        break;
                    case MeasCurrSignal.VDDOC:
                        supplyPin = MeasVoltSignal.VDDOC_pin;
                        vddPin = MeasVoltSignal.VDDOC;
                        break;
                    case MeasCurrSignal.VDDOD:
                        supplyPin = MeasVoltSignal.VDDOD_pin;
                        vddPin = MeasVoltSignal.VDDOD;
                        break;
                    case MeasCurrSignal.VDD:
                        supplyPin = MeasVoltSignal.VDD_pin;
                        vddPin = MeasVoltSignal.VDD;
                        break;
                }
                try
                {
                    double supplyVoltage = this.MeasureVoltage(vddPin);
                    // A supply reading of exactly 0 V is treated as an unpowered supply and gives
                    // 0 mA without the second reading.
                    if (supplyVoltage == 0) return 0.0;
                    // Current in mA is (pin voltage minus supply voltage) / 20 * 1000. For
                    // example, a 3.4 V pin and a 3.3 V supply give 0.1/20*1000 = 5 mA; a lower pin
                    // voltage gives a negative result.
                    current = ((this.MeasureVoltage(supplyPin) - supplyVoltage) / VscLoadingResistor) * 1000;
                }
                catch (CommunicationException mcuEx)
                {
                    throw new CommunicationException(mcuEx.Status, "Could not get current on supply " + signal.ToString() + ".  " + mcuEx.Message + "\n" + mcuEx.StackTrace);
                }
            }
            else
                current = -999;
            return current;
        }

        /// <summary>
        /// Averages current read over 10 samples
        /// </summary>
        /// <returns>The avergaed current in mA</returns>
        public double MeasureCurrentAverage(MeasCurrSignal signal)
        {
            double TotalCurr = 0.0;
            const int NumMeasueCurr = 10;
            for (int i = 0; i < NumMeasueCurr; i++)
            {
                // Each sample is a full MeasureCurrent call, so it repeats mux routing and the 10
                // ms waits; while disconnected every sample is -999 and so is the average.
                TotalCurr += MeasureCurrent(signal);
            }
            return TotalCurr / (NumMeasueCurr*1.0);
        }
        #endregion

        #region supply control
        /// <summary>
        /// Switches the mux on the EVB which routes the analog signals appropriate to the requested signal
        /// </summary>         
        private void RouteMeasSignal(MeasVoltSignal unit)
        {
            // Each signal maps to one port value and one bit; the switch covers every
            // MeasVoltSignal member.
            byte port = 0;
            byte pin = 0;

            switch (unit)
            {
                case MeasVoltSignal.VDDOA:
                    port = 0x4C;
                    pin = 0;
                    break;
                case MeasVoltSignal.VDDOB:
                    port = 0x4C;
                    pin = 1;
                    break;
                case MeasVoltSignal.VDDOC:
                    port = 0x4C;
                    pin = 2;
                    break;
                case MeasVoltSignal.VDDOD:
                    port = 0x4C;
                    pin = 3;
                    break;
                case MeasVoltSignal.VDD:
                    port = 0x4C;
                    pin = 4;
                    break;
                case MeasVoltSignal.VDD_PRG:
                    port = 0x4C;
                    pin = 5;
                    break;
                case MeasVoltSignal.P3V3:
                    port = 0x4C;
                    pin = 7;
                    break;
                case MeasVoltSignal.P5V:
                    port = 0x4C;
                    pin = 6;
                    break;
                case MeasVoltSignal.VDDOA_pin:
                    port = 0x4D;
                    pin = 0;
                    break;
                case MeasVoltSignal.VDDOB_pin:
                    port = 0x4D;
                    pin = 1;
                    break;
                case MeasVoltSignal.VDDOC_pin:
                    port = 0x4D;
                    pin = 2;
                    break;
                case MeasVoltSignal.VDDOD_pin:
                    port = 0x4D;
                    pin = 3;
                    break;
                case MeasVoltSignal.VDD_pin:
                    port = 0x4D;
                    pin = 4;
                    break;
            }

            // Both mux registers are zeroed first, so that only the requested signal stays routed
            // even when the previous one was on the other port.
            MCUOperations.DoAWrite(mcu, evbSerialNumStr, 0x4C, 1, 0x00);
            MCUOperations.DoAWrite(mcu, evbSerialNumStr, 0x4D, 1, 0x00);

            // One-hot value for the chosen bit, for example VDDOC_pin gives port 0x4D with bit 2,
            // so value 4; bits up to 7 fit in a byte.
            byte regData = (byte)Math.Pow(2, pin);
            MCUOperations.DoAWrite(mcu, evbSerialNumStr, port, 1, regData);
        }

        /// <summary>
        /// Enables the switch that turns the programming voltage on or off on the evb.
        /// </summary>
        public void EnableProgVoltage(bool enable)
        {
            if (!connected) return;

            try
            {
                // The enable is active low on port 2, bit 6: clearing the bit turns the
                // programming voltage on and setting it turns it off.
                if (enable)
                    MCUOperations.ClearMCUBit(mcu, evbSerialNumStr, 2, 6);
                else
                    MCUOperations.SetMCUBit(mcu, evbSerialNumStr, 2, 6);
            }
            catch (CommunicationException mcuEx)
            {
                throw new CommunicationException(mcuEx.Status, "Unable to enable programming voltage.  " + mcuEx.Message + "\n" + mcuEx.StackTrace);
            }
        }

        /// <summary>
        /// Enables power to the supply selected if an external supply is used
        /// </summary>
        public void EnableSupply(PowerSupply supply, bool enable)
        {
            if (!connected) return;

            // Resolved before the try so the pin number is available for the error message.
            SupplyEnableCtrl sCtrl = GetSupplyEnCtrl(supply);

            try
            {
                // Like the programming voltage, supply enables on port 2 are active low: clear
                // enables, set disables.
                if (enable)
                    MCUOperations.ClearMCUBit(mcu, evbSerialNumStr, 2, sCtrl.pin);
                else
                    MCUOperations.SetMCUBit(mcu, evbSerialNumStr, 2, sCtrl.pin);
            }
            catch (CommunicationException mcuEx)
            {
                throw new CommunicationException(mcuEx.Status, "Unable to enable programming voltage " + supply.ToString() + "  " + sCtrl.pin.ToString() + ".  " + mcuEx.Message + "\n" + mcuEx.StackTrace);
            }
        }

        /// <summary>
        /// Returns the pin setting needed to enable the supply given
        /// </summary>
        private SupplyEnableCtrl GetSupplyEnCtrl(PowerSupply name)
        {
            SupplyEnableCtrl sCtrl = new SupplyEnableCtrl();

            // A supply value outside the listed cases leaves pin at 0, the VDD bit.
            switch (name)
            {
                case PowerSupply.VDD:
                    sCtrl.pin = 0;
                    break;

                case PowerSupply.VDDOA:
                    sCtrl.pin = 1;
                    break;

                case PowerSupply.VDDOB:
                    sCtrl.pin = 2;
                    break;

                case PowerSupply.VDDOC:
                    sCtrl.pin = 3;
                    break;

                case PowerSupply.VDDOD:
                    sCtrl.pin = 4;
                    break;

                case PowerSupply.VDD_PRG:
                    sCtrl.pin = 5;
                    break;
            }
            return sCtrl;
        }
        #endregion

        #region general pin control
        /// <summary>
        /// Set the pin on the provided port directly without
        /// need to determine the bit pattern
        /// </summary>
        public void PinSet(PinName name, PinOption option)
        {
            // The early return comes before the DISCONNECTED check, so a disconnected board
            // ignores even an invalid option.
            if (!connected) return;

            // DISCONNECTED is only a report value from PinGet and cannot be applied to a pin.
            if (option == PinOption.DISCONNECTED)
                throw new ArgumentOutOfRangeException("Control Option", "Cannot set a pin to be disconnected through this function");

            PinControl pinCtrl = GetPinSettings(name);

            try
            {
                // For high impedance, drive is cleared first and then the output bit is set,
                // matching PinGet, which treats a non-driven pin that reads 1 as HIGHZ.
                if (option == PinOption.HIGHZ)
                {
                    MCUOperations.ClearDriveState(mcu, evbSerialNumStr, pinCtrl.port, pinCtrl.pin);
                    MCUOperations.SetMCUBit(mcu, evbSerialNumStr, pinCtrl.port, pinCtrl.pin);
                }
                else
                {
                    // For logic levels, the output bit is written before drive is enabled, so the
                    // pin takes the chosen level as drive is turned on.
                    switch(option)
                    {
                        case PinOption.LOGIC_0:
                            MCUOperations.ClearMCUBit(mcu, evbSerialNumStr, pinCtrl.port, pinCtrl.pin);
                            break;
                        case PinOption.LOGIC_1:
                            MCUOperations.SetMCUBit(mcu, evbSerialNumStr, pinCtrl.port, pinCtrl.pin);
                            break;
                    }
                    MCUOperations.SetDriveState(mcu, evbSerialNumStr, pinCtrl.port, pinCtrl.pin);
                }
            }
            catch (CommunicationException mcuEx)
            {
                throw new CommunicationException("Could not set pin  " + mcuEx.Message + "\n" + mcuEx.StackTrace);
            }
        }

        /// <summary>
        /// Returns the pin state if is configured for logic 1 = yes, logic 0 = no, or HiZ state
        /// </summary>
        public PinOption PinGet(PinName name)
        {
            // DISCONNECTED is returned only here, when there is no connection.
            if (!connected) return PinOption.DISCONNECTED;

            PinControl pinCtrl = GetPinSettings(name);

            try
            {
                // The port's drive-state byte is tested against the one-hot mask of the pin, and
                // the pin level is read separately.
                byte portDat = MCUOperations.QueryDriveState(mcu, evbSerialNumStr, pinCtrl.port);
                byte status = MCUOperations.ReadPinOnPort(mcu, evbSerialNumStr, pinCtrl.port, pinCtrl.pin);
                // A clear bit in the queried drive state is reported as HIGHZ only if the pin also
                // reads 1. Any other reading with that bit clear throws.
                if ((portDat & (byte)Math.Pow(2, pinCtrl.pin)) == 0)
                {
                    if (status != 1)
                    {
                        throw new ArgumentOutOfRangeException("State Determination", "Pin does not pull high though it is configured to be high.");
                    }
                    else
                        return PinOption.HIGHZ;
                }

                // A driven pin must read 0 or 1; any other value throws.
                // ArgumentOutOfRangeException is not caught below, so it reaches the caller
                // unwrapped.
                if (status == 0)
                    return PinOption.LOGIC_0;
                else if(status == 1)
                    return PinOption.LOGIC_1;
                else
                    throw new ArgumentOutOfRangeException("State Determination", "Pin state is unknown");
            }
            catch (CommunicationException mcuEx)
            {
                throw new CommunicationException(mcuEx.Status, "Could not get the requested signal state  " + mcuEx.Message + "\n" + mcuEx.StackTrace);
            }
        }

        /// <summary>
        /// Returns the port and pin settings needed to disable HiZ and Enable pin drive for IO and LEDs
        /// </summary>
        private PinControl GetPinSettings(PinName name)
        {
            // Port 0 holds the drive pins and port 3 the programming-drive pins and LEDs; each
            // case returns a new PinControl.
            switch (name)
            {
                case PinName.P4_DRIVE:
                    return new PinControl(0, 4);

                case PinName.P3_DRIVE:
                    return new PinControl(0, 3);

                case PinName.P2_DRIVE:
                    return new PinControl(0, 2);

                case PinName.P1_DRIVE:
                    return new PinControl(0, 1);

                case PinName.P0_DRIVE:
                    return new PinControl(0, 0);

                case PinName.P0_PRG_DRV:
                    return new PinControl(3, 5);

                case PinName.P1_PRG_DRV:
                    return new PinControl(3, 6);

                case PinName.P3_PRG_DRV:
                    return new PinControl(3, 6);

                case PinName.P4_PRG_DRV:
                    return new PinControl(3, 7);

                case PinName.PASS_LED:
                    return new PinControl(3, 1);

                case PinName.FAIL_LED:
                    return new PinControl(3, 0);

                // Reached only by values cast outside the defined PinName members.
                default:
                    throw new ArgumentOutOfRangeException("signal name", "Signal could not be identified for pin disable  " + name.ToString());

            }
        }
        #endregion 
    }
}
