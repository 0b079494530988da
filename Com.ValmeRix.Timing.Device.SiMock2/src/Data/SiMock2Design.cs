/*
 * Defines the SiMock2 design on top of the generic single-device-with-plan base, which it supplies
 * with the part, register map, revisions, baseline resource and frequency-plan solver. A design is
 * made either from a PartID, optionally with a starter input and output, or empty and then linked
 * back to itself after XML loading. Device writes go to a SiMock2EasyDUT: Config first, in fixed
 * order, and the plan separately. Anything that invalidates the plan reports it through
 * OnFreqPlanNeedsCalc.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Project.Data;
using Com.ValmeRix.Timing.Device.SiMock2.IO;
using Com.ValmeRix.Timing.Device.SiMock2.Misc;
using Com.ValmeRix.Timing.Device.SiMock2.FrequencyPlan;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Core.Extensions.ExceptionLocator;
using Com.ValmeRix.Timing.Device.SiMock2.Data;

namespace Com.ValmeRix.Timing.Device.SiMock2.Data
{
    [Serializable, A.VM]
    [ExceptionLocator]
    public class SiMock2Design : SingleDeviceDesignWithPlan<SiMock2PartFamilyService, SiMock2Design, SiMock2Config, SiMock2DesignMeta,
        SiMock2RegisterMap, SiMock2RegmapRevision, SiMock2DeviceRevision, SiMock2Field,
        SimpleEstimatedPowerHelper, EstimatedPowerSet,
        SiMock2FreqPlan, SiMock2EasyDUT, SiMock2Part, SiMock2FreqPlannerPropertyID,
        SiMock2FreqPlannerPropertyOverride, SiMock2FreqPlannerConfig, SiMock2RegmapSetting, SiMock2RegmapRegister>, ICloneable
    {
        /// <summary>
        /// Marked XmlIgnore, so it is not saved and reads as false after a design is loaded.
        /// </summary>
        [XmlIgnore]
        internal bool Is_FOTF_Franken_Design;

        public SiMock2Design() { }

        public SiMock2Design(PartID part_id)
            : base(part_id)
        {
            // Only this constructor builds the summary at creation; loaded designs get theirs at
            // the end of Perform_Post_Deserialize_Tasks.
            Recreate_Plan_Summary();
        }

        public override SiMock2Part Part
        {
            get { return SiMock2Globals.Parts[Part_ID]; }
        }

        public override SiMock2RegisterMap Reg_Map
        {
            // Every design returns the same map from SiMock2Globals, whatever its part.
            get { return SiMock2Globals.Reg_Map; }
        }

        [XmlIgnore]
        public override string Design_ID
        {
            get { return Config.Misc.User_Scratch; }
            // The ID lives in Config.Misc.User_Scratch; while Config is null the setter does
            // nothing and an assigned ID is lost.
            set { if (Config != null) Config.Misc.User_Scratch = value; }
        }

        public override bool Has_Planner { get { return true; } }
        public override bool Supports_Frequency_Plan_Overrides { get { return true; } }

        [XmlIgnore]
        public SiMock2DieRevision Die_Revision
        {
            get { return SiMock2DieRevision.A0; }
        }

        public override SiMock2DeviceRevision Default_Device_Revision
        {
            get { return SiMock2DeviceRevision.A; }
        }

        public override int Current_Version { get { return 1; } }

        protected override int Latest_Freq_Plan_Algo_Version { get { return SiMock2FreqPlanSolver.Version; } }

        protected override int Latest_Baseline_Version_Number()
        {
            // The newest production baseline depends on both the part and the revision the design
            // will be written as.
            return SiMock2Globals.Latest_Production_Baseline_ID(Part_ID, Device_Revision_For_Write);
        }

        protected override
            BaselineScheme
            Baseline_Method
        {
            get { return BaselineScheme.SinglePartMultiVersion; }
        }

        /// <summary>
        /// The resource name is built from the part ID, for example
        /// "Com.ValmeRix.Timing.Device.SiMock2.Baseline.Raw.Si56" + Part_ID + ".zip". Renaming a
        /// PartID value breaks the baseline lookup.
        /// </summary>
        protected override Stream XML_Stream_For_Baseline_Via_Single_Part_Archive()
        {
            string pid = Part_ID.ToString();
            return Assembly.GetExecutingAssembly().GetPlainOrZippedManifestResourceStream(String.Format("Com.ValmeRix.Timing.Device.SiMock2.Baseline.Raw.Si56{0}.zip", pid));
        }

        /// <summary>
        /// Builds a design for the part and, if asked, puts the first input and the first output in
        /// frequency mode at 212.5 MHz each. It indexes element 0 of both lists, so the
        /// configuration must hold at least one input and one output.
        /// </summary>
        public static SiMock2Design Base_Part(PartID part_id, bool define_one_input_and_one_output)
        {
            var rc = new SiMock2Design(part_id);
            if (define_one_input_and_one_output)
            {
                {
                    var input = rc.Config.Inputs[0];
                    input.Mode = ClockConfigMode.Frequency;
                    input.Frequency_User = "212.5 MHz";
                }

                {
                    var output = rc.Config.Outputs[0];
                    output.Mode = ClockConfigMode.Frequency;
                    output.Frequency_User = "212.5 MHz";
                }
            }
            return rc;
        }

        public override IFreqPlanSolver Create_Freq_Plan_Solver() { return SiMock2FreqPlanSolver.Create_Solver(this); }

        public override void Export_For_PTE(string outfile)
        {
            Validate_Ready_For_DUT_Write(DeviceTarget.Factory);
        }

        public override IOfflineDUT Create_Offline_DUT(IDUT dut)
        {
            // With no device or an offline one, the model comes from the part and die revision A0
            // alone; a live device must be a SiMock2DUT, or the cast below throws
            // InvalidCastException.
            if (dut == null || dut.Is_Offline)
            {
                return new SiMock2EasyDUT(Part_ID, Die_Revision);
            }
            else
            {
                return new SiMock2EasyDUT(Part_ID, (SiMock2DUT)dut);
            }
        }

        /// <summary>
        /// The plan no longer fits the configuration: it needs a new calculation.
        /// </summary>
        public void Spoil_Frequency_Plan(string reason)
        {
            OnFreqPlanNeedsCalc(reason);
        }

        public override string ToPlanRelatedString()
        {
            var sb = new StringBuilder();

            // Only inputs and outputs appear, as their collections' ToString text; planner
            // settings and Misc are left out.
            sb.AppendFormatLine("{0}", Config.Inputs);
            sb.AppendFormatLine("{0}", Config.Outputs);
            return sb.ToString();
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            // Inputs get no heading; outputs follow an "Outputs" line. A clock outside the plan
            // prints "Not Included"; one in the plan prints its formatted frequency, and if the
            // user text differs from the fraction form, a second line holds that text in
            // parentheses, e.g. "    ¦ (425/2 MHz)".
            sb.AppendFormatLine("SiMock2 Design");

            //----- Inputs ------------------------------------------------------------------
            foreach (var clock in Config.Inputs)
            {
                if (clock.Include_In_Freq_Plan)
                {
                    sb.AppendFormatLine("  ¦ {0} = {1}", clock.Name, Format_Freq(clock));
                    if (clock.Frequency_User_Is_Expression_Different_Than_Frac_Representation)
                        sb.AppendFormatLine("    ¦ {0}({1})", "", clock.Frequency_User);
                }
                else
                {
                    sb.AppendFormatLine("  ¦ {0} = Not Included", clock.Name);
                }
            }
            sb.AppendLine();

            //----- Outputs ------------------------------------------------------------------
            sb.AppendFormatLine("  ¦ Outputs");
            foreach (var clock in Config.Outputs)
            {
                if (clock.Include_In_Freq_Plan)
                {
                    sb.AppendFormatLine("  ¦ {0} = {1}", clock.Name, Format_Freq(clock));
                    if (clock.Frequency_User_Is_Expression_Different_Than_Frac_Representation)
                        sb.AppendFormatLine("    ¦ {0}({1})", "", clock.Frequency_User);
                }
                else
                { sb.AppendFormatLine("  ¦ {0} = Not Included", clock.Name); }
            }

            return sb.ToString();
        }

        protected override void Do_Write_Config(SiMock2EasyDUT edut)
        {
            // Misc, then inputs, then outputs go to the same EasyDUT; Do_Write_Plan writes the
            // plan.
            Config.Misc.Write(edut);
            Config.Inputs.Write(edut);
            Config.Outputs.Write(edut);
        }

        protected override void Do_Write_Plan(SiMock2EasyDUT edut)
        { Plan.Write(edut); }

        /// <summary>
        /// A plan-related write is the whole plan write here.
        /// </summary>
        protected override void Do_Write_Plan_Related_Only(SiMock2EasyDUT edut)
        { Do_Write_Plan(edut); }

        protected override void Construct_New_Design()
        {
            // Meta is made first; then the planner config and Config are built with the same
            // back-link to this design.
            Create_Designmeta();
            Planner_Config = new SiMock2FreqPlannerConfig(this);
            Config = new SiMock2Config(this);
            Power_Helper = SimpleEstimatedPowerHelper.No_Support(this);
        }

        void Create_Designmeta()
        {
            // A new meta on each call, so its cached divider names start empty after both creation
            // and loading.
            Meta = new SiMock2DesignMeta(this);

            Power_Helper = SimpleEstimatedPowerHelper.No_Support(this);
        }

        protected override void Perform_Post_Deserialize_Tasks()
        {
            // The Config back-link is restored before the profiles, inputs and outputs are fixed
            // up.
            Config.Design = this;
            Create_Designmeta();
            Config.Profiles.Post_Deserialize(this);
            Config.Inputs.Post_Deserialize(this);
            Config.Outputs.Post_Deserialize(this);
            if (Plan != null)
                Plan.Post_Deserialize(this);
            // A file without planner settings gets fresh defaults instead of a null
            // Planner_Config.
            if (Planner_Config == null)
            {
                Planner_Config = new SiMock2FreqPlannerConfig(this);
            }
            else
            {
                Planner_Config.Post_Deserialize(this);
            }

            // Rebuilt last, once the plan and planner config point back to this design.
            this.Recreate_Plan_Summary();
        }


        internal void Fire_FreqPlanNeedsCalc(string msg)
        {
            // Internal twin of Spoil_Frequency_Plan; both only forward the text to
            // OnFreqPlanNeedsCalc.
            OnFreqPlanNeedsCalc(msg);
        }

    }
}
