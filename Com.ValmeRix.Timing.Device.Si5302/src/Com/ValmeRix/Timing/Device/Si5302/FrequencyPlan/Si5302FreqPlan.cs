/*
 * Holds a solved Si5302 frequency plan: P dividers per input, a list of N dividers with their
 * frequencies, R dividers per output, and the PFD and VCO frequencies. The design constructor
 * sizes the lists from the design. Serialization fills the public properties instead, and
 * Post_Deserialize must run afterwards to restore the design link and the N divider indices. Write
 * pushes the plan to a device object in a fixed order: inputs, output-to-N assignments, used N
 * dividers, then output dividers. ToString builds a readable report.
 */
using ProtectedFacilities = A.WXK;
using Return = Com.ValmeRix.Timing.Misc.LineBuilder;
using System;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5302.Data;
using Com.ValmeRix.Timing.Device.Si5302.IO;

namespace Com.ValmeRix.Timing.Device.Si5302.FrequencyPlan {
    public class Si5302FreqPlan : FreqPlan<Si5302Design, EstimatedPowerSet, Si5302EasyDUT> {
        private DividerList m_P;
        private NDividerList m_N;
        private DividerList m_R;
        private RationalFractionList m_Fid;
        private RationalFraction m_Fpfd;
        private RationalFraction m_Fvco;

        /// <summary>
        /// Leaves Design and every list unset; XmlSerializer needs a parameterless constructor, and
        /// Post_Deserialize must follow.
        /// </summary>
        public Si5302FreqPlan() { }

        public Si5302FreqPlan(Si5302Design design)
        {
            Design = design;
            // N starts with no sizing argument, unlike Fid, which gets the design's maximum N
            // divider count.
            m_N = new NDividerList();
            m_Fid = new RationalFractionList(design.Meta.Max_Num_N_Dividers);
            m_P = new DividerList(design.Config.Inputs);
            m_R = new DividerList(design.Config.Outputs);
        }

        public override int Planner_Version
        {
            get { return Si5302FreqPlanSolver.Version; }
        }

        [XmlArrayItem(ElementName = "Div", IsNullable = true)]
        public DividerList P
        {
            get { return m_P; }
            set { m_P = value; }
        }

        [XmlArrayItem(ElementName = "Div", IsNullable = true)]
        public NDividerList N
        {
            get { return m_N; }
            set { m_N = value; }
        }

        [XmlArrayItem(ElementName = "Div", IsNullable = true)]
        public DividerList R
        {
            get { return m_R; }
            set { m_R = value; }
        }

        [XmlArrayItem(ElementName = "Freq", IsNullable = true)]
        public RationalFractionList Fid
        {
            get { return m_Fid; }
            set { m_Fid = value; }
        }

        public RationalFraction Fpfd
        {
            get { return m_Fpfd; }
            set { m_Fpfd = value; }
        }

        public RationalFraction Fvco
        {
            get { return m_Fvco; }
            set { m_Fvco = value; }
        }

        public override void Write(Si5302EasyDUT edut)
        {
            edut.RA(" Input dividers:");
            // An input included in the plan gets DA with its P divider; an excluded one gets QA
            // with false.
            foreach (Si5302ClockInputConfig input_config in Design.Config.Inputs) {
                if (input_config.Include_In_Freq_Plan) {
                    edut.DA(input_config.Index, P[input_config.Index]);
                } else {
                    edut.QA(input_config.Index, false);
                }
            }

            edut.RA(" Output assignments:");
            foreach (Si5302ClockOutputConfig output_pair in Design.Meta.Assigned_Outputs()) {
                // Each assigned output is linked to the N divider found by the output's name, and
                // that divider's index is written.
                var n_divider = N.Find_By_Output_Name(output_pair.Name);
                edut.IA(output_pair.Index, n_divider.Index);
            }

            edut.RA(" Si5302EasyDUT assuming not: the disabled ones to '-1' 'used' flags:");
            foreach (NDivider n_divider in N) {
                // Only N dividers flagged Is_Used are written; the rest are skipped.
                if (n_divider.Is_Used) {
                    edut.JA(n_divider.Index, n_divider.Value);
                }
            }

            edut.RA(" Output dividers:");
            foreach (Si5302ClockOutputConfig output_config in Design.Meta.Assigned_Outputs()) {
                // Writes the numerator of the output's R fraction, cast to uint.
                edut.TA(output_config.Index, (uint)R[output_config.Index].N);
            }
        }

        public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            // Returns a new DesignCheckResult whatever the flag; no checks are made here.
            return new DesignCheckResult();
        }
        
        public override string ToString(ProtectedFacilities include_protected)
        {
            Return rtn = new Return();

            // Fpfd and Fvco are dereferenced directly, so both must be set before calling this.
            rtn.Append_Line("Fpfd: {0}", Fpfd.ToFreqString(RationalFraction.FormatMode.PLAIN_STRING, RationalFraction.UnitStyle.ABBREVIATION, 16));
            rtn.Append_Line("Fvco: {0}", Fvco.ToFreqString(RationalFraction.FormatMode.PLAIN_STRING, RationalFraction.UnitStyle.ABBREVIATION, 16));

            foreach (NDivider n in N) { if (n.Is_Used) rtn.Append_Line("N{0}: {1}", n.Index, n.Fid.ToFreqString(RationalFraction.FormatMode.PLAIN_STRING, RationalFraction.UnitStyle.ABBREVIATION, 16)); }

            rtn.Append_Line();

            rtn.Append_Line(" Clock input frequency and divider settings:");

            foreach (Si5302ClockInputConfig input_config in Design.Config.Inputs) {
                RationalFraction p = P[input_config.Index];
                // The cases are checked in order: an excluded input gives "* Do not care", a null
                // or zero-numerator P gives "? Unknown", and otherwise the divider string is
                // shown.
                rtn.Append_Line("  {0}: {1}", input_config.Suffix,
                    !input_config.Include_In_Freq_Plan ? "* Do not care"
                    : (p == null || p.N == 0) ? "? Unknown"
                    : p.ToDividerString(RationalFraction.UnitStyle.ABBREVIATION, 16)
                );
            }

            rtn.Append_Line(" N dividers assigned to clock outputs:");

            // Lists every N divider, used or not, unlike the frequency lines above, which list
            // only used ones.
            foreach (NDivider n in N) { rtn.Append(string.Concat(n.ToString(), Environment.NewLine)); }

            rtn.Append_Line();
            rtn.Append_Line(" Resonant output frequency dividers table:");

            // Covers all configured outputs, while Write covers only assigned outputs.
            foreach (Si5302ClockOutputConfig output_config in Design.Config.Outputs) {
                RationalFraction r = R[output_config.Index];
                rtn.Append_Line("  {0}: {1}", output_config.Suffix,
                    !output_config.Include_In_Freq_Plan ? "* Do not care"
                    : (r == null || r.N == 0) ? "? Unknown"
                    : r.N.ToString()
                );
            }

            return rtn.ToString();
        }

        public override void Post_Deserialize(Si5302Design design)
        {
            Design = design;
            // The design is restored first so the lists can be rebuilt against it.
            R.Post_Deserialize();
            P.Post_Deserialize();
            int i = 0;
            // Indices come from list position: the third N divider gets index 2.
            foreach (NDivider n in N) { n.Post_Deserialize(i++, design.Config.Outputs); }
        }

        protected override Si5302EasyDUT Create_Offline_DUT()
        {
            // Built from the design's Part_ID, so Design must already be set.
            return new Si5302EasyDUT(Design.Part_ID);
        }
    }
}
