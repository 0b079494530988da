using System;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Reflection;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Core.ExceptionTypes;
using Com.ValmeRix.Timing.Core.Extensions;
using Com.ValmeRix.Timing.Core.Helpers;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Exceptions;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.SiMock1.FrequencyPlan;
using Com.ValmeRix.Timing.Device.SiMock1.IO;
using Com.ValmeRix.Timing.Device.SiMock1.Misc;

using Globals = Com.ValmeRix.Timing.Device.SiMock1.Misc.SiMock1Globals;
using FreqPlan = Com.ValmeRix.Timing.Device.SiMock1.FrequencyPlan.SiMock1FreqPlan;

namespace Com.ValmeRix.Timing.Device.SiMock1.Data
{
    /// <summary>
    /// Archive to handle xml design serialization.
    /// </summary>
    [Serializable, A.VM]
    [SizeAwareClass]
    public class SiMock1Design : SingleDeviceDesignWithPlan<
            SiMock1PartFamilyService, SiMock1Design, SiMock1Config,
            SiMock1DesignMeta,
            SiMock1RegisterMap, SiMock1RegmapRevision, SiMock1DeviceRevision,
            SiMock1Field, SimpleEstimatedPowerHelper, EstimatedPowerSet,
            SiMock1FreqPlan, SiMock1EasyDUT, SiMock1Part,
            SiMock1FreqPlannerPropertyID, SiMock1FreqPlannerPropertyOverride, SiMock1FreqPlannerConfig,
            SiMock1RegmapSetting, SiMock1RegmapRegister
        >, ICloneable
    {

        #region -- Public & Internal Methods & Props ------
        //

        /// <summary>
        /// Calling the parameterless constructor - NOT RECOMMENDED unless you are deserializing,
        /// in which case you much set Part_ID with a value following construction.
        /// </summary>
        public SiMock1Design()
        { }

        /// <summary>
        /// Creates a new design using the passed ExactPartNumber
        /// </summary>
        public SiMock1Design(PartID part_id)
            : base(part_id)
        {
            // The plan summary is rebuilt only after the base constructor has built Config from
            // the part ID, so it sees the part's inputs and outputs.
            Recreate_Plan_Summary();
        }
        
        /// <summary>
        /// Not serialized, so a reloaded design always starts with this false and D() then gives
        /// the plain "N" labels until it is set again.
        /// </summary>
        [XmlIgnore]
        internal bool Is_FOTF_Franken_Design;

        public override SiMock1Part Part
        {
            // Throws if Part_ID has no entry in Globals.Parts, which is why a deserialized design
            // must have Part_ID set before this is read.
            get { return Globals.Parts[Part_ID]; }
        }

        /// <summary>
        /// Returns the 'singleton' register map object for this device.
        /// </summary>
        public override SiMock1RegisterMap Reg_Map
        {
            get { return Globals.Reg_Map; }
        }

        /// <summary>
        /// Can get & set the User_Scratch field via the Misc property.
        /// </summary>
        [XmlIgnore]
        public override string Design_ID
        {
            // The getter reads through Config with no null check, while the setter skips the
            // assignment when Config is null, so reading before Config exists throws.
            get { return Config.Misc.User_Scratch; }
            set
            {
                if (Config != null)
                {
                    Config.Misc.User_Scratch = value;
                }
            }
        }

        /// <summary>
        /// See <see cref="SingleDeviceDesign.Has_Planner"/>
        /// </summary>
        public override bool Has_Planner
        {
            get { return true; }
        }

        public override bool Supports_Frequency_Plan_Overrides
        {
            get { return true; }
        }

        [XmlIgnore]
        public SiMock1DieRevision Die_Revision
        {
            get { return SiMock1DieRevision.A0; }
        }

        /// <summary>
        /// Returns the default device revision for a design being constructed.
        /// </summary>
        public override SiMock1DeviceRevision Default_Device_Revision
        {
            get { return SiMock1DeviceRevision.A; }
        }

        public override int Current_Version
        {
            get { return 1; }
        }

        /// <summary>
        /// Overriding to provide the freq plan algo's version number within the 
        /// baseline MiscRecord in design files.
        /// </summary>
        protected override int Latest_Freq_Plan_Algo_Version
        {
            get { return SiMock1FreqPlanSolver.Version; }
        }

        /// <summary>
        /// Returns the latest production baseline ID for this part and device revision.
        /// </summary>
        protected override int Latest_Baseline_Version_Number()
        {
            return Globals.Latest_Production_Baseline_ID(Part_ID, Device_Revision_For_Write);
        }

        /// <summary>
        /// Required override, returns appropriate baseline scheme info
        /// </summary>
        protected override SingleDeviceDesign<SiMock1PartFamilyService, SiMock1Design, SiMock1Config, SiMock1DesignMeta, SiMock1RegisterMap, SiMock1RegmapRevision, SiMock1DeviceRevision, SiMock1Field, SiMock1Part, SiMock1RegmapSetting, SiMock1RegmapRegister>.BaselineScheme
            Baseline_Method
        {
            get { return BaselineScheme.SinglePartMultiVersion; }
        }

        /// <summary>
        /// With the flag set, input 0 and output 0 become free running at 122.88, so a fresh part
        /// has something to plan; this needs at least one input and one output.
        /// </summary>
        public static SiMock1Design Base_Part(PartID part_id, bool define_one_input_and_one_output)
        {
            var design = new SiMock1Design(part_id);
            if (define_one_input_and_one_output)
            {
                var clk_ipt = design.Config.Inputs[0];
                clk_ipt.Mode = ClockConfigMode.FreeRunning;
                clk_ipt.Frequency_User = "122.88";
                var clk_out = design.Config.Outputs[0];
                clk_out.Mode = ClockConfigMode.FreeRunning;
                clk_out.Frequency_User = "122.88";
            }
            return design;
        }

        /// <summary>
        /// Creates the plan-solving algorithm to be used in perfoming frequency plan solves
        /// for this design.  This is really used behind the scenes.  If you are creating your
        /// own application to program a device, 
        /// access <see cref="Plan" /> after you execute 
        /// <see cref="Create_And_Invoke_Frequency_Plan_Algorithm"/>, or after you soft-assign
        /// <see cref="Plan_Override" />.
        /// </summary>
        /// <returns></returns>
        public override IFreqPlanSolver Create_Freq_Plan_Solver()
        {
            return SiMock1FreqPlanSolver.Create_Solver(this);
        }

        /// <summary>
        /// Creates a new offline DUT to easily interact with.
        /// </summary>
        /// <param name="dut">If dut is NOT null, settings that cannot be read from file (e.g., in-system NVM bank)
        /// are copied from that dut.</param>
        public override IOfflineDUT Create_Offline_DUT(IDUT dut)
        {
            // An offline or absent DUT gives a blank offline DUT for this part and die revision;
            // only a live DUT has its settings copied across, and it must be a SiMock1DUT or the
            // cast throws.
            if (dut == null || dut.Is_Offline)
            {
                return new SiMock1EasyDUT(Part_ID, Die_Revision);
            }
            return new SiMock1EasyDUT(Part_ID, (SiMock1DUT)dut);
        }

        public override void Export_For_PTE(string outfile)
        {
            // As SiMock2: only checks that the design is ready for a factory write.
            Validate_Ready_For_DUT_Write(DeviceTarget.Factory);
        }

        /// <summary>
        /// Generates a string that contains all of the design's plan-related properties in 'code'.
        /// This allows confirming that an electronic design file (which opens within the tool)
        /// generates the exact same source code for the plan.
        /// </summary>
        public override string ToPlanRelatedString()
        {
            // Only inputs and outputs go into this text, so misc settings never change the result
            // of comparing plan code.
            var writer = new StringWriterWithCommentOption();
            writer.Write_Line_With("{0}", Config.Inputs);
            writer.Write_Line_With("{0}", Config.Outputs);

            return writer.ToString();
        }

        /// <summary>
        /// Generates a text summary of the frequency status of the design's inputs and outputs.
        /// </summary>
        public override string ToString()
        {
            var writer = new StringWriterWithCommentOption();
            writer.Write_Line("Input Frequency Status:");
            foreach (var clk_ipt in Config.Inputs)
            {
                // Clocks left out of the plan print their name and "Excluded from plan" in place
                // of a frequency.
                if (clk_ipt.Include_In_Freq_Plan)
                {
                    writer.Write_Line_With("   {0,-10}          {1, -15}",
                        clk_ipt.Name, Format_Freq(clk_ipt));
                    // When the user entry is an expression that differs from its fractional form,
                    // it goes on a second line with a blank name column.
                    if (clk_ipt.Frequency_User_Is_Expression_Different_Than_Frac_Representation)
                    {
                        writer.Write_Line_With("   {0,-10}          {1, -15}",
                            "", clk_ipt.Frequency_User);
                    }
                }
                else
                {
                    writer.Write_Line_With("   {0,-10}           Excluded from plan",
                        clk_ipt.Name);
                }
            }
            writer.Write_Line();
            writer.Write_Line("Output Frequency Status:");
            foreach (var clk_ipt in Config.Outputs)
            {
                if (clk_ipt.Include_In_Freq_Plan)
                {
                    writer.Write_Line_With("   {0,-10}          {1, -15}",
                        clk_ipt.Name, Format_Freq(clk_ipt));
                    if (clk_ipt.Frequency_User_Is_Expression_Different_Than_Frac_Representation)
                    {
                        writer.Write_Line_With("   {0,-10}          {1, -15}",
                            "", clk_ipt.Frequency_User);
                    }
                }
                else
                {
                    writer.Write_Line_With("   {0,-10}           Excluded from plan",
                        clk_ipt.Name);
                }
            }
            return writer.ToString();
        }
        //

        #endregion
        #region -- Protected Methods -----------------------------------

        /// <summary>
        /// Handles writing of the config to a device, called during and only during
        /// the wrapper Write_Config.  Could be raw DUT or easy DUT.
        /// </summary>
        protected override void Do_Write_Config(SiMock1EasyDUT edut)
        {
            // Misc is written before inputs and outputs; the plan is written on its own through
            // Write_Plan.
            Config.Misc.Write(edut);
            Config.Inputs.Write(edut);
            Config.Outputs.Write(edut);
        }

        /// <summary>
        /// Handles writing of the plan to a device, called during and only during
        /// the wrapper Write_Plan.
        /// </summary>
        protected override void Do_Write_Plan(SiMock1EasyDUT edut)
        {
            Plan.Write(edut);
        }

        /// <summary>
        /// Handles writing of the plan-related portions of the config to a device, called during and only during
        /// the wrapper Write_Plan.
        /// </summary>
        protected override void Do_Write_Plan_Related_Only(SiMock1EasyDUT edut)
        {
            // The plan-related write is the full plan write, since the plan-related config parts
            // are written by Plan.Write.
            Do_Write_Plan(edut);
        }

        /// <summary>
        /// Called by the base when deserializing.  This is the first method in the base
        /// to call, responsibility to create new sub-objects and assign them.
        /// </summary>
        protected override void Construct_New_Design()
        {
            // Meta and the power helper come first, then the planner config, then Config, with
            // each sub-object taking this design as owner.
            Construct_Vanilla_Design();
            Planner_Config = new SiMock1FreqPlannerConfig(this);
            Config = new SiMock1Config(this);
        }

        /// <summary>
        /// Basic initialization.
        /// </summary>
        private void Construct_Vanilla_Design()
        {
            Meta = new SiMock1DesignMeta(this);
            Power_Helper = SimpleEstimatedPowerHelper.No_Support(this);
        }

        /// <summary>
        /// This is called when deserialization of a design is occurring.
        /// Perform any basic initialization your reg map needs to do.
        /// </summary>
        protected override void Perform_Post_Deserialize_Tasks()
        {
            // The owner link is set again before the children's post-deserialize steps run, since
            // they reach the design through it.
            Config.Design = this;
            Construct_Vanilla_Design();

            Config.Inputs.Post_Deserialize(this);
            Config.Outputs.Post_Deserialize(this);

            if (Plan != null)
            {
                this.Plan.Post_Deserialize(this);
            }
            // A file with no planner config gets a default one; one that has it is re-bound to
            // this design.
            if (Planner_Config == null)
            {
                Planner_Config = new SiMock1FreqPlannerConfig(this);
            }
            else
            {
                Planner_Config.Post_Deserialize(this);
            }
            // Runs last, so the summary is built from the fully restored config and plan.
            Recreate_Plan_Summary();
        }


        /// <summary>
        /// Overriding only Si5319 has this feature - gives children a chance to pull the baseline in a
        /// 'one part per design assemlby' format.
        /// </summary>
        protected override Stream XML_Stream_For_Baseline_Via_Single_Part_Archive()
        {
            // The resource name comes from the part ID text, as in
            // "Com.ValmeRix.Timing.Device.SiMock1.OTPBaselines.<PartID>_OTP_Setup.xml", so renaming
            // a PartID member breaks the lookup.
            string part_num = Part_ID.ToString();
            return AssemblyHelpers.XML_Resource_Stream(
                Assembly.GetExecutingAssembly(), "Com.ValmeRix.Timing.Device.SiMock1.OTPBaselines."
                + part_num + "_OTP_Setup.xml");
        }

        #endregion

    }

