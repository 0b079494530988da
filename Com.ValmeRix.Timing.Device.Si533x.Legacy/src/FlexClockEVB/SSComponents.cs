/*
 * Holds one set of spread-spectrum settings and renders them as text, either for display or as
 * comment lines in a register-map file.
 */
using System.Globalization;

namespace Com.ValmeRix.Timing.Device.Si533x.Legacy.FlexClockEVB
{
    public class SSComponents
    {
        public bool isSSOn;
        public FlexClk.SpreadDirection direction;
        public double modulationRateHz;
        public double spreadRate;
        public RationalFraction multisynthFreqHz;
        public RationalFraction outputFreqHz;
        public byte numClocks;
        public RationalFraction multisynth;
        public bool useNVM;

        /// <summary>
        /// Defaults leave spread spectrum off with direction Off, a 31.5 kHz modulation rate, a
        /// 0.005 spread rate, one clock and all three frequencies set to one.
        /// </summary>
        public SSComponents()
        {
            useNVM = false;
            isSSOn = false;
            modulationRateHz = 31500;
            spreadRate = 0.005;
            numClocks = 1;
            multisynth = new RationalFraction(1);
            multisynthFreqHz = new RationalFraction(1);
            outputFreqHz = new RationalFraction(1);
            direction = FlexClk.SpreadDirection.Off;
        }

        public override string ToString()
        {
            // Spread rate is a fraction shown as a percent, and modulation rate is shown in kHz:
            // 0.005 prints as 0.5 and 31500 as 31.500, using the current culture's number format.
            if (isSSOn)
            {
                string output = "Spread Spectrum is On, spread rate is " + (spreadRate * 100).ToString("0.0");
                output += "%, spread direction is " + direction.ToString() + ", modulation rate is " + (modulationRateHz/1000).ToString("00.000") + "\r\n";
                output += "SS Clock Count is " + numClocks.ToString() + "\r\n";
                if (useNVM)
                {
                    output += "Use Default Modulation Rate & Spread Direction on NVM" + "\r\n";
                }
                return output;
            }
            else
                return "Spread Spectrum is Off \r\n";
        }

        /// <summary>
        /// Gives the same content as ToString, but formatted with the invariant culture so the
        /// decimal point does not depend on the machine. Each line is opened with commentFlag so
        /// the text can sit inside a register file.
        /// </summary>
        public string ToRegMapFileString(string commentFlag = "#")
        {
            if (isSSOn)
            {
                string output = commentFlag + "Spread Spectrum is On, spread rate is " + (spreadRate * 100).ToString("0.0",CultureInfo.InvariantCulture);
                // Direction and modulation rate each get their own comment-prefixed line here,
                // whereas ToString keeps them on the first line.
                output += "\r\n" + commentFlag + ", spread direction is " + direction.ToString() + "\r\n" + commentFlag + ", modulation rate is " + (modulationRateHz / 1000).ToString("00.000",CultureInfo.InvariantCulture) + "\r\n";
                output += commentFlag + "SS Clock Count is " + numClocks.ToString() + "\r\n";
                if (useNVM)
                {
                    output += commentFlag + "Use Default Modulation Rate & Spread Direction on NVM" + "\r\n";
                }
                return output;
            }
            else
                return commentFlag + "Spread Spectrum is Off \r\n";
        }
    }
}
