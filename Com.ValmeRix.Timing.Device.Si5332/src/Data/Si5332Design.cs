/*
 * Describes one Si5332 clock design: part naming, documents, grades, baseline settings and text
 * reports, plus the conversion of the user configuration into register settings for a device
 * write. A new design or a deserialized one builds, in order, Meta and the power helper, then
 * Config and the planner config, and ends by rebuilding the plan summary. Property-change handlers
 * on clocks, misc config and output formats either mark the frequency plan for recalculation or
 * flag the power estimate as stale. A write runs Before_DUT_Write (Ready state), Do_Write_Config
 * and Do_Write_Plan into an EasyDUT, then After_DUT_Write, which restores Active state and syncs
 * the evaluation board. Reports list every profile for a multiprofile master and a single design
 * otherwise.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data.Multiprofile;
using Com.ValmeRix.Timing.Device.Si5332.Data.SpreadSpectrum;
using Com.ValmeRix.Timing.Device.Si5332.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Misc;
using TextReportBuilder = Com.ValmeRix.Timing.Device.Misc.ManagedStringBuilder;


using Si5332PartGrade = Com.ValmeRix.Timing.Device.Misc.DeviceGradeLetter;
using RegisterScript = A.RegisterScript;
using RegisterExportStep = A.RegisterScriptItem;
using RegisterWriteStep = A.RegisterScriptWrite;
namespace Com.ValmeRix.Timing.Device.Si5332.Data
{

    /// <include file="../Docs/refdoc.xml" path="//member[@name='T:Si5332Design']/*" />
    [Serializable, VersionTolerant, A.VM]
    public class Si5332Design :
        SingleDeviceDesignWithPlan<Si5332PartFamilyService, Si5332Design, Si5332Config, Si5332DesignMeta, Si5332RegisterMap, Si5332RegmapRevision, Si5332DeviceRevision, Si5332Field, Si5332EstimatedPowerHelper, Si5332EstimatedPowerSet, Si5332FreqPlan, Si5332EasyDUT, Si5332Part, Si5332FreqPlannerPropertyID, Si5332FreqPlannerPropertyOverride, Si5332FreqPlannerConfig, Si5332RegmapSetting, Si5332RegmapRegister>,
        ICloneable
    {

        #region Attributes

        /// <summary>
        /// The clock buffers' limit of virtual outputs and interrupts that the documentation
        /// overview states. Chip data the code does not hold: declared blank.
        /// </summary>
        public static readonly string Virtual_Output_And_Interrupt_Limit = string.Empty;

        /// <summary>
        /// Is the design for franken on FOTF board so set the FACT_START bit?
        /// </summary>
        [XmlIgnore]
        internal bool Is_FOTF_Franken_Design = false;

        /// <summary>
        /// Is the design for export of NVM for client?
        /// </summary>
        [XmlIgnore]
        internal bool For_Client_NVM_Export = false;

        #endregion

        #region Construction


        /// <summary>
        /// Constructor for Deserialization
        /// </summary>
        public Si5332Design() { }



        /// <summary>
        /// Constructor for New Design
        /// </summary>
        public Si5332Design(PartID part_id)
            : base(part_id)
        {
            // calc plan summary
            Recreate_Plan_Summary();
        }


        #endregion




        #region Part

        /// <include file="../Docs/refdoc.xml" path="//member[@name='P:Part']/*" />
        public override Si5332Part Part
        {
            get
            {
                // Read from the global Parts table keyed by Part_ID on every access and never
                // cached, so it follows any later change to Part_ID.
                return Si5332Globals.Parts[this.Part_ID];
            }
        }


        /// <include file="../Docs/refdoc.xml" path="//member[@name='P:Package_Code']/*" />
        public int Package_Code
        {
            get
            {
                // Derived from Config.Misc.Package_Type through Si5332Utils, so Config and its
                // Misc must exist before this is read. Part_Package_And_Temp appends this number
                // to its package prefix.
                return Si5332Utils.Get_Package_Code(this.Config.Misc.Package_Type);
            }
        }

        #endregion



        #region Reg Map

        /// <include file="../Docs/refdoc.xml" path="//member[@name='P:Reg_Map']/*" />
        public override Si5332RegisterMap Reg_Map
        {
            get
            {
                // Every Si5332 design returns the same register map instance from Si5332Globals,
                // whatever its part or revision.
                return Si5332Globals.Reg_Map;
            }
        }


        #endregion


        #region Design ID
        ///<exclude/>
        [XmlIgnore]
        public override string Design_ID
        {
            get
            {
                // The design ID has no field of its own and lives in the misc config's
                // User_Scratch value. The getter assumes Config exists, while the setter silently
                // drops the value while Config is still null.
                return this.Config.Misc.User_Scratch;
            }
            set
            {
                if (this.Config != null)
                    this.Config.Misc.User_Scratch = value;
            }
        }


        #endregion



        #region Has Planner

        /// <include file="../Docs/refdoc.xml" path="//member[@name='P:Has_Planner']/*" />
        public override bool Has_Planner
        {
            get
            {
                // Constant for every Si5332 part, so the planner is offered whatever the Part_ID.
                return true;
            }
        }


        #endregion



        #region Supports Frequency Plan Overrides

        /// <include file="../Docs/refdoc.xml" path="//member[@name='P:Supports_Frequency_Plan_Overrides']/*" />
        public override bool Supports_Frequency_Plan_Overrides
        {
            get
            {
                // Also constant, so frequency plan overrides stay available for every part.
                return true;
            }
        }


        #endregion





        #region Die Revision

        /// <include file="../Docs/refdoc.xml" path="//member[@name='P:Die_Revision']/*" />
        [XmlIgnore]
        public Si5332DieRevision Die_Revision
        {
            get
            {
                // Fixed at A3 whatever Device_Revision holds. Create_Offline_DUT passes this value
                // to the EasyDUT when no live DUT is given.
                return Si5332DieRevision.A3;
            }
        }


        #endregion


        #region Documents

        /// <include file="../Docs/refdoc.xml" path="//member[@name='P:Documents']/*" />
        [XmlIgnore]
        public override InternetDocumentList Documents
        {
            get
            {
                // The list is chosen by crystal package selection first and then by part (D, E or
                // F). Each matched pair returns a fresh list of datasheet, user guide and
                // programmer entries. External and internal crystal cases share the datasheet and
                // user guide entries and differ only in the programmer strings. Any other part or
                // package falls through to base.Documents, and this local list is then dropped.
                InternetDocumentList list = new InternetDocumentList();

                if (this.Config.Misc.Crystal_Package_Selection == Si5332PackageSelection.External_Crystal)
                {
                    if (this.Part_ID == PartID.Si5332D)
                    {
                        list.Add(InternetDocumentType.Datasheet, Strings.Get(43852), Strings.Get(43913), InternetDocumentAccess.Public);
                        list.Add(InternetDocumentType.User_Guide, Strings.Get(43940), Strings.Get(43973), InternetDocumentAccess.Public);
                        list.Add(InternetDocumentType.Programmer, Strings.Get(44014), Strings.Get(44081), InternetDocumentAccess.Public);

                        return list;
                    }
                    else if (this.Part_ID == PartID.Si5332E)
                    {
                        list.Add(InternetDocumentType.Datasheet, Strings.Get(43852), Strings.Get(43913), InternetDocumentAccess.Public);
                        list.Add(InternetDocumentType.User_Guide, Strings.Get(43940), Strings.Get(43973), InternetDocumentAccess.Public);
                        list.Add(InternetDocumentType.Programmer, Strings.Get(44280), Strings.Get(44345), InternetDocumentAccess.Public);

                        return list;
                    }
                    else if (this.Part_ID == PartID.Si5332F)
                    {
                        list.Add(InternetDocumentType.Datasheet, Strings.Get(43852), Strings.Get(43913), InternetDocumentAccess.Public);
                        list.Add(InternetDocumentType.User_Guide, Strings.Get(43940), Strings.Get(43973), InternetDocumentAccess.Public);
                        list.Add(InternetDocumentType.Programmer, Strings.Get(44521), Strings.Get(44586), InternetDocumentAccess.Public);

                        return list;
                    }
                }
                else if (this.Config.Misc.Crystal_Package_Selection == Si5332PackageSelection.Internal_50M_Crystal)
                {
                    if (this.Part_ID == PartID.Si5332D)
                    {
                        list.Add(InternetDocumentType.Datasheet, Strings.Get(43852), Strings.Get(43913), InternetDocumentAccess.Public);
                        list.Add(InternetDocumentType.User_Guide, Strings.Get(43940), Strings.Get(43973), InternetDocumentAccess.Public);
                        // Internal crystal keeps the first programmer string of the external
                        // crystal entry for the same part and changes only the second one.
                        list.Add(InternetDocumentType.Programmer, Strings.Get(44014), Strings.Get(78854), InternetDocumentAccess.Public);

                        return list;
                    }
                    else if (this.Part_ID == PartID.Si5332E)
                    {
                        list.Add(InternetDocumentType.Datasheet, Strings.Get(43852), Strings.Get(43913), InternetDocumentAccess.Public);
                        list.Add(InternetDocumentType.User_Guide, Strings.Get(43940), Strings.Get(43973), InternetDocumentAccess.Public);
                        list.Add(InternetDocumentType.Programmer, Strings.Get(44280), Strings.Get(78899), InternetDocumentAccess.Public);

                        return list;
                    }
                    else if (this.Part_ID == PartID.Si5332F)
                    {
                        list.Add(InternetDocumentType.Datasheet, Strings.Get(43852), Strings.Get(43913), InternetDocumentAccess.Public);
                        list.Add(InternetDocumentType.User_Guide, Strings.Get(43940), Strings.Get(43973), InternetDocumentAccess.Public);
                        list.Add(InternetDocumentType.Programmer, Strings.Get(44521), Strings.Get(78942), InternetDocumentAccess.Public);

                        return list;
                    }
                }
                else if (this.Config.Misc.Crystal_Package_Selection == Si5332PackageSelection.External_Crystal_Automotive)
                {
                    if (this.Part_ID == PartID.Si5332D)
                    {
                        // The automotive selection replaces all three entries with its own string
                        // pairs, for every part it matches.
                        list.Add(InternetDocumentType.Datasheet, Strings.Get(78985), Strings.Get(79052), InternetDocumentAccess.Public);
                        list.Add(InternetDocumentType.User_Guide, Strings.Get(79085), Strings.Get(79124), InternetDocumentAccess.Public);
                        list.Add(InternetDocumentType.Programmer, Strings.Get(79199), Strings.Get(79270), InternetDocumentAccess.Public);

                        return list;
                    }
                    else if (this.Part_ID == PartID.Si5332E)
                    {
                        list.Add(InternetDocumentType.Datasheet, Strings.Get(78985), Strings.Get(79052), InternetDocumentAccess.Public);
                        list.Add(InternetDocumentType.User_Guide, Strings.Get(79085), Strings.Get(79124), InternetDocumentAccess.Public);
                        list.Add(InternetDocumentType.Programmer, Strings.Get(79321), Strings.Get(79392), InternetDocumentAccess.Public);

                        return list;
                    }
                    else if (this.Part_ID == PartID.Si5332F)
                    {
                        list.Add(InternetDocumentType.Datasheet, Strings.Get(78985), Strings.Get(79052), InternetDocumentAccess.Public);
                        list.Add(InternetDocumentType.User_Guide, Strings.Get(79085), Strings.Get(79124), InternetDocumentAccess.Public);
                        list.Add(InternetDocumentType.Programmer, Strings.Get(79443), Strings.Get(79516), InternetDocumentAccess.Public);

                        return list;
                    }
                }

                // Reached for any part other than D, E and F, such as the programmable or
                // fixed-grade part IDs, and for any other package selection.
                return base.Documents;
            }
        }

        #endregion




        #region Default Device Revision

        /// <include file="../Docs/refdoc.xml" path="//member[@name='P:Default_Device_Revision']/*" />
        public override Si5332DeviceRevision Default_Device_Revision
        {
            get
            {
                // Always revD
                return Si5332DeviceRevision.D;
            }
        }

        #endregion


        #region Part Name


        /// <include file="../Docs/refdoc.xml" path="//member[@name='P:Part_Name_Ungraded']/*" />
        public override string Part_Name_Ungraded
        {
            get
            {
                // D, E and F collapse to one shared name and the two programmable parts to
                // another. Any other part uses its enum identifier, so Si5332_16_18 yields the
                // text "Si5332_16_18".
                if (this.Part_ID == PartID.Si5332D || this.Part_ID == PartID.Si5332E || this.Part_ID == PartID.Si5332F)
                    return Strings.Get(38219);

                else if (this.Part_ID == PartID.Si5332_Prog_FOTF || this.Part_ID == PartID.Si5332_Prog)
                    return Strings.Get(79569);

                return this.Part_ID.ToString();
            }
        }

        /// <include file="../Docs/refdoc.xml" path="//member[@name='P:OPN']/*" />
        public override string OPN
        {
            get
            {
                // The OPN is the graded name, then the revision (or a placeholder string when
                // Device_Revision is null), then the OPN id (or a placeholder when empty), a
                // separator and the package/temperature suffix. The empty-id placeholder is the
                // same string Do_Write_Config compares OPN_ID against before it writes the custom
                // OPN digits.
                string opn_id = String.IsNullOrEmpty(this.OPN_ID) ? Strings.Get(40608) : this.OPN_ID;

                string dev_rev = !this.Device_Revision.HasValue ? Strings.Get(79584) : this.Device_Revision.ToString();

                return Part_Name_Graded + dev_rev + opn_id + Strings.Get(41629) +
                    this.Part_Package_And_Temp;
            }
        }



        #endregion


        #region Part Name Price/Ref/Material

        /// <include file="../Docs/refdoc.xml" path="//member[@name='P:Part_Name_Price_Ref_Material']/*" />
        public override string Part_Name_Price_Ref_Material
        {
            get
            {
                if (this.Part_ID == PartID.Si5332_16_18_Embedded || this.Part_ID == PartID.Si5332_16_18_FOTF ||
                    this.Part_ID == PartID.Si5332_16_18 || this.Part_ID == PartID.Si5332_15_18_FOTF)
                {
                    // These four fixed-configuration parts put their enum name into a format
                    // template. All others use the base naming.
                    return String.Format(Strings.Get(79587), this.Part_ID);
                }

                return base.Part_Name_Price_Ref_Material;
            }
        }


        #endregion



        #region Part Package and Temp

        /// <include file="../Docs/refdoc.xml" path="//member[@name='P:Part_Package_And_Temp']/*" />
        public override string Part_Package_And_Temp
        {
            get
            {
                if (this.Part_ID == PartID.SoldaRixFOCB || this.Part_ID == PartID.DRANEBEX889x ||
                    this.Part_ID == PartID.Si5332_Prog_FOTF || this.Part_ID == PartID.Si5332_Prog || this.Part_ID == PartID.TalnoTorFOTB ||
                    this.Part_ID == PartID.Si5332_16_18 || this.Part_ID == PartID.Si5332_16_18_Embedded || this.Part_ID == PartID.Si5332_16_18_FOTF ||
                    this.Part_ID == PartID.Si5332_15_18_FOTF)
                {
                    // Programmable, fixed-configuration and several board-level part IDs all get
                    // the same suffix string with no package code. That string is also the
                    // automotive prefix chosen just below.
                    return Strings.Get(48997);
                }

                // Automotive designs share the prefix of the fixed parts
                String package = (this.Meta.Is_Automotive ? Strings.Get(48997) : Strings.Get(48992));
                // BCF60x returns only the prefix. Every other part appends Package_Code, so a
                // package code of 7 would make the result the prefix followed by "7".
                if (this.Part_ID == PartID.BCF60x) // No package
                    return package;
                else
                    return package + this.Package_Code.ToString();
            }
        }


        #endregion


        #region Current Version

        /// <include file="../Docs/refdoc.xml" path="//member[@name='P:Current_Version']/*" />
        public override int Current_Version
        {
            get
            {
                // Constant design format version reported to the base class.
                return 1;
            }
        }

        #endregion


        #region Is Master And Outputs In Profile

        /// <include file="../Docs/refdoc.xml" path="//member[@name='P:Is_Master_And_Outputs_In_Profile']/*" />
        public override bool Is_Master_And_Outputs_In_Profile
        {
            get
            {
                // True only for a multiprofile master whose profiles include output frequencies.
                // Is_Ready_To_Calculate_Plan returns false in that case, so the master itself
                // never gets a plan.
                if (this.Meta.Multiprofile_Mode == MultiprofileMode.Master)
                    return this.Config.Profiles.Is_Profiled(Si5332MultiprofileFunction.Output_Frequencies);
                else
                    return false;
            }
        }


        #endregion


        #region Latest Freq Plan Algo Version

        /// <include file="../Docs/refdoc.xml" path="//member[@name='P:Latest_Freq_Plan_Algo_Version']/*" />
        protected override int Latest_Freq_Plan_Algo_Version
        {
            get
            {
                // Reported straight from the solver's static Version, so the design and the solver
                // can't disagree on the algorithm version.
                return Si5332FreqPlanSolver.Version;
            }
        }


        #endregion



        #region Latest Baseline Version Number

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Latest_Baseline_Version_Number']/*" />
        protected override int Latest_Baseline_Version_Number()
        {
            // The latest baseline ID depends on both the part and the revision used for writing,
            // not on the design's stored revision alone.
            return Si5332Globals.Latest_Production_Baseline_ID(this.Part_ID, this.Device_Revision_For_Write);
        }


        #endregion


        #region Baseline Method

        /// <include file="../Docs/refdoc.xml" path="//member[@name='P:Baseline_Method']/*" />
        protected override BaselineScheme Baseline_Method
        {
            get
            {
                // Baselines are looked up by part and version together.
                return BaselineScheme.Part_And_Version;
            }
        }

        #endregion


        #region Restore Multiprofile From CSV

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Restore_Multiprofile_From_CSV(Com.ValmeRix.Timing.Device.Misc.PartID,System.String)']/*" />
        public static Si5332Design Restore_Multiprofile_From_CSV(PartID part_id, String file_path)
        {
            // Only the D, E and F parts accept a CSV multiprofile import. Other parts throw before
            // the file is opened.
            if (part_id != PartID.Si5332F && part_id != PartID.Si5332E && part_id != PartID.Si5332D)
                throw new Exception(Strings.Get(79614));

            Si5332Design d = new Si5332Design(part_id);

            // Set Multiprofile Mode
            d.Config.Enable_Multiprofile = true;
            // The profile count is set to 32. Each CSV data row then fills the next profile from
            // index 0, and profiles past the last row are left untouched.
            d.Config.Profiles.Num_Profiles = 32;

            using (CsvFileReader reader = new CsvFileReader(file_path))
            {
                // index counts data rows only, because the header row is read and dropped before
                // the loop.
                int index = 0;
                // Skip first line
                String[] parts = reader.ReadCSVLine();

                // The loop ends when ReadCSVLine returns null. Column 0 holds the input frequency
                // and then come 12 (frequency, format) pairs for outputs 0 to 11, so each row must
                // have at least 25 columns. Each filled profile is enabled, and its input 0
                // becomes fixed at the row's text plus a suffix string.
                while ((parts = reader.ReadCSVLine()) != null)
                {
                    // Get Profile at Index
                    Si5332DesignProfile p = d.Config.Profiles.Profile(index);
                    p.Enable = true;

                    p.Design.Config.Inputs[0].Frequency_User = parts[0] + Strings.Get(79645);
                    p.Design.Config.Inputs[0].Mode = ClockConfigMode.Fixed;

                    // Output n reads columns 2n+1 and 2n+2. For example, output 3 uses columns 7
                    // and 8, and output 11 uses columns 23 and 24.
                    for (int outn = 0; outn < 12; outn++)
                    {
                        // n is the frequency cell and f the format cell. A frequency cell that
                        // contains the skip marker (compared after lowercasing) leaves that output
                        // at its defaults.
                        String n = parts[outn * 2 + 1];
                        String f = parts[outn * 2 + 2];

                        // Skip skipped....
                        if (n.ToLower().Contains(Strings.Get(47830)))
                            continue;

                        p.Design.Config.Outputs[outn].Mode = ClockConfigMode.Fixed;
                        p.Design.Config.Outputs[outn].Frequency_User = n + Strings.Get(79645);

                        // Read out Format
                        OutputModeID format = Si5332Utils.Parse_Output_Format(f);
                        // The format text is parsed by Si5332Utils. Only analog reference and sine
                        // wave formats also get their impedance set to 50.
                        p.Design.Config.Outputs[outn].Format.Mode = format;

                        // analog Okay....
                        if (format == OutputModeID.Analog_Reference || format == OutputModeID.Sine_Wave)
                        {
                            p.Design.Config.Outputs[outn].Format.Impedance = 50;
                        }
                    }


                    // Increment     
                    index += 1;
                }
            }


            return d;
        }

        #endregion


        #region Baseline
        ///<exclude/>
        public override DUTBaseline Baseline()
        {
            // Built fresh as version 1 in layers: the device address setting 0x6A for production
            // targets only, then a pre-divider of 1, then every entry of the per-part baseline
            // table. The table is applied last, so its entries overwrite earlier values for the
            // same setting. Baseline_Settings_Info must hold an entry for this Part_ID.
            DUTBaseline b = new DUTBaseline();
            b.Settings = new DUTSettingsDictionary();
            b.Version = 1;

            // I2C Address?
            if (this.Target == DeviceTarget.Production)
                b.Settings[Si5332FieldName.GetSetting(Si5332Field.I2C_NR_DEV_ADDR)] = 0x6A;

            // Pre-Divider
            b.Settings[Si5332FieldName.GetSetting(Si5332Field.PDIV_DIV)] = 1;

            // Default profile..
            foreach (var s in Si5332Globals.Baseline_Settings_Info[this.Part_ID].Values)
            {
                // Each table value is stored as ulong under its setting name. A later entry with
                // the same name replaces an earlier one.
                b.Settings[Si5332FieldName.GetSetting(s.Setting)] = (ulong)s.Value;
            }

            return b;
        }


        /// <exclude/>
        public static Si5332Design Base_Part(PartID part_id, bool define_one_input_and_one_output)
        {
            Si5332Design d = new Si5332Design(part_id);

            // When asked, input 0 and output 0 are both set to fixed mode with the same frequency
            // string, which gives the smallest design with one enabled input and one enabled
            // output.
            if (define_one_input_and_one_output)
            {
                Si5332ClockInputConfig i = d.Config.Inputs[0];
                i.Mode = ClockConfigMode.Fixed;
                i.Frequency_User = Strings.Get(79654);

                Si5332ClockOutputConfig o = d.Config.Outputs[0];
                o.Mode = ClockConfigMode.Fixed;
                o.Frequency_User = Strings.Get(79654);
            }

            return d;
        }

        #endregion


        #region Is Ready To Calculate Plan

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Is_Ready_To_Calculate_Plan']/*" />
        public override Boolean Is_Ready_To_Calculate_Plan()
        {
            // The checks run in order and the first failure returns false. A profiled master is
            // refused. Outputs fed from the PLL need at least one input whose use is PLL or
            // Buffer_PLL. All outputs disabled, or any invalid spread spectrum entry, also blocks.
            // For example, OUT0 sourced from PLL while every input is Buffer gives false. Only a
            // design that passes every check reaches the base checks.
            if (this.Is_Master_And_Outputs_In_Profile)
                return false;

            // Something's assigned to the PLL...
            if (this.Config.Outputs.Items.Any(o => o.Input_Source == Si5332InputSource.PLL))
            {
                // All inputs are buffers?
                if (this.Config.Inputs.Items.All(i1 => i1.Input_Use != Si5332UseType.PLL && i1.Input_Use != Si5332UseType.Buffer_PLL))
                    return false;
            }

            // All outputs don't have a frequency specified?
            if (this.Config.Outputs.Items.All(o1 => o1.Mode == ClockConfigMode.Disabled))
                return false;

            // Invalid spread spectrum configuration?
            if (this.Config.Misc.Spread_Spectrum_Configuration.Any(ssc => !ssc.Is_Valid))
                return false;

            return base.Is_Ready_To_Calculate_Plan();
        }

        #endregion


        #region Create Frequency Plan Solver

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Create_Freq_Plan_Solver']/*" />
        public override IFreqPlanSolver Create_Freq_Plan_Solver()
        {
            // The solver is built over this design object, so it sees the current configuration.
            return Si5332FreqPlanSolver.Create_Solver(this);
        }


        #endregion


        #region Export for PTE


        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Export_For_PTE(System.String)']/*" />
        public override void Export_For_PTE(String outfile)
        {
            // Check readiness
            this.Validate_Ready_For_DUT_Write(DeviceTarget.EEPROMBurn);

            // Export using the utility class Si5332ImportExportUtils
            Si5332ImportExportUtils.Export_To_PTE(this, outfile);
        }

        #endregion



        #region Create Offline DUT

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Create_Offline_DUT(Com.ValmeRix.Timing.Device.IO.IDUT)']/*" />
        public override IOfflineDUT Create_Offline_DUT(IDUT dut)
        {
            // With no DUT or an offline one, the EasyDUT is built from the part and the fixed die
            // revision. Otherwise the DUT is cast to Si5332DUT, which throws for any other live
            // DUT type.
            if (dut == null || dut.Is_Offline)
                return new Si5332EasyDUT(this.Part_ID, this.Die_Revision);

            else
                return new Si5332EasyDUT(this.Part_ID, (Si5332DUT)dut);
        }


        #endregion


        #region Export Registers and Settings


        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Export_Registers_And_Settings(Com.ValmeRix.Timing.Device.IO.IDUTRegistersAndSettingsExportOptions)']/*" />
        public override DUTRegistersAndSettingsExport Export_Registers_And_Settings(IDUTRegistersAndSettingsExportOptions opts)
        {
            // After the base export, addresses from 16384 to 16639 are shifted down by 16384 for
            // production targets only. For example, 16390 becomes 6, while 16640 and anything
            // below 16384 stay unchanged. Every script item is cast to a write step, so the script
            // may hold nothing else.
            DUTRegistersAndSettingsExport export = base.Export_Registers_And_Settings(opts);

            // Change page to start page for reporting
            foreach (RegisterExportStep r in export.Register_Script)
            {
                RegisterWriteStep w = (RegisterWriteStep)r;
                if (w.Address >= 16384)
                {
                    if (w.Address < 16384 + 256 && this.Target == DeviceTarget.Production)
                    {
                        w.Address -= 16384;
                    }
                }
            }

            return export;
        }

        #endregion



        #region Clock ToPlanRelatedString


        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:ToPlanRelatedString']/*" />
        public override String ToPlanRelatedString()
        {
            // The same format string is used twice, once with the input collection and once with
            // the output collection. The result therefore changes whenever either collection's
            // text form changes.
            TextReportBuilder sb = new TextReportBuilder();
            sb.AppendLine(Strings.Get(79667), new object[] { this.Config.Inputs });
            sb.AppendLine(Strings.Get(79667), new object[] { this.Config.Outputs });
            return sb.ToString();
        }

        #endregion


        #region ToString


        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:ToString']/*" />
        public override String ToString()
        {
            // A master lists its selector pins and every profile, and any other design prints its
            // own configuration. The text is trimmed and always ends with exactly one newline.
            TextReportBuilder sb = new TextReportBuilder();

            if (this.Meta.Multiprofile_Mode == MultiprofileMode.Master)
                Print_Profiles_To_String(sb);

            else
                Print_Design_To_String(sb);


            return sb.ToString().Trim() + Environment.NewLine;
        }

        #endregion


        #region To Detailed String

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:ToDetailedString(Com.ValmeRix.Timing.Device.Data.DesignTextReportOpts)']/*" />
        public override String ToDetailedString(DesignTextReportOpts opts)
        {
            // opts is changed in place, so the caller's object keeps these flags after the call. A
            // master hides settings and the plan, and a clock buffer also hides the plan.
            if (this.Meta.Multiprofile_Mode == MultiprofileMode.Master)
            {
                // Hide
                opts.Include_Settings = false;
                opts.Include_Frequency_Plan = false;
            }

            // Hide Frequency Plan 
            if (this.Meta.Is_Clock_Buffer)
                opts.Include_Frequency_Plan = false;

            return base.ToDetailedString(opts);
        }

        #endregion


        #region Print_Profiles_To_String

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Print_Profiles_To_String(Com.ValmeRix.Timing.Misc.TextReportBuilder)']/*" />
        private void Print_Profiles_To_String(TextReportBuilder sb)
        {
            // After the heading, one line is written per configuration GPIO. Each index maps to a
            // profile selection, and the line names the matching multiprofile pin, or a
            // placeholder string when no pin has that selection.
            sb.AppendLine(Strings.Get(79672));

            Si5332PinConfigList pins = this.Config.Misc.Input_Pins;

            for (int i = 0; i < this.Config.Profiles.Num_Config_GPIOs; i++)
            {
                Si5332PinControlledSelection sel = Si5332Utils.Get_Multiprofile_Sel_From_Index(i);
                // FirstOrDefault reports only the first pin when several pins share the same
                // multiprofile selection.
                Si5332PinConfig pin = pins.FirstOrDefault(p => p.Is_Function_Multiprofile && p.Control_Function_Selection == sel);

                string caption = Si5332Utils.Global_Profile_Group_Selection_Caption(sel);
                if (pin == null)
                {
                    sb.AppendLine(Strings.Get(79733), "", caption, Strings.Get(79762));
                }
                else
                {
                    sb.AppendLine(Strings.Get(79733), "", caption, pin.Name);
                }
            }


            sb.AppendLine();

            // Profiles
            DesignTextReportOpts opts = new DesignTextReportOpts()
            {
                Target = this.Target,
                Include_Settings = false,
                Include_Summary = false,
                Report_Mode = DesignTextReportOpts.ReportMode.Normal
            };

            // The shared options drop settings and summary from each profile's report. Enabled
            // profiles print their number and pin value and disabled ones only their number. Each
            // profile design's detailed report is then wrapped with an indent string.
            foreach (Si5332DesignProfile p in this.Config.Profiles.Bounded())
            {
                // header....
                if (p.Enable)
                    sb.AppendLine(String.Format(Strings.Get(79787), p.Number, p.Pin_Value));
                else
                    sb.AppendLine(String.Format(Strings.Get(79919), p.Number));

                sb.AppendLine(Strings.Get(79992));
                sb.AppendLine();

                sb.AppendLine(TextUtils.Wrap(p.Design.ToDetailedString(opts), Strings.Get(46726)));
            }
        }


        #endregion


        #region Print_Design_To_String

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Print_Design_To_String(Com.ValmeRix.Timing.Misc.TextReportBuilder)']/*" />
        private void Print_Design_To_String(TextReportBuilder sb)
        {
            // Sections are printed in order: a VCO calibration note unless Disable_VCO_FCAL is
            // set, the I2C base address for parts that support I2C, the pin table, an optional
            // input-select table, inputs, outputs, and finally spread spectrum.
            if (!this.Config.Misc.Disable_VCO_FCAL)
            {
                sb.AppendLine(Strings.Get(80154));
                sb.AppendLine("");
            }

            // I2C Address
            if (this.Part.Supports_I2C)
            {
                sb.AppendLine(String.Format(Strings.Get(80207),
                    this.Config.Misc.I2C_Base_Address));
                sb.AppendLine();
            }


            sb.AppendLine(Strings.Get(80260));
            foreach (Si5332PinConfig pin in this.Config.Misc.Input_Pins)
            {

                // Each input pin gets one row with its name, its function and its IO type. The IO
                // type depends on the whole design, not only on the pin.
                sb.AppendLine(Strings.Get(80321), "", pin.Name,
                    Si5332Utils.Get_IO_Function(pin), Si5332Utils.Get_IO_Type(pin, this));
            }

            // The input-select table is printed when any pin needs it. Three rows are fixed, and
            // the last row's code depends on the package: the two QFN_32 package types use a
            // different string.
            if (this.Config.Misc.Input_Pins.Any(p => Si5332Utils.Needs_Insel_Table(p)))
            {
                sb.AppendLine();
                sb.AppendLine();

                sb.AppendLine(Strings.Get(80362));

                TextTable t = new TextTable(TextTable.TableStyle.Underlined, LineOutputFormat.Text);
                t.Heading(Strings.Get(80407), Strings.Get(80432), Strings.Get(80457));
                t.Row(Strings.Get(80476), Strings.Get(80476), Strings.Get(80483));
                t.Row(Strings.Get(80476), Strings.Get(80500), Strings.Get(48604));
                t.Row(Strings.Get(80500), Strings.Get(80476), Strings.Get(48613));

                string lastCode = (this.Config.Misc.Package_Type == Si5332PackageType.QFN_32 || this.Config.Misc.Package_Type == Si5332PackageType.QFN_32_Automotive) ? Strings.Get(58222) : Strings.Get(48639);

                t.Row(Strings.Get(80500), Strings.Get(80500), lastCode);

                t.EndTable();

                sb.AppendLine(t.ToString());
            }


            sb.AppendLine();
            sb.AppendLine(Strings.Get(80509));


            // Inputs
            foreach (Si5332ClockInputConfig c in this.Config.Inputs)
            {
                // The input name depends on whether the design is a clock buffer. An enabled input
                // prints its frequency, adds its input type only for LVCMOS or differential, and
                // adds the user expression when it differs from the fractional value.
                string name = Si5332Utils.Get_Input_Name(c, this.Meta.Is_Clock_Buffer);

                if (c.Mode != ClockConfigMode.Disabled)
                {
                    sb.Append(Strings.Get(80524), name, Format_Freq(c));

                    if (c.Clock_Input_Type == Si5332ClockInputType.Enabled_LVCMOS ||
                        c.Clock_Input_Type == Si5332ClockInputType.Enabled_Differential)
                    {
                        sb.Append(Strings.Get(80541), Si5332Utils.Input_Type_String(c.Clock_Input_Type));
                    }

                    sb.AppendLine();

                    if (c.Frequency_User_Is_Expression_Different_Than_Frac_Representation)
                    {
                        sb.AppendLine(Strings.Get(80548), "", c.Frequency_User);
                    }

                    // XTal Info
                    if (c.Name == Strings.Get(38890))
                    {
                        // Only the input with this specific name gets crystal lines. External and
                        // embedded crystal types print one string and any other type prints
                        // another. Load capacitance is printed only for the external crystal type.
                        sb.AppendLine(Strings.Get(80569), "",
                            c.Clock_Input_Type == Si5332ClockInputType.Enabled_Xtal || c.Clock_Input_Type == Si5332ClockInputType.Enabled_Embedded_Xtal
                                ? Strings.Get(47815) : Strings.Get(47794)
                            );

                        if (c.Clock_Input_Type == Si5332ClockInputType.Enabled_Xtal)
                        {
                            sb.AppendLine(Strings.Get(80592), "", c.Load_Capacitance);
                        }
                    }
                }
                else
                {
                    // A disabled input prints only its name through the disabled template.
                    sb.AppendLine(Strings.Get(80655), name);
                }
            }
            sb.AppendLine();


            // Outputs:
            sb.AppendLine(Strings.Get(80680));

            foreach (Si5332ClockOutputConfig c in this.Config.Outputs)
            {


                // Computed once per output and printed only when it is non-empty, in whichever
                // branch below handles the output.
                String i_o_type = Si5332Utils.Get_Output_IO_Type(this, c);

                // Outputs in the plan take one of three forms: FSEL selected by register (one line
                // showing the forced profile's clock), FSEL with a two-state block, or no FSEL
                // (one line with the output's own clock). Outputs outside the plan print
                // reference-clock text or a disabled line.
                if (c.Include_In_Freq_Plan)
                {
                    if (c.Is_FSel_Enabled)
                    {
                        if (c.Use_FSEL_Register)
                        {
                            // When the forced profile is anything other than A, the FSEL clock is
                            // shown, and otherwise the output's own clock. For example, a design
                            // forced to profile B prints FSel_Clock's frequency.
                            IClock fsel_freq =
                                Si5332Utils.Get_Forced_Profile(this, c) != Si5332EasyDUT.Profile.A
                                ? (IClock)c.FSel_Clock : c;

                            sb.AppendLine(Strings.Get(80697),
                                c.User_Name, Format_Freq(fsel_freq), c.Format.To_Full_String(Si5332ClockOutputFormat.CharacterType.Word, true));
                            if (c.Frequency_User_Is_Expression_Different_Than_Frac_Representation)
                            {
                                sb.AppendLine(Strings.Get(80548), "", c.Frequency_User);
                            }

                            // Describe config
                            if (!String.IsNullOrEmpty(i_o_type))
                            {
                                sb.AppendLine(Strings.Get(80720), "",
                                    Strings.Get(80739), i_o_type);
                            }

                            // Skew?
                            if (c.Skew_Steps > 0)
                            {
                                // Skew is printed as Skew_Steps times 35, so 3 steps prints 105.
                                // Zero steps prints no skew line.
                                sb.AppendLine(Strings.Get(80746),
                                    "", Strings.Get(80773), c.Skew_Steps * 35);
                            }
                        }
                        else
                        {
                            String state0 = String.Empty;
                            String state1 = String.Empty;
                            String selection = String.Empty;

                            // With pin control, the pin name comes from Si5332Utils. If no pin is
                            // found, a placeholder is used for the selection and for both states,
                            // and otherwise the two state strings are used. With register control,
                            // the register name is paired with two register state strings.
                            if (c.Frequency_Select_Control_Method == Si5332FunctionControlMethod.Input_Pin_Controlled)
                            {
                                selection = Si5332Utils.Get_FSel_Input_Pin_Name(this, c);
                                if (String.IsNullOrEmpty(selection))
                                {
                                    selection = Strings.Get(80784);
                                    state0 = Strings.Get(80791);
                                    state1 = Strings.Get(80791);
                                }
                                else
                                {
                                    state0 = Strings.Get(80476);
                                    state1 = Strings.Get(80500);
                                }
                            }
                            else
                            {
                                selection = Si5332Utils.Get_FSel_Register_Name(this, c);
                                state0 = Strings.Get(80812);
                                state1 = Strings.Get(47558);
                            }


                            sb.AppendLine(Strings.Get(80815),
                                c.User_Name);

                            // The state 0 block prints the primary clock c and the state 1 block
                            // prints FSel_Clock. Each adds its user expression only when it
                            // differs from the fractional representation.
                            sb.AppendLine(Strings.Get(80826), "",
                                selection, state0);

                            // Reg1 from Primary
                            sb.AppendLine(Strings.Get(80877), "", Format_Freq(c));
                            if (c.Frequency_User_Is_Expression_Different_Than_Frac_Representation)
                            {
                                sb.AppendLine(Strings.Get(80892), "", c.Frequency_User);
                            }

                            sb.AppendLine(Strings.Get(80915), "",
                                selection, state1);

                            // Reg2 from FSEL
                            sb.AppendLine(Strings.Get(80877), "", Format_Freq(c.FSel_Clock));
                            if (c.FSel_Clock.Frequency_User_Is_Expression_Different_Than_Frac_Representation)
                            {
                                sb.AppendLine(Strings.Get(80892), "", c.FSel_Clock.Frequency_User);
                            }

                            // Describe config
                            if (!String.IsNullOrEmpty(i_o_type))
                            {
                                sb.AppendLine(Strings.Get(80966), "",
                                    Strings.Get(80739), i_o_type);
                            }

                            // Skew?
                            if (c.Skew_Steps > 0)
                            {
                                // Same 35-per-step scaling as the other skew lines, printed with
                                // this block's own format string.
                                sb.AppendLine(Strings.Get(80987),
                                    "", Strings.Get(80773), c.Skew_Steps * 35);
                            }

                            // Format line.....
                            sb.AppendLine(Strings.Get(81016),
                                "", c.Format.To_Full_String(Si5332ClockOutputFormat.CharacterType.Word, true));
                        }




                    }
                    else
                    {
                        // An in-plan output without FSEL uses the same one-line layout as the
                        // register-FSEL case but always shows its own clock.
                        sb.AppendLine(Strings.Get(80697),
                            c.User_Name, Format_Freq(c), c.Format.To_Full_String(Si5332ClockOutputFormat.CharacterType.Word, true));
                        if (c.Frequency_User_Is_Expression_Different_Than_Frac_Representation)
                        {
                            sb.AppendLine(Strings.Get(80548), "", c.Frequency_User);
                        }

                        // Describe config
                        if (!String.IsNullOrEmpty(i_o_type))
                        {
                            sb.AppendLine(Strings.Get(80720), "",
                                Strings.Get(80739), i_o_type);
                        }

                        // Skew?
                        if (c.Skew_Steps > 0)
                        {
                            sb.AppendLine(Strings.Get(80746),
                                "", Strings.Get(80773), c.Skew_Steps * 35);
                        }

                    }


                }
                else
                {
                    if (c.Mode != ClockConfigMode.Disabled &&
                        (c.Input_Source != Si5332InputSource.PLL || c.Input_Source != Si5332InputSource.PLL_Input))
                    {
                        // Indented the line for the number of characters in label
                        int i = 5;

                        // A clock-buffer output fed from PLL_Input prints a two-state INSEL block.
                        // Entries 0 and 1 of the reference-clock array give the frequencies for
                        // states 0 and 1, and the indent rises to 8 to match the deeper block. Any
                        // other output prints one reference-clock line in fractional Hz form plus
                        // a format line.
                        if (this.Meta.Is_Clock_Buffer && c.Input_Source == Si5332InputSource.PLL_Input)
                        {
                            // The returned array must hold at least two entries, because entries 0
                            // and 1 are read below.
                            String[] Numer_And_Denom = this.Meta.Get_Reference_Clock_String_With_INSEL(c);
                            String i_or_o_type = Si5332Utils.Get_Input_Select_Pin_Name(this, c);

                            sb.AppendLine(Strings.Get(81047),
                                c.User_Name);

                            sb.AppendLine(Strings.Get(80826), "", i_or_o_type, Strings.Get(80476));
                            sb.AppendLine(Strings.Get(80877), "", Numer_And_Denom[0]);

                            sb.AppendLine(Strings.Get(80915), "", i_or_o_type, Strings.Get(80500));
                            sb.AppendLine(Strings.Get(80877), "", Numer_And_Denom[1]);

                            sb.AppendLine(Strings.Get(81076), "", c.Format.To_Full_String(Si5332ClockOutputFormat.CharacterType.Word, true));
                            i = 8;
                        }
                        else
                        {
                            sb.AppendLine(Strings.Get(81107),
                                c.User_Name, this.Meta.Get_Reference_Clock_String(c, RationalFraction.FormatMode.Show_Fractional, RationalFraction.FrequencyUnit.Hz, 16));
                            sb.AppendLine(Strings.Get(81142), "", c.Format.To_Full_String(Si5332ClockOutputFormat.CharacterType.Word, true));
                        }




                        // Describe config
                        if (!String.IsNullOrEmpty(i_o_type))
                        {
                            // The format string is built from a prefix, the indent number and a
                            // suffix, so the indent (5 or 8) becomes part of the format itself,
                            // for example prefix, then "8", then suffix.
                            sb.AppendLine(Strings.Get(81175) + i.ToString() + Strings.Get(81180),
                                "", Strings.Get(81195), i_o_type);
                        }

                    }
                    else
                    {
                        // Disabled outputs print only their user name through the disabled
                        // template.
                        sb.AppendLine(Strings.Get(80655),
                            c.User_Name);
                    }
                }
            }


            // Spread Spectrum
            this.Print_Spread_To_String(sb);
        }


        #endregion


        #region Print_Spread_To_String

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Print_Spread_To_String(Com.ValmeRix.Timing.Misc.TextReportBuilder)']/*" />
        private void Print_Spread_To_String(TextReportBuilder sb)
        {
            sb.AppendLine();

            // Only outputs whose divider prefix equals one specific string count. The method
            // returns early when there are none, or when no spread spectrum entry has either
            // profile enabled, and in both cases only the blank line above has been added.
            var outs = this.Config.Outputs.Items.Where(o => o.Divider.HasValue && o.Divider.Value.Prefix == Strings.Get(47627)).ToArray();
            if (!outs.Any())
                return;

            var ssc_enabled = this.Config.Misc.Spread_Spectrum_Configuration.Where(t => t.Profile1.Enabled || t.Profile2.Enabled);

            if (!ssc_enabled.Any())
                return;


            // The heading is printed once, and only after both early-return checks have passed.
            sb.AppendLine(Strings.Get(81210));

            // For each enabled SSC div..
            foreach (Si5332SpreadSpectrumConfig ssc in ssc_enabled)
            {
                // outs assigned to this divider
                var assigned_outs = outs.Where(o => o.Divider.HasValue && o.Divider.Value.Name == ssc.N_Divider_Name);
                String output_list = String.Empty;
                // Each name is followed by the separator, so the list ends with a trailing
                // separator. assigned_outs is a lazy query and is evaluated again by the Any call
                // below.
                EnumerableUtils.ForEach(assigned_outs, o => output_list += o.User_Name + Strings.Get(39902));

                sb.AppendLine(Strings.Get(81243),
                    ssc.N_Divider_Name, output_list);

                // Print Profiles if master control
                if (assigned_outs.Any(o1 => o1.Is_FSel_Enabled))
                {
                    // If any assigned output uses FSEL, both profiles are listed at indent 9, and
                    // a disabled profile shows a marker string instead of details. Otherwise only
                    // Profile1 is printed, at indent 7.
                    sb.AppendLine(Strings.Get(81260),
                        "", ssc.Profile1.Enabled ? "" : Strings.Get(80483));

                    if (ssc.Profile1.Enabled)
                        Print_Spread_Profile(sb, ssc.Profile1, 9);

                    sb.AppendLine(Strings.Get(81295),
                        "", ssc.Profile2.Enabled ? "" : Strings.Get(80483));

                    if (ssc.Profile2.Enabled)
                        Print_Spread_Profile(sb, ssc.Profile2, 9);
                }
                else
                {
                    Print_Spread_Profile(sb, ssc.Profile1, 7);
                }
            }
        }

        #endregion


        #region help_printer

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Print_Spread_Profile(Com.ValmeRix.Timing.Misc.TextReportBuilder,Com.ValmeRix.Timing.Device.Si5332.Data.SpreadSpectrum.Si5332SpreadSpectrumProfile,System.Int32)']/*" />
        private void Print_Spread_Profile(TextReportBuilder vb, Si5332SpreadSpectrumProfile prof, int indent)
        {
            // direction stays empty for any direction other than center or down spread. Each
            // line's format is built from a prefix, the indent and a suffix, like the output
            // lines.
            String direction = String.Empty;
            if (prof.Direction == Si5332SpreadSpectrumDirection.Center_Spread)
                direction = Strings.Get(81330);
            else if (prof.Direction == Si5332SpreadSpectrumDirection.Down_Spread)
                direction = Strings.Get(81357);


            vb.AppendLine(Strings.Get(81175) + indent.ToString() + Strings.Get(81380),
                "", direction);

            vb.AppendLine(Strings.Get(81175) + indent.ToString() + Strings.Get(81411),
                "", prof.Modulation);


            // The default-enable line is printed only for register-controlled spread spectrum.
            if (prof.Config.Control_State == Si5332SpreadSpectrumControlState.Reg_Controlled)
            {
                // Else already said with is enabled or not
                vb.AppendLine(Strings.Get(81175) + indent.ToString() + Strings.Get(81444),
                    "", prof.Default_Enabled ? Strings.Get(81474) : Strings.Get(81467));
            }
        }

        #endregion

        protected override void Add_After_Plan_In_Detailed_String(TextReportBuilder sb, DesignTextReportOpts opts)
        {

            // The power report is appended only when a plan exists, has no error and carries a
            // power estimate.
            if (this.Plan != null && !this.Plan.Has_Error)
            {
                //Returns a "Power Report" in a string format. 
                if (this.Plan.Power != null)
                {
                    sb.AppendLine(Strings.Get(81479));
                    sb.AppendLine(Strings.Get(81510));
                    sb.AppendLine(this.Plan.Power.Text_Report());
                }
            }
        }




        #region Project Write Tasks


        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Create_Pre_Project_Write_Tasks(Com.ValmeRix.Timing.Device.IO.IOfflineDUT)']/*" />
        public override RegisterScript Create_Pre_Project_Write_Tasks(IOfflineDUT odut)
        {
            // The pre-write script is an empty comment, then a begin/end block holding a comment
            // and a Page(6, 1, 0xFF) step, followed by an empty comment and a blank line. It is
            // the same for every odut.
            RegisterScript tasks = new RegisterScript();

            tasks.Comment(String.Empty);
            tasks.Begin();
            RegisterExportStep pre_start = tasks.Comment(Strings.Get(81541));
            RegisterExportStep pre_page = tasks.Page(6, 1, 0xFF);
            tasks.End();

            RegisterExportStep pre_comment = tasks.Comment(String.Empty);
            tasks.Blank();

            return tasks;
        }


        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Create_Post_Project_Write_Tasks(Com.ValmeRix.Timing.Device.IO.IOfflineDUT)']/*" />
        public override RegisterScript Create_Post_Project_Write_Tasks(IOfflineDUT odut)
        {
            // The post-write script is exit, empty comment, wait, comment, Page(6, 2, 0xFF), then
            // finish, in that order.
            RegisterScript tasks = new RegisterScript();

            tasks.Exit();

            tasks.Comment(String.Empty);
            tasks.Wait();
            RegisterExportStep pre_start = tasks.Comment(Strings.Get(81596));

            tasks.Page(6, 2, 0xFF);
            tasks.Finish();

            return tasks;
        }


        #endregion


        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Before_DUT_Write(Com.ValmeRix.Timing.Device.API.IDUTEVBDeviceAPI)']/*" />
        public override void Before_DUT_Write(IDUTEVBDeviceAPI api)
        {
            ((Si5332DUT)api.DUT).Change_State(Si5332DUTState.Ready);
        }


        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:After_DUT_Write(Com.ValmeRix.Timing.Device.API.IDUTEVBDeviceAPI)']/*" />
        public override void After_DUT_Write(IDUTEVBDeviceAPI api)
        {
            // Order matters here: the DUT is returned to Active and its pin settings rewritten
            // first, then the CEVB address is synced, and last each XAXB input runs its own
            // after-write hook.
            Restore_DUT_After_Write(api);

            Sync_CEVB_I2C_Address(api);

            // Let the crystal input finish its write
            EnumerableUtils.ForEach(
                this.Config.Inputs.Items.Where(i => i.Input_Identifier == Si5332ClockInputConfig.Identifier.XAXB),
                i => i.After_DUT_Write(api));
        }


        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Include_Baseline_Setting(Com.ValmeRix.Timing.Device.IO.ExportRegistersModeID,System.String,System.UInt64)']/*" />
        public override bool Include_Baseline_Setting(ExportRegistersModeID mode, string setting_id, ulong setting_value)
        {
            // For full and design-only exports, the choice is made by Si5332Utils. The flag passed
            // is true only when the target is neither None nor EEPROMBurn, and setting_value is
            // not consulted. Other modes defer to the base class.
            if (mode == ExportRegistersModeID.Full_Export || mode == ExportRegistersModeID.Design_Only)
                return Si5332Utils.Include_Baseline_Setting(this.Part_ID, setting_id,
                    this.Target != DeviceTarget.None && this.Target != DeviceTarget.EEPROMBurn);

            return base.Include_Baseline_Setting(mode, setting_id, setting_value);
        }


        /// <summary>
        /// Returns the DUT to Active. For non-production targets on the standard EVB, it switches
        /// to C2-over-I2C mode, writes only the input pin configuration into a fresh EasyDUT, and
        /// pushes every resulting setting to the DUT, then switches back to I2C mode. The settings
        /// are written between those two mode changes.
        /// </summary>
        private void Restore_DUT_After_Write(IDUTEVBDeviceAPI api)
        {
            ((Si5332DUT)api.DUT).Change_State(Si5332DUTState.Active);


            // Return i2c back to normal mode for franken
            if (this.Target != DeviceTarget.Production)
            {
                if (api.Board_Type == BoardTypeID.Si5332_EVB)
                {
                    ICommonEVB1 c = (ICommonEVB1)api.EVB;
                    c.Set_DUT_To_C2OverI2C_Mode();

                    // A fresh EasyDUT holds only the settings produced by Input_Pins.Write, so
                    // only pin-related settings are pushed to the DUT.
                    Si5332EasyDUT edut = new Si5332EasyDUT(this.Part_ID);
                    this.Config.Misc.Input_Pins.Write(edut);

                    // Other Settings?
                    foreach (var kvp in edut.Settings)
                    {
                        api.DUT.Write_Setting(kvp.Value.Name, kvp.Value.Value);
                    }

                    c.Set_DUT_To_I2C_Mode();
                }
            }
        }



        // hijack after dut write to sync with DUT for push 
        private void Sync_CEVB_I2C_Address(IDUTEVBDeviceAPI api)
        {
            // Boards that aren't a Si5332CEVB return with no change. If a pin has the I2C address
            // select function, its DUT signal is read: Logic1 gives 0x6B and any other state 0x6A.
            // With no such pin, the address is 0x6A.
            Si5332CEVB cevb = api.EVB as Si5332CEVB;
            if (cevb == null)
                return;

            // Base the CEVB i2c address on the config
            Si5332PinConfig p = this.Config.Misc.Input_Pins.FirstOrDefault(p1 => FlagUtils.Has_Flag(p1.Control_Functions, Si5332PinControlledFunction.I2C_Address_Select));
            if (p != null)
            {
                // The pin ID is parsed from a formatted name built from the pin's index, so the
                // pin index has to map to an existing Si5332PinID name.
                Si5332PinID pin_id = ReflectionUtils.Parse_Enum<Si5332PinID>(string.Format(Strings.Get(82034), p.Index));
                if (cevb.Read_DUT_Signal(pin_id) == SignalState.Logic1)
                {
                    cevb.Tables.Devices[Si5332CEVB.I2CDevice.DUT].Address = 0x6B;
                }
                else
                {
                    cevb.Tables.Devices[Si5332CEVB.I2CDevice.DUT].Address = 0x6A;
                }
            }
            else
            {
                cevb.Tables.Devices[Si5332CEVB.I2CDevice.DUT].Address = 0x6A;
            }
        }

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:XML_Stream_For_Baseline_Via_Single_Part_Archive']/*" />
        protected override Stream XML_Stream_For_Baseline_Via_Single_Part_Archive()
        {
            // The resource name is a prefix, the Part_ID enum name and a suffix, read from the
            // executing assembly.
            String si_num = this.Part_ID.ToString();

            return ReflectionUtils.Resource_Stream(Assembly.GetExecutingAssembly(), Strings.Get(82051) + si_num + Strings.Get(82072));
        }

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Get_Baseline_Archive']/*" />
        protected override DUTSinglePartBaselineArchive Get_Baseline_Archive()
        {
            // Returns an empty archive, with no baselines and no versions, whose target part is
            // Si5332F.
            return new DUTSinglePartBaselineArchive()
            {
                Target = new BaselineTarget() { Part_ID = PartID.Si5332F },
                Baselines = new DUTSinglePartBaselineArchive.VersionDictionary(),
                Versions = new int[0],
            };
        }

        /// <summary>
        /// Internal entry point that lets config objects request a plan recalculation under an
        /// event name.
        /// </summary>
        internal void Needs_Recalc(String evt)
        {
            this.OnFreqPlanNeedsCalc(evt);
        }


        #region Estimated Power Related

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Include_Setting_In_Export(System.String,Com.ValmeRix.Timing.Device.IO.IOfflineDUT,Com.ValmeRix.Timing.Device.IO.IOfflineDUT,Com.ValmeRix.Timing.Device.IO.IDUTRegistersAndSettingsExportOptions)']/*" />
        protected override bool Include_Setting_In_Export(String setting_id,
            Com.ValmeRix.Timing.Device.IO.IOfflineDUT edut_full,
            Com.ValmeRix.Timing.Device.IO.IOfflineDUT edut_design_only,
            Com.ValmeRix.Timing.Device.IO.IDUTRegistersAndSettingsExportOptions opts)
        {
            // For design reports, settings that start with either of two prefixes are dropped. Any
            // setting the register map hides from customers for this part is dropped too.
            // Everything else is decided by the base class.
            if (opts.For_Design_Report && (setting_id.StartsWith(Strings.Get(82081)) || setting_id.StartsWith(Strings.Get(82092))))
                return false;

            else if (!this.Reg_Map.Show_To_Customer(this.Part_ID, setting_id))
                return false;

            return base.Include_Setting_In_Export(setting_id, edut_full, edut_design_only, opts);
        }

        #endregion


        #region print suggestion for NVM


        /// <summary>
        /// The NVM grade section is printed only for plan-based grading without a fixed grade, and
        /// never in GPIO multiprofile mode.
        /// </summary>
        protected override void Add_Before_Design_In_Detailed_String(TextReportBuilder sb, DesignTextReportOpts opts)
        {
            if (this.Part_Grading_Scheme != DeviceGradeScheme.BasedOnPlanResult || Has_Fixed_Grade ||
                this.Meta.Multiprofile_Mode == MultiprofileMode.GPIO_Mode)
                return;

            sb.AppendLine(Strings.Get(82115));

            // Explain no wires
            sb.AppendLine(Strings.Get(82140));

            // Manually Crystal package selection if not set to default (which is embedded)
            bool manCrystal = this.Config.Misc.Crystal_Package_Selection == Si5332PackageSelection.Internal_50M_Crystal &&
                               !this.Meta.Assigned_Outputs().Any();

            // The base part grade string is used when the design has no plan inputs and outputs
            // and doesn't use the internal crystal, or when it uses the internal crystal with no
            // assigned outputs. Otherwise the plan's grade string is used, or a wrapped message
            // when the plan is missing or has an error.
            if ((this.Has_No_Freq_Plan_Inputs_And_Outputs &&
                this.Config.Misc.Crystal_Package_Selection != Si5332PackageSelection.Internal_50M_Crystal) | manCrystal)
            {
                sb.Append(Si5332FreqPlan.Base_Part_Grade_String(this, null));
            }
            else
            {
                if (this.Plan == null || this.Plan.Has_Error)
                    sb.AppendLine(TimingUtils.Wrap(Strings.Get(82165)));
                else
                    sb.Append(this.Plan.ToGradeString(this.Design_Text_Report_Opts.Report_Use == DesignTextReportOpts.ReportUse.Production));
            }
            sb.AppendLine();
        }

        #endregion


        #region Part identification


        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Validate_DUT_Design_Write_Compatability(Com.ValmeRix.Timing.Device.IO.IDUT,Com.ValmeRix.Timing.Device.IO.DesignWriteMode,Com.ValmeRix.Timing.Device.IO.DeviceTarget,Com.ValmeRix.Timing.Device.Si5332.Misc.Si5332DeviceRevision)']/*" />
        protected override void Validate_DUT_Design_Write_Compatability(Com.ValmeRix.Timing.Device.IO.IDUT dut, Com.ValmeRix.Timing.Device.IO.DesignWriteMode mode, Com.ValmeRix.Timing.Device.IO.DeviceTarget target, Si5332DeviceRevision device_rev_on_dut)
        {
            // Base validation runs first, and a Si5332EEVB programmer skips everything after it.
            // The remaining checks run in order: part (exact or extended-capable), exact device
            // revision, package read from the DUT, and crystal type against the grade letter.
            base.Validate_DUT_Design_Write_Compatability(dut, mode, target, device_rev_on_dut);

            // EVB Cannot be validated
            if (dut.Programmer is Si5332EEVB)
                return;


            // Any DUT that gets past the EEVB check must be a Si5332DUT, or this cast throws.
            Si5332DUT dut1 = (Si5332DUT)dut;


            // Package and part checks
            if (dut1.Part_ID != this.Part_ID)
            {
                // A part mismatch is allowed only for the pairs listed in
                // Part_ID_Is_And_Extended_Capable_Of_Part. For example, a Si5332_16_18 design
                // accepts a Si5332D DUT, while any other mismatch throws with both display names.
                if (!Part_ID_Is_And_Extended_Capable_Of_Part(dut1.Part_ID))
                {
                    throw new UserException(Strings.Get(82445),
                        Si5332Utils.Get_Part_Display_Name(dut1.Part_ID, this.Meta.Is_Automotive), Si5332Utils.Get_Part_Display_Name(this.Part_ID, this.Meta.Is_Automotive));
                }
            }


            if (dut1.Device_Revision != this.Device_Revision)
                throw new UserException(Strings.Get(82621), dut1.Device_Revision, this.Device_Revision);

            // Part and grade information is read from the DUT itself, not taken from the design.
            Si5332PartAndGradeInfo part_info = (Si5332PartAndGradeInfo)dut1.Read_Part_And_Grade();


            Si5332PackageType pkg = (Si5332PackageType)part_info.Register_Package;

            // Package check
            if (pkg != this.Config.Misc.Package_Type)
                throw new UserException(Strings.Get(82919) + Si5332Utils.Get_Short_Package_String(pkg) +
                    Strings.Get(82952) + Si5332Utils.Get_Short_Package_String(this.Config.Misc.Package_Type) + Strings.Get(83037));

            // Crystal type validation
            if (part_info.Grade_Letter <= Si5332PartGrade.C && this.Meta.Is_Embedded_Crystal)
                throw new UserException(Strings.Get(83054));

            else if (part_info.Grade_Letter >= Si5332PartGrade.D && part_info.Grade_Letter <= Si5332PartGrade.H)
                if (!this.Meta.Is_Embedded_Crystal)
                    throw new UserException(Strings.Get(83372));
        }




        #endregion


        #region OnPropertyChanged

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:OnPropertyChanged(System.String)']/*" />
        public override void OnPropertyChanged(string property)
        {
            // The base handler runs first. For a revision change outside construction and
            // deserialization, a non-profile design copies the revision into every created profile
            // design. Revisions below D turn multiprofile off and force an external crystal, and
            // then the plan is marked for recalculation.
            base.OnPropertyChanged(property);

            if (property == SingleDeviceDesign.Device_Revision_Key)
            {
                if (!this.Is_Constructing_Or_Deserializing)
                {
                    // Propagate this to all profiles
                    if (!this.Is_Profile)
                    {
                        foreach (Si5332DesignProfile p in this.Config.Profiles.Created())
                            ((Si5332Design)p.Design).Device_Revision = this.Device_Revision;
                    }


                    // Set silicon revision related settings based on revision.
                    if (this.Device_Revision < Si5332DeviceRevision.D)
                    {
                        // Multiprofile and embedded crystal need Rev D and onward
                        this.Config.Enable_Multiprofile = false;
                        this.Config.Misc.Crystal_Package_Selection = Si5332PackageSelection.External_Crystal;
                    }

                    // Force the freqplan to be re-calculated the next time it is viewed
                    OnFreqPlanNeedsCalc(Strings.Get(83674));
                }
            }
        }

        #endregion







        #region Part_ID_Is_And_Extended_Capable_Of_Part

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Part_ID_Is_And_Extended_Capable_Of_Part(Com.ValmeRix.Timing.Device.Misc.PartID)']/*" />
        private Boolean Part_ID_Is_And_Extended_Capable_Of_Part(PartID part)
        {
            // The devices that can be accepted if
            if (this.Part_ID == PartID.Si5332_16_18)
            {
                // Extended pairs are: Si5332_16_18 with D, Si5332_16_18_Embedded or
                // Si5332_16_18_FOTF with E, and Si5332_15_18_FOTF with F. Every other design part
                // returns false.
                return part == PartID.Si5332D;
            }
            else if (this.Part_ID == PartID.Si5332_16_18_Embedded || this.Part_ID == PartID.Si5332_16_18_FOTF)
            {
                return part == PartID.Si5332E;
            }

            return this.Part_ID == PartID.Si5332_15_18_FOTF && part == PartID.Si5332F;
        }

        #endregion



        #region Additional Event Wiring

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Wire_Up_To_Design_Events']/*" />
        protected override void Wire_Up_To_Design_Events()
        {
            // After base wiring, Misc gets a weak handler when Config and Misc exist. Each
            // output's format then gets a normal += subscription through Wire_Up_Output_Format.
            base.Wire_Up_To_Design_Events();

            // Add events so we update the settings plist

            // Config
            if (this.Config != null)
            {
                if (this.Config.Misc != null)
                    this.Config.Misc.Add_PropertyChanged_Weak_Handler(Misc_PropertyChanged);
            }


            // Ouputs
            this.Config.Outputs.ForEach(Wire_Up_Output_Format);
        }

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Clock_PropertyChanged(System.Object,System.ComponentModel.PropertyChangedEventArgs)']/*" />
        protected override void Clock_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Two named output properties trigger a plan recalculation tagged with the output
            // name. A divider change revisits every spread spectrum entry so that unused ones are
            // disabled. An input mode change remaps the outputs fed by that input.
            base.Clock_PropertyChanged(sender, e);

            if (e.PropertyName == Strings.Get(77361))
            {
                // The sender is cast to an output config, so these two property names are expected
                // only from outputs.
                Si5332ClockOutputConfig c = (Si5332ClockOutputConfig)sender;

                this.OnFreqPlanNeedsCalc(Strings.Get(81820), c.Name);
            }
            else if (e.PropertyName == Strings.Get(77273))
            {
                Si5332ClockOutputConfig c = (Si5332ClockOutputConfig)sender;

                this.OnFreqPlanNeedsCalc(Strings.Get(81875), c.Name);
            }
            else if (e.PropertyName == Si5332ClockOutputConfig.Divider_Key)
            {
                // Handle cascades

                // Spread
                foreach (Si5332SpreadSpectrumConfig ssc in this.Config.Misc.Spread_Spectrum_Configuration)
                {
                    this.Handle_N_Divider_Source_Change(ssc);
                }

            }
            else if (e.PropertyName == ClockConfig.Mode_Key && sender is Si5332ClockInputConfig)
            {
                // handle mode
                this.Handle_Input_Mode_Source_Change((Si5332ClockInputConfig)sender);
            }
        }

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Handle_Input_Mode_Source_Change(Com.ValmeRix.Timing.Device.Si5332.Data.Si5332ClockInputConfig)']/*" />
        private void Handle_Input_Mode_Source_Change(Si5332ClockInputConfig c)
        {
            // default...
            if (c.Mode == ClockConfigMode.Disabled)
            {
                // For a disabled input, the input name picks the source enum, and names outside
                // the three known ones return. Outputs fed from that source move to IN1 in a
                // one-input clock buffer, to None in other buffers, and to PLL otherwise. For
                // example, disabling the IN2 input in a non-buffer design moves its outputs to
                // PLL.
                Si5332InputSource s;
                if (c.Name == Strings.Get(38890))
                    s = Si5332InputSource.PLL_Input;
                else if (c.Name == Strings.Get(38897))
                    s = Si5332InputSource.IN1;
                else if (c.Name == Strings.Get(38904))
                    s = Si5332InputSource.IN2;
                else
                    return;

                // Get any input and...
                foreach (Si5332ClockOutputConfig o in this.Config.Outputs.Items.Where(o1 => o1.Input_Source == s))
                {
                    if (this.Meta.Is_Clock_Buffer && this.Meta.Is_One_Input_Clock_Buffer)
                        o.Input_Source = Si5332InputSource.IN1;
                    else if (this.Meta.Is_Clock_Buffer)
                        o.Input_Source = Si5332InputSource.None;
                    else
                        o.Input_Source = Si5332InputSource.PLL;
                }
            }
        }

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Misc_PropertyChanged(System.Object,System.ComponentModel.PropertyChangedEventArgs)']/*" />
        private void Misc_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            // Two misc properties trigger a plan recalculation, each with its own event text. A
            // third only reports a power-related change that doesn't affect the plan.
            if (e.PropertyName == Strings.Get(75038))
            {
                this.OnFreqPlanNeedsCalc(Strings.Get(81922));
            }
            else if (e.PropertyName == Strings.Get(75080))
            {
                this.OnFreqPlanNeedsCalc(Strings.Get(81959));
            }
            else if (e.PropertyName == Strings.Get(75164))
            {
                this.OnPowerRelatedNonPlanUpdated();
            }
        }

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Wire_Up_Output_Format(Com.ValmeRix.Timing.Device.Si5332.Data.Si5332ClockOutputConfig)']/*" />
        private void Wire_Up_Output_Format(Si5332ClockOutputConfig output)
        {
            // Normal event subscription, so each output format holds a reference to this design
            // through the handler.
            output.Format.PropertyChanged += Format_PropertyChanged;
        }

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Format_PropertyChanged(System.Object,System.ComponentModel.PropertyChangedEventArgs)']/*" />
        private void Format_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            // Any change to any format property counts as power-related, whatever the property
            // name.
            this.OnPowerRelatedNonPlanUpdated();
        }

        #endregion


        #region DoCheck

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Do_Check(System.Boolean,System.Boolean)']/*" />
        protected override DesignCheckResult Do_Check(bool ignore_incomplete_data_entry, bool ignore_plan_state)
        {
            // A master design always ignores plan state in checks, because it is never planned
            // itself.
            if (this.Meta.Multiprofile_Mode == MultiprofileMode.Master)
                ignore_plan_state = true;

            return base.Do_Check(ignore_incomplete_data_entry, ignore_plan_state);
        }


        #endregion


        #region Do Compute Power

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Do_Compute_Power']/*" />
        protected override IEstimatedPowerSet Do_Compute_Power()
        {
            // The power estimate is computed from the whole design by the Si5332 calculator.
            return Si5332EstimatedPowerCalculator.Calculate(this);
        }

        #endregion


        #region Do Write Plan

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Do_Write_Plan(Com.ValmeRix.Timing.Device.Si5332.IO.Si5332EasyDUT)']/*" />
        protected override void Do_Write_Plan(Si5332EasyDUT edut)
        {
            // Plan must be non-null here. The plan-related-only write below does the same full
            // plan write.
            this.Plan.Write(edut);
        }

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Do_Write_Plan_Related_Only(Com.ValmeRix.Timing.Device.Si5332.IO.Si5332EasyDUT)']/*" />
        protected override void Do_Write_Plan_Related_Only(Si5332EasyDUT edut)
        {
            Do_Write_Plan(edut);
        }

        #endregion


        #region Do Write Config

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Do_Write_Config(Com.ValmeRix.Timing.Device.Si5332.IO.Si5332EasyDUT)']/*" />
        protected override void Do_Write_Config(Si5332EasyDUT edut)
        {
            // Input configs
            this.Config.Misc.Write(edut);


            // Inputs
            this.Config.Inputs.Write(edut);

            // Outputs
            this.Config.Outputs.Write(edut);


            // These writes happen only for EEPROM burns. They set FACT_START for parts without
            // I2C, both input-buffer VICM enables, the tool version, the part number from the
            // global table, the grade when OPN_Grade is set, the package byte, the revision when
            // known, the custom OPN digits, the multiprofile start mode, and the client flag.
            if (this.Target == DeviceTarget.EEPROMBurn)
            {
                // Parts without I2C need the fast acting bit in the EEPROM
                if (!this.Part.Supports_I2C)
                    edut.Set_Bit(Si5332Field.FACT_START, 0, 1);

                // Protect USB differential pins
                edut.Set(Si5332Field.IBUF0_VICM_ENA, true);
                edut.Set(Si5332Field.IBUF1_VICM_ENA, true);

                // Set the version in the chip
                edut.Set_Tool_Version();

                // set The pn, gr, rev, and package
                edut.Set(Si5332Field.DEVICE_PN_BASE, (uint)Si5332Globals.Part_Number_Table[this.Part_ID]);
                // An empty OPN_Grade leaves the part grade field unwritten.
                if (!String.IsNullOrEmpty(this.OPN_Grade))
                    edut.Set_Part_Grade(this.OPN_Grade);

                edut.Set(Si5332Field.DEVICE_PACKAGE, (byte)this.Config.Misc.Package_Type);

                if (this.Device_Revision.HasValue)
                    edut.Set(Si5332Field.DEVICE_REV, (byte)this.Device_Revision.Value);


                // Has custom OPN, so write this as feature Id
                if (this.Has_OPN)
                {
                    // A custom OPN id must match the regex, or a UserException is thrown. Its
                    // first five characters go as numeric values into five settings named with a
                    // prefix and an index 0 to 4, and OPN_Revision goes to another setting. For
                    // example, an id starting "12345" writes 1 through 5.
                    if (this.OPN_ID != Strings.Get(40608))
                    {

                        // Regex to validate 
                        if (!Regex.IsMatch(this.OPN_ID, Strings.Get(81756)))
                            throw new UserException(Strings.Get(81771), this.OPN_ID);

                        var chars = this.OPN_ID.ToCharArray();
                        for (int i = 0; i <= 4; i++)
                            edut.Set(Strings.Get(66670) + i.ToString(), (uint)Char.GetNumericValue(chars[i]));

                        edut.Set(Strings.Get(37360), (ulong)this.OPN_Revision);
                    }
                }


                // Start mode for Multiprofile...
                if (this.Meta.Multiprofile_Mode == MultiprofileMode.GPIO_Mode)
                {
                    // GPIO multiprofile mode writes USYS_START = 2, and other modes leave it
                    // untouched.
                    edut.Set(Si5332Field.USYS_START, 2);
                }

                // Set by a caller before the write, and only honoured for EEPROM burns.
                if (For_Client_NVM_Export)
                {
                    // Set client bit in EEPROM
                    edut.Set(Si5332Field.CLIENT_PROGRAMMED, true);
                }
            }
        }

        #endregion



        #region Construct_New_Design

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Construct_New_Design']/*" />
        protected override void Construct_New_Design()
        {
            // Meta
            this.Create_Meta_And_Power_Helper();

            // Meta and the power helper are created first, then the planner config and Config,
            // each constructed with this design.
            this.Planner_Config = new Si5332FreqPlannerConfig(this);
            this.Config = new Si5332Config(this);
        }

        #endregion


        #region Create_Meta_And_Power_Helper

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Create_Meta_And_Power_Helper']/*" />
        private void Create_Meta_And_Power_Helper()
        {
            // Meta
            this.Meta = new Si5332DesignMeta(this);

            // Estimated power Helper
            this.Power_Helper = new Si5332EstimatedPowerHelper(this);
        }


        #endregion


        #region Perform_Post_Deserialize_Tasks

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Perform_Post_Deserialize_Tasks']/*" />
        protected override void Perform_Post_Deserialize_Tasks()
        {
            // Tell Design Notify Property of Manual Flag
            this.Config.Design = this;

            // Meta
            this.Create_Meta_And_Power_Helper();

            // Config
            this.Config.Inputs.Post_Deserialize(this);
            // Post-deserialize order: link Config to the design, recreate Meta and the power
            // helper, post-deserialize inputs, outputs and Misc, then the plan if any, then
            // profiles (created when missing), then the migrations, the divider cascade and the
            // planner config. The plan summary is rebuilt last, after every migration.
            this.Config.Outputs.Post_Deserialize(this);
            this.Config.Misc.Post_Deserialize(this);

            // Solution
            if (this.Plan != null)
                this.Plan.Post_Deserialize(this);

            // Profiles
            if (this.Config.Profiles == null)
                this.Config.Profiles = new Si5332DesignProfiles(this);
            else
                this.Config.Profiles.Post_Deserialize(this);

            // Migrate Mode Values to Fixed....
            Si5332ClockInputConfig i0 = this.Config.Inputs[Strings.Get(38890)];
            // An older first input whose use is Buffer is migrated to PLL. A missing input with
            // this name is skipped.
            if (i0 != null)
            {
                if (i0.Input_Use == Si5332UseType.Buffer)
                    i0.Input_Use = Si5332UseType.PLL;
            }

            // Migrate Input Type for the other inputs
            Migrate_Input_Type(this.Config.Inputs[Strings.Get(38897)]);
            // The other two inputs, looked up by name, go through the input-type migration, and
            // either one may be missing.
            Migrate_Input_Type(this.Config.Inputs[Strings.Get(38904)]);


            // Spread Spectrum Config Enabled Checkbox..
            foreach (var ssc in this.Config.Misc.Spread_Spectrum_Configuration)
            {
                // Spread spectrum entries in the Native state are migrated to register control
                // with both profiles enabled by default.
                Migrate_Spread_Spectrum_State(ssc);
            }

            // Defaults in case of a crash... will be void
            foreach (var pin in this.Config.Misc.Input_Pins)
            {
                // Pins with no selection get their function flags cleared, so flags and selection
                // agree.
                if (pin.Control_Function_Selection == Si5332PinControlledSelection.None)
                    pin.Control_Functions = Si5332PinControlledFunction.None;
            }


            // Set defaults in case of missing reference clock.....
            if (this.Part_ID == PartID.Si5332_16_18_Embedded)
            {
                // We don't want the user to wonder why their clock didn't work...
                if (this.Config.Inputs[Strings.Get(38904)] == null)
                    this.Config.Inputs.Add(new Si5332ClockInputConfig(this, 1, Strings.Get(38904)));
            }



            // Handle Divider N Cascade...
            foreach (Si5332SpreadSpectrumConfig c in this.Config.Misc.Spread_Spectrum_Configuration)
                Handle_N_Divider_Source_Change(c);


            // Create Solver Configurators
            if (this.Planner_Config == null)
                this.Planner_Config = new Si5332FreqPlannerConfig(this);
            else
                this.Planner_Config.Post_Deserialize(this);

            // calc plan summary
            this.Recreate_Plan_Summary();
        }

        #endregion


        #region Handle_N_Divider_Source_Change

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Handle_N_Divider_Source_Change(Com.ValmeRix.Timing.Device.Si5332.Data.SpreadSpectrum.Si5332SpreadSpectrumConfig)']/*" />
        private void Handle_N_Divider_Source_Change(Si5332SpreadSpectrumConfig c)
        {
            // An entry whose divider feeds no output is disabled and both of its profiles are
            // reset. An entry that has outputs is left as it is and never re-enabled here.
            String name = c.N_Divider_Name;

            // Any outputs...
            if (!this.Config.Outputs.Items.Where(o => o.Divider.HasValue && o.Divider.Value.Name == name).Any())
            {
                // There are not outputs that are using this divider, disable the divider
                c.Control_State = Si5332SpreadSpectrumControlState.Disabled;
                c.Profile1.Reset_Profile();
                c.Profile2.Reset_Profile();
            }
        }

        #endregion


        #region Migrate_Input_Type

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Migrate_Input_Type(Com.ValmeRix.Timing.Device.Si5332.Data.Si5332ClockInputConfig)']/*" />
        private void Migrate_Input_Type(Si5332ClockInputConfig input)
        {
            if (input != null)
            {
                // Only fixed-mode inputs with the Native type change, and they become
                // Enabled_Differential. A null input is ignored.
                if (input.Mode == ClockConfigMode.Fixed && input.Clock_Input_Type == Si5332ClockInputType.Native)
                    input.Clock_Input_Type = Si5332ClockInputType.Enabled_Differential;
            }
        }

        #endregion


        #region Migrate_Spread_Spectrum_State

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Migrate_Spread_Spectrum_State(Com.ValmeRix.Timing.Device.Si5332.Data.SpreadSpectrum.Si5332SpreadSpectrumConfig)']/*" />
        private void Migrate_Spread_Spectrum_State(Si5332SpreadSpectrumConfig ssc)
        {
            if (ssc.Control_State == Si5332SpreadSpectrumControlState.Native)
            {
                // Native becomes register-controlled, with both profiles enabled by default.
                ssc.Control_State = Si5332SpreadSpectrumControlState.Reg_Controlled;
                ssc.Profile1.Default_Enabled = true;
                ssc.Profile2.Default_Enabled = true;
            }
        }

        #endregion




        #region Is_Device_Compatible_For_DUT_Write

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Is_Device_Compatible_For_DUT_Write(Com.ValmeRix.Timing.Device.API.IDUTEVBDeviceAPI)']/*" />
        public override Boolean Is_Device_Compatible_For_DUT_Write(IDUTEVBDeviceAPI api)
        {
            // No EVB... then we can always write to api.
            if (api.Board_Type == BoardTypeID.Si5332_EEVB ||
                api.Board_Type == BoardTypeID.EVB_No_Control)
                return true;

            else if (api.Board_Type == BoardTypeID.Si5332_EVB)
            {
                // EEVB and no-control boards are always compatible. The standard EVB is checked by
                // the helper after a cast to Si5332API, and any other board defers to the base
                // class.
                return Is_Si5332_EVB_Compatible_For_DUT_Write((Si5332API)api);
            }
            return base.Is_Device_Compatible_For_DUT_Write(api);
        }


        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Is_Si5332_EVB_Compatible_For_DUT_Write(Com.ValmeRix.Timing.Device.Si5332.Misc.Si5332API)']/*" />
        private Boolean Is_Si5332_EVB_Compatible_For_DUT_Write(Si5332API api)
        {
            // On an automotive board, a 16_18 design with a D part, or a 16_18_Embedded/FOTF
            // design with an E part, is accepted. On regular or internal-crystal boards, BCF60x
            // with a D part is accepted. Anything else defers to the base class.
            Si5332CEVB cevb = (Si5332CEVB)api.CEVB;

            if (cevb.Board.Package_Type == Si5332PackageSelection.External_Crystal_Automotive)
            {
                if (this.Part_ID == PartID.Si5332_16_18 && api.Part_ID == PartID.Si5332D)
                    return true;
                else if ((this.Part_ID == PartID.Si5332_16_18_Embedded || this.Part_ID == PartID.Si5332_16_18_FOTF)
                    && api.Part_ID == PartID.Si5332E)
                    return true;
            }
            else if (cevb.Board.Package_Type == Si5332PackageSelection.External_Crystal ||
                cevb.Board.Package_Type == Si5332PackageSelection.Internal_50M_Crystal)
            {
                if (this.Part_ID == PartID.BCF60x && api.Part_ID == PartID.Si5332D)
                    return true;

            }

            return base.Is_Device_Compatible_For_DUT_Write(api);
        }

        #endregion


        #region Clear_Multiprofile_From_Profile_Design

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Clear_Multiprofile_From_Profile_Design']/*" />
        public override void Clear_Multiprofile_From_Profile_Design()
        {
            // Call base...
            base.Clear_Multiprofile_From_Profile_Design();


            // Profile selection pins set to none
            foreach (var pin in this.Config.Misc.Input_Pins)
            {
                // After the base clearing, every pin with a multiprofile function gets its
                // selection set to None. Its Control_Functions flags are not touched here.
                if (pin.Is_Function_Multiprofile)
                {
                    pin.Control_Function_Selection = Si5332PinControlledSelection.None;
                }
            }
        }
        #endregion


        #region Description

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Description(Com.ValmeRix.Timing.Device.Data.DescriptionMode)']/*" />
        public override String Description(DescriptionMode mode)
        {
            String d;

            // Falls back from the supported-grade name to Part_Name and then to the enum name when
            // a getter throws. The revision and a master marker are appended after that.
            try
            {
                d = this.Part_Name_With_Supported_Grades;
            }
            catch
            {
                try
                {
                    d = this.Part_Name;
                }
                catch
                {
                    d = this.Part_ID.ToString();
                }
            }

            if (this.Device_Revision.HasValue)
                d = d + Strings.Get(81653) + this.Device_Revision.ToString();

            // Mention if it is a master
            if (this.Is_Master)
                d += Strings.Get(81664);

            return d;
        }

        #endregion


        #region Part name


        ///<exclude/>
        public override string Part_Name
        {
            get
            {
                // The name comes from Si5332Utils by part and crystal selection. A null or empty
                // result falls back to the base name.
                String s = Si5332Utils.Get_Part_Name(this.Part_ID, this.Config.Misc.Crystal_Package_Selection);
                if (!string.IsNullOrEmpty(s))
                    return s;

                return base.Part_Name;
            }
        }

        /// <include file="../Docs/refdoc.xml" path="//member[@name='P:Part_Name_With_Supported_Grades']/*" />
        public String Part_Name_With_Supported_Grades
        {
            // An explicit OPN_Grade or a fixed grade gives the graded name, and the internal
            // crystal gives the bare ungraded name. Otherwise the ungraded name is followed by
            // Part_Grades joined with a separator.
            get
            {
                // Fixed Part Attribute...
                if (!String.IsNullOrEmpty(this.OPN_Grade))
                    return this.Part_Name_Graded;

                // Fixed Part Attribute...
                else if (this.Has_Fixed_Grade)
                    return this.Part_Name_Graded; // Part_Name_Graded accommodates knowing there is a fixed grade

                // Crystal package
                else if (this.Config.Misc.Crystal_Package_Selection == Si5332PackageSelection.Internal_50M_Crystal)
                    return this.Part_Name_Ungraded; // Without grade info per spec...

                // Print all grades...
                else
                    return this.Part_Name_Ungraded + ListUtils.Join(this.Part_Grades, Strings.Get(9977));
            }
        }


        #endregion



        #region Part Grade suggested for API and sample

        /// <include file="../Docs/refdoc.xml" path="//member[@name='P:OPN_Grade_For_API_Test']/*" />
        public override string OPN_Grade_For_API_Test
        {
            get
            {
                // fixed...
                if (Regex.IsMatch(this.Filename, Strings.Get(81693)))
                {
                    // A filename that matches the pattern forces one specific grade for API tests,
                    // and other filenames defer to the base class.
                    return Strings.Get(47130);
                }

                return base.OPN_Grade_For_API_Test;
            }
        }


        #endregion


        #region Part Grade suggested for Sample

        /// <include file="../Docs/refdoc.xml" path="//member[@name='P:OPN_Sample_Grade']/*" />
        public override string OPN_Sample_Grade
        {
            get
            {
                // The sample grade follows the embedded-crystal flag. It matches the first entry
                // of the corresponding no-plan grade list.
                if (this.Config.Misc.Use_Embedded_Crystal)
                    return Strings.Get(48446);

                else
                    return Strings.Get(48437);
            }
        }

        #endregion

        #region Supported Grade(s)



        /// <exclude/>
        public override IEnumerable<String> Part_Grades_No_Plan
        {
            get
            {
                // A lazy iterator that reads Use_Embedded_Crystal again on every enumeration. It
                // yields five grades with the embedded crystal and four without.
                if (this.Config.Misc.Use_Embedded_Crystal)
                {
                    yield return Strings.Get(48446);
                    yield return Strings.Get(48449);
                    yield return Strings.Get(48452);
                    yield return Strings.Get(48455);

                    yield return Strings.Get(47130);
                }
                else
                {
                    yield return Strings.Get(48437);
                    yield return Strings.Get(9971);
                    yield return Strings.Get(48440);
                    yield return Strings.Get(48443);
                }
            }
        }

        /// <exclude/>
        public override IEnumerable<String> Part_Grades_Supported
        {
            get
            {
                // Single Grade Support.....
                String single = this.Part_Grade_Fixed;
                // Priority is: fixed grade, then the common grades of a master's enabled profiles,
                // then the plan's grades when the plan has no error, then all grades when there is
                // no plan, and an empty list when the plan has an error.
                if (!String.IsNullOrEmpty(single))
                    return new String[] { single };

                else if (this.Meta.Multiprofile_Mode == MultiprofileMode.Master)
                    return Part_Grades_For_Multiprofile();

                else if (this.Plan != null && !this.Plan.Has_Error)
                    return Si5332Utils.Get_Supported_Grades(this.Part_ID, this.Plan.Meta.Supported_Grades(), this.Config.Misc.Use_Embedded_Crystal);

                else if (this.Plan == null)
                    // List all possible OPNs
                    return Si5332Utils.Get_All_Grades(this.Part_ID, this.Config.Misc.Use_Embedded_Crystal);

                // No Supported.
                else
                    return new List<String>();
            }
        }

        /// <summary>
        /// Starts from the no-plan list and intersects it with each enabled profile's supported
        /// grades. With no enabled profiles, the no-plan list comes back unchanged. For example,
        /// {g1,g2,g3} with profiles {g1,g2} and {g2,g3} yields {g2}. Intersect is deferred and
        /// drops duplicates.
        /// </summary>
        private IEnumerable<string> Part_Grades_For_Multiprofile()
        {
            // Determine the common OPNs?
            List<IEnumerable<string>> spgs = this.Config.Profiles.Enabled().Select(p => p.Design.Part_Grades_Supported).ToList();

            IEnumerable<string> first = Part_Grades_No_Plan;

            foreach (var g in spgs)
                first = first.Intersect(g);

            return first;
        }


        /// <include file="../Docs/refdoc.xml" path="//member[@name='P:Part_Grade_Fixed']/*" />
        public override string Part_Grade_Fixed
        {
            get
            {
                // BCF60x is fixed to the external-crystal sample grade and the four 16_18/15_18
                // parts to another grade. An empty string means no fixed grade, which the callers
                // test with IsNullOrEmpty.
                if (this.Part_ID == PartID.BCF60x)
                    return Strings.Get(48437);

                else if (this.Part_ID == PartID.Si5332_16_18 || this.Part_ID == PartID.Si5332_16_18_Embedded || this.Part_ID == PartID.Si5332_16_18_FOTF
                    || this.Part_ID == PartID.Si5332_15_18_FOTF)
                    return Strings.Get(9971);
                else
                    return "";
            }
        }

        #endregion


        #region Part Name Web

        /// <include file="../Docs/refdoc.xml" path="//member[@name='P:Part_Name_Web']/*" />
        public override string Part_Name_Web
        {
            get
            {
                // The web name is the ungraded name followed by the explicit grade, or by the
                // sample grade when none is set.
                String grd = String.IsNullOrEmpty(this.OPN_Grade) ?
                    this.OPN_Sample_Grade : this.OPN_Grade;

                return this.Part_Name_Ungraded + grd;
            }
        }


        #endregion




        #region OPN for web form submission

        /// <include file="../Docs/refdoc.xml" path="//member[@name='P:OPN_Web_Part_Num']/*" />
        public override string OPN_Web_Part_Num
        {
            get
            {
                // The three 16_18 parts put their enum name into a template, and automotive BCF60x
                // uses a fixed string. Non-automotive BCF60x and all other parts fall through to
                // the base class.
                if (this.Part_ID == PartID.Si5332_16_18 || this.Part_ID == PartID.Si5332_16_18_Embedded || this.Part_ID == PartID.Si5332_16_18_FOTF)
                {
                    return String.Format(Strings.Get(81716), this.Part_ID);
                }
                else if (this.Part_ID == PartID.BCF60x)
                {
                    if (this.Meta.Is_Automotive)
                        return Strings.Get(81735);
                }

                return base.OPN_Web_Part_Num;
            }
        }

        #endregion



        #region Sync_EVB_To_Design

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Sync_EVB_To_Design(Com.ValmeRix.Timing.Device.API.IDUTEVBDeviceAPI)']/*" />
        public override void Sync_EVB_To_Design(IDUTEVBDeviceAPI api)
        {
            // Base syncing runs first. Only a Si5332CEVB is synced further, automotive boards bank
            // by bank and other boards with banks 0 and 1 paired.
            base.Sync_EVB_To_Design(api);

            if (api.EVB is Si5332CEVB cevb)
            {
                if (cevb.Board.Package_Type == Si5332PackageSelection.External_Crystal_Automotive)
                {
                    Sync_Automotive_CEVB(cevb);
                }
                else
                {
                    Sync_CEVB(cevb);
                }
            } // is cevb


        }


        #region CEVB Automotive

        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Sync_Automotive_CEVB(Com.ValmeRix.Timing.Device.Si5332.IO.Si5332CEVB)']/*" />
        public void Sync_Automotive_CEVB(Si5332CEVB cevb)
        {
            // Find outputs in bank and sync the regulators
            for (int bank = 0; bank < 6; bank++)
            {
                // This includes an output configured in fsel and a sqout.
                var out_bank = this.Config.Outputs.Items.FirstOrDefault(_ => _.Bank == bank && _.Mode != ClockConfigMode.Disabled);

                // For each of the 6 banks, the first enabled output sets the regulator voltage,
                // and a bank with no enabled output gets its regulator disabled. Other outputs in
                // the same bank are not considered.
                if (out_bank == null)
                {
                    cevb.Set_Output_Regulator_Enable(bank, false, false);
                }
                else
                {
                    cevb.Set_Output_Regulator_Level(bank, out_bank.Format.IO_Voltage, true, false);
                }
            }


        }

        #endregion



        #region CEVB Regular


        /// <include file="../Docs/refdoc.xml" path="//member[@name='M:Sync_CEVB(Com.ValmeRix.Timing.Device.Si5332.IO.Si5332CEVB)']/*" />
        public void Sync_CEVB(Si5332CEVB cevb)
        {
            // Find outputs in bank and sync the regulators
            for (int bank = 0; bank < 6; bank++)
            {
                // Special case for banks 0 and 1 use higher voltage....
                if (bank == 1)
                    continue;

                else if (bank == 0)
                {
                    // Bank 1 is skipped, and bank 0's regulator gets the higher of the two banks'
                    // voltages, so 1.8 and 3.3 give 3.3. If neither bank has an enabled output,
                    // regulator 0 is disabled.
                    var out_bank0 = this.Config.Outputs.Items.FirstOrDefault(_ => _.Bank == 0 && _.Mode != ClockConfigMode.Disabled);
                    var out_bank1 = this.Config.Outputs.Items.FirstOrDefault(_ => _.Bank == 1 && _.Mode != ClockConfigMode.Disabled);

                    double v0 = out_bank0 == null ? 0 : out_bank0.Format.IO_Voltage;
                    double v01 = out_bank1 == null ? 0 : out_bank1.Format.IO_Voltage;

                    double v = Math.Max(v0, v01);


                    if (v == 0)
                        cevb.Set_Output_Regulator_Enable(bank, false, false);
                    else
                        cevb.Set_Output_Regulator_Level(bank, v, true, false);

                }
                else
                {
                    var out_bank = this.Config.Outputs.Items.FirstOrDefault(_ => _.Bank == bank && _.Mode != ClockConfigMode.Disabled);
                    // The remaining banks use their first enabled output. A voltage of 0, whether
                    // from no output or from a format reporting 0, disables the regulator.
                    double v = out_bank == null ? 0 : out_bank.Format.IO_Voltage;

                    if (v == 0)
                        cevb.Set_Output_Regulator_Enable(bank, false, false);
                    else
                        cevb.Set_Output_Regulator_Level(bank, v, true, false);


                }
            }
        }

        #endregion

        #endregion





    }



}
