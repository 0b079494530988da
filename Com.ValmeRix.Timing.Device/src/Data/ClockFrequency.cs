/*
 * Holds one clock frequency as an exact rational value together with the text the user typed for
 * it, and keeps the two in step. Setting the text parses it into the value, and setting the value
 * formats it back into the text. Three counters stop each setter from feeding back into the other,
 * and calls from the expression evaluator raise their own counter so the typed expression is left
 * alone. Error text comes from the stored expression error, from the allowed ranges a subclass
 * supplies, and from the JESD204 and One_PPS checks when the object is also an output config. That
 * text feeds both IDataErrorInfo and the design check.
 */
using DoubleRangeCollection = A.FrequencyRangeList;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.Misc;
using Free.Misc;

namespace Com.ValmeRix.Timing.Device.Data
{
    /// <summary>
    /// Subclasses tailor this class by overriding Fixed_Frequencies, which turns Edit_Mode into a
    /// pick list, and Frequency_Ranges, Calc_Error and the sample and readiness properties.
    /// </summary>
    [Serializable]
    public class ClockFrequency : NotifyPropertyChanged, IDataErrorInfo, IClockEditMode, IClockFrequency, ICloneable
    {
        /// <summary>
        /// Error_Type checks ExpressionError before OutOfRange, so a parse failure hides any range
        /// message.
        /// </summary>
        public enum ErrorType { OutOfRange, ExpressionError, None }

        /// <summary>
        /// These keys index the property store, and the same strings are passed to
        /// OnPropertyChanged and compared in Calc_Error.
        /// </summary>
        public static readonly string Frequency_User_Key = "Frequency_User";
        /// <summary>The most characters a frequency caption is given (its significant digits).</summary>
        public const uint MaxEntryChars = 16;
        public static readonly string Frequency_User_Error_Key = "Frequency_User_Error";
        public static readonly string Frequency_Double_Key = "Frequency_Double";
        public static readonly string Frequency_Key = "Frequency";
        public static string Frequency_Ranges_Key = "Frequency_Ranges";
        // Keys of the PLL and input settings whose change the Si535x design listens for.
        public static readonly string Frequency_Pfd_Target_Loop_Bw_Key = "Frequency_Pfd_Target_Loop_Bw";
        public static readonly string Frequency_Pfd_Target_Key = "Frequency_Pfd_Target";
        public static readonly string Frequency_Xtal_Fractional_Pull_Key = "Frequency_Xtal_Fractional_Pull";
        public static readonly string Frequency_N_Key = "Frequency_N";

        /// <summary>A frequency given in Hz.</summary>
        public static RationalFraction From_Hz(double hz) { return new RationalFraction(hz); }

        public ClockFrequency()
        {
        }

        public ClockFrequency(RationalFraction frac)
        {
            Frequency = frac;
        }

        /// <summary>
        /// Both values go straight into the store, so neither is parsed or formatted from the
        /// other; Clone uses this to copy the pair as it stands.
        /// </summary>
        public ClockFrequency(RationalFraction frac, string user)
        {
            bool _;
            _ = SetProp(Frequency_Key, frac);
            _ = SetProp(Frequency_User_Key, user);
        }

        public virtual string Frequency_User
        {
            get { return GetProp<string>(Frequency_User_Key); }
            set
            {
                _ = SetProp(Frequency_User_Key, value);
                // Parsing is skipped when the evaluator owns the text, or when this call is the
                // Frequency setter writing its formatted value back, which would otherwise parse
                // what it just formatted.
                if (!Expression_Evaluator_Manages_Sync && Setting_Frequency_User_From_Frequency == 0)
                {
                    try
                    {
                        // While this counter is raised, the Frequency setter below does not
                        // replace the text just typed with its own formatting.
                        Setting_Frequency_From_Frequency_User = Setting_Frequency_From_Frequency_User + 1;
                        Frequency = TimingUtils.Parse_Fraction_Expression(value, true);
                    }
                    catch
                    {
                        // Any parse failure clears the value, so a bad expression leaves Frequency
                        // nil while the text keeps what was typed.
                        Frequency = null;
                    }
                    finally
                    {
                        // The decrement sits in finally so an exception cannot leave the guard
                        // raised and block later syncs.
                        Setting_Frequency_From_Frequency_User = Setting_Frequency_From_Frequency_User - 1;
                    }
                }
            }
        }

        [XmlIgnore]
        public string Frequency_User_Error { get { return GetProp<string>(Frequency_User_Error_Key); } set { bool _ = SetProp(Frequency_User_Error_Key, value); } }

        public string Frequency_Error { get { return Calc_Error(Frequency_User_Key); } }

