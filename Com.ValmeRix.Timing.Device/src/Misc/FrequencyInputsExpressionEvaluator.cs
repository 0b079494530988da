/*
 * Registers clock frequency entries, evaluates each entry's user expression in dependency order
 * and writes the results back to the clocks. Add records a FrequencyEntry per clock and can
 * subscribe to its changes so that Calculate reruns automatically. InnerCalculate normalizes every
 * expression, loads the constants and already-fixed clock frequencies into one shared evaluator,
 * then makes repeated passes. Each pass resolves the entries whose references are all known and
 * publishes each new value for later entries. It stops when every entry is resolved or in Auto
 * mode, and throws CalculateException when a pass makes no progress or an entry fails.
 */
using ClockMode = Com.ValmeRix.Timing.Device.Data.ClockConfigMode;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
namespace Com.ValmeRix.Timing.Device.Misc {
    public class FrequencyInputsExpressionEvaluator {

        /// <summary>
        /// Captures the name inside angle brackets, so "&lt;ref1&gt;" yields "ref1" in group 1;
        /// used both to list references and to upper-case them before evaluation.
        /// </summary>
        private static Regex Expression_Reference_Regex = new Regex(@"\<(\w+)\>");

        private bool auto_evaluate_on_frequency_change;
        private bool map_milli_to_mega;
        /// <summary>
        /// The name defaults to true, so the second constructor, which chains here with one
        /// argument, always maps milli to mega.
        /// </summary>
        public FrequencyInputsExpressionEvaluator(bool auto_evaluate_on_frequency_change, bool map_milli_to_mega = true) {
            this.Auto_Evaluate_On_Frequency_Change = auto_evaluate_on_frequency_change;
            this.Map_Milli_to_Mega = map_milli_to_mega;
        }

        /// <summary>
        /// The tools' form (named arguments): with requireNonZeroFreq an entry that evaluates to zero is an
        /// error, and without allowDividerExpr an expression may not divide ('/').
        /// </summary>
        public FrequencyInputsExpressionEvaluator(bool requireNonZeroFreq, bool allowDividerExpr, bool auto_evaluate_on_frequency_change = true) : this(auto_evaluate_on_frequency_change) {
            this.Require_Non_Zero_Freq = requireNonZeroFreq;
            this.Allow_Divider_Expr = allowDividerExpr;
        }

        public bool Require_Non_Zero_Freq { get; private set; }
        /// <summary>
        /// Defaults to true, so the first constructor allows division; Require_Non_Zero_Freq
        /// defaults to false there.
        /// </summary>
        public bool Allow_Divider_Expr { get; private set; } = true;

        public bool Auto_Evaluate_On_Frequency_Change {
            get { return auto_evaluate_on_frequency_change; }
            private set { auto_evaluate_on_frequency_change = value; }
        }
        public bool Map_Milli_to_Mega {
            get { return map_milli_to_mega; }
            private set { map_milli_to_mega = value; }
        }

        private List<FrequencyEntry> fes = new List<FrequencyEntry>();
        private static Regex special_frequency_name_Regex = new Regex(@"[pmAB]mhz", RegexOptions.IgnoreCase);
        private static Regex percentage_units_Regex = new Regex(@"(\d+(\.\d+)?)\s*([pPmM%])", RegexOptions.IgnoreCase);

        private Dictionary<string, RationalFraction> constants = new Dictionary<string, RationalFraction>();
        
        /// <summary>
        /// Names are upper-cased, so "xo" and "XO" overwrite the same constant; references are
        /// upper-cased too, which is how InnerCalculate finds them with ContainsKey.
        /// </summary>
        public void Add_Constant(string name, RationalFraction f) {
            this.constants[name.ToUpper()] = f;
        }

        public void Add_Constant(string name, double value) {
            this.constants[name.ToUpper()] = new RationalFraction(value);
        }

        /// <summary>
        /// Rejects a second registration under the same upper-cased name, or of the same clock
        /// object under any name. With a null name, the name comes from the clock's IClockConfig
        /// name, and Normalized_Name throws if the clock is not an IClockConfig.
        /// </summary>
        public void Add(string name, IClockFrequency clock) {
            FrequencyEntry fe = new FrequencyEntry(name, clock);
            if (fes.Any(f => f.Normalized_Name == fe.Normalized_Name)) throw new ApplicationException(string.Format("Name '{0}' is alread registered.", fe.Normalized_Name));
            if(fes.Any(f => ReferenceEquals(f.Clock, clock))) throw new ApplicationException("A name has already been registered for the referenced configuration");

            (clock as ClockFrequency).Expression_Evaluator_Manages_Sync = true;

            fes.Add(fe);

            if (this.Auto_Evaluate_On_Frequency_Change) { 
                clock.Add_PropertyChanged_Weak_Handler(this.frequency_pcl);
            }
        }
        public void Add(IClockConfig clock) {
            this.Add(null, (IClockFrequency)clock);
        }
        public void Add(IEnumerable<IClockConfig> clocks) {
            foreach (var clock in clocks) {
                this.Add(null, (IClockFrequency)clock);
            }
        }

