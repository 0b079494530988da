/*
 * Pairs a die input channel with its package pin number. The input buffer is looked up from the
 * channel, and pin names are built from format strings plus the buffer's suffix for that channel.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si55xx.Misc
{
    public class Si55xxInputInfo
    {
        public readonly int Channel;
        public readonly int Pin;

        public Si55xxInputInfo(int channel, int pin)
        {
            Channel = channel;
            Pin = pin;
        }

        public Si55xxInputBufferInfo Buffer { get { return Si55xxUtils.Find_Input_Buffer_By_Input_Die_Index(Channel); } }

        public string Pin_Name_Short { get { return string.Format(A.FNF._2018_08_20_1024, Pin) + Buffer.Suffix(Channel); } }
        /// <summary>
        /// Differential mode fills the format with the pin number twice, CMOS reuses the short
        /// name, and any other mode throws NotSupportedException.
        /// </summary>
        public string Pin_Name_Long(Si55xxInputMode mode)
        {
            switch (mode)
            {
                case Si55xxInputMode.Differential: return string.Format(A.FNF._2018_08_20_1024b, Pin, Pin);
                case Si55xxInputMode.CMOS: return Pin_Name_Short;
                default: throw new System.NotSupportedException();
            }
        }
    }
}