        public bool Frequency_User_Is_Expression
        {
            get
            {
                if (!string.IsNullOrEmpty(Frequency_User))
                {
                    // Only digits/digits counts: "100/3" matches, while "33.3", "100 / 3" and
                    // "1e6/3" do not.
                    return Regex.IsMatch(Frequency_User, @"^\d+/\d+$");
                }
                return false;
            }
        }

        public bool Frequency_User_Is_Expression_Different_Than_Frac_Representation
        {
            get
            {
                if (!string.IsNullOrEmpty(Frequency_User) && Regex.IsMatch(Frequency_User, @"^\d+/\d+$"))
                {
                    if (Frequency.Is_Nil())
                        return false;

                    // Both sides go through the same stripping, so leading zeros and similar
                    // formatting do not count as a difference; the fraction is printed in exact
                    // mode at width 16.
                    string user_stripped = Strip_Off_Extra_Zeroes(Frequency_User);
                    string frac_stripped = Strip_Off_Extra_Zeroes(Frequency.ToFreqString(mode: RationalFraction.FormatMode.ExactTimingGuru, width: 16));

                    return user_stripped != frac_stripped;
                }
                return false;
            }
        }

        public virtual ClockEditMode Edit_Mode
        {
            get
            {
                // Any fixed frequency from a subclass makes this a pick list; the base class
                // supplies none, so it is an expression field by default.
                if (!Fixed_Frequencies.Any())
                    return ClockEditMode.Expression;
                return ClockEditMode.FixedList;
            }
        }

        [XmlIgnore]
        public virtual double Frequency_Double
        {
            get
            {
                // A nil value reads as NaN, and the setter treats NaN as a clear, so the two
                // directions match.
                if (Frequency.Is_Nil())
                    return double.NaN;
                return (double)Frequency.GetDecimalValue(16);
            }
            set
            {
                if (double.IsNaN(value))
                    Frequency = null;
                else
                {
                    Frequency = new RationalFraction(value);
                    // The Frequency setter has already written text; outside an evaluator call,
                    // this then replaces it with a width-12 format.
                    Fire_Frequency_User_Changed();
                }
            }
        }

        [XmlIgnore]
        public virtual RationalFraction Frequency
        {
            get
            {
                return GetProp<RationalFraction>(Frequency_Key);
            }
            set
            {
                // Frequency_Double is announced only when SetProp returns true, but the text sync
                // below runs either way.
                bool c = SetProp(Frequency_Key, value);
                if (c)
                    OnPropertyChanged(Frequency_Double_Key);
                // The text is rewritten only for direct sets; when the text or the evaluator drove
                // this change, the user's expression stays as typed.
                if (Setting_Frequency_From_Frequency_User == 0 && Setting_Frequency_From_Evaluator == 0)
                {
                    try
                    {
                        Setting_Frequency_User_From_Frequency = Setting_Frequency_User_From_Frequency + 1;
                        // A nil value gives empty text, and a normal format that still holds a '/'
                        // is replaced by the exact-mode text.
                        var s = value.Is_Nil() ? "" : value.ToFreqString();
                        if (s.Contains("/"))
                            s = value.ToFreqString(mode: RationalFraction.FormatMode.ExactTimingGuru);
                        Frequency_User = s;
                    }
                    finally
                    {
                        Setting_Frequency_User_From_Frequency = Setting_Frequency_User_From_Frequency - 1;
                    }
                }
            }
        }

        /// <summary>
        /// This is the form written to XML; it writes the store directly, so loading neither
        /// rewrites Frequency_User nor announces Frequency_Double.
        /// </summary>
        [XmlElement("Frequency")]
        public RationalFraction _Frequency { get { return GetProp<RationalFraction>(Frequency_Key); } set { bool c = SetProp(Frequency_Key, value); } }

        public virtual bool Is_Freq_Valid
        {
            get
            {
                // With a value present, validity needs no error and a nonzero value, so 0 is
                // invalid.
                if (Frequency.Is_Not_Nil())
                    return string.IsNullOrEmpty(Error) && Frequency.IsNot(0);

                if (Edit_Mode == ClockEditMode.Expression)
                {
                    if (string.IsNullOrEmpty(Frequency_User))
                        return false;
                }

                // This is reached only when the value is nil, so FixedList mode always returns
                // false here.
                if (Edit_Mode == ClockEditMode.FixedList)
                {
                    if (Frequency.Is_Nil())
                        return false;
                }

                // Expression mode with text that failed to parse ends here, so validity rests on
                // Error alone.
                return string.IsNullOrEmpty(Error);
            }
        }

