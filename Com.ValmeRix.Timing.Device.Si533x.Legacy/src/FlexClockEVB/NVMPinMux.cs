/*
 * Reads and decodes the pin-function settings stored in a Si5335 or Si5355 device through the
 * register-mapping layer inherited from DUTBase. OpenStuff records which chip is in use and opens
 * the connection. ReadNVMPinOut then walks every setting and decodes it with the matching Si5335
 * or Si5355 table. OpenStuff must run first, because the chip flag decides which decoder is used.
 */
using System;
using System.Collections;
using System.Reflection;
using Com.ValmeRix.Timing.Device.Si533x.Legacy.MCUInterfaceExpanded;

namespace Com.ValmeRix.Timing.Device.Si533x.Legacy.FlexClockEVB
{
    public class NVMPinMux : DUTBase
    {
        /// <summary>
        /// Defaults to false, so until OpenStuff sets it, ReadNVMPinOut decodes settings as Si5355
        /// functions.
        /// </summary>
        bool Si5335;
        public NVMPinMux(RegisterMap currentMap)
            : base(currentMap, Assembly.GetAssembly(new Identifier().GetType()).GetManifestResourceStream("Com.ValmeRix.Timing.Device.Si533x.Legacy.Resources.RegisterMapping.xml"))
        {
            // Set after the base constructor has loaded the embedded RegisterMapping.xml resource,
            // so the low-level device object is attached to an already built register map.
            _dut = new FlexClockLowLevel();
            
        }

        public void OpenStuff(bool connected, bool useSi5335, string serialNumber, byte i2cAddress)
        {
            string dutType = "";
            if (useSi5335)
                dutType = "Si5335";
            else
                dutType = "Si5355";
            // Stored before Open so that later reads pick the decoder for the same chip that was
            // opened.
            Si5335 = useSi5335;
            Open(connected, dutType, serialNumber, i2cAddress);
        }

        public FlexClk.Si5335PinFunction ReadSi5335Function(string pinName)
        {
            byte pinFunc = (byte) (ReadSetting(pinName));
            // Only the codes listed here are accepted. Any other value, such as 0x01 or 0x09,
            // throws ArgumentOutOfRangeException.
            switch (pinFunc)
            {
                case 0x00:
                    return FlexClk.Si5335PinFunction.Unused;
                case 0x04:
                    return FlexClk.Si5335PinFunction.FS0;
                case 0x05:
                    return FlexClk.Si5335PinFunction.FS1;
                case 0x06:
                    return FlexClk.Si5335PinFunction.Reset;
                case 0x07:
                    return FlexClk.Si5335PinFunction.OEBAll;
                case 0x08:
                    return FlexClk.Si5335PinFunction.SSCDIS;
                case 0x0B:
                    return FlexClk.Si5335PinFunction.OEB0;
                case 0x0C:
                    return FlexClk.Si5335PinFunction.OEB1;
                case 0x0D:
                    return FlexClk.Si5335PinFunction.OEB2;
                case 0x0E:
                    return FlexClk.Si5335PinFunction.OEB3;
                default:
                    throw new ArgumentOutOfRangeException("ReadSi5335Function", "Unexpected/Invalid register value " + pinFunc.ToString());
            }
                

        }

        public FlexClk.Si5355PinFunction ReadSi5355Function(string pinName)
        {
            byte pinFunc = (byte)(ReadSetting(pinName));
            // Uses the same codes as the Si5335 table except 0x08, which has no Si5355 meaning and
            // therefore throws.
            switch (pinFunc)
            {
                case 0x00:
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
                    throw new ArgumentOutOfRangeException("ReadSi5355Function", "Unexpected/Invalid register value " + pinFunc.ToString());
            }


        }

        public override void WriteSettingDecimalFormat(string settingName, decimal settingValueDecimalFormat)
        {
            // The cast to long drops any fractional part toward zero, so 3.7 is written as 3.
            WriteSetting(settingName, (long)settingValueDecimalFormat);
        }

        public override decimal ReadSettingDecimalFormat(string settingName)
        {
            return (decimal)ReadSetting(settingName);
        }

        public ArrayList ReadNVMPinOut()
        {
            ArrayList pinMux = new ArrayList();

            string id;

            string longName;

            // Each line reads "name - longName = Function", where the enum member name supplies
            // the function text. One undecodable setting throws and the whole list is lost.
            for (int i = 0; i < SettingCount; i++)
            {
                id = GetSettingInformation(i).name.ToString();

                longName = GetSettingInformation(i).longName.ToString();
                if (Si5335)
                    pinMux.Add(id + " - " + longName + " = " + ReadSi5335Function(id));
                else
                    pinMux.Add(id + " - " + longName + " = " + ReadSi5355Function(id));

            }

            return pinMux;

        }
    }
}
