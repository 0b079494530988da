/*
 * Holds one profile's frequency plan settings: rational PFD, VCO and M values, loop bandwidth, P,
 * N and R divider lists, output frequencies and a legacy plan. The class is XML-serialized but its
 * owning plan is not, so Post_Deserialize must run after loading to reattach the plan and finish
 * each divider list's setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.Si533x.IO;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.Misc;

// ReSharper disable InconsistentNaming


namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan
{
    [Serializable]
    public class Si5335FreqPlanConfig
    {
        /// <summary>
        /// Parameterless form needed by XmlSerializer; the lists stay null until the serializer
        /// fills them.
        /// </summary>
        public Si5335FreqPlanConfig()
        {
        }

        public Si5335FreqPlanConfig( Si5335FreqPlan plan, string profile )
        {
            Plan = plan;
            Profile = profile;

            // Divider lists are sized from the design's inputs and limits, so plan.Design and its
            // Config and Meta must be non-null here.
            P = new DividerList( plan.Design.Config.Inputs );
            N = new NDividerList( plan.Design, plan.Design.Meta.Max_Num_N_Dividers );
            R = new DividerList( plan.Design.Meta.Max_Num_R_Dividers );

            Output_Frequencies = new List<FreqPlanOutputFrequency>();
            Legacy_Plan = new Si533xLegacyFreqPlan();
        }

        [XmlIgnore]
        public Si5335FreqPlan Plan { get; set; }

        public string Profile { get; set; }

        public RationalFraction Fpfd { get; set; }
        public RationalFraction Fvco { get; set; }
        public RationalFraction M { get; set; }
        public RationalFraction M_Desired { get; set; }

        public Si533xLoopBandwidth Loop_Bandwidth { get; set; }

        /// <summary>
        /// IsNullable writes empty slots as nil Div elements, so list positions survive a round
        /// trip.
        /// </summary>
        [XmlArrayItem( ElementName = "Div", IsNullable = true )]
        public DividerList P { get; set; }
        [XmlArrayItem( ElementName = "Div", IsNullable = true )]
        public NDividerList N { get; set; }
        public IEnumerable<IOutputDivider> N_O
        {
            // Casts lazily; an N element not implementing IOutputDivider throws only when
            // enumerated.
            get { return N.Cast<IOutputDivider>(); }
        }
        [XmlArrayItem( ElementName = "Div", IsNullable = true )]
        public DividerList R { get; set; }

        public List<FreqPlanOutputFrequency> Output_Frequencies { get; set; }

        public Si533xLegacyFreqPlan Legacy_Plan { get; set; }

        public void Post_Deserialize( Si533xDesign design, Si5335FreqPlan plan )
        {
            // Plan is XmlIgnore, so it is restored here; only N needs the design passed in.
            Plan = plan;
            R.Post_Deserialize();
            P.Post_Deserialize();
            N.Post_Deserialize( design );
        }
    }
}