        /// <summary>
        /// A depth counter, so a Calculate that is reached again while one is running returns at
        /// once instead of starting a nested pass.
        /// </summary>
        private int recursive_calculate_count;
        public void Calculate() {
            if(this.recursive_calculate_count > 0) return;

            lock(this) {
                try {
                    this.recursive_calculate_count++;

                    this.InnerCalculate();
                } finally {
                    this.recursive_calculate_count--;
                }
            }

        }

        /// <summary>
        /// Logs a failure under the caller's reason instead of propagating it; the per-clock
        /// messages are still left in each clock's Frequency_User_Error.
        /// </summary>
        public void Calculate_With_Catch(string reason) {
            try {
                this.Calculate();
            } catch(Exception ee) {
                ExpressionEvaluatorLog.E("{0}: Error: ${1}", reason, ee.XX());
            }
        }

        /// <summary>
        /// Only changes to the user frequency text or the clock mode trigger a recalculation, and
        /// its exceptions are discarded here.
        /// </summary>
        void frequency_pcl(object sender, System.ComponentModel.PropertyChangedEventArgs ee) {
            if (!(ee.PropertyName == ClockFrequency.Frequency_User_Key || ee.PropertyName == ClockConfig.Mode_Key)) return;
            try {
                this.Calculate();
            } catch {
            }
        }

        protected virtual void Before_Calculate() { }
        protected virtual string Pre_Process_Expression(string expr, IClockFrequency clock) {
            return expr;
        }
        protected virtual bool Skip_Reference_Verification(string ref_name) { return false; }