        /// <summary>
        /// The expression evaluator's result (null when the expression fails): it sets Frequency
        /// and leaves the user's expression text as typed.
        /// </summary>
        internal void Set_Calculated_Frequency(RationalFraction value)
        {
            try
            {
                // The raised counter makes the Frequency setter skip writing text, so the user's
                // expression stays; it is lowered again in finally.
                Setting_Frequency_From_Evaluator = Setting_Frequency_From_Evaluator + 1;
                Frequency = value;
            }
            finally
            {
                Setting_Frequency_From_Evaluator = Setting_Frequency_From_Evaluator - 1;
            }
        }

        /// <summary>
        /// These are counters rather than flags, so nested guarded calls unwind correctly; each is
        /// raised and lowered in try/finally pairs.
        /// </summary>
        private int Setting_Frequency_From_Evaluator;
        private int Setting_Frequency_From_Frequency_User;
        private int Setting_Frequency_User_From_Frequency;
        /// <summary>
        /// When this is true, the Frequency_User setter only stores the text, and results reach
        /// Frequency through Set_Calculated_Frequency or Set_Value_From_Expression_Evaluator.
        /// </summary>
        internal bool Expression_Evaluator_Manages_Sync { get; set; }

        /// <summary>
        /// IDataErrorInfo lookups go through Calc_Error, so only Frequency_User and Frequency can
        /// get a message.
        /// </summary>
        string IDataErrorInfo.this[string columnName] { get { return Calc_Error(columnName); } }

        public bool Is_Frequency_Empty
        {
            get
            {
                // A present value of 0 counts as empty, matching Is_Freq_Valid, which rejects 0.
                if (Frequency.Is_Not_Nil())
                    return Frequency.Is(0);

                if (Edit_Mode == ClockEditMode.Expression)
                {
                    if (string.IsNullOrEmpty(Frequency_User))
                        return true;
                }

                if (Edit_Mode == ClockEditMode.FixedList && Frequency.Is_Nil())
                    return true;

                return false;
            }
        }

        public virtual bool Is_Ready_For_Frequency_Entry
        {
            get { return true; }
        }

        [XmlIgnore]
        public virtual IEnumerable<string> Frequency_Expression_Samples
        {
            // The base class returns null here, not an empty sequence.
            get { return null; }
        }

        public virtual IEnumerable<RationalFraction> Fixed_Frequencies
        {
            get { return Enumerable.Empty<RationalFraction>(); }
        }

        public override string ToString()
        {
            return ToString(RationalFraction.FormatMode.Normal);
        }

        public virtual string ToString(RationalFraction.FormatMode frac_mode, RationalFraction.HOL repeating_decimal_mode,
            int max_decimal_places)
        {
            // A nil value prints as "(blank)" whatever the format arguments are.
            if (Frequency.Is_Nil())
                return "(blank)";

            return Frequency.ToFreqString(frac_mode, repeating_decimal_mode, max_decimal_places);
        }

        public string ToString(RationalFraction.FormatMode frac_mode, RationalFraction.HOL repeating_decimal_mode)
        {
            return ToString(frac_mode, repeating_decimal_mode, 16);
        }

        public string ToString(RationalFraction.FormatMode frac_mode)
        {
            // The shorter overloads default to repeating-decimal notation with 16 places.
            return ToString(frac_mode, RationalFraction.HOL.RepeatingDecimals, 16);
        }

        public string Error
        {
            get { return Calc_Error(Frequency_User_Key); }
        }

        public virtual string Error_For_Frequency_Editor()
        {
            return Error;
        }

        public ErrorType Error_Type
        {
            get
            {
                if (!string.IsNullOrEmpty(Frequency_User_Error))
                    return ErrorType.ExpressionError;
                if (!string.IsNullOrEmpty(Error))
                    return ErrorType.OutOfRange;
                return ErrorType.None;
            }
        }

        protected override bool Resend_NotifyPropertyChanged_To_Collection(string property_name)
        {
            // Only Frequency changes are passed on to the owning collection; a change to the text
            // alone is not.
            return property_name == Frequency_Key;
        }

        public virtual string Calc_Error(string prop_name)
        {
            // The text and the value share one check, so both columns show the same message.
            if ((prop_name == Frequency_User_Key) ||
                (prop_name == Frequency_Key))
                return Calc_Error_For_Frequency();
            return "";
        }

