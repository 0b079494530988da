using RationalFraction = Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB.LegacyRationalFraction;
using System;
using System.Reflection;
using System.Threading;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface;


namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
    public class FlexClk : DUTBase
    {
        #region Specific pin pull-down options for Si5335, Si5355
        public enum Si5335PinName
        {
            P1, P2, P3, P4, P5, P6
        }

        public enum Si5335PinFunction
        {
            Unused = 0,          // Unused (default)
            FS0 = 4,            //Frequency selecting pin 0
            FS1 = 5,            //Frequency selecting pin 1
            OEBAll = 7,         //Output enable of OUT0 through OUT9 or OUT11 (all outputs)
            OEB0 = 11,          //Output enable of OUT0 and OUT1
            OEB1 = 12,          //Output enable of OUT2 and OUT3
            OEB2 = 13,          //Output enable of OUT4 and OUT5
            OEB3 = 14,          //Output enable of OUT6 and OUT7
            Reset = 6,         // SOFT_RESET or SOFT_SM_RESET  ('Set' on the ClockBuilder Pro is subjective, to the polarity set by inversions.  Otherwise it just resets the device.)
            SSCDIS = 8,        //Spread-spectrum clocking disable
        }

        public enum Si5355PinName
        {
            PIO1, PIO2, PIO3, PIO4, PIO5
        }

        public enum Si5355PinFunction
        {
            NoConnect = 0,      //Unused (default)
            FS0 = 4,            //Frequency selecting pin 0
            FS1 = 5,            //Frequency selecting pin 1
            OE = 7,             //Output enable of OUT0 through OUT 9 (all outputs)
            OEA = 11,           //Output enable of OUT0 and OUT1
            OEB = 12,           //Output enable of OUT2 and OUT3
            OEC = 13,           //Output enable of OUT4 and OUT5
            OED = 14,           //Output enable of OUT6 and OUT7
            Reset = 6,         // SOFT_RESET or SOFT_SM_RESET  ('Set' on the ClockBuilder Pro is subjective, to the polarity set by inversions.  Otherwise it just resets the device.)
        }
        #endregion

        #region Spread Direction
        public enum SpreadDirection
        {
            Up = 2,
            Down = 3,
            Center = 1,
            Off = 0
        }
        #endregion


        // Important note: chipType is always passed in to the base because we don't know which chip this will control until you actually call Open
        private ChipTypeOption _chipType;

        #region Constructors
        /// <summary>
        /// Both register-map resources come from the assembly that defines Identifier. The chip
        /// type is unknown until Open runs.
        /// </summary>
        public FlexClk() : base(Assembly.GetAssembly(new Identifier().GetType()).GetManifestResourceStream(A.IJA.ZZ(27380)), Assembly.GetAssembly(new Identifier().GetType()).GetManifestResourceStream(A.IJA.ZZ(37130)))
        {
            _dut = new FlexClockLowLevel();
        }

        public FlexClk(CommonLegacyMCU1 mcu) : this()
        {
            _dut = new FlexClockLowLevel(mcu);
        }


        public ChipTypeOption ChipType
        {
            get
            {
                return _chipType;
            }
        }

        // Overloaded methods
        public void Open(bool connected)
        {
            // 5338 register addresses cover all parts.  Make the reg map all inclusive via 5338 name
            _chipType = ChipTypeOption.Si533xall;

            // Without an explicit chip type, the map is opened under the all-inclusive Si5338all
            // name with address 112.
            Open(connected, _chipType.ToString(), Identifier.EVB_IDENTIFIER, 112);
        }

        public void Open(bool connected, string evbSerialNumber, int i2cAddress)
        {
            // 5338 register addresses cover all parts.  Make the reg map all inclusive via 5338 name
            _chipType = ChipTypeOption.Si533xall;

            Open(connected, _chipType.ToString(), evbSerialNumber, i2cAddress);
        }

        public void Open(bool connected, ChipTypeOption chipType, string evbSerialNumber, int i2cAddress)
        {
            // Included to prevent future pilot errors
            if (chipType == ChipTypeOption.Si5334 || chipType == ChipTypeOption.Si5330)
            {
                throw new ArgumentOutOfRangeException(A.IJA.ZZ(27207), A.IJA.ZZ(27224));
            }

            _chipType = chipType;

            Open(connected, chipType.ToString(), evbSerialNumber, i2cAddress);
        }
        #endregion

        #region Class Methods

        #region General Utilities

        public void ResetInternalMap()
        {
            // Reloads the first register-map resource, which drops any cached register values.
            _map = new RegisterMap(Assembly.GetAssembly(new Identifier().GetType()).GetManifestResourceStream(A.IJA.ZZ(27380)), true);
        }

        public void WriteRegisterMapTextFile_FirstPageOnly(string fileName)
        {
            _map.WriteRegisterMapTextFile_FirstPageOnly(fileName);
        }

        #region System Methods

        public void BurnGeneralPurposeNVM(byte reg12, byte profileNumberToStartWith)
        {
            // Set the profile # you want to start with, disable LOL, enable config
            WriteSetting(FCSettingType.PROFILE, profileNumberToStartWith);
            WriteSetting(FCSettingType.DIS_LOL, 1);
            // The value 10 goes into 0xF8 before the store is started, with loss-of-lock detection
            // disabled, while the profile is being burned.
            WriteRegister(0xF8, 10);

            // Mode to download
            WriteSetting(FCSettingType.NVM_BANK, 0);  //Points to PROFILE0
            WriteSetting(FCSettingType.NVM_STORE, 33);
            // Register 12 is written last, after NVM_STORE has selected the store mode. The 500 ms
            // wait gives the NVM write time to finish, since nothing polls for completion.
            WriteRegister(12, reg12);

            // Give it some time to write
            Thread.Sleep(500);
        }

        public void BurnNVMProfile(byte profileNumber)
        {
            // Disable LOL, enable config
            WriteRegister(0xF8, 10);
            WriteSetting(FCSettingType.DIS_LOL, 1);

            // Mode to download
            WriteSetting(FCSettingType.NVM_BANK, profileNumber);
            // The store code differs from the general-purpose burn (25 instead of 33), and
            // NVM_BANK selects which profile is burned.
            WriteSetting(FCSettingType.NVM_STORE, 25);

            // Give it some time to write
            Thread.Sleep(500);
        }

        public void DownloadNVMProfile(byte profileNumber, byte expectedI2CAddr)
        {
            //Pull out of the AUTOLOADER profile you may be in...
            WriteSetting(FCSettingType.PROFILE, profileNumber);
            // 0x1D is written to 0xDD to pull the device out of its current profile, and 0x0D is
            // written once the slave address is restored.
            WriteRegister(0xDD, 0x1D);
            Thread.Sleep(10);

            // Writing with non-zero i2c addr was required to go up further in addr space.  This means we jump back now that the write is complete
            SlaveAddress = expectedI2CAddr;

            // Allow normal operation
            WriteRegister(0xDD, 0x0D);
        }

        private byte MergeWithRegisterBits(int addr, byte highBits, byte mask)
        {
            // Synch with real reg's LSBits
            byte val2 = (byte)(ReadRegister(addr) & mask);

            // Add argument val1 into 1st 2 MSBits and return arg
            return (byte)((((byte)(highBits | (byte)val2))));
        }

        public byte ReadModifyWrite(int addr, byte newData, byte mask)
        {
            // Create clear bit mask to factor into created register value
            byte regVal = (byte)(ReadRegister(addr) & ~mask);

            // The write value is newData masked to factor for other bits masked out above
            byte writeVal = (byte)(((byte)(newData & mask)) | regVal);
            WriteRegister(addr, writeVal);

            // Proved worthy when coding the Si5338 where long consective writes to the same addr would drop the next writes
            for (int i = 0; i < 3; i++)
            {
                byte testRegVal = ReadRegister(addr);
                if (testRegVal == newData)
                {
                    break;
                }
            }
            return writeVal;
        }

        public byte ReadBits(int addr, byte mask)
        {
            // Read whole thing
            byte regVal = ReadRegister(addr);

            // Factor in un-wanted bits and return
            return ((byte)(regVal & mask));
        }
        #endregion

        #region Instance Methods
        public void WriteSettingDecimalFormat(FCSettingType setting, decimal settingValueDecimalFormat)
        {
            WriteSettingDecimalFormat(setting.ToString(), settingValueDecimalFormat);
        }

        public decimal ReadSettingDecimalFormat(FCSettingType setting)
        {
            return ReadSettingDecimalFormat(setting.ToString());
        }

        public override void WriteSettingDecimalFormat(string settingName, decimal settingValueDecimalFormat)
        {
            // Check for exceptions
            string lower = settingName.ToLower();
            if (lower.Equals(A.IJA.ZZ(27520)) ||
                lower.Equals(A.IJA.ZZ(27551)) ||
                lower.Equals(A.IJA.ZZ(27568)) ||
                lower.Equals(A.IJA.ZZ(27597)) ||
                lower.Equals(A.IJA.ZZ(27612)) ||
                lower.Equals(A.IJA.ZZ(27629)) ||
                lower.Equals(A.IJA.ZZ(27640)) ||
                lower.Equals(A.IJA.ZZ(27657)) ||
                lower.Equals(A.IJA.ZZ(27668)) ||
                lower.Equals(A.IJA.ZZ(27685)) ||
                lower.Equals(A.IJA.ZZ(27696)) ||
                lower.Equals(A.IJA.ZZ(27713)))
            {
                byte val = 0;

                // Convert the decimal number into the command byte
                long numberLong = (long)settingValueDecimalFormat;
                // Only powers of two from 1 to 32 are accepted for the listed settings. They are
                // stored as their exponent, so 8 writes 3. Fractional values are truncated first,
                // so 8.9 is treated as 8.
                switch (numberLong)
                {
                    case 1:
                        val = 0;
                        break;
                    case 2:
                        val = 1;
                        break;
                    case 4:
                        val = 2;
                        break;
                    case 8:
                        val = 3;
                        break;
                    case 16:
                        val = 4;
                        break;
                    case 32:
                        val = 5;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(settingName, A.IJA.ZZ(27724) + val + A.IJA.ZZ(27866) + settingName);
                }

                WriteSetting(settingName, val);
            }
            else
            {
                WriteSetting(settingName, (long)settingValueDecimalFormat);
            }
        }

        public override decimal ReadSettingDecimalFormat(string settingName)
        {
            // Check for exceptions
            string lower = settingName.ToLower();
            if (lower.Equals(A.IJA.ZZ(27520)) ||
                lower.Equals(A.IJA.ZZ(27551)) ||
                lower.Equals(A.IJA.ZZ(27568)) ||
                lower.Equals(A.IJA.ZZ(27597)) ||
                lower.Equals(A.IJA.ZZ(27612)) ||
                lower.Equals(A.IJA.ZZ(27629)) ||
                lower.Equals(A.IJA.ZZ(27640)) ||
                lower.Equals(A.IJA.ZZ(27657)) ||
                lower.Equals(A.IJA.ZZ(27668)) ||
                lower.Equals(A.IJA.ZZ(27685)) ||
                lower.Equals(A.IJA.ZZ(27696)) ||
                lower.Equals(A.IJA.ZZ(27713)))
            {
                long val = ReadSetting(settingName);

                // Convert the command byte into a decimal number
                switch (val)
                {
                    case 0:
                        return 1;
                    case 1:
                        return 2;
                    case 2:
                        return 4;
                    case 3:
                        return 8;
                    case 4:
                        return 16;
                    case 5:
                        return 32;
                    default:
                        throw new ArgumentOutOfRangeException(settingName, A.IJA.ZZ(27909) + val + A.IJA.ZZ(28041) + settingName);
                }
            }
            else
            {
                return ReadSetting(settingName);
            }
        }

        public void WriteSetting(FCSettingType setting, long settingValue)
        {
            // Make reg setting and write
            WriteSetting(FCSettingName.GetSetting(setting), settingValue);
        }

        // The callers' forms with unsigned values (setting overrides and plan components hold ulong).
        public void WriteSetting(string settingName, ulong settingValue)
        {
            WriteSetting(settingName, (long)settingValue);
        }

        public void SetID(byte IDchannel, ulong whole, ulong numerator, ulong denominator)
        {
            SetID(IDchannel, (long)whole, (long)numerator, (long)denominator);
        }

        public long ReadSetting(FCSettingType setting)
        {
            // Make reg setting and read
            return ReadSetting(FCSettingName.GetSetting(setting));
        }

        public void SetID(byte IDchannel, long whole, long numerator, long denominator)
        {
            // Note: Checking SetID with a 50,000/49,999 and an 80,000/79,999 value indicates that because the denominator leaves plenty of room for unique numbers, that the integer, numerator, and denominator are all free to be anything at that point.
            //          - Each step in the numerator or denominator is the same value, and there is no rule regarding using correct range for each value
            if (IDchannel > 3)
            {
                throw new ArgumentOutOfRangeException(A.IJA.ZZ(28064), A.IJA.ZZ(28085) + IDchannel);
            }
            // IDchannel 0..3 only. The feedback divider is handled separately by SetIDFB.
            if (whole < 0 || numerator < 0 || denominator < 0)
            {
                throw new ArgumentOutOfRangeException(A.IJA.ZZ(28210), A.IJA.ZZ(28237) + whole + A.IJA.ZZ(28354) + numerator + A.IJA.ZZ(28381) + denominator);
            }

            long tempINT;
            long tempNUM;
            long tempDEN;


            // 0 + 0/1 is treated as a request to clear the divider, so all three fields are
            // written as 0 rather than as floor(0) - 512.
            if (whole == 0 && numerator == 0 && denominator == 1)
            {
                tempINT = 0;
                tempNUM = 0;
                tempDEN = 0;
            }
            else
            {
                long wholeTemp = whole;
                long numeratorTemp = numerator;
                long denominatorTemp = denominator;
                // The hardware value is floor(128 * (whole + numerator/denominator)) - 512.
                // Example: whole=10, numerator=1, denominator=2 gives floor(128*10.5) - 512 = 832.
                // The products whole*denominator are long, so very large inputs can overflow
                // before the conversion to double.
                tempINT = (long)Math.Floor((((wholeTemp * denominatorTemp + numeratorTemp) * 128d / (double)denominatorTemp))) - 512;
                // The numerator is (128 * (whole*denominator + numerator)) mod denominator. For
                // the 10 1/2 example this is 2688 mod 2, which is 0. A zero denominator outside
                // the special case throws DivideByZeroException from the % operator.
                tempNUM = (long)Math.Floor(((wholeTemp * denominatorTemp + numeratorTemp) * 128.0)) % denominatorTemp;
                tempDEN = denominatorTemp;
            }

            // The default chip option uses one naming scheme for the divider fields and any opened
            // chip type uses another. The two schemes also differ in the numerator and denominator
            // suffixes.
            if (ChipType == default(ChipTypeOption))
            {
                WriteSetting(A.IJA.ZZ(28412) + IDchannel + A.IJA.ZZ(28415), tempINT);
                WriteSetting(A.IJA.ZZ(28412) + IDchannel + A.IJA.ZZ(28430), tempNUM);
                WriteSetting(A.IJA.ZZ(28412) + IDchannel + A.IJA.ZZ(28439), tempDEN);
            }
            else
            {
                WriteSetting(A.IJA.ZZ(28444) + IDchannel + A.IJA.ZZ(28415), tempINT);
                WriteSetting(A.IJA.ZZ(28444) + IDchannel + A.IJA.ZZ(28451), tempNUM);
                WriteSetting(A.IJA.ZZ(28444) + IDchannel + A.IJA.ZZ(28460), tempDEN);
            }

            // Additional bit must be enabled for even integers
            if (whole == 4 || whole == 6)
            {
                if (numerator == 0)
                {
                    WriteSetting(A.IJA.ZZ(28469) + IDchannel, 1);
                }
                else
                {
                    WriteSetting(A.IJA.ZZ(28469) + IDchannel, 0);
                }
            }
            else
            {
                WriteSetting(A.IJA.ZZ(28469) + IDchannel, 0);
            }
        }

        public void SetIDFB(ulong whole, ulong numerator, ulong denominator)
        {
            // Note: Checking SetID with a 50,000/49,999 and an 80,000/79,999 value indicates that because the denominator leaves plenty of room for unique numbers, that the integer, numerator, and denominator are all free to be anything at that point.
            //          - Each step in the numerator or denominator is the same value, and there is no rule regarding using correct range for each value
            if (whole < 0 || numerator < 0 || denominator < 0)
            {
                throw new ArgumentOutOfRangeException(A.IJA.ZZ(28210), A.IJA.ZZ(28492) + whole + A.IJA.ZZ(28354) + numerator + A.IJA.ZZ(28381) + denominator);
            }

            ulong tempINT;
            ulong tempNUM;
            ulong tempDEN;

            if (whole == 0 && numerator == 0 && denominator == 1)
            {
                tempINT = 0;
                tempNUM = 0;
                tempDEN = 0;
            }
            else
            {
                ulong wholeTemp = whole;
                ulong numeratorTemp = numerator;
                ulong denominatorTemp = denominator;
                // Unsigned arithmetic: if the floor result is below 512 (a ratio under 4), the
                // subtraction wraps to a huge ulong instead of going negative. The cast to long
                // then writes a negative value.
                tempINT = (ulong)Math.Floor((((wholeTemp * denominatorTemp + numeratorTemp) * 128d / denominatorTemp))) - 512;
                tempNUM = (ulong)Math.Floor(((wholeTemp * denominatorTemp + numeratorTemp) * 128d)) % denominatorTemp;
                tempDEN = denominatorTemp;
            }

            WriteSetting(FCSettingType.FB_INTDIV, (long)tempINT);
            if (ChipType == default(ChipTypeOption))
            {
                WriteSetting(FCSettingType.FB_RES, (long)tempNUM);
                WriteSetting(FCSettingType.FB_N, (long)tempDEN);
            }
            else
            {
                WriteSetting(FCSettingType.FB_NUM, (long)tempNUM);
                WriteSetting(FCSettingType.FB_DEN, (long)tempDEN);
            }
        }

        public void SetXoRate(double inputFreqHz)
        {
            byte byteVal = 0;
            // Bands share their edges: exactly 11, 19 or 26 MHz falls into the lower band, because
            // the checks run in order.
            if (inputFreqHz >= 8e6 && inputFreqHz <= 11e6)
            {
                byteVal = 0;
            }
            else if (inputFreqHz >= 11e6 && inputFreqHz <= 19e6)
            {
                byteVal = 1;
            }
            else if (inputFreqHz >= 19e6 && inputFreqHz <= 26e6)
            {
                byteVal = 2;
            }
            else if (inputFreqHz >= 26e6 && inputFreqHz <= 30e6)
            {
                byteVal = 3;
            }
            else
            {
                throw new ArgumentOutOfRangeException(A.IJA.ZZ(28613), A.IJA.ZZ(28636));
            }

            // XO freq setup
            if (ChipType == default(ChipTypeOption))
            {
                WriteSetting(FCSettingType.XO_RATE, byteVal);
            }
            else if (ChipType == ChipTypeOption.Si533x)
            {
                // Same as previous bit field, different name
                WriteSetting(FCSettingType.XTAL_FREQ, byteVal);
            }
        }

        public void SetSi5335PinOut(Si5335PinName name, Si5335PinFunction function)
        {
            byte func = (byte)function;
            byte reg = 0;
            byte mask = 0;

            switch (name)
            {
                case Si5335PinName.P1:
                    reg = 0xc;
                    mask = 0xf;
                    break;
                case Si5335PinName.P2:
                    reg = 0xc;
                    mask = 0xf0;
                    // The even pins take the upper nibble of their register, so the function code
                    // is shifted left by 4 to line up with the mask.
                    func <<= 4;
                    break;
                case Si5335PinName.P3:
                    reg = 0xd;
                    mask = 0xf;
                    break;
                case Si5335PinName.P4:
                    reg = 0xd;
                    mask = 0xf0;
                    func <<= 4;
                    break;
                case Si5335PinName.P5:
                    reg = 0xea;
                    mask = 0xf;
                    break;
                case Si5335PinName.P6:
                    reg = 0xea;
                    mask = 0xf0;
                    func <<= 4;
                    break;
            }

            // P1-P4 legacy read-modify-write type assignments
            if (name == Si5335PinName.P5 || name == Si5335PinName.P6)
            {
                byte ignoreRegVal = ReadModifyWrite(reg, func, mask);

                // P5-P6 B & C definition type assignments
                if (function != Si5335PinFunction.Unused)
                {
                    // Bank B
                    WriteRegister(0x0e, reg);
                    // Bank C
                    ignoreRegVal = ReadModifyWrite(0xf, func, mask);
                }
            }
            else
            {
                byte ignoreRegVal = ReadModifyWrite(reg, func, mask);
            }
        }

        public void SetSi5355PinOut(Si5355PinName name, Si5355PinFunction function)
        {
            byte func = (byte)function;
            byte reg = 0;
            byte mask = 0;

            switch (name)
            {
                case Si5355PinName.PIO1:
                    reg = 0xd;
                    mask = 0xf;
                    break;
                case Si5355PinName.PIO2:
                    reg = 0xc;
                    mask = 0xf;
                    break;
                case Si5355PinName.PIO3:
                    reg = 0xc;
                    mask = 0xf0;
                    func <<= 4;
                    break;
                case Si5355PinName.PIO4:
                    reg = 0xea;
                    mask = 0xf;
                    break;
                case Si5355PinName.PIO5:
                    reg = 0xea;
                    mask = 0xf0;
                    func <<= 4;
                    break;
            }
            if (name == Si5355PinName.PIO4 || name == Si5355PinName.PIO5)
            {
                // write control "Set config" register
                byte ignoreRegVal = ReadModifyWrite(reg, func, mask);

                // PIO pins 4 & 5 B & C definition type assignments
                if (function != Si5355PinFunction.NoConnect)
                {
                    // Bank B
                    WriteRegister(0x0e, reg);
                    // Bank C
                    ignoreRegVal = ReadModifyWrite(0xf, func, mask);
                }
            }
            else
            {
                byte ignoreRegVal = ReadModifyWrite(reg, func, mask);
            }
        }

        public void EnableDriver(byte channel, bool enable)
        {
            // A byte is never negative, so only values above 4 are rejected. Channel 4 is accepted
            // here.
            if (channel < 0 || channel > 4)
            {
                throw new ArgumentOutOfRangeException(A.IJA.ZZ(28810), A.IJA.ZZ(28825) + channel);
            }
            // 1 = OFF
            byte val = 1;
            if (enable)
            {
                val = 0;
            }

            // OEB bits
            WriteSetting(A.IJA.ZZ(28950) + channel, val);

            // OE bits, not valid for Si5338
            WriteSetting(A.IJA.ZZ(28965) + channel, val);
        }

        public void SetOutputChannelMux(byte channel, byte regVal)
        {
            if (ChipType == default(ChipTypeOption))
            {
                WriteSetting(A.IJA.ZZ(28974) + channel, regVal);
            }
            else
            {
                WriteSetting(A.IJA.ZZ(28993) + channel, regVal);
            }
        }

        public RationalFraction SetSpreadSpectrumCenterModeRevB(byte channel, double spreadRate, double modulationRateHz, int numberOfClocksPerStep, SpreadDirection direction, RationalFraction outputFreqOfMultisynth, RationalFraction multisynth)
        {
            if (direction != SpreadDirection.Center)
            {
                throw new ArgumentOutOfRangeException(A.IJA.ZZ(29006), A.IJA.ZZ(29025));
            }

            // Center spreading is emulated: divide the multisynth by (1 + spread rate) and apply a downward spread of twice the rate
            RationalFraction msValue = multisynth / new RationalFraction(1 + .01 * ((spreadRate * 100)));
            RationalFraction outFreq = outputFreqOfMultisynth * new RationalFraction(1 + .01 * ((spreadRate * 100)));
            double spreadRateLocal = spreadRate * 2;

            // Apply new MS value
            SetID(channel, (long)msValue.w, (long)msValue.n, (long)msValue.d);

            // Apply the downward spread
            SetSpreadSpectrum(channel, spreadRateLocal, modulationRateHz, numberOfClocksPerStep, SpreadDirection.Down, outFreq, msValue);

            return msValue;
        }

        public void SetSpreadSpectrum(byte channel, double spreadRate, double modulationRateHz, int numberOfClocksPerStep, SpreadDirection direction, RationalFraction outputFreqOfMultisynth, RationalFraction multisynth)
        {
            if (channel < 0 || channel > 4)
            {
                throw new ArgumentOutOfRangeException(A.IJA.ZZ(29155), A.IJA.ZZ(29184) + channel);
            }

            // Initial Setup
            ulong NUMUPStep = 0;
            ulong DENUPStep = 0;
            ulong UPNStep = 1;
            ulong NUMDOWNStep = 0;
            ulong DENDOWNStep = 0;
            ulong DNNStep = 1;
            byte SSCMode = 0;
            int numberOfSSCStepsBlock = 0x13f;   // 319
            ulong MAX_VAL = 0x7FFF;
            RationalFraction tempDownVal = new RationalFraction();
            RationalFraction tempUpVal = new RationalFraction();

            // Only execute if user requested spreading
            if (direction != SpreadDirection.Off)
            {
                // Setup the final calculated values
                try
                {
                    // The step count per half-period is fout / (fmod * clocksPerStep * 4).
                    // Example: fout = 100 MHz, fmod = 31.5 kHz, 1 clock per step gives 793
                    // (truncated). A zero modulation rate or a zero clock count gives an invalid
                    // cast, and this catch block rewraps it.
                    numberOfSSCStepsBlock = (int)((outputFreqOfMultisynth.ConvertToDouble()) / (modulationRateHz * numberOfClocksPerStep * 4));

                    // Load specific use fraction values we'll need often
                    RationalFraction spreadRateVal = new RationalFraction(spreadRate);
                    RationalFraction divValueStepsPerCycle = new RationalFraction(numberOfSSCStepsBlock);
                    RationalFraction oneFraction = new RationalFraction(1);          // Need one, just for good code design sake

                    // Determine the direction and also the size of the values for up and downstep modulation, calculated but not written to chip yet
                    if (direction == SpreadDirection.Center)
                    {
                        // Chapter 4.9.1, 4.9.2 Offset is applied, so there is a center calculation which reads: (multisynthValue*(1+deltaSpread/2)) / (1-deltaSpread/2) / (#SSCstepsPerCycle) = Actual spread rate
                        tempDownVal = multisynth * new RationalFraction(128) * spreadRateVal / (oneFraction - spreadRateVal) / divValueStepsPerCycle;
                        tempUpVal = multisynth * new RationalFraction(128) * spreadRateVal / (spreadRateVal + oneFraction) / divValueStepsPerCycle;
                        // The RationalFraction parts map as w to the integer step, n to the
                        // residue field and d to the modulus field. That mapping must match the
                        // register order written below.
                        NUMDOWNStep = tempDownVal.w;
                        DENDOWNStep = tempDownVal.n;
                        DNNStep = tempDownVal.d;
                        NUMUPStep = tempUpVal.w;
                        DENUPStep = tempUpVal.n;
                        UPNStep = tempUpVal.d;
                        SSCMode = 1;
                    }
                    else if (direction == SpreadDirection.Down)
                    {
                        //[4.3.2 Down] The Si5338 also supports SSC in down-spread-ony mode, where the average clock frequency does not change, but instead the frequency only decreases from the nominal frequency.
                        //[4.3.3 Down] SSCNSTEP is the number of clock steps equal to half modulation period minus 1.
                        tempDownVal = multisynth * new RationalFraction(64) * spreadRateVal / (oneFraction - spreadRateVal) / divValueStepsPerCycle;
                        NUMDOWNStep = tempDownVal.w;
                        DENDOWNStep = tempDownVal.n;
                        DNNStep = tempDownVal.d;
                        NUMUPStep = 0;
                        DENUPStep = 0;
                        UPNStep = 1;
                        SSCMode = 3;
                    }
                    else if (direction == SpreadDirection.Up)
                    {
                        //[Pg.35 of Si5338, Bullet Point List] The Si5338 also supports SSC in up-spread-only mode, where the average clock frequency does not change, but instead the frequency only increases. 
                        tempUpVal = multisynth * new RationalFraction(64) * spreadRateVal / (spreadRateVal + oneFraction) / divValueStepsPerCycle;
                        NUMDOWNStep = 0;
                        DENDOWNStep = 0;
                        DNNStep = 1;
                        NUMUPStep = tempUpVal.w;
                        DENUPStep = tempUpVal.n;
                        UPNStep = tempUpVal.d;
                        SSCMode = 2;
                    }
                }
                catch (Exception ex)
                {
                    throw new DUTException(A.IJA.ZZ(29336) + ex.Message + ex.StackTrace);
                }
                // DEBUG CODE - DO NOT REMOVE
                Console.WriteLine(A.IJA.ZZ(29548) + channel + A.IJA.ZZ(29569) + tempUpVal);
                Console.WriteLine(A.IJA.ZZ(29604) + tempDownVal + A.IJA.ZZ(29639) + numberOfSSCStepsBlock + A.IJA.ZZ(29682));
                Console.WriteLine(A.IJA.ZZ(29723) + NUMDOWNStep + A.IJA.ZZ(29748) + NUMDOWNStep.ToString(A.IJA.ZZ(418)) + A.IJA.ZZ(29755));
                Console.WriteLine(A.IJA.ZZ(29758) + DENDOWNStep + A.IJA.ZZ(29748) + DENDOWNStep.ToString(A.IJA.ZZ(418)) + A.IJA.ZZ(29755));
                Console.WriteLine(A.IJA.ZZ(29783) + DNNStep + A.IJA.ZZ(29748) + DNNStep.ToString(A.IJA.ZZ(418)) + A.IJA.ZZ(29755));
                Console.WriteLine(A.IJA.ZZ(29804) + NUMUPStep + A.IJA.ZZ(29748) + NUMUPStep.ToString(A.IJA.ZZ(418)) + A.IJA.ZZ(29755));
                Console.WriteLine(A.IJA.ZZ(29829) + DENUPStep + A.IJA.ZZ(29748) + DENUPStep.ToString(A.IJA.ZZ(418)) + A.IJA.ZZ(29755));
                Console.WriteLine(A.IJA.ZZ(29854) + UPNStep + A.IJA.ZZ(29748) + UPNStep.ToString(A.IJA.ZZ(418)) + A.IJA.ZZ(29755));

                // The device cannot take these values at a full 32 bits, we have to determine the lowest common denominator and reduce them all by this amount to satisfy 15 bit hardware
                // Remember - we are limited to 5 bits for numerator and 5 bits for demoninator on multisynths, so enough ratios must fit inside to create what we need - 15 bits total
                //   - Max value we can write to any of these regs is 0x7FFF
                while (DENDOWNStep > MAX_VAL || DNNStep > MAX_VAL)
                {
                    DENDOWNStep >>= 2;
                    DNNStep >>= 2;

                    if (DENDOWNStep == 0)
                    {
                        throw new DUTException(A.IJA.ZZ(29875));
                    }
                }
                while (DENUPStep > MAX_VAL || UPNStep > MAX_VAL)
                {
                    DENUPStep >>= 2;
                    UPNStep >>= 2;

                    if (DENUPStep == 0)
                    {
                        throw new DUTException(A.IJA.ZZ(30079));
                    }
                }

                // DEBUG CODE - DO NOT REMOVE
                Console.WriteLine(A.IJA.ZZ(29548) + channel + A.IJA.ZZ(30279));
                Console.WriteLine(A.IJA.ZZ(29723) + NUMDOWNStep + A.IJA.ZZ(29748) + NUMDOWNStep.ToString(A.IJA.ZZ(418)) + A.IJA.ZZ(29755));
                Console.WriteLine(A.IJA.ZZ(29758) + DENDOWNStep + A.IJA.ZZ(29748) + DENDOWNStep.ToString(A.IJA.ZZ(418)) + A.IJA.ZZ(29755));
                Console.WriteLine(A.IJA.ZZ(29783) + DNNStep + A.IJA.ZZ(29748) + DNNStep.ToString(A.IJA.ZZ(418)) + A.IJA.ZZ(29755));
                Console.WriteLine(A.IJA.ZZ(29804) + NUMUPStep + A.IJA.ZZ(29748) + NUMUPStep.ToString(A.IJA.ZZ(418)) + A.IJA.ZZ(29755));
                Console.WriteLine(A.IJA.ZZ(29829) + DENUPStep + A.IJA.ZZ(29748) + DENUPStep.ToString(A.IJA.ZZ(418)) + A.IJA.ZZ(29755));
                Console.WriteLine(A.IJA.ZZ(29854) + UPNStep + A.IJA.ZZ(29748) + UPNStep.ToString(A.IJA.ZZ(418)) + A.IJA.ZZ(29755));

                // numberOfClocksPerStep is a value which the chip reads as 1 greater than is written.
                numberOfClocksPerStep--;
            }
            else
            {
                // Off may not have been specified for this parameter, but it should not matter what the value is
                numberOfClocksPerStep = 0;
            }

            // Now that values are known and reduced to fit, write all these values to the device
            try
            {
                // Channel 4 is the feedback divider, which has its own named fields. Channels 0..3
                // build the field names from the channel number.
                if (channel == 4)      // i.e. FBDIV
                {
                    // writes to NVM area shared on Si5338
                    WriteSetting(FCSettingType.FB_SSC_NVM, 0);
                    WriteSetting(FCSettingType.FB_SSCMODE, SSCMode);
                    // allow 40h bit to 1 to map in the write
                    WriteSetting(FCSettingType.PAGEBIT, 1);
                    WriteSetting(FCSettingType.FB_SSCUPSTEPSIZERES, (long)DENUPStep);
                    WriteSetting(FCSettingType.FB_SSCUPSTEPSIZEN, (long)UPNStep);
                    WriteSetting(FCSettingType.FB_SSCUPSTEPSIZEI, (long)NUMUPStep);
                    WriteSetting(FCSettingType.FB_SSCNSTEP, numberOfSSCStepsBlock);
                    WriteSetting(FCSettingType.FB_SSCDNSTEPSIZERES, (long)DENDOWNStep);
                    WriteSetting(FCSettingType.FB_SSCDNSTEPSIZEN, (long)DNNStep);
                    WriteSetting(FCSettingType.FB_SSCDNSTEPSIZEI, (long)NUMDOWNStep);
                    WriteSetting(FCSettingType.FB_SSCNCLOCK, numberOfClocksPerStep);
                    WriteSetting(FCSettingType.PAGEBIT, 0);
                }
                else
                {
                    // writes to NVM area shared on Si5338
                    WriteSetting(A.IJA.ZZ(28412) + channel + A.IJA.ZZ(30318), 0);
                    WriteSetting(A.IJA.ZZ(28412) + channel + A.IJA.ZZ(30335), SSCMode);
                    WriteSetting(FCSettingType.PAGEBIT, 1);
                    WriteSetting(A.IJA.ZZ(28412) + channel + A.IJA.ZZ(30352), (long)DENUPStep);
                    WriteSetting(A.IJA.ZZ(28412) + channel + A.IJA.ZZ(30387), (long)UPNStep);
                    WriteSetting(A.IJA.ZZ(28412) + channel + A.IJA.ZZ(30418), (long)NUMUPStep);
                    WriteSetting(A.IJA.ZZ(28412) + channel + A.IJA.ZZ(30449), numberOfSSCStepsBlock);
                    WriteSetting(A.IJA.ZZ(28412) + channel + A.IJA.ZZ(30468), (long)DENDOWNStep);
                    WriteSetting(A.IJA.ZZ(28412) + channel + A.IJA.ZZ(30503), (long)DNNStep);
                    WriteSetting(A.IJA.ZZ(28412) + channel + A.IJA.ZZ(30534), (long)NUMDOWNStep);
                    WriteSetting(A.IJA.ZZ(28412) + channel + A.IJA.ZZ(30565), numberOfClocksPerStep);
                    WriteSetting(FCSettingType.PAGEBIT, 0);

                    if (direction != SpreadDirection.Off)
                    {
                        // Only for channels 0..3 with spreading on does this clear an extra
                        // per-channel setting.
                        WriteSetting(A.IJA.ZZ(30586) + channel, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new DUTException(A.IJA.ZZ(30609) + ex.Message + ex.StackTrace);
            }
        }

        public bool SetSpreadSpectrumNVM(RationalFraction outputFreqOfMultisynth, RationalFraction multisynth, double spreadRate)
        {
            double sscFreq = 0;
            return SetSpreadSpectrumNVM(outputFreqOfMultisynth, multisynth, spreadRate, ref sscFreq);
        }

        public bool SetSpreadSpectrumNVM(RationalFraction outputFreqOfMultisynth, RationalFraction multisynth, double spreadRate, ref double sscFreq)
        {
            // Note - If the +/- 0.6% hardware spread limits is exceeded, the closest value will be set.  There is no code in this function which controls what those limits are

            // Initial Setup
            ulong NUMDOWNStep = 0;
            ulong DENDOWNStep = 0;
            ulong DNNStep = 0;
            bool bSuccess = true;
            int numberOfSSCStepsBlock = 0x0315;   // 793.
            // With the fixed count of 793 steps, the modulation rate is fout/(793*4). Example: 100
            // MHz gives about 31.525 kHz. The result is returned to the caller through sscFreq.
            sscFreq = outputFreqOfMultisynth.ConvertToDouble() / numberOfSSCStepsBlock / 4;
            ulong MAX_VAL = 0x7FFF;

            // Truncate the spread rate to four decimal places
            spreadRate = (int)(spreadRate * 10000d) / 10000d;

            // Note - Mode is fixed, no need to assign it.  Numbers of clocks per step is fixed as well!

            // Setup the final calculated values
            try
            {
                // Load specific use fraction values we'll need often
                RationalFraction spreadRateVal = new RationalFraction(spreadRate);
                RationalFraction divValueStepsPerCycle = new RationalFraction(numberOfSSCStepsBlock);
                RationalFraction oneFraction = new RationalFraction(1);          // Need one, just for good code design sake

                //[4.3.2 Down] The Si5338 also supports SSC in down-spread-ony mode, where the average clock frequency does not change, but instead the frequency only decreases from the nominal frequency.
                //[4.3.3 Down] SSCNSTEP is the number of clock steps equal to half modulation period minus 1.
                RationalFraction tempDownVal = multisynth * new RationalFraction(64) * spreadRateVal / (oneFraction - spreadRateVal) / divValueStepsPerCycle;
                NUMDOWNStep = tempDownVal.w;
                DENDOWNStep = tempDownVal.n;
                DNNStep = tempDownVal.d;

                // Even though making an up-spread with the NVM bits is completely possible, it's not a good idea to do this because:
                //      1) the spreading only happens in 1-step spurts, leaving a 'false' zone of 'true freq' between the up/down spread value.  Noticible only in percentage vs. ppm calculations
                //      2) using our method of Down Spread, the down-spread can be varied by the customer upon intallation, no CLBPro Exer or New DLP firmware required
                if (NUMDOWNStep > 0)
                {
                    bSuccess = false;
                    throw new DUTException(A.IJA.ZZ(30827));
                }
            }
            catch (Exception ex)
            {
                bSuccess = false;
                throw new DUTException(A.IJA.ZZ(29336) + ex.Message + ex.StackTrace);
            }
            // The device cannot take these values at a full 32 bits, we have to determine the lowest common denominator and reduce them all by this amount to satisfy 15 bit hardware
            // Remember - we are limited to 5 bits for numerator and 5 bits for demoninator on multisynths, so enough ratios must fit inside to create what we need - 15 bits total
            //   - Max value we can write to any of these regs is 0x7FFF
            while (DENDOWNStep > MAX_VAL || DNNStep > MAX_VAL)
            {
                DENDOWNStep >>= 2;
                DNNStep >>= 2;

                if (DENDOWNStep == 0)
                {
                    bSuccess = false;
                    throw new DUTException(A.IJA.ZZ(31073));
                }
            }

            // Can't continue if an error happened
            if (!bSuccess)
            {
                // Never reached with bSuccess false, because every failure path above throws. The
                // method either returns true or throws.
                return false;
            }

            // Now that values are known and reduced to fit, write all these values to the device.  Like all NVM SSC settings, only set on channel 4 NVM map
            try
            {
                WriteSetting(FCSettingType.STD_SSCDNSTEPSIZERES, (long)DENDOWNStep);
                WriteSetting(FCSettingType.STD_SSCDNSTEPSIZEN, (long)DNNStep);

                // Hard coded 0
                WriteSetting(A.IJA.ZZ(31172), 0);
            }
            catch (Exception ex)
            {
                bSuccess = false;
                throw new DUTException(A.IJA.ZZ(30609) + ex.Message + ex.StackTrace);
            }

            return bSuccess;
        }

        public double ReadSpreadSpectrumModulationRate(byte channel, double outputFrequencyHz)
        {
            if (channel < 0 || channel > 4)
            {
                throw new ArgumentOutOfRangeException(A.IJA.ZZ(29155), A.IJA.ZZ(31197) + channel);
            }

            // Num steps per cycle read
            int numberOfSSCStepsBlock;
            int ClocksPerStep;
            try
            {
                WriteSetting(FCSettingType.PAGEBIT, 1);
                if (channel != 4)
                {
                    ClocksPerStep = (int)ReadSetting(A.IJA.ZZ(28412) + channel + A.IJA.ZZ(30565)) + 1;
                    numberOfSSCStepsBlock = (int)ReadSetting(A.IJA.ZZ(28412) + channel + A.IJA.ZZ(30449));
                }
                else
                {
                    // FBDIV is out-of-line :)
                    ClocksPerStep = (int)ReadSetting(FCSettingType.FB_SSCNCLOCK) + 1;
                    numberOfSSCStepsBlock = (int)ReadSetting(FCSettingType.FB_SSCNSTEP);
                }
                WriteSetting(FCSettingType.PAGEBIT, 0);
            }
            catch (Exception ex)
            {
                throw new DUTException(A.IJA.ZZ(31379) + ex.Message + ex.StackTrace);
            }

            // Calculate mod rate and return
            try
            {
                // The inverse of the write formula. ClocksPerStep already has the hardware
                // minus-one offset undone, but the step count is used as read, with no +1 here. A
                // zero step count gives infinity, not an exception.
                return outputFrequencyHz / (numberOfSSCStepsBlock * ClocksPerStep * 4);
            }
            catch (Exception ex)
            {
                throw new DUTException(A.IJA.ZZ(31609) + ex.Message + ex.StackTrace);
            }
        }

        public SpreadDirection ReadSpreadSpectrumDirection(byte channel)
        {
            if (channel < 0 || channel > 4)
            {
                throw new ArgumentOutOfRangeException(A.IJA.ZZ(29155), A.IJA.ZZ(31763) + channel);
            }

            // Mod rate read
            byte SSCMode = 0;
            try
            {
                if (channel != 4)
                {
                    SSCMode = (byte)ReadSetting(A.IJA.ZZ(28412) + channel + A.IJA.ZZ(30335));
                }
                else
                {
                    // FBDIV is out-of-line :)
                    SSCMode = (byte)ReadSetting(FCSettingType.FB_SSCMODE);
                }
            }
            catch (Exception ex)
            {
                throw new DUTException(A.IJA.ZZ(31935) + ex.Message + ex.StackTrace);
            }

            if (SSCMode == 0)
            {
                return SpreadDirection.Off;
            }
            else if (SSCMode == 1)
            {
                return SpreadDirection.Center;
            }
            else if (SSCMode == 2)
            {
                return SpreadDirection.Up;
            }
            else if (SSCMode == 3)
            {
                return SpreadDirection.Down;
            }
            else
            {
                throw new ArgumentOutOfRangeException(A.IJA.ZZ(32056), A.IJA.ZZ(32089) + SSCMode);
            }
        }

        public bool IsSSCNVMEnabled(byte channel)
        {
            if (channel < 0 || channel > 4)
            {
                throw new ArgumentOutOfRangeException(A.IJA.ZZ(29155), A.IJA.ZZ(32251) + channel);
            }

            // Is NVM area being used for SSC settings?
            byte NVMMode = 0;
            try
            {
                if (channel != 4)
                {
                    NVMMode = (byte)ReadSetting(A.IJA.ZZ(28412) + channel + A.IJA.ZZ(32399));
                }
                else
                {
                    // FBDIV is out-of-line :)
                    NVMMode = (byte)ReadSetting(FCSettingType.FB_SSC_NVM);
                }
            }
            catch (Exception ex)
            {
                throw new DUTException(A.IJA.ZZ(32416) + ex.Message + ex.StackTrace);
            }

            // Only the value 1 counts as enabled. Any other field value reads as false.
            return NVMMode == 1;
        }

        public double ReadSpreadSpectrumSpreadRate(byte channel, SpreadDirection direction, RationalFraction multisynthValue, bool useNVM)
        {
            if (channel < 0 || channel > 4)
            {
                throw new ArgumentOutOfRangeException(A.IJA.ZZ(29155), A.IJA.ZZ(32552) + channel);
            }

            // Read values
            int NUMUPStep = 0;
            int DENUPStep = 0;
            int UPNStep = 0;
            int NUMDOWNStep = 0;
            int DENDOWNStep = 0;
            int DNNStep = 0;
            int numberOfSSCStepsBlock = 0;
            RationalFraction rateOfChange = null;
            RationalFraction b = null;
            RationalFraction deltaOverN = null;
            RationalFraction frontPart = null;
            RationalFraction backPart = null;
            RationalFraction one = new RationalFraction(1);

            try
            {
                if (useNVM)
                {
                    // NVM spread is always a down spread over the fixed 793 steps, so the caller's
                    // direction is overridden. The up fields stay 0.
                    DENDOWNStep = (int)ReadSetting(FCSettingType.STD_SSCDNSTEPSIZERES);
                    DNNStep = (int)ReadSetting(FCSettingType.STD_SSCDNSTEPSIZEN);
                    numberOfSSCStepsBlock = 0x0315;
                    direction = SpreadDirection.Down;
                }
                else
                {
                    WriteSetting(FCSettingType.PAGEBIT, 1);
                    if (channel != 4)
                    {
                        NUMUPStep = (int)ReadSetting(A.IJA.ZZ(28412) + channel + A.IJA.ZZ(30352));
                        DENUPStep = (int)ReadSetting(A.IJA.ZZ(28412) + channel + A.IJA.ZZ(30387));
                        UPNStep = (int)ReadSetting(A.IJA.ZZ(28412) + channel + A.IJA.ZZ(30418));
                        DENDOWNStep = (int)ReadSetting(A.IJA.ZZ(28412) + channel + A.IJA.ZZ(30468));
                        DNNStep = (int)ReadSetting(A.IJA.ZZ(28412) + channel + A.IJA.ZZ(30503));
                        NUMDOWNStep = (int)ReadSetting(A.IJA.ZZ(28412) + channel + A.IJA.ZZ(30534));
                        numberOfSSCStepsBlock = (int)ReadSetting(A.IJA.ZZ(28412) + channel + A.IJA.ZZ(30449));
                    }
                    else
                    {
                        // FBDIV is out-of-line :)
                        NUMUPStep = (int)ReadSetting(FCSettingType.FB_SSCUPSTEPSIZERES);
                        DENUPStep = (int)ReadSetting(FCSettingType.FB_SSCUPSTEPSIZEN);
                        UPNStep = (int)ReadSetting(FCSettingType.FB_SSCUPSTEPSIZEI);
                        DENDOWNStep = (int)ReadSetting(FCSettingType.FB_SSCDNSTEPSIZERES);
                        DNNStep = (int)ReadSetting(FCSettingType.FB_SSCDNSTEPSIZEN);
                        NUMDOWNStep = (int)ReadSetting(FCSettingType.FB_SSCDNSTEPSIZEI);
                        numberOfSSCStepsBlock = (int)ReadSetting(FCSettingType.FB_SSCNSTEP);
                    }
                    WriteSetting(FCSettingType.PAGEBIT, 0);
                }
            }
            catch (Exception ex)
            {
                throw new DUTException(A.IJA.ZZ(32726) + ex.Message + ex.StackTrace);
            }

            // Work values
            try
            {
                // Mixed fraction representation to fraction - n /N + w
                rateOfChange = new RationalFraction(UPNStep) + new RationalFraction(NUMUPStep) / new RationalFraction(DENUPStep);
                b = new RationalFraction(NUMDOWNStep) + new RationalFraction(DENDOWNStep) / new RationalFraction(DNNStep);
                deltaOverN = new RationalFraction(numberOfSSCStepsBlock);

                if (direction == SpreadDirection.Up)
                {
                    frontPart = rateOfChange * deltaOverN / multisynthValue / new RationalFraction(64);
                    backPart = frontPart / (one - frontPart);
                }
                else if (direction == SpreadDirection.Down)
                {
                    frontPart = b * deltaOverN / multisynthValue / new RationalFraction(64);
                    // Inverts rate/(1 - rate): if x = step*N/(MS*64), then rate = x/(1 + x). The
                    // up branch uses x/(1 - x) to invert rate/(1 + rate).
                    backPart = frontPart / (frontPart + one);
                }
                else if (direction == SpreadDirection.Center)
                {
                    frontPart = rateOfChange * deltaOverN / multisynthValue / new RationalFraction(128);
                    backPart = frontPart / (one + frontPart);
                }
                else
                {
                    throw new ArgumentOutOfRangeException(A.IJA.ZZ(32056), A.IJA.ZZ(32940));
                }

                // 2 Units of spread for center spreading, 1 unit of spread for up or down modulation
                return backPart.ConvertToDouble();
            }
            catch (Exception ex)
            {
                throw new DUTException(A.IJA.ZZ(33080) + ex.Message + ex.StackTrace);
            }
        }

        public int ReadSpreadSpectrumNumberSteps(byte channel)
        {
            if (channel < 0 || channel > 4)
            {
                throw new ArgumentOutOfRangeException(A.IJA.ZZ(29155), A.IJA.ZZ(33181) + channel);
            }

            // Read values
            int steps = 0;
            try
            {
                WriteSetting(FCSettingType.PAGEBIT, 1);

                if (channel != 4)
                {
                    steps = (int)ReadSetting(A.IJA.ZZ(28412) + channel + A.IJA.ZZ(30449));
                }
                else
                {
                    // FBDIV is out-of-line :)
                    steps = (int)ReadSetting(FCSettingType.FB_SSCNSTEP);
                }

                WriteSetting(FCSettingType.PAGEBIT, 0);

                // Hardware says this value is always - 1 of the actual value
                return steps + 1;
            }
            catch (Exception ex)
            {
                throw new DUTException(A.IJA.ZZ(33357) + ex.Message + ex.StackTrace);
            }
        }

        public byte ReadSpreadSpectrumNumberClocksPerStep(byte channel)
        {
            if (channel < 0 || channel > 4)
            {
                throw new ArgumentOutOfRangeException(A.IJA.ZZ(29155), A.IJA.ZZ(33587) + channel);
            }

            // Read values
            byte clocksPerStep = 0;
            try
            {
                WriteSetting(FCSettingType.PAGEBIT, 1);
                if (channel != 4)
                {
                    clocksPerStep = (byte)(ReadSetting(A.IJA.ZZ(28412) + channel + A.IJA.ZZ(33779)) + 1);
                }
                else
                {
                    // FBDIV is out-of-line :)
                    clocksPerStep = (byte)(ReadSetting(FCSettingType.FB_SSCNCLOCK) + 1);
                }
                WriteSetting(FCSettingType.PAGEBIT, 0);
                return clocksPerStep;
            }
            catch (Exception ex)
            {
                throw new DUTException(A.IJA.ZZ(33800) + ex.Message + ex.StackTrace);
            }
        }

        public void SetFreqStepSize(byte channel, double stepSizeHz, RationalFraction dividerID, RationalFraction freqFrac)
        {
            // No offset (i.e. channel) value for Si5335 available, all frequency offset regs are on a page form ChipID 5338
            if (channel > 3)
            {
                throw new ArgumentOutOfRangeException(A.IJA.ZZ(29155), A.IJA.ZZ(34050) + channel);
            }

            // Calc result
            ulong NUMBER, NUMERATOR, DENOMINATOR, DENOJR, NUMERATORJR;

            try
            {
                NUMBER = dividerID.w;
                NUMERATOR = dividerID.n;
                DENOMINATOR = dividerID.d;

                // The value to set: 1,000,000 ppm * converted to 'divider ppm' value.  Note that we're within one channel, so we ignore the big fraction value.  Math: 1000000*(1/(FreqValPPM))
                DENOJR = 1000000 * DENOMINATOR;

                // The value to set is 1,000,000 ppm * converted to 'divider ppm' value.  Note that we're comparing across channels, so we DO NOT ignore the big fraction value
                NUMERATORJR = (ulong)(1000000.0 * (stepSizeHz / freqFrac.ConvertToDouble()) * DENOMINATOR);
                NUMBER = 1000000 * (NUMBER * DENOMINATOR + NUMERATOR);
            }
            catch (Exception ex)
            {
                throw new DUTException(A.IJA.ZZ(34198) + ex.Message + ex.StackTrace);
            }

            // Write Values all at once!
            try
            {
                WriteSetting(A.IJA.ZZ(28412) + channel + A.IJA.ZZ(34297), (long)DENOJR);
                WriteSetting(A.IJA.ZZ(28412) + channel + A.IJA.ZZ(34314), (long)NUMERATORJR);
                WriteSetting(A.IJA.ZZ(28412) + channel + A.IJA.ZZ(28451), (long)NUMBER);
            }
            catch (CommunicationException ex)
            {
                throw new DUTException(A.IJA.ZZ(34331) + ex.Message);
            }
        }

        public double ReadFreqStepSize(byte channel, RationalFraction freqFrac)
        {
            // No offset (i.e. channel) value for Si5335 available, all frequency offset regs are on a page form ChipID 5338
            if (channel > 3)
            {
                throw new ArgumentOutOfRangeException(A.IJA.ZZ(29155), A.IJA.ZZ(34442) + channel);
            }

            // Finish converting back to whole number, numerator and denominator so our unit is 'calculator straight' - the sign is shifted left (* d)
            long denominatorJR, numeratorJR;
            double checkFreqHz = 0;
            try
            {
                denominatorJR = ReadSetting(A.IJA.ZZ(28412) + channel + A.IJA.ZZ(34297));
                numeratorJR = ReadSetting(A.IJA.ZZ(28412) + channel + A.IJA.ZZ(34314));
            }
            catch (CommunicationException ex)
            {
                throw new DUTException(A.IJA.ZZ(34592) + ex.Message);
            }

            // Check
            try
            {
                if (denominatorJR != 0)
                {
                    // A zero denominator register returns 0 Hz instead of dividing.
                    checkFreqHz = (numeratorJR * freqFrac.ConvertToDouble()) / denominatorJR;
                }
                return checkFreqHz;
            }
            catch (Exception ex)
            {
                throw new DUTException(A.IJA.ZZ(34707) + ex.Message + ex.StackTrace);
            }
        }

        public void SetPhaseInitialOffset(byte channel, double offset_ns, long fvco_Hz)
        {
            if (channel > 3)
            {
                throw new ArgumentOutOfRangeException(A.IJA.ZZ(29155), A.IJA.ZZ(34808) + channel);
            }

            // DSPLL's internal VCO operates at 128*PLL/FBDIVN[3:0] and the output divider clock at PLL/FBDIVN[3:0].

            // Calc reg val
            int IdealInitialPhaseOffsetRegEncoded;
            long binaryVal;

            try
            {
                // What is the allowable offset?
                double IdealInitialOffsetPeriodInSeconds = 1.0 / (double)fvco_Hz / 128.0;
                // Converts nanoseconds to units of 1/(128*fvco). Example: fvco_Hz = 100e6 gives a
                // unit of 78.125 fs, so offset_ns = 1 encodes as 12800. The cast truncates toward
                // zero, and negative offsets become two's complement in 15 bits.
                IdealInitialPhaseOffsetRegEncoded = (int)(offset_ns / 1000000000 / IdealInitialOffsetPeriodInSeconds);

                // write the high bits, using twos complement
                binaryVal = FindTwosComplement(false, 15, IdealInitialPhaseOffsetRegEncoded);
            }
            catch (Exception ex)
            {
                throw new DUTException(A.IJA.ZZ(34968) + ex.Message + ex.StackTrace);
            }

            // Write reg
            try
            {
                if (ChipType == default(ChipTypeOption))
                {
                    WriteSetting(A.IJA.ZZ(28412) + channel + A.IJA.ZZ(35079), (int)binaryVal);
                }
                else
                {
                    WriteSetting(A.IJA.ZZ(28444) + channel + A.IJA.ZZ(35079), (int)binaryVal);
                }
            }
            catch (CommunicationException ex)
            {
                throw new DUTException(A.IJA.ZZ(35104) + ex.Message);
            }
        }

        public double ReadPhaseInitialOffset(byte channel, long fvco_Hz)
        {
            if (channel > 3)
            {
                throw new ArgumentOutOfRangeException(A.IJA.ZZ(29155), A.IJA.ZZ(35262) + channel);
            }

            // Read
            long regOffsetActual;
            try
            {
                if (ChipType == default(ChipTypeOption))
                {
                    regOffsetActual = ReadSetting(A.IJA.ZZ(28412) + channel + A.IJA.ZZ(35079));
                }
                else
                {
                    regOffsetActual = ReadSetting(A.IJA.ZZ(28444) + channel + A.IJA.ZZ(35079));
                }
            }
            catch (CommunicationException ex)
            {
                throw new DUTException(A.IJA.ZZ(35424) + ex.Message);
            }

            // Convert hardware readout to our descriptive seconds
            try
            {
                double IdealInitialOffsetPeriodInSeconds = 1.0 / (double)fvco_Hz / 128.0;
                // Decodes the 15-bit two's complement readout, so SetPhaseInitialOffset and this
                // method round-trip within one truncated unit.
                int valDecoded = FindTwosComplement(true, 15, (int)regOffsetActual);
                return IdealInitialOffsetPeriodInSeconds * valDecoded * 1000000000;
            }
            catch (Exception ex)
            {
                throw new DUTException(A.IJA.ZZ(35590) + ex.Message + ex.StackTrace);
            }
        }

        public void SetPhaseStepSize(byte channel, double stepSize_ns, long fvco_Hz)
        {
            if (channel > 3)
            {
                throw new ArgumentOutOfRangeException(A.IJA.ZZ(29155), A.IJA.ZZ(35703) + channel);
            }

            // Where does 128 come from?  .  "The digital control reads clock edges at 128×fVCO (not from Output)."
            if (stepSize_ns < 0)
            {
                throw new ArgumentOutOfRangeException(A.IJA.ZZ(35853), A.IJA.ZZ(35884));
            }

            // Calc value
            double IdealInitialOffsetPeriodInSeconds;
            int PhaseStepPerUIUnit;
            try
            {
                IdealInitialOffsetPeriodInSeconds = 1.0 / (double)fvco_Hz / 128.0;
                // Rounds to the nearest whole unit, unlike the initial offset, which truncates.
                // Example: 0.1 ns at fvco_Hz = 100e6 gives 1280.
                PhaseStepPerUIUnit = (int)Math.Round(stepSize_ns / 1000000000 / IdealInitialOffsetPeriodInSeconds);
            }
            catch (Exception ex)
            {
                throw new DUTException(A.IJA.ZZ(36005) + ex.Message + ex.StackTrace);
            }


            // Write
            try
            {
                if (ChipType == default(ChipTypeOption))
                {
                    WriteSetting(A.IJA.ZZ(28412) + channel + A.IJA.ZZ(36106), PhaseStepPerUIUnit);
                }
                else
                {
                    WriteSetting(A.IJA.ZZ(28444) + channel + A.IJA.ZZ(36106), PhaseStepPerUIUnit);
                }
            }
            catch (CommunicationException ex)
            {
                throw new DUTException(A.IJA.ZZ(36135) + ex.Message);
            }
        }

        public double ReadPhaseStepSize(byte channel, long fvco_Hz)
        {
            if (channel > 3)
            {
                throw new ArgumentOutOfRangeException(A.IJA.ZZ(29155),A.IJA.ZZ(36240) + channel);
            }

            // Read
            long regStepActual;
            try
            {
                if (ChipType == default(ChipTypeOption))
                {
                    regStepActual = ReadSetting(A.IJA.ZZ(28412) + channel + A.IJA.ZZ(36106));
                }
                else
                {
                    regStepActual = ReadSetting(A.IJA.ZZ(28444) + channel + A.IJA.ZZ(36106));
                }
            }
            catch (CommunicationException ex)
            {
                throw new DUTException(A.IJA.ZZ(36392) + ex.Message);
            }

            // Transform to nanoseconds
            try
            {
                return (1.0 / (double)fvco_Hz / 128.0) * regStepActual * 1000000000;
            }
            catch (Exception ex)
            {
                throw new DUTException(A.IJA.ZZ(36513) + ex.Message + ex.StackTrace);
            }
        }

        public void RunSoftReset()
        {
            // Do soft reset
            if (ChipType == default(ChipTypeOption))
            {
                // The default chip option uses the state-machine reset field, and any opened chip
                // type uses SOFT_RESET.
                WriteSetting(FCSettingType.SOFT_SM_RESET, 1);
            }
            else
            {
                WriteSetting(FCSettingType.SOFT_RESET, 1);
            }

            // Wait?
            Thread.Sleep(10);
        }

        public void RunAndSaveFcal()
        {
            // Disable LOL (always)
            WriteSetting(FCSettingType.DIS_LOL, 1);

            // Is freq cal is ready?
            byte regVal = ReadRegister(0xda);
            // Register 0xDA must read 0 before calibration starts. On failure, loss-of-lock
            // detection is turned back on before throwing, so the device is not left with it
            // disabled.
            if (regVal != 0)
            {
                WriteSetting(FCSettingType.DIS_LOL, 0);
                throw new FreqCalException(A.IJA.ZZ(36616), regVal);
            }

            // Disable FCAL
            WriteSetting(FCSettingType.FCAL_OVRD, 0);

            // Do soft reset (the obvious part of the process)
            RunSoftReset();

            // Enable LOL
            WriteSetting(FCSettingType.DIS_LOL, 0);

            // Check for lock
            Thread.Sleep(10);
            regVal = ReadRegister(0xda);

            // Did it lock?
            if (regVal == 0)
            {
                //   Read vals (fcal override bits are still 0)
                int fcal = (int)ReadSetting(FCSettingType.FCAL_RESULT);
                // The measured calibration result is copied into the override field. Only then is
                // the override re-enabled, so the device keeps this value after later resets.
                WriteSetting(FCSettingType.PLL_FCAL, fcal);

                // Disable FCAL for real now
                WriteSetting(FCSettingType.FCAL_OVRD, 1);
            }
            else
            {
                throw new FreqCalException(A.IJA.ZZ(36784), regVal);
            }
        }

        public bool IsPLLPoweredOn()
        {
            //returns true if PLL ON
            byte PLL_PFDLDOPDNBvalue = (byte)ReadSetting(FCSettingType.PLL_PFDLDOPDNB);
            byte PLL_VCOREGPDNBvalue = (byte)ReadSetting(FCSettingType.PLL_VCOREGPDNB);
            // The PLL counts as on only when both power-down-bar bits read 1.
            return (PLL_VCOREGPDNBvalue == 1) && ((PLL_PFDLDOPDNBvalue) == 1);
        }

        public byte RunCRC(byte profileNumber, bool setCRC_EN)
        {
            // Variables for calcs
            byte startAddr;
            byte length;
            FCSettingType crc_setting;
            FCSettingType crc_reset;

            // Load the right setting strings.  Nvm equiv's are 1:1 in index, IE crcEnableString[0] = 'CRC_EN0' and nvmEnableString[0] = 'NVM_EN0'.  3 is invalid due to size of the arrays
            switch (profileNumber)
            {
                case 0:
                    startAddr = 1;
                    length = 25;
                    crc_setting = FCSettingType.CRC_EN0;
                    crc_reset = FCSettingType.CRC_RESULT;
                    break;
                case 1:
                    startAddr = 27;
                    length = 118;
                    crc_setting = FCSettingType.CRC_EN1;
                    crc_reset = FCSettingType.CRC_RESULT;
                    break;
                case 2:
                    startAddr = 27;
                    length = 118;
                    crc_setting = FCSettingType.CRC_EN2;
                    crc_reset = FCSettingType.CRC_RESULT;
                    break;
                case 3:
                    startAddr = 27;
                    length = 118;
                    crc_setting = FCSettingType.CRC_EN3;
                    crc_reset = FCSettingType.CRC_RESULT;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(A.IJA.ZZ(36988), A.IJA.ZZ(37017));
            }

            // Test
            if (setCRC_EN)
            {
                WriteSetting(crc_setting, 1);
            }
            else
            {
                WriteSetting(crc_setting, 0);
            }

            // Set
            WriteSetting(FCSettingType.TMCRCSTART, startAddr);
            WriteSetting(FCSettingType.TMCRCLENGTH, length);
            // Start and length must be in place before GENCRC is written, because that write
            // starts the calculation. The 5 ms wait is the only completion check.
            WriteSetting(FCSettingType.GENCRC, 1);

            // Wait for checking
            Thread.Sleep(5);

            // Result
            return (byte)ReadSetting(crc_reset);
        }

        public byte RunCRCWithSoftware(byte profileNumber, bool connectToDevice)
        {
            // Variables for calcs
            byte startAddr;
            byte length;

            // Load the right setting strings.  Nvm equiv's are 1:1 in index, IE crcEnableString[0] = 'CRC_EN0' and nvmEnableString[0] = 'NVM_EN0'.  3 is invalid due to size of the arrays
            switch (profileNumber)
            {
                case 0:
                    startAddr = 1;
                    // One byte shorter than the length the hardware CRC is given: profile 0 reads
                    // addresses 1..24, and the other profiles read 27..143.
                    length = 25 - 1;
                    break;
                case 1:
                case 2:
                case 3:
                    startAddr = 27;
                    length = 118 - 1;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(A.IJA.ZZ(36988), A.IJA.ZZ(37017));
            }

            // We must read the entire memory block for CRC and this is NVM of the chip, many test systems won't be attached to a device yet
            bool orig = Connected;
            // Reads come from the device only when connectToDevice is true, and otherwise from the
            // in-memory register map. The original Connected state is restored only if no read
            // throws.
            Connected = connectToDevice;

            // Read
            byte result = 0xFF;
            byte pos = 0;
            byte stopAddr = (byte)(startAddr + length);
                
            // stopAddr is a byte, so start + length must stay at or below 255. For profiles 1..3
            // it is 144.
            for (pos = startAddr; pos < stopAddr; pos++)
            {
                // The CRC-8 is seeded with 0xFF and chained byte by byte in address order.
                result = (byte)CRC.RunCRC8(ReadRegister(pos), result);
            }

            // Reset
            Connected = orig;
            return result;
        }

        public static int FindTwosComplement(bool fromBinToDec, byte numberBits, int val)
        {
            if (fromBinToDec == true)
            {
                // Looks at the sign bit (2^(numberBits-1)) of val. For 15 bits that bit is 16384,
                // and 16384/15 is non-zero, so values at or above 16384 take the negative branch.
                // Example: 32767 becomes -(32768 - 32767) = -1.
                if (((int)Math.Pow(2, numberBits - 1) & val) / numberBits == 0)
                {
                    return val;
                }
                else
                {
                    return -1 * (((int)Math.Pow(2, numberBits) - val));
                }
            }
            else
            {
                if (val < 0)
                {
                    // Encodes a negative val as 2^numberBits + val. For 15 bits, -1 gives 32767
                    // and -100 gives 32668. Positive values pass through unchanged. No range check
                    // is done, so a val outside the numberBits range yields a value that does not
                    // fit the field.
                    return (int)Math.Pow(2, numberBits) - -1 * (val);
                }
                else
                {
                    return val;
                }
            }
        }
        #endregion
        #endregion

        #endregion

    }
}