		private void InnerCalculate() {
            // A fresh evaluator on every run, so no values from a previous calculation carry over.
            FrequencyExpressionEvaluator apr = new FrequencyExpressionEvaluator(false);

            // Must run first: it resets Resolved, clears old errors, rebuilds References and
            // publishes the frequencies of clocks that are not computed.
            this.fes.ForEach(fe => fe.Calculate_Initialize(apr, this.Map_Milli_to_Mega));

            this.Before_Calculate();
            foreach(var kvp in this.constants) {
                apr.Set_Reference_Value(kvp.Key, kvp.Value);
            }

            // Holds the resolved count from the previous pass, starting at -1 so that the first
            // pass can never look like a stall.
            var last_unresolved_count = -1;
            while(true) {
                foreach(var fe in this.fes) {
                    if (fe.Resolved) continue;
                    if (this.Is_Auto_Frequency_Mode(fe)) continue;
                    try {
                        var errors = new ClockErrorList();
                        // Set to false as soon as one referenced entry is still unresolved; the
                        // entry is then skipped for this pass and retried in the next one.
                        bool stop_on_unresolved = true; 
                        foreach(var ref_name in fe.References) {
                            // Constants and references with the two score prefixes need no
                            // matching entry.
                            if (this.constants.ContainsKey(ref_name)) continue;
                            if (ref_name.StartsWith(TimingDeviceGlobals.Expression_Reference_LP_Score_Prefix)) continue;
                            if (ref_name.StartsWith(TimingDeviceGlobals.Expression_Reference_CS_Score_Prefix)) continue;
                            var fe2 = this.fes.Find(fee => fee.Normalized_Name == this.Pre_Process_Expression(ref_name, fe.Clock));
                            if(fe2 == null) {
                                errors.Add(fe.Normalized_Name, fe.Clock, "reference '{0}' -- {1}", ref_name, fe.Raw_Expression);
                            } else if (fe2.Raw_Mode != null && fe2.Raw_Mode.Mode == ClockMode.Auto) {
                                errors.Add(fe.Normalized_Name, fe.Clock, "reference '{0}' cannot have Auto mode-- {1}", ref_name, fe.Raw_Expression);
                            } else if(fe2.Resolved == false) {
                                stop_on_unresolved = false;
                                break;
                            }
                        }
                        if (errors.Count > 0) throw new CalculateException(errors);


                        if (stop_on_unresolved) {
                            var Pre_Processed_Expression = this.Pre_Process_Expression(fe.Raw_Expression, fe.Clock);
                            // Upper-cases each reference so that it matches the Normalized_Name
                            // keys given to Set_Reference_Value.
                            apr.Expression = Expression_Reference_Regex.Replace(Pre_Processed_Expression, me => "<" + me.Groups[1].Value.ToUpper() + ">");
                            try {
                                if (!this.Allow_Divider_Expr && apr.Expression.Contains("/")) throw new ApplicationException("a divider expression is not allowed here");
                                (fe.Clock as ClockFrequency).Set_Calculated_Frequency(new RationalFraction((object)apr.Calculate()));
                                // Checked after the value has been stored, so a zero result is
                                // still written to the clock before the error is raised.
                                if (this.Require_Non_Zero_Freq && !ReferenceEquals(fe.Clock.Frequency, null) && fe.Clock.Frequency.Sign == 0) throw new ApplicationException("the frequency must not be zero");
                                fe.Resolved = true;

                                // Publishing the value lets entries later in this pass, or in the
                                // next pass, use it.
                                apr.Set_Reference_Value(fe.Normalized_Name, fe.Clock.Frequency);
                            } catch(Exception ee) {
                                throw new CalculateException(fe.Normalized_Name, fe.Clock, "{0} -- {1}", fe.Raw_Expression, ee.XX());
                            }
                        }
                    } catch {
                        (fe.Clock as ClockFrequency).Set_Calculated_Frequency(null);
                        // The failing clock's calculated frequency is cleared, and the exception
                        // ends the whole calculation at this entry.
                        throw;
                    }
                }

				// Check if it's time to bail
                var now_resolved_count = this.fes.Count(fe => fe.Resolved || this.Is_Auto_Frequency_Mode(fe));
				// For example, with A = "<B>*2" registered before B = "10", pass one skips A and
				// resolves B, giving a count of 1 of 2. Pass two resolves A to 20, the count
				// reaches 2 and the loop ends.
				if (now_resolved_count == this.fes.Count) break;

				// No new entry was resolved in this pass, so every remaining entry is waiting on a
				// missing or circular reference.
				if (now_resolved_count == last_unresolved_count) { 
					var errors = new ClockErrorList();
                    foreach(var fe in this.fes) {
						if(fe.Resolved) continue;
						if(Is_Auto_Frequency_Mode(fe)) continue;
						errors.Add(fe.Normalized_Name, fe.Clock, "Unknown, possible circular dependency");
					}
					throw new CalculateException(errors);
				}

				last_unresolved_count = now_resolved_count;
			}
		}

        /// <summary>
        /// Auto-mode entries are never evaluated, yet they count as done for the loop's exit test.
        /// </summary>
        private bool Is_Auto_Frequency_Mode(FrequencyEntry fe) {
            if (fe.Raw_Mode != null && fe.Raw_Mode.Mode == ClockMode.Auto) return true;
            return false;
        }

        #region Calculate Exceptions
        public class CalculateException : Exception {
            private ClockErrorList errors;

            public CalculateException(ClockErrorList errors) {
                this.Errors = errors;
            }
            public CalculateException(string name, IClockFrequency clock, string error_fmt, params object[] args) {
                this.Errors = new ClockErrorList();
                this.Errors.Add(name, clock, error_fmt, args);
            }

            public ClockErrorList Errors {
                get { return errors; }
                private set { errors = value; }
            }

            /// <summary>
            /// Joins every entry's "name:error" text with a newline and a space.
            /// </summary>
            public override string Message {
                get {
                    return this.Errors.ListStrings("\n ");
                }
            }
        }

        public class ClockError {
            public string Name;
            public IClockFrequency Clock;
            public string Error;
            public override string ToString() {
                return Name + ":" + this.Error;
            }
        }
        public class ClockErrorList : List<ClockError> {
            public ClockErrorList() { }

            /// <summary>
            /// Each error as "name:error", joined with separator.
            /// </summary>
            public string ListStrings(string separator) {
                return string.Join(separator, this);
            }
            
            /// <summary>
            /// Besides recording the error, it writes the formatted message into the clock's
            /// Frequency_User_Error so that the clock carries it as well.
            /// </summary>
            public void Add(string name, IClockFrequency clock, string error_fmt, params object[] args) {
                var msg = string.Format(error_fmt, args);
                clock.Frequency_User_Error = msg;
                this.Add(new ClockError { Name = name, Clock = clock, Error = msg });
            }
        }
        #endregion Calculate Exceptions

