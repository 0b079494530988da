/*
 * Wraps a FlexClock device under test whose settings each hold a pin function code, and decodes
 * those codes into Si5335 or Si5355 pin-function enumerations. The constructor hands an embedded
 * initialization script to the base class and creates the low-level driver. OpenStuff then opens
 * the device and records which part family was chosen. ReadNVMPinOut walks every setting and
 * decodes it with the table for that recorded family, returning one display line per setting,
 * while the decimal overrides route through the base class's integer setting accessors.
 */
using System;
using System.IO;
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
    public class NVMPinMux : DUTBase
    {
        /// <summary>
        /// Chooses the decoder in ReadNVMPinOut. Only OpenStuff sets it, so before that call it
        /// keeps its default of false and the Si5355 table is used.
        /// </summary>
        private bool isSi5335;

        /// <summary>
        /// Constructor that takes in a register map
        /// </summary>
        /// <param name="currentMap"></param>
        public NVMPinMux(RegisterMap currentMap)
            : base(currentMap, GetBinStream())
        {
            this._dut = new FlexClockLowLevel();
        }

        /// <summary>
        /// Static because it is called in the base-constructor argument list, where instance
        /// members cannot yet be used.
        /// </summary>
        private static Stream GetBinStream()
        {
            return FilePaths.GetEmbeddedFileStream("initializeScript_dev.txt");
        }

        public void OpenStuff(bool connected, bool useSi5335, string serialNumber, byte i2cAddress)
        {
            // The part number passed to Open follows the family flag, and the same flag is cached
            // below so later reads decode with the matching table.
            string partNumber = "";
            if (useSi5335)
                partNumber = FlexClkHelper.FLEXCLK_5335;
            else
                partNumber = FlexClkHelper.FLEXCLK_5356;
            isSi5335 = useSi5335;
            // The byte address widens to int for Open, so values 0 to 255 carry over unchanged.
            this.Open(connected, partNumber, serialNumber, Convert.ToInt32(i2cAddress));
        }

        /// <summary>
        /// Reads setting associated with Si5335 pin and translates the value into the enumeration equivalent
        /// </summary>
        /// <param name="pinName"></param>
        /// <returns></returns>
        public FlexClk.Si5335PinFunction ReadSi5335Function(string pinName)
        {
            byte value = (byte)this.ReadSetting(pinName);
            // Codes 0, 4 to 8 and 11 to 14 are recognized, and 9, 10 or anything above 14 throws.
            // Example: a setting that reads 0x0C decodes to OEB1.
            switch (value)
            {
                case 0:
                    return FlexClk.Si5335PinFunction.Unused;
                case 0x04: //4
                    return FlexClk.Si5335PinFunction.FS0;
                case 0x05: //5
                    return FlexClk.Si5335PinFunction.FS1;
                case 0x06: //6
                    return FlexClk.Si5335PinFunction.Reset;
                case 0x07: //7
                    return FlexClk.Si5335PinFunction.OEBAll;
                case 0x08: //8
                    return FlexClk.Si5335PinFunction.SSCDIS;
                case 0x0B: //11
                    return FlexClk.Si5335PinFunction.OEB0;
                case 0x0C: //12
                    return FlexClk.Si5335PinFunction.OEB1;
                case 0x0D: //13
                    return FlexClk.Si5335PinFunction.OEB2;
                case 0x0E: //14
                    return FlexClk.Si5335PinFunction.OEB3;
                default:
                    throw new ArgumentOutOfRangeException("ReadSi5335Function", "Pin value is not anticipated: " + value.ToString());
            }
        }

        /// <summary>
        /// Reads setting associated with Si5355 pin and translates the value into the enumeration equivalent
        /// </summary>
        /// <param name="pinName"></param>
        /// <returns></returns>
        public FlexClk.Si5355PinFunction ReadSi5355Function(string pinName)
        {
            byte value = (byte)this.ReadSetting(pinName);
            // Same code table as the Si5335 decoder except that 8 has no entry here and throws.
            // For example, 0x07 decodes to OE rather than OEBAll.
            switch (value)
            {
                case 0:
                    return FlexClk.Si5355PinFunction.NoConnect;
                case 0x04:
                    return FlexClk.Si5355PinFunction.FS0;
                case 0x05:
                    return FlexClk.Si5355PinFunction.FS1;
                case 0x06:
                    return FlexClk.Si5355PinFunction.Reset;
                case 0x07:
                    return FlexClk.Si5355PinFunction.OE;
                case 0x0B:
                    return FlexClk.Si5355PinFunction.OEA;
                case 0x0C:
                    return FlexClk.Si5355PinFunction.OEB;
                case 0x0D:
                    return FlexClk.Si5355PinFunction.OEC;
                case 0x0E:
                    return FlexClk.Si5355PinFunction.OED;
                default:
                    throw new ArgumentOutOfRangeException("ReadSi5335Function", "Pin value is not anticipated: " + value.ToString());
            }
        }


        public override void WriteSettingDecimalFormat(string settingName, decimal settingValueDecimalFormat)
        {
            // The cast to long truncates toward zero, so 12.9 is written as 12.
            this.WriteSetting(settingName, (long)settingValueDecimalFormat);
        }

        public override decimal ReadSettingDecimalFormat(string settingName)
        {
            return Convert.ToDecimal(this.ReadSetting(settingName));
        }

        #region public System.Collections.ArrayList ReadNVMPinOut()

        /// <summary>
        /// Produces one string per setting in index order, built from the name, " - ", the long
        /// name, ": " and the decoded function. A pin whose code is 4 ends in ": FS0". One
        /// unrecognized code throws, and then no list is returned at all.
        /// </summary>
        public System.Collections.ArrayList ReadNVMPinOut()
        {
            System.Collections.ArrayList userReadInformation = new System.Collections.ArrayList();
            string name, longName;
            for (int i = 0; i < this.SettingCount; i++)
            {
                name = this.GetSettingInformation(i).name.ToString();
                longName = this.GetSettingInformation(i).longName.ToString();


                // The flag is tested for each setting, but only OpenStuff changes it, so every
                // entry in one call uses the same table.
                if (isSi5335)
                {
                    userReadInformation.Add(name + " - " + longName + ": " + this.ReadSi5335Function(name).ToString());
                }
                else
                {
                    userReadInformation.Add(name + " - " + longName + ": " + this.ReadSi5355Function(name).ToString());
                }
            }
            return userReadInformation;
        }

        #endregion
    }
}
