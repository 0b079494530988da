/*
 * Holds the results of one frequency-plan calculation for a design and renders them as a text
 * report. After a calculation, Plan_Calc_Successful copies frequencies and divider settings into
 * fraction fields and per-PLL, per-divider, per-input and per-output dictionaries. It reads these
 * from Py.Vars and Py.Settings using string keys built from the config objects, and also writes
 * bandwidths and static phase delays back onto the design's config objects. Plan_Calc_Unsuccessful
 * instead resets those config values. Design and Meta must be set by the public constructor or
 * Post_Deserialize before any other member runs. Both calculation outcomes end by refreshing the
 * DCO dividers from the plan.
 */
using System;
using TextBuilder = A.TextBuilder;
using System.Linq;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Misc;
using FlexCel.Core;
using VersionTagAttribute = Com.ValmeRix.Timing.Device.VersionTolerantAttribute;

using IncludeProtected = A.WXK;
namespace Com.ValmeRix.Timing.Device.Si55xx.FrequencyPlan
{
    [Serializable]
    [VersionTag]
    public class Si55xxFreqPlan : PyFreqPlan<Si55xxDesign, Si55xxEstimatedPowerSet>
    {
        /// <summary>
        /// Filled from Fsa_Hz, Fpfdi_Hz and Pre_PLL_Divider_M on a successful calculation; an
        /// unsuccessful one leaves them untouched.
        /// </summary>
        public RationalFraction Fsana;
        public RationalFraction Fpfdi;
        public RationalFraction MI;

        /// <summary>
        /// Keyed by PLL ID; every PLL gets an entry, and a disabled PLL's entry is null.
        /// </summary>
        public DictionaryWithDefaultValue<Si55xxPLLID, RationalFraction> Fpfd;

        /// <summary>
        /// Feedback divider per enabled PLL, stored as the fraction C/D read from that PLL's Mx
        /// settings.
        /// </summary>
        public DictionaryWithDefaultValue<Si55xxPLLID, RationalFraction> M;

        /// <summary>
        /// Serialized under the element name Fn_v2 rather than the field name, so saved data is
        /// tied to that string.
        /// </summary>
        [XmlElement("Fn_v2")]
        public DictionaryWithDefaultValue<Si55xxOutputDividerID, RationalFraction> Fn;

        /// <summary>
        /// Per Nx divider: null unless the divider is enabled, otherwise its C/D setting as a
        /// fraction.
        /// </summary>
        [XmlElement("N_v2")]
        public DictionaryWithDefaultValue<Si55xxOutputDividerID, RationalFraction> N;

        /// <summary>
        /// Keyed by input name; a disabled input maps to null. Pref comes from the Fref_Hz
        /// variable.
        /// </summary>
        public DictionaryWithDefaultValue<String, RationalFraction> P;
        public RationalFraction Pref;

        /// <summary>
        /// Keyed by output name and holding whole-hertz values. R is set for every output included
        /// in the plan; Q is set only for those that also use Q_Div.
        /// </summary>
        public DictionaryWithDefaultValue<String, RationalFraction> R;
        public DictionaryWithDefaultValue<String, RationalFraction> Q;

        protected Si55xxFreqPlan()
        {
        }

        /// <summary>
        /// Builds the Meta helper and the Py result container from the design's variable and
        /// register maps.
        /// </summary>
        public Si55xxFreqPlan(Si55xxDesign design)
        {
            Design = design;
            Meta = new Si55xxFreqPlanMeta(this);
            Py = new PyCalcPlanResult(Design.Py_Var_Map, Design.Reg_Map);
        }

        public RationalFraction Fvco { get; set; }

        /// <summary>
        /// Null while Fvco is unset; otherwise its reciprocal, so a 2.5 GHz VCO gives 0.4 ns.
        /// </summary>
        public RationalFraction Tvco
        {
            get { return (Fvco != null) ? 1 / Fvco : null; }
        }

        /// <summary>
        /// Reciprocal of the sampling frequency; for example, Fsana of 40 MHz gives a 25 ns period.
        /// </summary>
        public RationalFraction Tsana
        {
            get { return 1 / Fsana; }
        }

        [XmlIgnore]
        public Si55xxFreqPlanMeta Meta { get; internal set; }

