/*
 * Keeps a design's PHRD settings: a config owning indexed pairs, each naming a reference clock and
 * a comparison clock among the inputs assigned to PLLs. Changing a pair's Enable or either clock
 * name notifies the design through OnFreqPlanNeedsCalc. Check gathers the pairs' errors into one
 * result; each pair resolves its names against Assignable_Inputs and, unless the plan is ignored,
 * requires the reference Fpfd to be an integer multiple of the comparison Fpfd. Write emits two
 * channel variables per enabled pair. After a copy, Update_Design re-points the config and every
 * pair at the new design.
 */
using Com.ValmeRix.ExtensionMethods;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data {
    [Serializable]
    public class Si55xxPHRDConfig : Si55xxNotifyPropertyChanged, IDesignCheck, PyCBProEngine.IDefineConfig {
        public BindingList<Si55xxPHRDPair> Pairs {
            get { return GetPropertyValue<BindingList<Si55xxPHRDPair>>(MethodInfo.GetCurrentMethod()); }
            set { SetPropertyValue(MethodInfo.GetCurrentMethod(), value); }
        }

        /// <summary>
        /// Leaves Pairs and Design unset, so Check, Write and Update_Design need Pairs assigned
        /// before they run.
        /// </summary>
        public Si55xxPHRDConfig() { }
        public Si55xxPHRDConfig(Si55xxDesign design)
            : base(design) {
            Pairs = new BindingList<Si55xxPHRDPair>();
            // Creates pairs with Index 0 through 6, in that order.
            for (var i = 0; i < 7; i++) {
                Pairs.Add(new Si55xxPHRDPair(design, i));
            }
        }

        #region IDesignCheck Members
        /// <summary>
        /// Runs the full check with incomplete entries counted, so an enabled pair with a blank
        /// clock name makes this false.
        /// </summary>
        public bool Is_Valid { get { return Check(false).Num_Errors == 0; } }
        public static int Num_User_Pairs = 7;
        public DesignCheckResult Check(bool ignore_incomplete_data_entry) {
            DesignCheckResult db = new DesignCheckResult();
            // The pairs go to Add_Range along with the flag, and their results end up in this one
            // result.
            db.Add_Range(ignore_incomplete_data_entry, Pairs);
            return db;
        }
        #endregion
        #region IDefineConfig members
        public void Write(PyCBProDictionary vars) {
            // Each pair decides for itself; disabled pairs write nothing.
            Pairs.ForEach(p => p.Write(vars));
        }
        #endregion

        /// <summary>
        /// All clocks assigned to a PLLs input pin.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Si55xxInputConfig> Assignable_Inputs() {
            // Pairs look up clock names only in this set, so an input not assigned to any PLL
            // cannot be chosen as a reference or comparison clock.
            return Design.Meta.Assigned_Inputs();
        }

        #region Internal Copy Methods

        /// <summary>
        /// Pairs reach their Parent through Design, so a pair left on the old design would read the
        /// old design's PHRD config.
        /// </summary>
        internal void Update_Design(Si55xxDesign design) {
            Design = design;
            foreach (var item in Pairs) {
                item.Design = design;
            }
        }
        #endregion
    }

    [Serializable]
    public class Si55xxPHRDPair : NotifyPropertyChanged, IDesignCheck {
        [XmlIgnore]
        public Si55xxDesign Design { get; internal set; }

        /// <summary>
        /// Found again from Design on every call rather than stored, so Design must be set.
        /// </summary>
        public Si55xxPHRDConfig Parent { get { return Design.Config.PHRD; } }

        #region Bindings
        public Int32 Index {
            get { return GetPropertyValue<Int32>(MethodInfo.GetCurrentMethod()); }
            set { SetPropertyValue(MethodInfo.GetCurrentMethod(), value); }
        }
        public Boolean Enable {
            get { return GetPropertyValue<Boolean>(MethodInfo.GetCurrentMethod()); }
            set {
                SetPropertyValue(MethodInfo.GetCurrentMethod(), value);
                // With no Design, as after the parameterless constructor, the value is stored and
                // nobody is notified.
                Design?.OnFreqPlanNeedsCalc();
            }
        }
        public String Reference_Clock_Name {
            get { return GetPropertyValue<String>(MethodInfo.GetCurrentMethod()); }
            set {
                SetPropertyValue(MethodInfo.GetCurrentMethod(), value);
                Design?.OnFreqPlanNeedsCalc();
            }
        }
        // The PHRD view's coarse and fine inputs (plain settings: nothing in the plan reads them).
        public String Coarse {
            get { return GetPropertyValue<String>(MethodInfo.GetCurrentMethod()); }
            set { SetPropertyValue(MethodInfo.GetCurrentMethod(), value); }
        }
        public String Fine {
            get { return GetPropertyValue<String>(MethodInfo.GetCurrentMethod()); }
            set { SetPropertyValue(MethodInfo.GetCurrentMethod(), value); }
        }
        public Si55xxInputConfig Reference_Clock { get {
            // Takes the first assigned input whose name matches; an unknown name gives null, which
            // Check reports.
            return Parent.Assignable_Inputs().FirstOrDefault(td => td.Name == Reference_Clock_Name);
        } }
        public String Comparison_Clock_Name {
            get { return GetPropertyValue<String>(MethodInfo.GetCurrentMethod()); }
            set {
                SetPropertyValue(MethodInfo.GetCurrentMethod(), value);
                Design?.OnFreqPlanNeedsCalc();
            }
        }
        public Si55xxInputConfig Comparison_Clock { get {
            return Parent.Assignable_Inputs().FirstOrDefault(td => td.Name == Comparison_Clock_Name);
        } }
        public static String Index_Key = "Index";
        public static String Enable_Key = "Enable";
        public static String Reference_Clock_Name_Key = "Reference Clock Name";
        public static String Comparison_Clock_Name_Key = "Comparison Clock Name";
        #endregion

        public Si55xxPHRDPair() { }
        public Si55xxPHRDPair(Si55xxDesign design, Int32 index) {
            Design = design;
            Index = index;
        }

        /// <summary>
        /// Used as the prefix of every error message, e.g. "PHRD Pair 3".
        /// </summary>
        public String Label_Long { get { return String.Format("PHRD Pair {0}", Index); } }
        public String Label_Short { get { return Index.ToString(); } }

        #region IDesignCheck Members
        public DesignCheckResult Check(Boolean ignore_incomplete_data_entry) {
            DesignCheckResult db = new DesignCheckResult();
            // Disabled pairs produce no errors, whatever their clock names hold.
            if (Enable) {
                if (String.IsNullOrEmpty(Reference_Clock_Name) || String.IsNullOrEmpty(Comparison_Clock_Name)) {
                    if (ignore_incomplete_data_entry == false) {
                        // When incomplete entries are ignored, a half-filled pair passes silently
                        // and the later checks are skipped.
                        db.Add_Error(PlanCalc.FrequencyPlanning, $"{Label_Long} has not been completely defined.");
                    }
                } else if (Reference_Clock == null) {
                    db.Add_Error(PlanCalc.FrequencyPlanning, $"{Label_Long} Reference Clock name '{Reference_Clock_Name}' does not exist.");
                } else if (Comparison_Clock == null) {
                    DesignCheckIssue dvb = db.Add_Error(PlanCalc.FrequencyPlanning, $"{Label_Long} Comparison Clock name '{Comparison_Clock_Name}' does not exist.");
                } else if (Reference_Clock == Comparison_Clock) {
                    db.Add_Error(PlanCalc.FrequencyPlanning, $"{Label_Long} must specify different clocks.");
                } else if (Design.Ignore_Plan == false) {
                    // Uses the Fpfd of the first PLL the input is assigned to. If there is none,
                    // the value is null and the multiple check is skipped.
                    var reference_fpfd = Reference_Clock.PLLs_Assigned_To().FirstOrDefault()?.Fpfd;
                    var comparison_fpfd = Comparison_Clock.PLLs_Assigned_To().FirstOrDefault()?.Fpfd;
                    if (reference_fpfd != null) {
                        if (comparison_fpfd != null) {
                            var common_divider = RationalFraction.GCD(reference_fpfd, comparison_fpfd);
                            // Fssref is not an integer multiple of Fclk.
                            if (common_divider.N * comparison_fpfd.D != comparison_fpfd.N * common_divider.D) {
                                    db.Add_Error(PlanCalc.FrequencyPlanning, $"{Label_Long} Reference Clock name '{Reference_Clock.Label(Si55xxInputConfig.LabelComponent.Name)}' ({reference_fpfd.ToFreqString()}) is not an integer multiple of Comparison Clock '{Comparison_Clock.Label(Si55xxInputConfig.LabelComponent.Name)}, {Comparison_Clock_Name}' ({comparison_fpfd.ToFreqString()}).");
                            }
                        }
                    }
                }
            }
            return db;
        }
        #endregion

        public void Write(PyCBProDictionary vars) {
            if (Enable) {
                // Reads both resolved clocks, so their names must match assigned inputs, as Check
                // requires. Index 3 writes vctrl_dig3 and vctrl_fb3.
                vars.Set($"vctrl_dig{Index}", Reference_Clock.Channel);
                vars.Set($"vctrl_fb{Index}", Comparison_Clock.Channel);
            }
        }
    }
}
