using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.SiMock2.Data;
using Com.ValmeRix.Timing.Device.SiMock2.IO;
using Com.ValmeRix.Timing.Device.SiMock2.Misc;
using Com.ValmeRix.Timing.Device.SiMock2.Parser;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;
using VersionedTypeAttribute = Com.ValmeRix.Timing.Device.VersionTolerantAttribute;
using HideableInclusionCategory = A.WXK;

namespace Com.ValmeRix.Timing.Device.SiMock2.FrequencyPlan
{
    /// <summary>
    /// Frequency/Flexible IC planning sheet inputs and calculated values
    /// </summary>
    [Serializable]
    [VersionedType]
    public class SiMock2FreqPlan : FreqPlan<SiMock2Design, EstimatedPowerSet, SiMock2EasyDUT>
    {
        /// <summary>
        /// Needed for serialization
        /// </summary>
        protected SiMock2FreqPlan()
        {
        }

        /// <summary>
        /// Constructor used when constructing a plan from a design file
        /// </summary>
        /// <param name="the_design">the design for which we are creating this plan</param>
        internal SiMock2FreqPlan(SiMock2Design the_design)
        {
            Design = the_design;
            // P and R are sized from the design's inputs and outputs. N and O are limited by the
            // part's maximum divider counts.
            P = new DividerList(the_design.Config.Inputs);
            N = new NDividerList(the_design, the_design.Meta.Max_Num_N_Dividers);
            O = new ODividerList(the_design, the_design.Meta.Max_Num_O_Dividers);
            R = new DividerList(the_design.Config.Outputs);
            Output_Frequencies = new List<FreqPlanOutputFrequency>();
            // Built last because the meta object reads from this plan.
            Meta = new SiMock2FreqPlanMeta(this);
        }

        /// <summary>
        /// Enables detailed tone logging
        /// </summary>
        public static bool Detailed_Tone_Logging = false;

        /// <summary>
        /// The calculated phase detector frequency
        /// </summary>
        public RationalFraction Fpfd { get; set; }

        /// <summary>
        /// The calculated fvco frequency
        /// </summary>
        public RationalFraction Fvco { get; set; }

        /// <summary>
        /// The calculated M divider value
        /// </summary>
        public RationalFraction M { get; set; }

        /// <summary>
        /// The desired M divider value
        /// </summary>
        public RationalFraction M_Desired { get; set; }

        /// <summary>
        /// The values of the phase detector dividers (input dividers)
        /// </summary>
        [XmlArrayItem(ElementName = "Div", IsNullable = true)]
        public DividerList P { get; set; }

        /// <summary>
        /// List of n-dividers
        /// </summary>
        [XmlArrayItem(ElementName = "Div", IsNullable = true)]
        public NDividerList N { get; set; }

        /// <summary>
        /// List of o-dividers
        /// </summary>
        [XmlArrayItem(ElementName = "Div", IsNullable = true)]
        public ODividerList O { get; set; }

        /// <summary>
        /// List of n and o-dividers
        /// </summary>
        public IEnumerable<IOutputDivider> N_O
        {
            // Union removes duplicates by the dividers' equality, so an O divider equal to an N
            // divider appears only once, and N dividers always come first.
            get { return N.Cast<IOutputDivider>().Union(O); }
        }

        /// <summary>
        /// The values of the output dividers
        /// </summary>
        [XmlArrayItem(ElementName = "Div", IsNullable = true)]
        public DividerList R { get; set; }

        /// <summary>
        /// Class that provides for some more calculated values based on available data
        /// </summary>
        [XmlIgnore]
        public SiMock2FreqPlanMeta Meta { get; private set; }

        /// <summary>
        /// The list of output frequency values.  Calculated by the planner, used by the Verify button
        /// </summary>
        public List<FreqPlanOutputFrequency> Output_Frequencies { get; set; }

        /// <summary>
        /// The revision number of the planner code that was used for this plan
        /// </summary>
        public override int Planner_Version
        {
            get { return SiMock2FreqPlanSolver.Version; }
        }

        /// <summary>
        /// Returns a string summary of the contents of the frequency plan
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return ToString(HideableInclusionCategory.Can_Read);
        }

