/*
 * FreqPlan is the base for a frequency plan tied to a design, a power estimate set and an offline
 * DUT type. Subclasses put their register writes into an offline DUT. Export_Writes creates a new
 * DUT, lets Write fill it and exports it, either as a string or as an ASCII file. Equals compares
 * two plans by their debug-log write export and falls back to ToString when the export throws.
 * Members of the non-generic interface forward to the typed members by casting. Check_JESD204
 * groups DCLK and SYSREF outputs by their JESD204 divider and warns when a divider is shared.
 */
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using System;
using System.Linq;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.IO;
namespace Com.ValmeRix.Timing.Device.FrequencyPlan
{
    [Serializable]
    [VersionTolerant]
    public abstract class FreqPlan<TDesign, TPowerSet, TOfflineDUT> : IFreqPlan, IDesignCheck
        where TDesign : ISingleDeviceDesignWithPlan
        where TPowerSet : class, IEstimatedPowerSet
        where TOfflineDUT : IOfflineDUT
    {
        /// <summary>
        /// Backing store for Power; only the internal setter writes it, so code outside this
        /// assembly can only read it.
        /// </summary>
        private TPowerSet _Power;

        [XmlIgnore]
        public abstract int Planner_Version { get; }

        public abstract string ToString(ProtectedContent include_protected);

        /// <summary>
        /// A brief description of the grade of solution found; plans without grades give none.
        /// </summary>
        public virtual string ToGradeString(bool for_base_part = false)
        {
            return string.Empty;
        }

        public FreqPlan()
        {
        }

        #region Serialized Internals

        [XmlIgnore]
        public TDesign Design { get; set; }

        /// <summary>
        /// The setter casts to TDesign, so assigning a design of another type throws
        /// InvalidCastException.
        /// </summary>
        ISingleDeviceDesignWithPlan IFreqPlan.Design { get { return Design; } set { Design = (TDesign)value; } }

        /// <summary>
        /// An empty string counts as no error, the same as null.
        /// </summary>
        public bool Has_Error { get { return !string.IsNullOrEmpty(Error); } }

        #endregion

        public abstract DesignCheckResult Check(bool ignore_incomplete_data_entry);

        public string Error { get; set; }

        /// <summary>
        /// Signifies that this is a plan that, regardless of Has_Error state, should appear in reports.
        /// </summary>
        public virtual bool Include_Plan_With_Error_In_Report { get { return true; } }

        public int Algo_Version { get; set; }
        public string Creator { get; set; }
        public DateTime Timestamp { get; set; }
        public TimeSpan Elapsed { get; set; }

        [XmlIgnore]
        public TPowerSet Power
        {
            get { return _Power; }
            // Null clears the estimate (Compute_Power: a plan with errors or no power support).
            internal set { _Power = value; }
        }

        IEstimatedPowerSet IFreqPlan.Power { get { return Power; } }

        public virtual void Plan_Calc_Successful()
        {
        }

        public virtual void Plan_Calc_Unsuccessful()
        {
        }

        public abstract void Write(TOfflineDUT edut);
        /// <summary>
        /// Export_Writes calls this once per export and hands the result to Write.
        /// </summary>
        protected abstract TOfflineDUT Create_Offline_DUT();

        public string Export_Writes(OfflineDUT.ExportType type)
        {
            var dut = Create_Offline_DUT();

            Write(dut);

            // Settings are exported in the order they were defined, so two plans with the same
            // writes give the same text.
            return dut.Export(type, DUTSettingOrder.ByOrderDefined);
        }

        public void Export_Writes(OfflineDUT.ExportType type, string outfile)
        {
            var writes_string = Export_Writes(type);
                
            // With ASCII encoding, any character outside ASCII is written as '?'.
            System.IO.File.WriteAllText(outfile, writes_string, System.Text.Encoding.ASCII);
        }
        public override bool Equals(object obj)
        {
            if (obj == null) { return false; }

            // The cast runs before the try, so a non-null obj of another type throws
            // InvalidCastException instead of returning false.
            var other_plan = (FreqPlan<TDesign, TPowerSet, TOfflineDUT>)obj;

            // Use debug writes export only; ignores comments, date, time
            try
            {
                var my_writes_export = this.Export_Writes(OfflineDUT.ExportType.WriteDebugLog);
                var other_writes_export = other_plan.Export_Writes(OfflineDUT.ExportType.WriteDebugLog);

                // Plain ordinal string comparison of the two debug write logs.
                return my_writes_export == other_writes_export;
            }
            catch (DUTRegisterMapCustomerNameMapException)
            {
                // pass it up, in least destructive way possible
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception from either export is logged as a warning, and the plans are
                // then compared by ToString.
                ex.Warn("Falling back to ToString() for plan comparison ");

                // Yes, sometimes this means valid writes are on both old and new, but comments are different. Thats a fine degradation
                try { return this.ToString() == other_plan.ToString(); }
                catch (Exception ex2)
                {
                    ex2.Warn("Plans were not equal because both Export_Writes(ExportType.WriteDebugLog) and ToString() failed.");
                    // If both comparisons throw, the plans are reported as unequal.
                    return false;
                }
            }
        }

        /// <summary>
        /// Cast to TDesign; a design of another type throws InvalidCastException.
        /// </summary>
        void IFreqPlan.Post_Deserialize(ISingleDeviceDesignWithPlan WZ) { Post_Deserialize((TDesign)WZ); }
        public abstract void Post_Deserialize(TDesign design);

        /// <summary>
        /// Does some planner-independent JESD checks
        /// </summary>
        protected virtual DesignCheckResult Check_JESD204()
        {
            DesignCheckResult rslt = new DesignCheckResult();

            // DCLKs, SYSREFs and dividers come from the design; with no dividers the loop never
            // runs and an empty result is returned.
            var dclks_all = Com.ValmeRix.Timing.Device.Data.ClockPairUtil.DCLKs(Design); // may be empty collection
            var sysrefs_all = Com.ValmeRix.Timing.Device.Data.ClockPairUtil.SYSREFs(Design, ""); // may be empty collection

            var all_divs = Com.ValmeRix.Timing.Device.Data.ClockPairUtil.JESD204_Dividers(Design); // may be empty collection

            for (int i = 0; i < all_divs.Length; i++)
            {
                var div = all_divs[i];

                // These queries are deferred, so every Any and Count call below filters the lists
                // again.
                var relevant_dclks = from i2 in dclks_all where i2.JESD204.Divider_Name == div select i2;
                var relevant_sysrefs = from i2 in sysrefs_all where i2.JESD204.Divider_Name == div select i2;
                
                var dclk_names = from i2 in relevant_dclks select i2.Name;
                var sysref_names = from i2 in relevant_sysrefs select i2.Name;

                string footnote = "This is a dynamic decision based on the locations of the DCLK and SYSREF pins. It is valid, but should be gone over carefully. If the pin locations change, this decision may no longer be valid.";
                
                // Fires when one divider serves at least one DCLK and one SYSREF. For example,
                // divider D1 with DCLK A and SYSREF B gives one warning; adding SYSREF C on D1
                // also triggers the check below, for two warnings.
                if (dclk_names.Any() && sysref_names.Any())
                {
                    rslt.Add_Warning(PlanCalc.NotApplicable,
                    $"You have chosen to share a divider between SYSREF clocks ({dclk_names.QQuoted()}) and DCLK clocks ({sysref_names.QQuoted()}) that must share a SYSREF divider {div}, possibly because they are tied to the same JESD I/O Delay location of {Design.Meta.IO_Delay_Label_Long}."
                    ).Footnote = footnote;
                }

                // Checked on its own, so a divider can raise both warnings.
                if (sysref_names.Count() > 1)
                {
                    rslt.Add_Warning(PlanCalc.NotApplicable,
                        $"This design has requested two unique SYSREF clock outputs ({sysref_names.QQuoted()}) that must share a SYSREF divider {div}, possibly because they are tied to the same JESD I/O Delay location of {Design.Meta.IO_Delay_Label_Long}."
                    ).Footnote = footnote;
                }
            }

            return rslt;
        }
    }

    /// <summary>
    /// Holds a plan state with a label and summary text; it has no behavior.
    /// </summary>
    public class FreqPlanStateSummary
    {
        public FreqPlanState State;
        public string Label;
        public string Summary;
    }
}
