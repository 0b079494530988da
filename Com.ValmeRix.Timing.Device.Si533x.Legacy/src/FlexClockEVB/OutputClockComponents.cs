/*
 * Holds the settings for one output clock path: which source feeds the output divider (the
 * branch), the target frequency as a rational fraction, an integer output divider, an optional
 * fractional ID divider with its power flag, a ratio to the input frequency and a ppm error. Every
 * constructor chains back to the default one, so any field a caller does not pass keeps its
 * default. Clone builds an independent copy field by field. The text methods render the same
 * fields for logs, customers and register-map files; each checks for NoClk first and then writes
 * only a short no-clock line.
 */
namespace Com.ValmeRix.Timing.Device.Si533x.Legacy.FlexClockEVB
{
    /// <summary>
    /// component building the output clock for internal calculations
    /// odInputMode and the rest are meant to set reg 177/178.
    /// </summary>
    public class OutputClockComponents
    {
        public enum ODInputModeType
        {
            /// <summary>
            /// NoClk is the default branch and makes every text method skip all other fields; IDn
            /// is the only branch for which the text methods print the ID divider.
            /// </summary>
            FDBK, CLKIN, FDBKdivP0, CLKINdivP0, XO, ID0, IDn, NoClk
        }

        /// <summary>
        /// od input mode for reg 177/178 setup
        /// </summary>
        public ODInputModeType odInputMode;

        /// <summary>
        /// No constructor sets this field, so it stays zero unless a caller assigns it; only Clone
        /// and ToString read it.
        /// </summary>
        public RationalFraction ratioWithFin;

        /// <summary>
        /// the final output frequency
        /// </summary>
        public RationalFraction freqFrac;

        /// <summary>
        /// output divider
        /// </summary>
        public byte dividerOD;
        /// <summary>
        /// Any divider with id[xxxx:x]
        /// </summary>
        public RationalFraction dividerID;

        /// <summary>
        /// ppm error of frequency setting.
        /// </summary>
        public decimal errorPPM;

        /// <summary>
        /// Is ID being used for this particular output clock
        /// </summary>
        public bool isIDPoweredOn;

        /// <summary>
        /// Default constructor
        /// </summary>
        public OutputClockComponents()
        {
            // These defaults describe an unused output: no clock, a divide-by-1 OD, zero fractions
            // and ID off. errorPPM is not set here and keeps the decimal default of 0.
            odInputMode = ODInputModeType.NoClk;
            dividerOD = 1;
            ratioWithFin = new RationalFraction(0L);
            dividerID = new RationalFraction(0L);
            freqFrac = new RationalFraction(0L);
            isIDPoweredOn = false;
        }

        /// <summary>
        /// constructor only doing input mode and freqFrac
        /// </summary>
        /// <param name="outputFreq">Output Frequency (RationalFraction, Hz)</param>
        /// <param name="ODmode">branch selection</param>
        public OutputClockComponents(RationalFraction outputFreq, ODInputModeType ODmode)
            : this()
        {
            // Runs after the default constructor, so dividerOD stays 1, dividerID stays zero and
            // isIDPoweredOn stays false.
            odInputMode = ODmode;
            freqFrac = outputFreq;
        }

        /// <summary>
        /// Constructor driving `IDn
        /// </summary>
        /// <param name="outputFreq">Output Frequency (RationalFraction, Hz)</param>
        /// <param name="ODmode"></param>
        /// <param name="ID"></param>
        public OutputClockComponents(RationalFraction outputFreq, ODInputModeType ODmode, RationalFraction ID)
            : this(outputFreq, ODmode)
        {
            // Giving an ID divider is what switches isIDPoweredOn on. The branch is not changed to
            // IDn, so the text methods still show the ID only if ODmode was IDn.
            dividerID = ID;
            isIDPoweredOn = true;
        }

        /// <summary>
        /// Constructor assuming `IDn is NOT used
        /// </summary>
        /// <param name="outputFreq"></param>
        /// <param name="ODmode"></param>
        /// <param name="OD"></param>
        public OutputClockComponents(RationalFraction outputFreq, ODInputModeType ODmode, byte OD)
            : this(outputFreq, ODmode)
        {
            // The ID stays at zero and isIDPoweredOn stays false.
            dividerOD = OD;
        }
        /// <summary>
        /// Constructor assuming `IDn is used
        /// </summary>
        /// <param name="outputFreq"></param>
        /// <param name="ODmode"></param>
        /// <param name="OD"></param>
        /// <param name="ID"></param>
        public OutputClockComponents(RationalFraction outputFreq, ODInputModeType ODmode, byte OD, RationalFraction ID)
            :this(outputFreq, ODmode)
        {
            dividerOD = OD;
            dividerID = ID;
            isIDPoweredOn = true;
        }

        /// <summary>
        /// Basic Cloning
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Each RationalFraction goes through its own Clone instead of sharing the reference.
            // The value fields (byte, decimal, bool, enum) are copied directly.
            return new OutputClockComponents()
            {
                dividerID = (RationalFraction)this.dividerID.Clone(),
                dividerOD = this.dividerOD,
                errorPPM = this.errorPPM,
                freqFrac = (RationalFraction)this.freqFrac.Clone(),
                isIDPoweredOn = this.isIDPoweredOn,
                odInputMode = this.odInputMode,
                ratioWithFin = (RationalFraction)this.ratioWithFin.Clone()
            };
        }