        protected virtual string Calc_Error_For_Frequency()
        {
            // Empty text or the text "????" gives no message here; blank entries are reported by
            // Check instead.
            if (string.IsNullOrEmpty(Frequency_User) ||
                Frequency_User == "????")
                return "";

            if (!string.IsNullOrEmpty(Frequency_User_Error))
                return Frequency_User_Error;

            // The range test takes Frequency_Double, so a nil value is passed in as NaN.
            if (!Frequency_Ranges().Is_In_Ranges(Frequency_Double))
            {
                string retval = "Entered value (" + (Frequency_Double.ToStr() + ") is outside range");
                var rngs = Frequency_Ranges();
                // For 5 against two ranges the message reads "Entered value (5) is outside ranges
                // " plus the list; one range gives the singular form, and none gives no list.
                if (rngs.Count > 1) retval += ("s " + rngs.ToString());
                else if (rngs.Count > 0) retval += (" " + rngs.ToString());
                return retval;
            }

            // When this object is also an output config, the JESD204 check runs first and then
            // One_PPS; the first non-empty message wins, and null members are skipped through ?..
            var output_config = this as IDesignClockOutputConfig;
            {
                string retval = output_config?.JESD204?.Check_Frequency();
                if (!string.IsNullOrEmpty(retval))
                    return retval;
            }

            {
                string retval = output_config?.One_PPS?.Check_Frequency();
                if (!string.IsNullOrEmpty(retval))
                    return retval;
            }

            return "";
        }

        public virtual DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            var result = new DesignCheckResult();
            if (Frequency.Is_Not_Nil())
            {
                // Add_Error is given this object and the text key; only when it returns false is a
                // zero value reported as blank.
                if (!result.Add_Error(PlanCalc.Disallow, this, Frequency_User_Key))
                {
                    if (Frequency.Is(0) && !ignore_incomplete_data_entry)
                        result.Add_Error(PlanCalc.Disallow, "Frequency is blank");
                }
            }
            else if (Edit_Mode == ClockEditMode.Expression && string.IsNullOrEmpty(Frequency_User) && !ignore_incomplete_data_entry)
                _ = result.Add_Error(PlanCalc.Disallow, "Frequency is blank");
            else if (Edit_Mode == ClockEditMode.FixedList && Frequency.Is_Nil() && !ignore_incomplete_data_entry)
                _ = result.Add_Error(PlanCalc.Disallow, "Please select a frequency from the list");
            else
            {
                // This is reached with a nil value when no blank case applies or incomplete entry
                // is ignored; Calc_Error gives no message for empty text, so ignored blanks pass.
                string err = Calc_Error(Frequency_User_Key);
                if (!string.IsNullOrEmpty(err))
                    result.Add_Error(PlanCalc.Disallow, err);
            }

            return result;
        }

        public string Check_For_Error(bool ignore_incomplete_data_entry)
        {
            DesignCheckResult result = Check(ignore_incomplete_data_entry);
            if (result.Num_Errors > 0)
                return result.Errors().Join("\n");
            return string.Empty;
        }

        public virtual DoubleRangeCollection Frequency_Ranges()
        {
            // By default anything from 0 up to double.MaxValue is in range; subclasses narrow
            // this.
            return new DoubleRangeCollection { new RangeDouble(0, double.MaxValue) };
        }

        object ICloneable.Clone()
        {
            // The clone goes through the two-argument constructor, so the pair is copied without
            // any parse or format.
            return new ClockFrequency(Frequency, Frequency_User);
        }

        private void Fire_Frequency_User_Changed()
        {
            // In Expression mode during an evaluator call the text is left alone; otherwise it is
            // replaced by the value formatted at width 12.
            if (Edit_Mode != ClockEditMode.Expression || Setting_Frequency_From_Evaluator == 0)
                Frequency_User = Frequency.ToFreqString(mode: default(RationalFraction.FormatMode), width: 12);
        }

        /// <summary>
        /// This method allows the expression evaluator to set the frequency
        /// without causing infinite recursion between Frequency_User setter
        /// and the expression evaluator, since the expression to update this
        /// clock frequency comes from the expression evaluator.
        /// </summary>
        internal void Set_Value_From_Expression_Evaluator(RationalFraction freq)
        {
            try
            {
                // This takes the same guarded path as Set_Calculated_Frequency.
                Setting_Frequency_From_Evaluator = Setting_Frequency_From_Evaluator + 1;
                Frequency = freq;
            }
            finally
            {
                Setting_Frequency_From_Evaluator = Setting_Frequency_From_Evaluator - 1;
            }
        }

        private string Strip_Off_Extra_Zeroes(string exp)
        {
            // The steps remove '/' with any zeros after it, then every 'e', '+' and '0x', then
            // leading zeros: "0100/003" becomes "1003".
            string temp_exp = Regex.Replace(exp, @"/0*", "", RegexOptions.IgnoreCase).Replace("e", "").Replace("+", "").Replace("0x", "");
            return Regex.Replace(temp_exp, @"^0*", "");
        }
    }
}