        /// <summary>
        /// Per-clock state for one calculation run: the normalized expression, its upper-cased
        /// references and whether a value has been produced.
        /// </summary>
        private class FrequencyEntry {
            public string Name;
            public string Raw_Expression;
            public IClockFrequency Clock;

            public string[] References;
            public bool Resolved;
            

            public FrequencyEntry(string name, IClockFrequency clock) {
                this.Name = name;
                this.Clock = clock;
            }
            public string Normalized_Name { get {
                if (!string.IsNullOrEmpty(this.Name)) return this.Name.ToUpper();
                if (this.Raw_Mode == null) throw new Exception("Default name must be IClock");
                return ((IClock)this.Raw_Mode).Name.ToUpper();
            } }

            public IClockConfig Raw_Mode { get {
                return this.Clock as IClockConfig;
            } }

            void Calculate_Normalize_Expression(bool map_milli_to_mega) {

                // An empty expression becomes "1"; clocks that are not computed get an empty one
                // in Calculate_Initialize, so they end up with "1" and no references.
                if(string.IsNullOrEmpty(this.Raw_Expression)) this.Raw_Expression = "1";

                // Strip out modifiers p,m,M
                this.Raw_Expression = this.Raw_Expression.Replace("{{G}}", "(10^9)").Replace("{{M}}", "(10^6)").Replace("{{U}}", "(10^12)");

                bool map_milli_to_mega_encountered = false;
                string tmp = FrequencyInputsExpressionEvaluator.special_frequency_name_Regex.Replace(this.Raw_Expression, me => {
                    map_milli_to_mega_encountered = true;
                    var fe_name = me.Result("$1");
                    var pct = me.Result("$3");
                    var units = me.Result("$5").ToLower();

                    return "(" + fe_name + " * " + pct + " * " + TimingDeviceGlobals.Percentages[units].ToString() + ")";
                });
                // Turns a number followed by a unit letter, such as "10 m", into "(10 * 10^e)"
                // using UnitPrefix's exponent for that letter. "M" is lowered to "m" and "P" to
                // "p". With map_milli_to_mega, "m" is then read as "M".
                tmp = percentage_units_Regex.Replace(tmp, me => {
                    var pct = me.Result("$3");
                    if (pct == "M") pct = "m";
                    if (pct == "m" && map_milli_to_mega) pct = "M";
                    if (pct == "P") pct = "p";

                    var lp_rf = UnitPrefix.ExactParse(pct);

                    return "(" + me.Result("$1") + " * 10^" + lp_rf.Exponent.ToString() + ")";
                });
                // Drops range markers and RANGE(...) clauses so that only the frequency part is
                // evaluated.
                tmp = Regex.Replace(tmp, "TIMING_DEVICE_EXPR_RANGE", "", RegexOptions.IgnoreCase);
                tmp = Regex.Replace(tmp, @"RANGE\(([^)]*)\)", "", RegexOptions.IgnoreCase);
                this.Raw_Expression = tmp;

                if (map_milli_to_mega_encountered) {
                    ExpressionEvaluatorLog.L("0{{P}} to 0{{M}}: {0}", this.Raw_Expression);
                }
            }
            public void Calculate_Initialize(FrequencyExpressionEvaluator apr, bool map_milli_to_mega) {

                // Only clocks in expression edit mode, or with user text, are computed. All other
                // clocks start out resolved with their own frequency and are never evaluated.
                if (this.Clock.Edit_Mode == ClockEditMode.Expression || !string.IsNullOrEmpty(this.Clock.Frequency_User)) {
                    this.Resolved = false;
                    this.Raw_Expression = this.Clock.Frequency_User;
                } else {
                    this.Resolved = true;
                    this.Raw_Expression = "";
                    apr.Set_Reference_Value(this.Normalized_Name, this.Clock.Frequency);
                }
                // Clearing the error first means a clock only shows an error produced by this run.
                this.Clock.Frequency_User_Error = null;

                Calculate_Normalize_Expression(map_milli_to_mega);
                
                // Taken from the normalized expression, so references added or removed by the
                // rewrites above are reflected; repeats are kept.
                this.References = FrequencyInputsExpressionEvaluator.Expression_Reference_Regex.Matches(this.Raw_Expression).Cast<Match>().Select(m => m.Groups[1].Value.ToUpper()).ToArray();
            }
        }
    }
}
