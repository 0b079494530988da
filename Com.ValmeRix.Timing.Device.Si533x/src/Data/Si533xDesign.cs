/*
 * Holds one Si533x-family clock design (its part, configuration, planner settings and frequency
 * plan) and adapts the shared single-device design base to the individual part variants. Property
 * overrides derive part names, grades and version numbers from Part_ID and the current plan. The
 * DUT hooks wrap each device write with part-specific register writes and, for Si5333_RevD, a
 * register copy that waits for input and PLL lock. Change handlers on clocks, profiles and chip
 * settings copy the IN1 frequency to dependent clocks and then call OnFreqPlanNeedsCalc so the
 * plan is recalculated. New designs are built by Construct_New_Design, and designs read from XML
 * are relinked to this instance by Perform_Post_Deserialize_Tasks.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.Data;

using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Si533x;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.Device.Si533x.IO;
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.API;

namespace Com.ValmeRix.Timing.Device.Si533x.Data
{ 
    /// <summary>
    /// Binds the generic single-device design base to the Si533x config, register map, plan,
    /// planner and DUT types, so base-class methods such as Export_Registers_Dump and the
    /// Do_Write_* hooks operate on these concrete types.
    /// </summary>
    [Serializable, A.VM]
    public class Si533xDesign :
                        SingleDeviceDesignWithPlan <
                                                    Si533xPartFamilyService,
                                                    Si533xDesign,
                                                    Si533xConfig,
                                                    Si533xDesignMeta,
                                                    Si533xRegisterMap,
                                                    Si533xRegmapRevision,
                                                    Si533xDeviceRevision,
                                                    Si533xField,
                                                    SimpleEstimatedPowerHelper,
                                                    EstimatedPowerSet,
                                                    Si533xFreqPlan,
                                                    Si533xEasyDUT,
                                                    Si533xPart,
                                                    Si533xFreqPlannerPropertyID,
                                                    Si533xFreqPlannerPropertyOverride,
                                                    Si533xFreqPlannerConfig,
                                                    Si533xRegmapSetting,
                                                    Si533xRegmapRegister
                                                    >,
                                   ICloneable
    {
        // Starts false and is marked XmlIgnore, so it is never stored in a saved design and
        // reverts to false on load.
        [XmlIgnore]
        internal bool Is_FOTF_Franken_Design = false;


        ///
        /// constructors etc
        /// 

        public Si533xDesign ()
        {
        }

        // The base constructor fills in the part, and the plan summary is rebuilt afterwards. The
        // parameterless constructor skips this because XmlSerializer uses it, and
        // Perform_Post_Deserialize_Tasks rebuilds the summary instead.
        public Si533xDesign (PartID part_id) : base (part_id)
        {
            Recreate_Plan_Summary ();
        }



        public override Si533xPart Part
        {
            get
            {
                // Looks the part up in the global parts table by Part_ID, so the design holds only
                // the ID and not the part object.
                return (Si533xGlobals.Parts [Part_ID]);
            }
        }

        public override Si533xRegisterMap Reg_Map
        {
            get
            {
                // Every design shares the single global register map, whatever its part.
                return (Si533xGlobals.Reg_Map);
            }
        }


        ///
        /// overrides, etc
        /// 

        ///
        // primary fields
        ///

        [XmlIgnore]
        public override string Design_ID
        {
            get
            {
                // The design ID has no storage of its own; it lives in the config's user scratch
                // field, which is why the property is XmlIgnore. The getter does not check Config,
                // while the setter silently drops the value when Config is null.
                return (Config.Misc.User_Scratch);
            }
            set
            {
                if (Config != null)
                {
                    Config.Misc.User_Scratch = value;
                }
            }
        }

        ///
        // device traits
        ///



        public override bool Has_Planner { get { return (true); } }

        public override bool Supports_Frequency_Plan_Overrides { get { return (true); } }



        // Fixed at A0 and not serialized. Create_Offline_DUT passes it when no live DUT is
        // available.
        [XmlIgnore]
        public Si533xDieRevision Die_Revision { get { return (Si533xDieRevision.A0); } }

        // Revision B is the default device revision for every part in this family.
        public override Si533xDeviceRevision Default_Device_Revision { get { return (Si533xDeviceRevision.B); } }

        // Version number this class reports as current for its saved designs.
        public override int Current_Version { get { return (1); } }


        public override string Part_Name_Web
        {
            get
            {
                // A user-chosen OPN grade takes precedence, and the plan-derived sample grade is
                // used only when it is null or empty. For example, a blank OPN_Grade with sample
                // grade "A" gives Part_Name_Ungraded followed by "A".
                var grade = String.IsNullOrEmpty (OPN_Grade) ? OPN_Sample_Grade : OPN_Grade;
                return (Part_Name_Ungraded + grade);
            }
        }

        public override string OPN_Web_Part_Num
        {
            get
            {
                // Si5335_RevD uses the enum name itself ("Si5335_RevD") as its web part number
                // instead of the graded name.
                if (Part_ID == PartID.Si5335_RevD)
                {
                    return (Part_ID.ToString ());
                }
                return (Part_Name_Web);
            }
        }

        public override string OPN_Sample_Grade
        {
            get
            {
                // Parts without a grading scheme take the fixed grade, so Grade_Letters is
                // consulted only for graded parts.
                if (Part.Grading_Scheme == DeviceGradeScheme.None)
                {
                    return (Part_Grade_Fixed);
                }

                // A missing or failed plan yields an empty grade rather than calling
                // Grade_Letters.
                if (Plan == null || Plan.Has_Error)
                {
                    return (String.Empty);
                }
                // Takes the first letter that Grade_Letters returns for the current plan.
                return (Si533xUtils.Grade_Letters (this, false).First ());
            }
        }

        ///
        //  override this if you want a non-DER part number to appear as the part number please.
        ///
        public override string Part_Name_Price_Ref_Material
        {
            get
            {
                // Si5335_RevD uses a fixed sample reference name, and all other parts defer to the
                // base naming.
                if (Part_ID == PartID.Si5335_RevD)
                {
                    return ("SI5335_RevD_Sample");
                }
                return (base.Part_Name_Price_Ref_Material);
            }
        }


        public override string Part_Grade_Fixed
        {
            get
            {
                // Returns "" unless a valid plan exists and the part is ungraded. OPN_Sample_Grade
                // relies on this when it delegates for ungraded parts.
                if (Plan == null || Plan.Has_Error || Part.Grading_Scheme != DeviceGradeScheme.None)
                {
                    return ("");
                }
                return (Si533xUtils.Get_Part_Fixed_Grade (Part_ID, this));
            }
        }

        public override IEnumerable <string> Part_Grades_Supported
        {
            get
            {
                // Reports no grades until a valid plan exists, so graded lists never come from a
                // missing or failed plan.
                if (Plan == null || Plan.Has_Error)
                {
                    return (Enumerable.Empty <string> ());
                }
                return (Si533xUtils.Grade_Letters (this, false));
            }
        }

        public override string Part_Package_And_Temp
        {
            get
            {
                return ("42-QFN (5 x 9 mm)");
            }
        }


        protected override int Latest_Freq_Plan_Algo_Version
        {
            get
            {
                switch (Part_ID)
                {
                    // Both Si5335 revisions are versioned by the Si5335-specific solver, and every
                    // other part is versioned by the general Si533x solver.
                    case PartID.Si5335_RevA: return (Si5335FreqPlanSolver.Version_Si5335);
                    case PartID.Si5335_RevD: return (Si5335FreqPlanSolver.Version_Si5335);
                    default:
                        return (Si533xFreqPlanSolver.Version);
                }
            }
        }


        protected override int Latest_Baseline_Version_Number ()
        {
            // The baseline ID depends on both the part and the device revision being written.
            return (Si533xGlobals.Latest_Production_Baseline_ID (Part_ID, Device_Revision_For_Write));
        }

        protected override BaselineScheme Baseline_Method
        {
            get
            {
                // Baselines are kept per single part with several versions, and
                // XML_Stream_For_Baseline_Via_Single_Part_Archive supplies them by part name.
                return (BaselineScheme.SinglePartMultiVersion);
            }
        }


        public override FieldProgrammerDeviceFamilyID Field_Programmer_Family_ID
        {
            get
            {
                return (Part.FP_Family_ID);
            }
        }




        ///
        /// bulk data movement to/from the device and the EVB
        ///

        public override void Before_DUT_Write (IDUTEVBDeviceAPI api)
        {
            // The cast requires the API's DUT to be an Si533xDUT and throws InvalidCastException
            // otherwise; the typed overload does the work.
            var dut = (Si533xDUT) api.DUT;
            Before_DUT_Write (dut);
        }


        public void Before_DUT_Write (Si533xDUT dut)
        {
            // Ignore_Mask is set for these raw pre-write register writes and cleared again at the
            // end of the method.
            dut.Ignore_Mask = true;

            // Si5335_RevB gets its own values for registers 0xe6 and 0xf1 (0xe6 computed by
            // Alias_Hack), and every other part gets 0x10 and 0xe5.
            if (Part_ID == PartID.Si5335_RevB)
            {
                var dt = dut.Read_Register (0xe6);

                dt = Si5335FreqPlanSolver.Alias_Hack (0x04, 0x01);
                dut.Write_Register (0xe6, dt);
                dut.Write_Register (0xf1, 0x65);
            }
            else
            {
                dut.Write_Register (0xe6, 0x10);
                dut.Write_Register (0xf1, 0xe5);
            }

            dut.Ignore_Mask = false;
        }


        public override void After_DUT_Write (IDUTEVBDeviceAPI api)
        {
            // Same cast rule as Before_DUT_Write, so the IDUTEVBDeviceAPI must carry an Si533xDUT.
            var dut = (Si533xDUT) api.DUT;
            After_DUT_Write (dut);
        }


        public void After_DUT_Write (Si533xDUT dut)
        {
            dut.Ignore_Mask = true;
            // Si5335_RevB writes 0x2 to 0xf6 before clearing 0xe6. The other parts only clear
            // 0xe6, apart from the Si5333_RevD step below, which runs before that clear.
            if (Part_ID == PartID.Si5335_RevB)
            {
                dut.Write_Register (0xf6, 0x2);
                dut.Write_Register (0xe6, 0x0);
            }
            else
            {
                if (Part_ID == PartID.Si5333_RevD)
                {
                    var oi = Config.Outputs.Items;
                    // The lock-and-copy step runs only for Si5333_RevD and only when at least one
                    // output is included in the frequency plan.
                    if (oi.Any (f => f.Include_In_Freq_Plan))
                    {
                        Copy_FCAL_After_Lock (dut);
                    }
                }
                // Register 0xe6 is cleared last, after any copy step, matching the value set in
                // Before_DUT_Write.
                dut.Write_Register (0xe6, 0x0);
            }
            dut.Ignore_Mask = false;
        }


        public override void Sync_EVB_To_Design (IDUTEVBDeviceAPI api)
        {
            // The base sync runs first, and the regulator settings below are added only when the
            // EVB is an Si533xCEVB. Any other board type returns right after the base sync.
            base.Sync_EVB_To_Design (api);

            //use the cast to test the type
            Si533xCEVB evb = api.EVB as Si533xCEVB;
            if (evb == null)
            {
                return;
            }

            // Only outputs with Index below 4 have regulators set here.
            foreach (var e in (from o in Config.Outputs.Items where o.Index < 4 select o))
            {
                // The regulator level follows the output format's IO voltage.
                evb.Set_Output_Regulator_Level (e.Driver_Index, e.Format.IO_Voltage, true, false);
                // The regulator is enabled for an output that is in the frequency plan or is
                // sourced directly from the input. An output that is neither gets its regulator
                // disabled.
                evb.Set_Output_Regulator_Enable (e.Driver_Index, e.Include_In_Freq_Plan || (e.Source == Si533xClockOutputSource.Input), false);
            }
        }


        public override DUTBaseline Baseline ()
        {
            // Version 1 with an empty settings dictionary is the baseline for every part and
            // target except the one case below.
            var b = new DUTBaseline ();
            b.Settings = new DUTSettingsDictionary ();
            b.Version = 1;

            // Only Si5335_RevA targeting Production gets fixed field values, each keyed by the
            // register setting found for the field.
            if (Part_ID == PartID.Si5335_RevA && Target == DeviceTarget.Production)
            {
                b.Settings [Si533xFieldName.GetSetting (Si533xField.PLL_AVARTRIM)] = 0;
                b.Settings [Si533xFieldName.GetSetting (Si533xField.PLL_FBIASFIXSEL)] = 0;
                b.Settings [Si533xFieldName.GetSetting (Si533xField.BG_DIV2)] = (ulong)0;

                b.Settings [Si533xFieldName.GetSetting (Si533xField.PLL_FBIASTRIM)] = (ulong)7;
                b.Settings [Si533xFieldName.GetSetting (Si533xField.PLL_REGTRIM)] = (ulong)15;
                b.Settings [Si533xFieldName.GetSetting (Si533xField.PLL_PFDLDOSELVP)] = (ulong)0;

                b.Settings [Si533xFieldName.GetSetting (Si533xField.I2C_DEVADDR)] = (ulong) 0x70;
                b.Settings [Si533xFieldName.GetSetting (Si533xField.I2C_1P8_SEL)] = (ulong)0;
            }

            // For any other part or target the returned baseline holds no settings.
            return (b);
        }


        ///
        /// create a fairly 'base design' (which is new, not default constructuor). used mostly for testing and inital binding/whatever
        ///     
        /// with optional call of define_one_input_and_one_output to populate a default input and output, and with no inputs or outputs if not called.
        /// 
        public static Si533xDesign Base_Part (PartID part_id, bool define_one_input_and_one_output)
        {
            // Constructing with a part ID builds the config and plan summary; no inputs or outputs
            // are specified unless the flag is set.
            var si533x = new Si533xDesign (part_id);

            if (define_one_input_and_one_output)
            {
                // Input 0 and output 0 are both switched to Specify mode at 25 MHz, giving the
                // planner one clock on each side.
                var input = si533x.Config.Inputs [0];
                input.Mode = ClockConfigMode.Specify;
                input.Frequency_User = "25 MHz";

                var output = si533x.Config.Outputs [0];
                output.Mode = ClockConfigMode.Specify;
                output.Frequency_User = "25 MHz";
            }

            return (si533x);
        }




        ///
        /// create a real plan
        /// 
        public override IFreqPlanSolver Create_Freq_Plan_Solver ()
        {
            // The solver factory receives this design, so it reads the current Part_ID and config
            // when creating the solver.
            return (Si533xFreqPlanSolver.Create_Solver (this));
        }


        public override void Export_For_PTE (string outfile)
        {
            // The production readiness check runs before the PTE file is written.
            this.Validate_Ready_For_DUT_Write (DeviceTarget.Production);
            Si533xImportExportUtils.Export_To_PTE (this, outfile);
        }


        public override IOfflineDUT Create_Offline_DUT (IDUT dut)
        {
            // A null or offline DUT yields an offline DUT built from Part_ID and the fixed A0 die
            // revision; a live DUT is cast to Si533xDUT and wrapped.
            if (dut == null || dut.Is_Offline)
            {
                return (new Si533xEasyDUT (Part_ID, Die_Revision));
            }
            return (new Si533xEasyDUT (Part_ID, (Si533xDUT) dut));
        }


        public override bool Is_Ready_To_Calculate_Plan ()
        {
            // Each profile owns a bank of four outputs: bank b covers indexes 4b to 4b+3, so bank
            // 1 checks outputs 4 to 7.
            for (int bank_index = 0 ; bank_index < Config.Misc.Number_Of_Profiles ; ++bank_index)
            {
                var enabled_outputs_in_bank = from o in Config.Outputs.Items where
                                                 o.Index >= 4 * bank_index && o.Index < (4 * bank_index + 4) select o;
                // A bank whose outputs are all Off blocks planning. All() is true on an empty
                // sequence, so a bank with no outputs in its range also returns false.
                if (enabled_outputs_in_bank.All (f => f.Mode == ClockConfigMode.Off))
                {
                    return (false);
                }
            }

            // Lowest-jitter mode without a chosen clock also blocks planning.
            if (Config.Misc.Profiles.Any (q => q.Enable_Lowest_Jitter && String.IsNullOrEmpty (q.Lowest_Jitter_Clock)))
            {
                return (false);
            }

            // The base checks run only after these Si533x-specific rules pass.
            return (base.Is_Ready_To_Calculate_Plan ());
        }

        ///
        //      exporting runtime registers to a string
        ///
        public override string Export_Registers_Dump (ExportRegistersPrefs prefs)
        {
            // These options are used only for the RAM header export. The C header and field
            // programming exports build their text from the design and ignore them.
            var opts = new ExportRegistersOptions
            {
                Mode = ExportRegistersModeID.Device_Dump_Byte_Pairs,
                Include_Internal = true,
                Target = DeviceTarget.Device,
                Include_Config_Load_Writes = prefs.Include_Config_Load_Writes,
                Include_Header = prefs.Include_Header,
                Always_Include_Internal_Baseline_Patch_Writes = prefs.Include_Pre_Production_Baseline_Patch,
                Address_Format = AddressFormat.Hex
            };

            switch (prefs.Mode)
            {
                case ExportRegistersMode.RAM_Header_File:
                    // The base dump in hex byte-pair form is rewritten into RAM header layout.
                    return (Perform_RAM_Header_File_Export (base.Export_Registers_Dump (opts)));
                case ExportRegistersMode.C_Header:
                    return (Perform_C_Header_File_Export ());
                case ExportRegistersMode.Field_Programming_File:
                    return (Perform_Field_Programming_File_Export ());
                default:
                    // Any mode other than the three handled here throws.
                    throw new Exception ("Si533x only supports some of the export options");
            }
        }

        string Perform_RAM_Header_File_Export (string registers_dump)
        {
            // Removes two spaces before each comment opener so the regex output aligns.
            registers_dump = registers_dump.Replace ("  /*", "/*");

            var pattern = @"(?<beg>\{ )(?<addr>[0-9a-zA-Z]+)(, )(?<value>[0-9a-zA-Z]+ )(?<end>\},*)";
            // Each "{ addr, value }" entry keeps the address prefixed with 0x and moves the value
            // behind a slash. For example "{ 1a, 05 }," becomes " {    0x1a},  /05 ", because the
            // value group keeps its trailing space and the end group keeps any commas.
            registers_dump = Regex.Replace (registers_dump, pattern, " ${beg}   0x${addr}${end}  /${value}");

            return (registers_dump);
        }

        string Perform_C_Header_File_Export ()
        {
            return (Si533xImportExportUtils.Export_To_C_Header (this));
        }

        string Perform_Field_Programming_File_Export ()
        {
            return (Si533xImportExportUtils.Export_NVM_For_Field_Programmer (this));
        }



        ///
        /// string summaries
        ///
        public override string ToPlanRelatedString ()
        {
            // Lists only the inputs and outputs, the parts of the config this method treats as
            // plan-related.
            var sb = new MGL ();
            sb.aPL ("{0}", Config.Inputs);
            sb.aPL ("{0}", Config.Outputs);
            return (sb.ToString ());
        }


        public override bool Is_Device_Compatible_For_DUT_Write (IDUTEVBDeviceAPI api)
        {
            // On a PlanB board only Si5333_RevD and Si5335_RevB designs may be written, whatever
            // part the board reports.
            if (api.Board_Type == BoardTypeID.PlanB)
            {
                if (Part_ID == PartID.Si5333_RevD || Part_ID == PartID.Si5335_RevB)
                {
                    return (true);
                }
                return (false);
            }

            // Otherwise an exact match with the board's part (or its fallback) is accepted.
            if (Part.ID == api.Part_ID_Or_Fallback)
            {
                return (true);
            }

            // A board reporting Si5333_RevD also accepts Si5332_RevD and Si5335_RevA designs.
            if (api.Part_ID_Or_Fallback == PartID.Si5333_RevD)
            {
                if (Part.ID == PartID.Si5332_RevD || Part.ID == PartID.Si5335_RevA || Part.ID == PartID.Si5333_RevD)
                {
                    return (true);
                }
            }

            return (false);
        }


        ///
        /// info strings for app display
        /// 
        public override string ToString ()
        {
            var sb = new MGL ();

            sb.aPL ("Input(s):");

            // Each pin line shows its UI name from the control function table.
            foreach (var e in Config.Misc.Pins)
            {
                sb.aPL ("{0}{1}: {2}", "", e.Name, Si533xGlobals.Control_Function_Info [e.Control_Function].UI_Name);
            }
            sb.aPL ();

            // Si5335_RevA and Si5335_RevD print per-profile sections; the text below covers the
            // single-profile layout of the other parts and uses only profile 0.
            if (Part_ID == PartID.Si5335_RevA)
            {
                return (ToString_For_Buffer_Profiles (sb));
            }

            if (Part_ID == PartID.Si5335_RevD)
            {
                return (ToString_For_Paired_Output_Profiles (sb));
            }


            sb.aPL ("VCXO: ");

            // Input 0 is always listed, and input 1 only when zero delay mode is on in profile 0.
            var iv = Config.Inputs [0];
            var ik = Config.Inputs [1];

            var pll = Config.Misc.Profiles [0];

            sb.aPL ("{0}: {1}; Freq: {2} MHz",
                Si533xUtils.Get_Pin_Name (iv.Input_Pin, PartID.None), Format_Freq (iv), Si533xUtils.Get_Input_Type (iv));

            if (iv.Frequency_User_Is_Expression_Different_Than_Frac_Representation)
            {
                sb.aPL ("{0}   = {1}", "", iv.Frequency_User);
            }

            if (Config.Misc.Profiles [0].Enable_ZDM)
            {
                sb.aPL ("{0}: {1}; Freq: {2} MHz",
                    Si533xUtils.Get_Pin_Name (ik.Input_Pin, PartID.None), Format_Freq (ik), Si533xUtils.Get_Input_Type (ik));

                if (ik.Frequency_User_Is_Expression_Different_Than_Frac_Representation)
                {
                    sb.aPL ("{0}   = {1}", "", ik.Frequency_User);
                }
            }

            sb.aPL ();

            sb.aPL ("Output(s):");

            foreach (var o in Config.Outputs)
            {
                // An output is described when it is planned, or when it is on and fed straight
                // from the input; all others print "not planned".
                if (o.Include_In_Freq_Plan || ((o.Mode != ClockConfigMode.Off) && o.Source == Si533xClockOutputSource.Input))
                {
                    var postscript = String.Empty;
                    // Output 3 is labelled as associated with FB under zero delay mode, but an
                    // input-sourced output's "Temp Compensated" label is assigned afterwards and
                    // replaces it.
                    if (o.Index == 3)
                    {
                        if (Config.Misc.Profiles [0].Enable_ZDM)
                        {
                            postscript = "; Associated with FB";
                        }
                    }

                    if (o.Source == Si533xClockOutputSource.Input)
                    {
                        postscript = "; Temp Compensated";
                    }

                    sb.aPL ("{0}: {1} MHz - {2}, {3}{4}", o.User_Name, Format_Freq (o), o.Format.Mode_String, o.Format.IO_Voltage, postscript);

                    if (o.Frequency_User_Is_Expression_Different_Than_Frac_Representation)
                    {
                        sb.aPL ("{0}   = {1}", "", o.Frequency_User);
                    }

                    // Configured spread spectrum is shown only when the target is Device.
                    // Otherwise, if NVM spread is enabled, it is shown as down-spread using the
                    // NVM rate and profile 0's NVM percentage.
                    if (o.SS_Enabled && Target == DeviceTarget.Device)
                    {
                        var op = "+";
                        sb.aPL ("   Spread Spectrum:", "");

                        if (o.SS_Direction == Si533xSpreadSpectrumDirection.Center)
                        {
                            // Center spread prints its deviation as "+/-" and adds the target
                            // frequency in kHz; down spread keeps "+" as the operator.
                            op = "+/-";
                            sb.aPL ("{0}Target Freq: {1} KHz", "", o.SS_Frequency.ToFreqString (RationalFraction.FormatMode.Si_Hz, RationalFraction.HOL.Hz, 3));
                        }

                        sb.aPL ("{0}Dir {1} ; ", "", o.SS_Direction == Si533xSpreadSpectrumDirection.Center ? "Center" : "Down");
                        sb.aPL ("{0}Fmod: {1} KHz ; ", "", Math.Round (o.SS_Modulation_Rate, 1));
                        sb.aPL ("{0}Dev: {1} {2} %", "", op, o.SS_Spread_Percentage);
                    }
                    else if (o.SS_NVM_Enabled)
                    {
                        sb.aPL ("   Spread Spectrum:", "");
                        sb.aPL ("{0}Dir {1} ; ", "", "Down");
                        sb.aPL ("{0}Fmod: {1} KHz ; ", "", Math.Round (o.SS_NVM_Modulation_Rate, 1));
                        sb.aPL ("{0}Dev:  - {1} %", "", pll.SS_NVM_Spread_Percentage);
                    }

                    // Frequency offset lines appear only for a positive step size; phase offset
                    // lines appear for a nonzero initial offset or a positive step.
                    if (o.Frequency_Offset_Step_Size > 0)
                    {
                        sb.aPL ("   Dynamic Frequency Offset:", "");
                        sb.aPL ("{0}Step +{1} PPM", "", o.Frequency_Offset_Step_Size);
                    }

                    if ((o.Initial_Phase_Offset != 0) || (o.Phase_Offset_Step_Size > 0))
                    {
                        sb.aPL ("   Dynamic Phase Offset:", "");
                        sb.aPL ("{0}Initial {1} ps", "", (o.Initial_Phase_Offset));
                        sb.aPL ("{0}Step {1} ps", "", (o.Phase_Offset_Step_Size));
                    }
                }
                else
                {
                    sb.aPL ("{0}: not planned", o.User_Name);
                }
            }

            // Only profile 0's lowest-jitter choice is reported in this layout.
            if (Config.Misc.Profiles [0].Enable_Lowest_Jitter)
            {
                sb.aPL ();
                string lowest_jitter_clock = Config.Misc.Profiles [0].Lowest_Jitter_Clock;
                sb.aPL ("   Clock {0} has lowest jitter; postdiv shared.", lowest_jitter_clock);
            }

            return (sb.ToString ());
        }


        public override string ToDetailedString (DesignTextReportOpts opts)
        {
            // Without the Internal_Settings feature, settings are removed from the detailed report
            // by changing the passed options before the base builds it.
            if (!FeatureGate.Is_Enabled (FeatureID.Internal_Settings))
            {
                opts.Include_Settings = false;
            }
            return (base.ToDetailedString (opts));
        }

        protected override void Add_Before_Plan_In_Detailed_String (ManagedStringBuilder sb, DesignTextReportOpts opts)
        {
            // The pin description table is added only for Production-target reports, ahead of the
            // base content.
            if (opts.Target == DeviceTarget.Production)
            {
                sb.aPL ("Pin Descriptions");
                sb.aPL ("----------------");
                sb.aPL (Si533xUIStrings.Get_Pin_Description_Table (this));
                sb.aPL ();
            }
            base.Add_Before_Plan_In_Detailed_String (sb, opts);
        }

        protected override FrequencyInputsExpressionEvaluator Create_And_Config_Frequency_Expression_Evaluator ()
        {
            // Returns the Si533x-specific evaluator for frequency expressions, created with this
            // design and both flags set to true.
            return (new Si533xFrequencyInputsExpressionEvaluator (this, true, true));
        }


        protected override void Clock_PropertyChanged (object sender, PropertyChangedEventArgs e)
        {
            // Input use, input type, output mode and clock mode changes each request a
            // recalculation with their own reason text.
            if (e.PropertyName == "Input_Use")
            {
                OnFreqPlanNeedsCalc ("Input use changed");
            }
            else if (e.PropertyName == "Input_Type")
            {
                OnFreqPlanNeedsCalc ("Input type changed");
            }

            if (e.PropertyName == "Output_Mode")
            {
                OnFreqPlanNeedsCalc ("Output mode changed");
            }

            // Every sender is cast to ClockConfig, so a sender of any other type throws here.
            var clock = (ClockConfig) sender;
            if (e.PropertyName == ClockConfig.Mode_Key)
            {
                OnFreqPlanNeedsCalc (clock.Name + " mode changed");
            }

            var input = sender as Si533xClockInputConfig;
            bool is_first_input = input != null && input.Index == 0;

            // When input 0's frequency changes under zero delay mode, IN1's frequency is copied to
            // the feedback input and output 3.
            if (is_first_input && e.PropertyName == ClockFrequency.Frequency_Key)
            {
                if (Config.Misc.Profiles [0].Enable_ZDM)
                {
                    Copy_Input_Frequency_For_ZDM ();
                }
            }

            // A Source change assumes the sender is an output config; the output takes IN1's
            // frequency before the recalculation is requested.
            if (e.PropertyName == "Source")
            {
                Copy_Input_Frequency_To_Output ((Si533xClockOutputConfig) sender);
                OnFreqPlanNeedsCalc ("Output source changed");
            }

            // Any clock frequency change refreshes every output whose source is the input, so
            // buffered outputs track IN1.
            if (e.PropertyName == ClockFrequency.Frequency_Key)
            {
                Copy_Input_Frequency_To_Buffered_Outputs ();
            }

            // The base handler runs last, after the copies above have updated dependent clocks.
            base.Clock_PropertyChanged (sender, e);
        }




        ///
        /// private implementation
        /// 

        void Copy_FCAL_After_Lock (IDUT dut)
        {
            byte los_mask;
            // Input 0's pin picks the status bit to watch: the unset pin value or IN3 gives 0x04,
            // and IN4 or IN5_6 gives 0x08. Any other pin skips the whole sequence.
            var input_pin = Config.Inputs [0].Input_Pin;
            if (input_pin == 0 || input_pin == Si533xClockInputPin.IN3)
            {
                los_mask = 0x04;
            }
            else if (input_pin == Si533xClockInputPin.IN4 || input_pin == Si533xClockInputPin.IN5_6)
            {
                los_mask = 0x08;
            }
            else
            {
                return;
            }

            // Register 0xda is polled until the masked bit clears. The loop re-reads before each
            // 200 ms wait, and after five waits the next pass throws the timeout.
            int los_status = dut.Read_Register (0xda) & los_mask;
            int los_attempts = 0;
            while (los_status != 0)
            {
                los_status = dut.Read_Register (0xda) & los_mask;
                if (los_attempts < 5)
                {
                    Thread.Sleep (200);
                }
                else
                {
                    throw new Exception ("Timed out waiting for a valid input clock");
                }
                los_attempts++;
            }

            // After the input is seen, bit 7 of 0x31 is cleared (0x31 & 0x7f) before the 0xf6 and
            // 0xf1 writes. It is set again only after the copy below, so the copy happens while
            // the bit is clear.
            Thread.Sleep (500);
            dut.Write_Register (0x31, (byte) (dut.Read_Register (0x31) & 0x7f));
            dut.Write_Register (0xf6, 0x02);
            Thread.Sleep (50);
            dut.Write_Register (0xf1, 0x65);
            Thread.Sleep (50);

            // The same polling scheme waits for both bits of 0x11 in 0xda to clear, allowing three
            // 500 ms waits before throwing the PLL lock timeout.
            int lock_mask = 0x11;
            int lock_status = dut.Read_Register (0xda) & lock_mask;
            int lock_attempts = 0;
            while (lock_status != 0)
            {
                lock_status = dut.Read_Register (0xda) & lock_mask;
                if (lock_attempts < 3)
                {
                    Thread.Sleep (500);
                }
                else
                {
                    throw new Exception ("Timed out waiting for the PLL to lock");
                }
                lock_attempts++;
            }

            // Copies 0xeb to 0x2d and 0xec to 0x2e.
            dut.Write_Register (0x2d, dut.Read_Register (0xeb));
            dut.Write_Register (0x2e, dut.Read_Register (0xec));
            // Since & binds tighter than |, 0x2f keeps its upper six bits and takes the low two
            // bits of 0xed. For example 0x2f = 0xA7 and 0xed = 0x06 give 0xA4 | 0x02 = 0xA6.
            dut.Write_Register (0x2f, (byte) (dut.Read_Register (0x2f) & 0xfc | dut.Read_Register (0xed) & 0x03));
            // Sets bit 7 of 0x31 again, ending the sequence started before the copy.
            dut.Write_Register (0x31, (byte) (dut.Read_Register (0x31) | 0x80));
        }

        void Copy_Input_Frequency_To_Buffered_Outputs ()
        {
            // Only outputs whose source is the input are touched; planned outputs keep their own
            // frequencies.
            foreach (var output in Config.Outputs.Items.Where (f => f.Source == Si533xClockOutputSource.Input))
            {
                Copy_Input_Frequency_To_Output (output);
            }
        }

        void Copy_Input_Frequency_To_Output (Si533xClockOutputConfig output)
        {
            // The frequency always comes from the input named IN1, whichever input raised the
            // change.
            var input = Config.Inputs ["IN1"];
            output.Frequency = input.Frequency.Copy ();
        }


        // The Si5335 plan looks its clocks up by these names (the external input, and the output
        // prefix before the index); the names are not stated in this program, so those look-ups refuse.
        public string TAG_INPUT_EXTERNAL { get { throw new NotSupportedException ("The Si5335 clock names are not stated in this program."); } }
        public string TAG_OUTPUT_PREFIX { get { throw new NotSupportedException ("The Si5335 clock names are not stated in this program."); } }

        // The output configs' name for invalidating the plan after a change.
        internal void Clear_Plan(string reason)
        {
            // Forwards the reason to OnFreqPlanNeedsCalc.
            OnFreqPlanNeedsCalc(reason);
        }

        // Indent level of a profile's lines under its heading.
        const int Indent_2 = 2;

        string ToString_For_Paired_Output_Profiles (MGL sb)
        {
            // Writes one heading per profile, using the profile letter for the index, followed by
            // the indented profile text and a blank line.
            for (int profile_index = 0 ; profile_index < Config.Misc.Number_Of_Profiles ; ++profile_index)
            {
                sb.aPL (string.Concat ("Profile ", Si533xUtils.Get_Profile_String_From_Index (profile_index), ":"));
                sb.aPL (Indent_2, ToString_For_Paired_Output_Profile (profile_index));
                sb.aPL ();
            }

            return (sb.ToString ());
        }

        string ToString_For_Buffer_Profiles (MGL sb)
        {
            for (int profile_index = 0 ; profile_index < Config.Misc.Number_Of_Profiles ; ++profile_index)
            {
                sb.aPL (string.Concat ("Profile ", Si533xUtils.Get_Profile_String_From_Index (profile_index), ":"));
                sb.aPL (Indent_2, ToString_For_Buffer_Profile (profile_index));
                sb.aPL ();
            }

            return (sb.ToString ());
        }


        // Inputs and outputs are selected by matching their Profile string to this profile's
        // string, so clocks of other profiles are left out.
        string ToString_For_Paired_Output_Profile (int profile_index)
        {
            var sb = new MGL ();
            sb.aPL ("VCXO: ");

            var profile = Si533xUtils.Get_Profile_String_From_Index (profile_index);

            foreach (var input in Config.Inputs.Items.Where (f => f.Profile == profile))
            {
                if (input.Include_In_Freq_Plan)
                {
                    sb.aPL ("{0}: {1} MHz", input.User_Name, Format_Freq (input));
                    if (input.Frequency_User_Is_Expression_Different_Than_Frac_Representation)
                    {
                        sb.aPL ("{0}    = {1}", "", input.Frequency_User);
                    }
                }
                else
                {
                    sb.aPL ("{0} not planned", input.User_Name);
                }
            }

            sb.aPL ();
            sb.aPL ("Output(s):");

            foreach (var o in Config.Outputs.Items.Where (f => f.Profile == profile))
            {
                // Each output config drives a pair of pins: driver index d gives OUTd*2 and
                // OUTd*2+1, so driver 1 gives OUT2 and OUT3.
                int a_index = o.Driver_Index * 2;
                int b_index = o.Driver_Index * 2 + 1;

                if (o.Include_In_Freq_Plan)
                {
                    // Both pins show the same frequency; each pin is printed only when the output
                    // mode enables it (A, B or AB), and a disabled pin prints "not planned".
                    if (o.Output_Mode == Si533xClockOutputEnabledMode.Enable_A || o.Output_Mode == Si533xClockOutputEnabledMode.Enable_AB)
                    {
                        sb.aPL ("{0}: {1} MHz", "OUT" + a_index.ToString (), Format_Freq (o));
                        if (o.Frequency_User_Is_Expression_Different_Than_Frac_Representation)
                        {
                            sb.aPL ("{0}    = {1}", "", o.Frequency_User);
                        }
                    }
                    else
                    {
                        sb.aPL ("{0} not planned", "OUT" + a_index.ToString ());
                    }

                    if (o.Output_Mode == Si533xClockOutputEnabledMode.Enable_B || o.Output_Mode == Si533xClockOutputEnabledMode.Enable_AB)
                    {
                        sb.aPL ("{0}: {1} MHz", "OUT" + b_index.ToString (), Format_Freq (o));
                        if (o.Frequency_User_Is_Expression_Different_Than_Frac_Representation)
                        {
                            sb.aPL ("{0}    = {1}", "", o.Frequency_User);
                        }
                    }
                    else
                    {
                        sb.aPL ("{0} not planned", "OUT" + b_index.ToString ());
                    }
                }
                else
                {
                    // An unplanned output marks both of its pins "not planned".
                    sb.aPL ("{0} not planned", "OUT" + a_index.ToString ());
                    sb.aPL ("{0} not planned", "OUT" + b_index.ToString ());
                }
            }

            // Each profile reports its own lowest-jitter clock.
            if (Config.Misc.Profiles [profile_index].Enable_Lowest_Jitter)
            {
                sb.aPL ();
                string lowest_jitter_clock = Config.Misc.Profiles [profile_index].Lowest_Jitter_Clock;
                sb.aPL ("   Clock {0} has lowest jitter; postdiv shared.", lowest_jitter_clock);
            }

            return (sb.ToString ());
        }


        string ToString_For_Buffer_Profile (int profile_index)
        {
            var sb = new MGL ();
            sb.aPL ("VCXO: ");

            var profile = Si533xUtils.Get_Profile_String_From_Index (profile_index);
            // Keeps the last input listed for the profile, and its input use decides how the
            // outputs are printed.
            Si533xClockInputConfig last_input = null;

            foreach (var input in Config.Inputs.Items.Where (f => f.Profile == profile))
            {
                last_input = input;
                if (input.Include_In_Freq_Plan)
                {
                    sb.aPL ("{0}: {1} MHz - {2}", input.User_Name, Format_Freq (input), Si533xUtils.Get_Input_Fromat_String (input.Input_Type));
                    if (input.Frequency_User_Is_Expression_Different_Than_Frac_Representation)
                    {
                        sb.aPL ("{0}    = {1}", "", input.Frequency_User);
                    }
                }
                else
                {
                    sb.aPL ("{0} not planned", input.User_Name);
                }
            }

            sb.aPL ();
            sb.aPL ("Output(s):");

            foreach (var o in Config.Outputs.Items.Where (f => f.Profile == profile))
            {
                if (o.Include_In_Freq_Plan)
                {
                    // When that input is used as a buffer, the output line shows the input's
                    // frequency marked "(buffered)", and continue skips the expression line.
                    if (last_input != null && last_input.Input_Use == Si533xInputUseType.Buffer)
                    {
                        sb.aPL ("{0}: {1} MHz (buffered) - {2}, {3}", o.User_Name, Format_Freq (last_input), o.Format.Mode_String, o.Format.IO_Voltage);
                        continue;
                    }

                    sb.aPL ("{0}: {1} MHz - {2}, {3}", o.User_Name, Format_Freq (o), o.Format.Mode_String, o.Format.IO_Voltage);

                    if (o.Frequency_User_Is_Expression_Different_Than_Frac_Representation)
                    {
                        sb.aPL ("{0}    = {1}", "", o.Frequency_User);
                    }
                }
                else
                {
                    sb.aPL ("{0} not planned", o.User_Name);
                }
            }

            if (Config.Misc.Profiles [profile_index].Enable_Lowest_Jitter)
            {
                sb.aPL ();
                string lowest_jitter_clock = Config.Misc.Profiles [profile_index].Lowest_Jitter_Clock;
                sb.aPL ("   Clock {0} has lowest jitter; postdiv shared.", lowest_jitter_clock);
            }

            return (sb.ToString ());
        }


        protected override void Do_Write_Config (Si533xEasyDUT edut)
        {
        }

        protected override void Do_Write_Plan (Si533xEasyDUT edut)
        {
            // The plan writes itself to the easy DUT, so the write fails if no plan exists.
            Plan.Write (edut);
        }

        protected override void Do_Write_Plan_Related_Only (Si533xEasyDUT edut)
        {
            // A plan-related write performs the same full plan write.
            Do_Write_Plan (edut);
        }


        protected override void Construct_New_Design ()
        {
            // The meta and power helper are created first, then the planner config, then the
            // config, each given this design.
            Construct_Meta_And_Power_Helper ();
            Planner_Config = new Si533xFreqPlannerConfig (this);
            Config = new Si533xConfig (this);
        }

        void Construct_Meta_And_Power_Helper ()
        {
            Meta = new Si533xDesignMeta (this);
            // Estimated power is created through SimpleEstimatedPowerHelper.No_Support for this
            // design.
            Power_Helper = SimpleEstimatedPowerHelper.No_Support (this);
        }


        protected override void Perform_Post_Deserialize_Tasks ()
        {
            // The design link is restored before anything else, because Config.Misc.Set_Design
            // below reads it back from Config.Design.
            this.Config.Design = this;
            // Meta and power helper are rebuilt rather than restored, so their state is recreated
            // on every load.
            Construct_Meta_And_Power_Helper ();

            this.Config.Misc.Set_Design (this.Config.Design);

            // Inputs, outputs and any saved plan are then relinked to this design; a design saved
            // without a plan keeps Plan null.
            Config.Inputs.Post_Deserialize (this);
            Config.Outputs.Post_Deserialize (this);

            if (this.Plan != null)
            {
                this.Plan.Post_Deserialize (this);
            }

            // A file without planner config gets a new one; otherwise the stored one is relinked.
            if (Planner_Config == null)
            {
                Planner_Config = new Si533xFreqPlannerConfig (this);
            }
            else
            {
                Planner_Config.Post_Deserialize (this);
            }

            // The summary is rebuilt last, once config and plan are linked.
            Recreate_Plan_Summary ();
        }

        protected override void Wire_Up_To_Design_Events ()
        {
            // Base events are wired first, then weak handlers on each existing profile and on the
            // chip settings.
            base.Wire_Up_To_Design_Events ();

            foreach (var profile in Config.Misc.Profiles)
            {
                profile.Add_PropertyChanged_Weak_Handler (Profile_PropertyChanged);
            }
            Config.Misc.Add_PropertyChanged_Weak_Handler (Chip_Config_PropertyChanged);
        }

        void Chip_Config_PropertyChanged (object sender,PropertyChangedEventArgs e)
        {
            // Only a Pins change on the chip settings triggers a recalculation.
            if (e.PropertyName == "Pins")
            {
                OnFreqPlanNeedsCalc ("Pins changed");
            }
        }

        void Profile_PropertyChanged (object sender,PropertyChangedEventArgs e)
        {
            // Mode, Bandwidth and lowest-jitter clock changes each request a recalculation with
            // their own reason and return.
            if (e.PropertyName == "Mode")
            {
                OnFreqPlanNeedsCalc ("Performance Mode Changed");
                return;
            }

            if (e.PropertyName == "Bandwidth")
            {
                OnFreqPlanNeedsCalc ("Performance Bandwidth Changed");
                return;
            }

            if (e.PropertyName == "Lowest_Jitter_Clock")
            {
                OnFreqPlanNeedsCalc ("Performance Lowest Jitter Changed");
                return;
            }

            // Toggling zero delay mode, on or off, copies IN1's frequency before the recalculation
            // request.
            if (e.PropertyName == "Enable_ZDM")
            {
                Copy_Input_Frequency_For_ZDM ();
                OnFreqPlanNeedsCalc ("Zero Delay Mode Changed");
            }
        }

        void Copy_Input_Frequency_For_ZDM ()
        {
            // IN1's frequency is assigned to output 3 and to IN2, which are the clocks named for
            // zero delay mode in ToString.
            var main_input = Config.Inputs ["IN1"];
            var feedback_input = Config.Inputs ["IN2"];
            Config.Outputs [3].Frequency = main_input.Frequency.Copy ();
            feedback_input.Frequency = main_input.Frequency.Copy ();
        }


        protected override Stream XML_Stream_For_Baseline_Via_Single_Part_Archive ()
        {
            var pis = Part_ID.ToString ();
            // Baselines are loaded from the assembly resource named after the part, for example
            // "Baselines/Si5335_RevA.xml".
            return (Util.Assembly_Stream (Assembly.GetExecutingAssembly (), "Baselines/" + pis + ".xml"));
        }


        internal void Calculate_Plan_Due_Reference_Change (string report_args)
        {
            // Passes the caller's reason text straight to OnFreqPlanNeedsCalc.
            OnFreqPlanNeedsCalc (report_args);
        }
    }
}
