/*
 * Holds one set of spread-spectrum settings and renders it as text. ToString is for display, and
 * ToRegMapFileString is for register map files, where each line carries a comment prefix and
 * numbers use the invariant culture.
 */
using System.Globalization;


namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
    /// <summary>
    /// This class holds the spread spectrum settings written to a register map .TXT file.
    /// </summary>
	public class SSComponents
    {
        public bool isSSOn;
        public FlexClk.SpreadDirection direction;
        public double modulationRateHz;  /// @brief Rate of Spread spectrum in Hz
        /// <summary>
        /// A fraction, not a percent: the default 0.005 is shown as 0.5%.
        /// </summary>
        public double spreadRate;
        public LegacyRationalFraction multisynthFreqHz;
        public LegacyRationalFraction outputFreqHz;

        public byte numClocks;
        public LegacyRationalFraction multisynth;
        public bool useNVM;

        public SSComponents()
        {
            useNVM = false;
            isSSOn = false;
            // Defaults are spread spectrum off, 31.5 kHz modulation and 0.5% spread, with one
            // clock and unit fractions.
            modulationRateHz = 31500.0;
            spreadRate = 0.005;
            numClocks = 1;
            multisynth = new LegacyRationalFraction(1L);
            multisynthFreqHz = new LegacyRationalFraction(1L);
            outputFreqHz = new LegacyRationalFraction(1L);
            direction = FlexClk.SpreadDirection.Off;
        }

        public override string ToString()
        {
            if (isSSOn == false)
            {
                return "Spread Spectrum is OFF\r\n";
            }
            else
            {
                string output;
                output = "Spreading is " + (100 * spreadRate).ToString("0.###") + "% Centered\r\n";
                output += "Spread Direction is " + direction.ToString() + "\r\n";
                // The rate is shown in kHz with at most two decimals: 31500 gives 31.5kHz.
                output += "The Modulation Rate is " + (modulationRateHz / 1000).ToString("0.##") + "kHz\r\n";
                output += "YZ Bits = " + numClocks.ToString() + "\r\n";
                if (useNVM)
                {
                    // This last line has no line break, unlike the lines above it.
                    output += "Use NVM Registers for SS Setttings";
                }
                return output;
            }
        }

        public string ToRegMapFileString(string commentFlag = "#")
        {
            // When off, only one prefixed line is emitted, whatever the other fields hold.
            if (isSSOn == false)
            {
                return commentFlag + "Spread Spectrum is OFF\r\n";
            }
            else
            {
                string output;
                // Invariant culture keeps a '.' decimal point, so 0.005 is written as 0.5 even
                // where ToString would give 0,5.
                output = commentFlag + "Spreading is " + (100 * spreadRate).ToString("0.###", CultureInfo.InvariantCulture) + "% Centered\r\n";
                output += commentFlag + "Spread Direction is " + direction.ToString() + "\r\n";
                output += commentFlag + "The Modulation Rate is " + (modulationRateHz / 1000).ToString("0.##", CultureInfo.InvariantCulture) + "kHz\r\n";
                output += commentFlag + "YZ Bits = " + numClocks.ToString() + "\r\n";
                if (useNVM)
                {
                    output += commentFlag + "Use NVM Registers for SS Setttings";
                }
                return output;
            }
        }
    }
}