        /// <summary>
        /// Converts to a string representation, but allows to choose whether to include
        /// data fields marked as protected
        /// </summary>
        /// <param name="include_protected"></param>
        /// <returns></returns>
        public override string ToString(HideableInclusionCategory include_protected)
        {
            StringBuilder rval = new StringBuilder();
            // Fpfd and Fvco must be set before summarising, or the formatting throws.
            rval.AppendFormat("FPFD: {0}" + Environment.NewLine,
                              Fpfd.ToFreqString(freq_plan: true));
            rval.AppendFormat("FVCO: {0}" + Environment.NewLine,
                              Fvco.ToFreqString(freq_plan: true));
            rval.AppendLine();
            rval.AppendLine("Inputs:");
            foreach (var input in Design.Config.Inputs)
            {
                // P is indexed directly by the input's Index, so every input in the design must
                // have a slot in P.
                RationalFraction P = this.P[input.Index];
                rval.AppendFormat(
                    "{0}: {1}" + Environment.NewLine,
                    input.Suffix,
                    (input.Include_In_Freq_Plan ? (P != null && P.N != 0 ? P.ToDividerString(freq_plan: true) : "[Unused]") : "[Excluded]"));
            }

// ReSharper disable CompareOfFloatsByEqualityOperator
            rval.AppendFormat("{0}" + Environment.NewLine,
                              M == null ? "[Unused]" : M.ToDividerString(freq_plan: true));
// ReSharper restore CompareOfFloatsByEqualityOperator
            rval.AppendLine("Dividers:");
            foreach (NDivider n in N)
                rval.Append(n + Environment.NewLine);
            rval.AppendLine();
            rval.AppendLine("O-Dividers:");
            foreach (ODivider o in O)
                rval.Append(o + Environment.NewLine);
            rval.AppendLine();
            rval.AppendLine("Outputs:");
            foreach (var output in Design.Config.Outputs)
            {
                // Unlike P, R may have fewer entries than there are outputs, so a missing index is
                // shown as unused instead of throwing.
                RationalFraction Ro = output.Index >= R.Count ? null : this.R[output.Index];
                // ReSharper disable CompareOfFloatsByEqualityOperator
                rval.AppendFormat(
                    "{0}: {1}" + Environment.NewLine,
                    output.Suffix,
                    (output.Include_In_Freq_Plan ? ((Ro == null || Ro.N == 0) ? "[Unused]" : Ro.N.ToString()) : "[Excluded]"));
                // ReSharper restore CompareOfFloatsByEqualityOperator
            }

            return rval.ToString();
        }

        /// <summary>
        /// Called when the plan calculation succeeded
        /// </summary>
        public override void Plan_Calc_Successful()
        {
        }

        /// <summary>
        /// Check the design for problems
        /// </summary>
// ReSharper disable once ParameterHidesMember
        public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            DesignCheckResult result = new DesignCheckResult();
            // A new solver is created on every check, and Do_Check receives it so that overrides
            // can use it.
            SiMock2FreqPlanSolver solver = SiMock2FreqPlanSolver.Create_Solver(Design);

