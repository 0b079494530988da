using System.Globalization;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
    /// <summary>
    /// This class holds OD,ID, and ideal TX frequency values for a given Output Clock.
    /// It can also store the output error in PPM of the OCDPLL for that Output Clock 
    /// </summary>
    public class OutputClockComponents
    {
        #region Override methods: ToReportFileString(), ToString(), Clone()
        /// <summary>
        /// The numeric values are explicit, so reordering members does not change them; NoClk (7)
        /// is the default and marks the clock as off.
        /// </summary>
        public enum ODInputModeType { XO = 4, CLKIN = 1, FDBK = 0, CLKINdivP0 = 3, FDBKdivP0 = 2, ID0 = 5, IDn = 6, NoClk = 7 };
        /// <summary>
        /// User selectable choices of input types for the OD divider/output driver of a specific Output Clock
        /// </summary>
        public ODInputModeType odInputMode;
        /// <summary>
        /// Final TX ratio for the OCDPLL for this Output Clock, including the FINDIV value.
        /// TX ratio = ID/OD
        /// TX Ratio=freqFrac/LOAD
        /// </summary>
        public LegacyRationalFraction ratioWithFin;
        /// <summary>
        /// Stores the final ideal frequency of the OCDPLL for this Output Clock.
        /// Allows values greater than 200MHz.
        /// </summary>
        public LegacyRationalFraction freqFrac;
        /// <summary>
        /// ODIV value for this Output Clock
        /// </summary>
        public byte dividerOD;
        /// <summary>
        /// IDIV value for this Output Clock.
        /// The IDIV for this processing engine is in powers of 2, but does include the FINDIV value, so that it can easily translate into von Neumann values
        /// </summary>
        public LegacyRationalFraction dividerID;
        /// <summary>
        /// Error in parts per million between: ideal Fout/actual Fout
        /// </summary>
        public decimal errorPPM;
        /// <summary>
        /// Stores if the current OutputClockComponents is set to use an IDiv or if it is using the OD divider only
        /// </summary>
        public bool isIDPoweredOn;

        /// <summary>
        /// Default state is clock off, OD 1, all three fractions zero and errorPPM 0.
        /// </summary>
        public OutputClockComponents()
        {
            this.odInputMode = ODInputModeType.NoClk;
            this.dividerOD = 1;
            this.ratioWithFin = new LegacyRationalFraction(0);
            this.dividerID = new LegacyRationalFraction(0);
            this.freqFrac = new LegacyRationalFraction(0);
            this.isIDPoweredOn = false;
        }

        public OutputClockComponents(LegacyRationalFraction outputFreq, ODInputModeType ODmode)
            : this()
        {
            this.odInputMode = ODmode;
            this.freqFrac = outputFreq;

        }

        /// <summary>
        /// Supplying an ID turns the ID on; the OD-only constructor leaves isIDPoweredOn false.
        /// </summary>
        public OutputClockComponents(LegacyRationalFraction outputFreq, ODInputModeType ODmode, LegacyRationalFraction ID)
            : this(outputFreq, ODmode)
        {
            this.dividerID = ID;
            this.isIDPoweredOn = true;
        }

        public OutputClockComponents(LegacyRationalFraction outputFreq, ODInputModeType ODmode, byte OD)
            : this(outputFreq, ODmode)
        {
            this.dividerOD = OD;
        }

        public OutputClockComponents(LegacyRationalFraction outputFreq, ODInputModeType ODmode, byte OD, LegacyRationalFraction ID)
            : this(outputFreq, ODmode)
        {
            this.dividerOD = OD;
            this.dividerID = ID;
            this.isIDPoweredOn = true;
        }
        /// <summary>
        /// Returns a copy of the current OutputClockComponents
        /// </summary>
        /// <returns></returns>
        public System.Object Clone()
        {
            // The three fractions are cloned so later edits to the copy leave this instance
            // unchanged; all three must be non-null.
            return new OutputClockComponents
            {
                dividerID = (LegacyRationalFraction)this.dividerID.Clone(),
                dividerOD = this.dividerOD,
                errorPPM = this.errorPPM,
                freqFrac = (LegacyRationalFraction)this.freqFrac.Clone(),
                isIDPoweredOn = this.isIDPoweredOn,
                odInputMode = this.odInputMode,
                ratioWithFin = (LegacyRationalFraction)this.ratioWithFin.Clone()
            };
        }
        /// <summary>
        /// Returns user readable string representation of the current OutputClockComponent
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string result = "";
            if (this.odInputMode == ODInputModeType.NoClk)
            {
                result = "Clock is Off";
            }
            else
            {
                result += "FrequencySource: " + odInputMode.ToString() + '\t';
                // freqFrac is in Hz and is shown in MHz with four decimals: 156250000 gives
                // "156.2500".
                result += "Ratio: " + (freqFrac.ConvertToDouble() / 1000000).ToString("f4") + '\t';
                result += "Ratio Fraction: " + this.ratioWithFin.ToString() + " = " + this.ratioWithFin.ConvertToDouble().ToString("f10") + '\t';

                // IDiv is shown only in IDn mode; isIDPoweredOn is not consulted.
                if (this.odInputMode == ODInputModeType.IDn)
                {
                    result += "IDiv Ratio: " + dividerID.ToString() + " = " + dividerID.ConvertToDouble().ToString("f10") + '\t';
                }

                result += "ODiv Ratio: " + this.dividerOD.ToString() + '\t';
            }

            return result;
        }

        /// <summary>
        /// Returns a customer readable string representation of the current OutputClockComponent
        /// </summary>
        /// <returns></returns>
        public string ToCustomerString()
        {
            string result = "";
            if (this.odInputMode == ODInputModeType.NoClk)
            {
                result = "Clock is Off";
            }
            else
            {
                result += "FoutClockFrequency: " + (freqFrac.ConvertToDouble() / 1000000).ToString("f4") + '\t';

                if (this.odInputMode == ODInputModeType.IDn)
                {
                    result += "IDiv Ratio: " + dividerID.ToString() + " = " + dividerID.ConvertToDouble().ToString("f10") + '\t';
                }

                result += "ODiv Ratio: " + this.dividerOD.ToString() + '\t';
            }

            return result;
        }

        public string ToCustomerStringSi5335()
        {
            string result = "";
            if (this.odInputMode == ODInputModeType.NoClk)
            {
                result = "Clock is Off";
            }
            else
            {
                result += "FoutClockFrequency: " + (freqFrac.ConvertToDouble() / 1000000).ToString("f4") + '\t';
                LegacyRationalFraction idTimesOD;

                if (this.odInputMode == ODInputModeType.IDn)
                {
                    // The combined divider is ID times OD: ID 3/2 with OD 4 gives a value of 6.
                    // Outside IDn mode only the frequency is written.
                    idTimesOD = this.dividerID * new LegacyRationalFraction(this.dividerOD);
                    result += "IDiv*ODiv Ratio: " + idTimesOD.ToString() + " = " + idTimesOD.ConvertToDouble().ToString("f10") + '\t';
                }
            }

            return result;
        }

        public string ToCustomerStringSi5356()
        {
            string result = "";
            if (this.odInputMode == ODInputModeType.NoClk)
            {
                result = "Clock is Off";
            }
            else
            {
                result += "FoutClockFrequency: " + (freqFrac.ConvertToDouble() / 1000000).ToString("f4") + '\t';
                result += "ODiv Ratio: " + this.dividerOD.ToString() + '\t';

                if (this.odInputMode == ODInputModeType.IDn)
                {
                    result += "IDiv Ratio: " + dividerID.ToString() + " = " + dividerID.ConvertToDouble().ToString("f10") + '\t';
                }

            }

            return result;
        }

        /// <summary>
        /// Returns user readable string representation of the current OutputClockComponents
        /// </summary>
        /// <returns></returns>
        public string ToRegMapFileString(string commentFlag = "#")
        {
            string result = "";
            if (this.odInputMode == ODInputModeType.NoClk)
            {
                result = commentFlag + "Clock is Off";
            }
            else
            {
                // InvariantCulture keeps '.' as the decimal point in the file regardless of the
                // machine locale.
                result += commentFlag + "FoutClockFrequency: " + (freqFrac.ConvertToDouble() / 1000000).ToString("f4",CultureInfo.InvariantCulture) + '\t';

                result += commentFlag + "FrequencySource: " + odInputMode.ToString() + '\t';

                if (this.odInputMode == ODInputModeType.IDn)
                {
                    result += commentFlag + "IDiv Ratio: " + dividerID.ToString() + " = " + dividerID.ConvertToDouble().ToString("f10",CultureInfo.InvariantCulture) + '\t';
                }

                result += commentFlag + "ODiv Ratio: " + this.dividerOD.ToString();

            }

            return result;
        }

        /// <summary>
        /// Unlike ToRegMapFileString, OD comes before ID, there is no FrequencySource field, and
        /// the string ends with a tab.
        /// </summary>
        public string ToRegMapFileStringSi5356(string commentFlag = "#")
        {
            string result = "";
            if (this.odInputMode == ODInputModeType.NoClk)
            {
                result = commentFlag + "Clock is Off";
            }
            else
            {
                result += commentFlag + "FoutClockFrequency: " + (freqFrac.ConvertToDouble() / 1000000).ToString("f4") + '\t';
                result += commentFlag + "ODiv Ratio: " + this.dividerOD.ToString() + '\t';

                if (this.odInputMode == ODInputModeType.IDn)
                {
                    result += commentFlag + "IDiv Ratio: " + dividerID.ToString() + " = " + dividerID.ConvertToDouble().ToString("f10") + '\t';
                }

            }

            return result;
        }
        #endregion
    }
}