        public override int Planner_Version
        {
            // Reports the solver's static version rather than a value stored in the plan.
            get { return PyFreqPlanSolver<Si55xxDesign, Si55xxEstimatedPowerSet, Si55xxFreqPlan>.Version; }
        }

        public override string ToString()
        {
            return ToString(0);
        }

        /// <summary>
        /// A plan with an error prints only the error text. Otherwise sections follow a fixed
        /// order: global frequencies, per-PLL values, inputs, reference, Q-divided outputs, Nx
        /// divider banks, and per-pin output frequencies.
        /// </summary>
        public override string ToString(IncludeProtected include_protected)
        {
            if (Has_Error)
            {
                return Error + Environment.NewLine;
            }

            var sb = new TextBuilder();

            sb.AppendFormat("Pre-PLL:  {0}\r\n", Fpfdi.ToFreqString(RationalFraction.FormatMode.SIgnificant_Digits));
            sb.AppendFormat("Post-PLL:  {0}\r\n", Fvco.ToFreqString(RationalFraction.FormatMode.SIgnificant_Digits));
            sb.AppendFormat("Sampling:  {0}\r\n", Fsana.ToFreqString(RationalFraction.FormatMode.SIgnificant_Digits));
            sb.AppendFormat("Sampling Period:  {0}\r\n", Tsana.ToSecondsString(RationalFraction.FormatMode.SIgnificant_Digits));
            sb.AppendLine();
            sb.AppendFormat("Master Clock Pre-PLL Divider:  1/{0}\r\n", MI.ToDividerString());

            foreach (var i in Design.Config.PLLs.Values)
            {
                sb.AppendLine();
                sb.AppendFormat("{0}\r\n", i.User_Name);
                // Disabled PLLs have null Fpfd and M entries, so the loop skips them before
                // formatting those values.
                if (false == i.Enabled)
                {
                    sb.AppendFormat("  Disabled\r\n");
                    continue;
                }

                sb.AppendFormat("  Comparison Frequency:  {0}\r\n", Fpfd[i.ID].ToFreqString(RationalFraction.FormatMode.SIgnificant_Digits));
                // The None check comes first so the dictionary is never indexed with None; a null
                // Fn entry also suppresses the line.
                if (i.Standard_Output_Divider != Si55xxOutputDividerID.None && Fn[i.Standard_Output_Divider] != null)
                {
                    sb.AppendFormat("  Standard Output Divider Frequency:  {1}\r\n", i.Name.ToLower(), Fn[i.Standard_Output_Divider].ToFreqString(RationalFraction.FormatMode.SIgnificant_Digits));
                }

                sb.AppendFormat("  Feedback Divider:  {1}\r\n", i.Name, M[i.ID].ToDividerString());
            }

            sb.AppendLine();
            sb.AppendFormat("Requested Input Frequencies\r\n");
            sb.AppendLine();
            foreach (var i in Design.Config.Inputs)
            {
                // An input is listed when it is in the plan or is not secondary-CMOS-only; its
                // original frequency is shown only when it is in the plan.
                if (i.Include_In_Freq_Plan || false == i.Is_Secondary_CMOS_Only)
                {
                    sb.AppendFormatIndented("  {0}:  {1}\r\n", i.Suffix, Format_Divider(P[i.Name]));

                    if (i.Include_In_Freq_Plan)
                    {
                        sb.AppendFormatIndented("  Original {0}:  {1}\r\n", i.Name, i.Frequency.ToFreqString(RationalFraction.FormatMode.SIgnificant_Digits));
                    }

                    sb.AppendLine();
                }
            }

            sb.AppendFormat("  Reference {0}:  {1}\r\n", Format_Divider(Pref), Design.Config.Reference.Clock.Frequency.ToFreqString(RationalFraction.FormatMode.SIgnificant_Digits));
            sb.AppendLine();

            sb.AppendFormat("Post-Divider Frequencies (VCO/{0} Passes Into Filter & Onto Next Divider Bank)\r\n", Design.Meta.Output_Divider_PLL(Si55xxOutputDividerID.Q_Div).User_Name);
            sb.AppendLine();
            foreach (var i in Design.Config.Outputs)
            {
                sb.AppendFormatIndented("  {0}:  {1}\r\n", i.Suffix, Format_Divider(Q[i.Name]));

                if (i.Divider == Si55xxOutputDividerID.Q_Div)
                {
                    sb.AppendFormatIndented("  Original {0}:  {1}\r\n", i.Name, i.Frequency.ToFreqString(RationalFraction.FormatMode.SIgnificant_Digits));
                }
                sb.AppendLine();
            }

            sb.AppendLine();
            sb.AppendFormat("Each Divider Bank Frequency (VCO Filter, Q Divider, Nx Divider)\r\n");
            sb.AppendLine();
            // Lists only outputs that Assigned_Outputs returns for each divider; a divider with
            // none is reported as N/A.
            foreach (var i in Design.Meta.Nx_Divider_IDs())
            {
                var outputs = Design.Meta.Assigned_Outputs(i, true);
                if (outputs.Any())
                {
                    var pll = Design.Meta.Output_Divider_PLL(i);
                    sb.AppendFormat("  {0} (Clocked By VCO After {1} Divider)\r\n", i.ToDescription(), pll.User_Name);
                    sb.AppendFormat("    Nx Div {0}:\r\n", Format_Divider(N[i]));
                    foreach (Si55xxOutputConfig j in outputs)
                    {
                        sb.AppendFormat("      {0}:  {1}\r\n", j.User_Name, j.Frequency.ToFreqString(RationalFraction.FormatMode.SIgnificant_Digits));
                    }
                }
                else
                {
                    sb.AppendFormat("  {0}:  N/A\r\n", i.ToDescription());
                    sb.AppendFormat("(Unused Phase Detector)\r\n");
                }

                sb.AppendLine();
            }

            sb.AppendLine();
            sb.AppendFormat("Freqeuncies Summarized By Physical Output Pin\r\n");
            sb.AppendLine();
            foreach (var i in Design.Config.Outputs)
            {
                sb.AppendFormat("  {0}:  {1}\r\n", i.Suffix, Format_Divider(R[i.Name]));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Missing bandwidth variables become NaN and missing delay variables become null, because
        /// the calls supply those defaults.
        /// </summary>
        public override void Plan_Calc_Successful()
        {
            foreach (var i in Design.Config.PLLs.Values)
            {
                i.Bandwidth_Actual = Py.Vars.Get_Frac_As_Double("bw_pll" + i.Py_ID + "_Hz", Double.NaN);
                i.Fastlock_Bandwidth_Actual = Py.Vars.Get_Frac_As_Double("fastlock_bw_pll" + i.Py_ID + "_Hz", Double.NaN);
                i.Midlock_Bandwidth_Actual = Py.Vars.Get_Frac_As_Double("midlock_bw_pll" + i.Py_ID + "_Hz", Double.NaN);
            }

            foreach (var i in Design.Config.Phase_Delay.Delays.Values)
            {
                i.Static.Actual = Py.Vars.Get_Frac(String.Format("d0_{0}_s", i.Index), null);
            }

            Fvco = Py.Vars.Get_Frac("Fvco_Hz");
            Fpfdi = Py.Vars.Get_Frac("Fpfdi_Hz");
            MI = Py.Vars.Get_Frac("Pre_PLL_Divider_M");
            Pref = Py.Vars.Get_Frac("Fref_Hz");
            Fsana = Py.Vars.Get_Frac("Fsa_Hz");

            M = new DictionaryWithDefaultValue<Si55xxPLLID, RationalFraction>();
            Fpfd = new DictionaryWithDefaultValue<Si55xxPLLID, RationalFraction>();
            foreach (Si55xxPLLConfig i in Design.Config.PLLs.Values)
            {
                // Each PLL gets an explicit null entry first, so a disabled PLL still has a key
                // that ToString can look up.
                M[i.ID] = Fpfd[i.ID] = null;
                if (false == i.Enabled)
                {
                    continue;
                }

                Fpfd[i.ID] = Py.Vars.Get_Frac("Fpfd_I" + i.Py_ID);
                M[i.ID] = Read_Divider_Setting(i.Mx_Setting_Prefix);
            }

            N = new DictionaryWithDefaultValue<Si55xxOutputDividerID, RationalFraction>();
            Fn = new DictionaryWithDefaultValue<Si55xxOutputDividerID, RationalFraction>();
            foreach (var i in Design.Meta.Nx_Divider_IDs())
            {
                // All Nx dividers start as null; the following loop overwrites only enabled
                // dividers other than None.
                N[i] = Fn[i] = null;
            }

            foreach (Si55xxOutputDividerID i in Design.Meta.Output_Divider_IDs_Enabled().Where(j => j != Si55xxOutputDividerID.None))
            {
                N[i] = Read_Divider_Setting(Design.Meta.Nx_Setting_Prefix(i));
                Fn[i] = Py.Vars.Get_Frac("Fn_I" + i.ToShortName() + "_Hz");
            }

            P = new DictionaryWithDefaultValue<String, RationalFraction>();
            foreach (var i in Design.Config.Inputs)
            {
                // The variable name uses the input's hardware channel, not its position in the
                // list.
                P[i.Name] = i.Is_Enabled ? Py.Vars.Get_Frac(String.Format("Fb{0}_Hz", i.Info.Channel)) : null;
            }

            R = new DictionaryWithDefaultValue<String, RationalFraction>();
            Q = new DictionaryWithDefaultValue<String, RationalFraction>();
            foreach (var i in Design.Config.Outputs)
            {
                // The unsigned integer read from Fq or Fo becomes a fraction over 1; for example,
                // 25000000 becomes 25000000/1.
                Q[i.Name] = i.Include_In_Freq_Plan && i.Divider == Si55xxOutputDividerID.Q_Div ? new RationalFraction(Py.Vars.Get_UInt(String.Format("Fq{0}_Hz", i.Index)), 1) : null;
                R[i.Name] = i.Include_In_Freq_Plan ? new RationalFraction(Py.Vars.Get_UInt(String.Format("Fo{0}_Hz", i.Index)), 1) : null;
            }

            Update_DCO_Dividers();
        }

        /// <summary>
        /// Only config-side results and Fvco are reset; the other plan fields keep whatever they
        /// held before.
        /// </summary>
        public override void Plan_Calc_Unsuccessful()
        {
            foreach (Si55xxPLLConfig i in Design.Config.PLLs.Values)
            {
                i.Bandwidth_Actual = Double.NaN;
                i.Fastlock_Bandwidth_Actual = Double.NaN;
                i.Midlock_Bandwidth_Actual = Double.NaN;
            }
            foreach (Si55xxPhaseDelayForDivider i in Design.Config.Phase_Delay.Delays.Values)
            {
                i.Static.Actual = null;
            }
            // Fvco becomes zero rather than null, which is a different value for code that checks
            // Fvco against null.
            Fvco = new RationalFraction(0L);
            Update_DCO_Dividers();
        }

        public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            // No checks are performed, so the result is always empty regardless of the flag.
            var r = new DesignCheckResult();

            return r;
        }

        /// <summary>
        /// Design and Meta are rebuilt from the supplied design. Py is reattached only when it was
        /// present in the serialized data.
        /// </summary>
        public override void Post_Deserialize(Si55xxDesign design)
        {
            Design = design;
            Meta = new Si55xxFreqPlanMeta(this);
            if (Py != null)
            {
                Py.Post_Deserialize(design);
            }
        }

        /// <summary>
        /// Each DCO divider recalculates its own values from the current plan state.
        /// </summary>
        void Update_DCO_Dividers()
        {
            foreach (Si55xxDCOForDivider i in Design.Config.DCO.Dividers)
            {
                i.Set_From_Plan();
            }
        }

        /// <summary>
        /// The prefix plus "C" gives the numerator and the prefix plus "D" the denominator; with C
        /// = 100 and D = 3 the divider is 100/3.
        /// </summary>
        RationalFraction Read_Divider_Setting(string prefix)
        {
            return new RationalFraction(Py.Settings.Get_UInt(prefix + "C"), Py.Settings.Get_UInt(prefix + "D"));
        }

        string Format_Divider(RationalFraction value)
        {
            // Null dividers, such as those of disabled or excluded items, print as N/A instead of
            // throwing.
            return value == null ? "N/A" : value.ToDividerString();
        }
    }
}