            Do_Check(result, solver, ignore_incomplete_data_entry);
            return result;
        }

        /// <summary>
        /// Do the check, allows for subclass to override any part of the check
        /// </summary>
        // ReSharper disable once ParameterHidesMember
        protected virtual void Do_Check(DesignCheckResult result, SiMock2FreqPlanSolver solver, bool ignore_incomplete_data_entry)
        {
            // Check if there are outputs with a frequency error remaining
            foreach (FreqPlanOutputFrequency freq in Output_Frequencies)
                if (freq.Has_Error)
                {
                    // Only outputs flagged with an error get a warning; exact hits pass silently.
                    result.Add_Warning(PlanCalc.Other, "Frequency target missed for {0}: desired={1}MHz actual={2}MHz (Error={3})", freq.Name, freq.Desired.ToFreqString(freq_plan: true), freq.Actual.ToFreqString(freq_plan: true), freq.ToErrorString());
                }
            // This uses reference inequality unless RationalFraction overloads the operator. If M
            // or M_Desired is null while the other is set, formatting them throws.
            if (M != M_Desired)
                result.Add_Warning(PlanCalc.Other, "Plan for M divider could not be achieved.  Plan M={0}, while the closest pathway is M={1}", M.ToDividerString(freq_plan: true), M_Desired.ToDividerString(freq_plan: true));
        }

        /// <summary>
        /// Write the frequency plan to the specified device
        /// </summary>
        /// <param name="edut">the device interface to use to write the plan</param>
        public override void Write(SiMock2EasyDUT edut)
        {
            // Input dividers and M go first, then output routing, then N and O values, and the R
            // dividers last.
            foreach (var input in Design.Config.Inputs)
            {
                // Excluded inputs are skipped, so their divider on the device is left unchanged.
                if (input.Include_In_Freq_Plan)
                    edut.Set_Clock_Input_Divider(input.Index, P[input.Index]);
            }
            // M is always written, even when no input is included in the plan.
            edut.Set_M(M);

            foreach (var output in Design.Meta.Assigned_Outputs())
            {
                // Each assigned output must be claimed by exactly one N or O divider;
                // FirstOrDefault takes the first match, with N dividers searched before O dividers
                // because of the order in N_O.
                IOutputDivider divider = N_O.FirstOrDefault(d => d.Outputs.Contains(output));
                // No matching divider means the plan and the design disagree, so writing stops
                // with an exception rather than leaving the output pointing at no divider.
                if (divider == null)
                    throw new InvalidOperationException($"Internal error: couldn't find a divider for the specified output ({output.Name})");
                edut.Set_Clock_Output_Division(output.Index, divider.Key());
            }

            // Only dividers marked as used are written; unused ones keep whatever value the device
            // already holds.
            foreach (NDivider divider in N)
                if (divider.Is_Used)
                    edut.Set_N(divider.Index, divider.Value);
            foreach (ODivider divider in O)
                if (divider.Is_Used)
                    edut.Set_O(divider.Index, divider.Value);

            foreach (var output in Design.Meta.Assigned_Outputs())
                edut.Set_Clock_Output_R(output.Index, (uint)R[output.Index].N);
        }

        /// <summary>
        /// Fix up deserialized objects
        /// </summary>
        public override void Post_Deserialize(SiMock2Design design)
        {
            // Design must be set before the meta object is rebuilt, because the meta object is
            // built from this plan.
            Design = design;

            // Recreate the meta object
            Meta = new SiMock2FreqPlanMeta(this);

            // The instance of RationalFrations that we contain may not be the same as the instance given to us by the serializer.
            // The reasons for the mismatch are described in the discussion of the post_deserialize method in RationalFractionComparable.cs
            // For now, we'll just make sure that the instance that we keep is the same one that the serializer is operating on
            R.Post_Deserialize();
            P.Post_Deserialize();
            // N and O take the design as well because their entries refer back into it.
            N.Post_Deserialize(design);
            O.Post_Deserialize(design);
            // Runs last so that subclasses see fully restored lists.
            Extra_Post_Deserialize(design);
        }

        /// <summary>
        /// Additional Post_Deserialize tasks
        /// </summary>
        // ReSharper disable once ParameterHidesMember
        protected virtual void Extra_Post_Deserialize(SiMock2Design design)
        {
        }

        private string Indent_Block(string s)
        {
            // Indents the block to a fixed column of 76.
            return StringParser.Indent(s, 76);
        }

        /// <summary>
        /// Log a plan message
        /// </summary>
        /// <param name="msg_fmt">format string</param>
        /// <param name="msg_fmt_args">format string args</param>
        protected static void Log_Plan(string msg_fmt, params object[] msg_fmt_args)
        {
            TimingLogger.OnMiscMessage(LogSource.Planner, null, msg_fmt, msg_fmt_args);
        }

        /// <summary>
        /// Creates a device interface for use without a connected device
        /// </summary>
        protected override SiMock2EasyDUT Create_Offline_DUT()
        {
            // Built from the part ID alone, so no hardware connection is needed.
            return new SiMock2EasyDUT(Design.Part_ID);
        }
    }

    /// <summary>
    /// Allows us to override properties with our own.  In this case it's easyDUT properties instead of Device properties
    /// </summary>
    [Serializable]
    public class SiMock2FreqPlannerPropertyOverride : FreqPlannerPropertyOverride<SiMock2FreqPlannerPropertyID>
    {
    }
}