    /// <summary>
    /// Class to define design properties for the SiMock1Design object.
    /// </summary>
    public class SiMock1DesignMeta
        : DesignMeta<SiMock1Design, SiMock1Config, SiMock1ClockInputConfig,
            SiMock1ClockOutputConfig, FixedPLLID, DummyDesignProfiles>
    {
        /// <inheritdoc/>
        public SiMock1DesignMeta(SiMock1Design design)
            : base(design)
        { }

        public int Max_Num_N_Dividers
        {
            get
            {
                // The dual-output part has 2 N dividers and the quad-output part has 3; any other
                // part ID throws.
                switch (Design.Part_ID)
                {
                    // The part list names the two-output part SI5387K and the four-output part
                    // Si5386 (three N dividers, as the field list has for the quad part).
                    case PartID.SIMock1_DualOutput: case PartID.SI5387K: return 2;
                    case PartID.SIMock1_QuadOutput: case PartID.Si5386: return 3;
                }
                throw new Exception("Bad part ID in Max_Num_N_Dividers.");
            }
        }

        /// <summary>
        /// See <see cref="DesignMeta.Supports_Design_ID"/>.
        /// </summary>
        public override bool Supports_Design_ID
        {
            get { return true; }
        }

        /// <summary>The label of an N divider, as the solver's debug output names it (same as D).</summary>
        internal string CZ(int index)
        {
            return D(index);
        }

        internal string D(int index)
        {
            // Takes the first output using this divider index, or null when none use it.
            var clk = (from o in Design.Config.Outputs.Items
                       where o.N_Divider == index
                       select o).FirstOrDefault();
            // An ordinary design always labels the divider "N" plus its index, such as "N1".
            if (!Design.Is_FOTF_Franken_Design)
            {
                return "N" + index;
            }
            // With no output on this divider, or an output whose Alt_Plan_Number is 0, the label
            // ends in "A", such as "N1A".
            if (clk == null || (clk != null && clk.Alt_Plan_Number == 0))
            {
                return "N" + index + "A";
            }
            // An alternate-plan output takes its N index from its base clock, followed by "B(" and
            // the plan number, such as "N0B(2" for base divider 0 and plan 2.
            return "N" + ((SiMock1ClockOutputConfig)clk.Alt_Plan_Base_Clock).N_Divider.Value + "B(" + clk.Alt_Plan_Number.Value;
        }
    }
}