        public override string ToString()
        {
            string x = "";

            if (this.odInputMode == ODInputModeType.NoClk)
            {
                x = "OD0: No Clock";
            }
            else
            {
                // The frequency is shown in MHz with six decimals. For example, a freqFrac of
                // 156250000 prints as 156.250000. No culture is passed here, so the decimal
                // separator follows the current culture.
                x = "branch: " + this.odInputMode.ToString() + "\n" +
                    "freq: " + (this.freqFrac.ConvertToDouble() / 1e6).ToString("F06") + " MHz\n" +
                    "ratio FIN: " + this.ratioWithFin.ToString() + " = " +
                    this.ratioWithFin.ConvertToDouble().ToString("F09") + "\n";

                if (this.odInputMode == ODInputModeType.IDn)
                {
                    x = x + "ID: " + this.dividerID.ToString() + " = " +
                     this.dividerID.ConvertToDouble().ToString("F09") + "\n";
                }

                // The OD line appears on every branch except NoClk, including branches that do not
                // use OD.
                x = x + "OD: " + this.dividerOD.ToString() + "\n";
            }

            return x;
        }

        public string ToCustomerString()
        {
            string x = "";
            if (this.odInputMode == ODInputModeType.NoClk)
            {
                x = "No Clock\n";
            }
            else
            {
                // Unlike ToString, this output leaves out the branch and the ratio to the input
                // frequency.
                x = "Frequency: " + (this.freqFrac.ConvertToDouble() / 1e6).ToString("F06") + " MHz\n";

                if (this.odInputMode == ODInputModeType.IDn)
                {
                    x = x + "Feedback ID: " + this.dividerID.ToString() + " = " +
                     this.dividerID.ConvertToDouble().ToString("F09") + "\n";
                }
                x = x + "DN Divider 0: " + this.dividerOD.ToString() + "\n";
            }
            return x;            
        }

        public string ToCustomerStringSi5335()
        {
            string x = "";
            if (this.odInputMode == ODInputModeType.NoClk)
            {
                x = "No Clock\n";
            }
            else
            {
                x = "Frequency: " + (this.freqFrac.ConvertToDouble() / 1e6).ToString("F06") + " MHz\n";

                if (this.odInputMode == ODInputModeType.IDn)
                {
                    // The Si5335 form reports one combined divider, ID times OD. For example, ID
                    // 5/2 with OD 4 gives a value of 10. On any branch other than IDn, only the
                    // frequency line is written.
                    RationalFraction x1 = this.dividerID * new RationalFraction((long)this.dividerOD);
                    x = x + "DN Divider: " + x1.ToString() + " = " +
                     x1.ConvertToDouble().ToString("F09") + "\n";
                }
            }
            return x;
        }

        public string ToCustomerStringSi5356()
        {
            string x = "";
            if (this.odInputMode == ODInputModeType.NoClk)
            {
                x = "No Clock\n";
            }
            else
            {
                // The DN divider comes before the feedback ID here, the reverse of
                // ToCustomerString.
                x = "Frequency: " + (this.freqFrac.ConvertToDouble() / 1e6).ToString("F06") + " MHz\n" +
                    "DN Divider: " + this.dividerOD.ToString() + "\n";

                if (this.odInputMode == ODInputModeType.IDn)
                {
                    x = x + "Feedback ID: " + this.dividerID.ToString() + " = " +
                     this.dividerID.ConvertToDouble().ToString("F09") + "\n";
                }
            }
            return x;
        }



        public string ToRegMapFileString(string commentFlag = "#")
        {
            string x = "";
            if (this.odInputMode == ODInputModeType.NoClk)
            {
                x = commentFlag + "  OD divider 0 NO CLOCK\n";
            }
            else
            {
                // InvariantCulture keeps '.' as the decimal point in the file whatever the
                // machine's locale. Every line starts with commentFlag, so the summary can sit as
                // comments inside the register map.
                x = commentFlag + "  OD Frequency: " + (this.freqFrac.ConvertToDouble() / 1e6).ToString("F06", System.Globalization.CultureInfo.InvariantCulture) + " MHz\n" +
                    commentFlag + "  Branch Setup: " + this.odInputMode.ToString() + "\n";

                if (this.odInputMode == ODInputModeType.IDn)
                {
                    x = x + commentFlag + "  Feedback ID: " + this.dividerID.ToString() + " = " +
                     this.dividerID.ConvertToDouble().ToString("F09", System.Globalization.CultureInfo.InvariantCulture) + "\n";
                }
                // This last line has no trailing newline, so a caller joining it with more text
                // has to add one.
                x = x + commentFlag + "  DN Divider: " + this.dividerOD.ToString();
            }
            return x; 
        }

        public string ToRegMapFileStringSi5356(string commentFlag = "#")
        {
            string x = "";
            if (this.odInputMode == ODInputModeType.NoClk)
            {
                x = commentFlag + "  OD divider 0 NO CLOCK\n";
            }
            else
            {
                // This form leaves out the branch line and ends with a newline, unlike
                // ToRegMapFileString. Neither format call here passes a culture.
                x = commentFlag + "  OD Frequency: " + (this.freqFrac.ConvertToDouble() / 1e6).ToString("F06") + " MHz\n";
                x = x + commentFlag + "  DN Divider: " + this.dividerOD.ToString() + "\n";

                if (this.odInputMode == ODInputModeType.IDn)
                {
                    x = x + commentFlag + "  Feedback ID: " + this.dividerID.ToString() + " = " +
                     this.dividerID.ConvertToDouble().ToString("F09") + "\n";
                }
            }
            return x;
        }
    }    
}
