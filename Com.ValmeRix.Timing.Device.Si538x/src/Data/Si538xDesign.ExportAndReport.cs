/*
 * Decides which register settings go into an exported design for a given target, and writes the
 * design-specific sections of the detailed text report, along with a few write-time and
 * property-change hooks. Include_Setting_In_Export runs a fixed chain of exclusion and inclusion
 * checks and falls back to the base class; the first time an export asks for internal baseline
 * patch writes, it also fills a cached set of always-included settings from the baseline archive.
 * The report hooks each append a section to a shared ReportBuilder, and most of them do so only
 * when a frequency plan exists without error. Validate_DUT_Design_Write_Compatability checks the
 * register map revision, then the part grade read from the device, and only then defers to the
 * base check.
 */
using Utils = A.Si538xStringTable;
using RegisterWriteList = System.Collections.Generic.List<A.RegisterWrite>;
using RegisterWrite = A.RegisterWrite;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using ReportBuilder = Com.ValmeRix.Timing.Device.Misc.ManagedStringBuilder;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    public partial class Si538xDesign :
        SingleDeviceDesignWithPlan
            <
                Si538xPartFamilyService,
                Si538xDesign,
                Si538xConfig,
                Si538xDesignMeta,
                Si538xRegisterMap,
                Si538xRegmapRevision,
                Si538xDeviceRevision,
                Si5380Field,
                Si538xEstimatedPowerHelper,
                Si538xEstimatedPowerSet,
                Si538xFreqPlan,
                Si538xEasyDUT,
                Si538xPart,
                Si538xFreqPlannerPropertyID,
                Si538xFreqPlannerPropertyOverride,
                Si538xPlannerConfig,
                Si538xRegmapSetting,
                Si538xRegmapRegister
            >
    {
        /// <summary>
        /// Returns true to export the named setting. The checks run in a fixed order and the first
        /// one that decides returns, so moving a check changes which rule wins for settings that
        /// several rules cover.
        /// </summary>
        protected override bool Include_Setting_In_Export(string setting_name, IOfflineDUT edut_full,
            IOfflineDUT edut_design_only, IDUTRegistersAndSettingsExportOptions opts)
        {
            // The setting name is converted to a field once here and then reused by every
            // field-based check below.
            Si5380Field field = setting_name.To_Enum<Si5380Field>();

            // This exclusion runs before the override lookup, so on the Si5388 variant with the
            // internal target a user override cannot bring PADPIO_PWR_SEL back.
            if (this.Variant_ID == Si538xVariantID.Si5388)
            {
                if (opts.Target == DeviceTarget.VALMERIX_INTERNAL)
                {
                    if (field == Si5380Field.PADPIO_PWR_SEL)
                    {
                        return false;
                    }
                }
            }
            
            // An override whose target applies forces inclusion and skips every later exclusion,
            // including the die-revision grade rule and the firmware-based rules.
            var ov = Setting_Overrides.FirstOrDefault(o => o.Name == setting_name);
            if (ov != null)
            {
                if (TimingUtils.Apply_Override(ov.Target, opts.Target))
                {
                    return true;
                }
            }

            if (this.Variant_ID == Si538xVariantID.Si5388)
            {
                // EVB and internal targets keep the fields in the list below; every other target
                // drops them on the Si5388 variant.
                if (opts.Target == DeviceTarget.EVB || opts.Target == DeviceTarget.VALMERIX_INTERNAL)
                {
                    //nothing
                }
                else
                {
                    switch (field)
                    {
                        case Si5380Field.IL_IN_SEL_REGCTRL:
                        case Si5380Field.IL_IN_SEL_REG:
                        case Si5380Field.PM_DEGLITCH_1US_ON:
                        case Si5380Field.I2C_SDA_HOLD_CNT:
                        case Si5380Field.I2C_FILT_BYP:
                        case Si5380Field.SPI_OD_SCKFALL_ONLY:
                        case Si5380Field.SPI_FUPD_EN:
                        case Si5380Field.SPI_REALLYFAST:
                        case Si5380Field.XOADJ_VCO:
                        case Si5380Field.FCAL_OVR_EN:
                        case Si5380Field.FCAL_LSBS_OVR:
                        case Si5380Field.FCAL_MSBS_OVR:
                        case Si5380Field.PLLBW_DELTAF_DESIRED:
                        case Si5380Field.PADPIO_PWR_SEL:
                        case Si5380Field.PADPIO_DRV_STRENGTH:
                        case Si5380Field.CAL_CLKREF_DIS:
                        case Si5380Field.CAL_CLKFB_DIS:
                        case Si5380Field.CAL_CLKREF_FRC_EN:
                        case Si5380Field.CAL_CLKFB_FRC_EN:
                            return false;                        
                    }                    
                }
  
            }

            // This branch always returns, so DEVICE_GRADE and NVM_ID never reach the base check.
            // For example, with the design Target not EVB, a die revision above B1 and opts.Target
            // set to EVB, both are exported; with any other opts.Target, only NVM_ID is exported.
            if (field == Si5380Field.DEVICE_GRADE || field == Si5380Field.NVM_ID)
            {
                // This test reads the design's own Target property, not opts.Target, which the
                // later DEVICE_GRADE test uses.
                if (Target == DeviceTarget.EVB)
                {
                    //On the EVB always include grade covering the case when Target was originally EVB and was override to EVB_AND_COMPLETE_NVM
                    return true; 
                }
                else if (Die_Revision_For_Write <= Si538xDieRevision.B1)
                {
                    return false; //For earlier die revisions grade is hard coded to *A always
                }
                else
                {
                    //On the Complete NVM these do NOT get explicitly written out - set at the factory
                    if (field == Si5380Field.DEVICE_GRADE && opts.Target != DeviceTarget.EVB)
                    {
                        return false;
                    }                        
                    
                    return true;
                }
            }
            
            // The customer-facing name is looked up here but only used by the comparison at 140.
            string ccomment = Reg_Map.Customer_Name(Part_ID, setting_name);

            // Settings with this prefix are dropped for firmware-based designs and fall through to
            // the later checks otherwise.
            if (setting_name.StartsWith(Utils.Certe(281596)))
            {
                if (Meta.Is_Firmware_Based)
                {
                    return false;
                }
            }

            // A setting whose customer name equals this table string is never exported, whatever
            // the part or target.
            if (ccomment == Utils.Certe(284183))
            {
                return false;
            }

            if (field == Si5380Field.I2C_DEVADDR_REG)
            {
                if (Meta.Is_Firmware_Based)
                {
                    return false;
                }
            }

            // On the Si5348 architecture the OLB fields and XOSC_EXTCLK_SEL are dropped.
            // INTR_HOFRB_MSK returns here directly, kept only on the Si5388 variant, so the base
            // check never sees it.
            if (this.Arch_ID == Si538xArchID.Si5348)
            {
                switch (field)
                {
                    case Si5380Field.OLB_IN_SEL_REGCTRL:
                    case Si5380Field.OLB_IN_SEL_REG:
                    case Si5380Field.OLB_FSTLK_AUTO_EN:
                    case Si5380Field.OLB_SW_MODE:
                    case Si5380Field.OLB_OOF_MSK:
                    case Si5380Field.XOSC_EXTCLK_SEL:
                        return false;
                    case Si5380Field.INTR_HOFRB_MSK:
                        return this.Variant_ID == Si538xVariantID.Si5388;
                }                
            }

            //For Si5380 we say that the fractional divider settings don't exist:
            if (this.Part.ID == PartID.Si5380)
            {
                // Any setting name that this pattern matches is dropped for the Si5380 part,
                // together with the three FRACN fields below.
                if (Regex.IsMatch(setting_name, Utils.Certe(284216)))
                {
                    return false;
                }


                switch (field)
                {
                    case Si5380Field.FRACNP_CLK_DIS:
                    case Si5380Field.FRACNB_CLK_DIS:
                    case Si5380Field.FRACNB_EN:
                        return false;
                }
            }

            if (this.Arch_ID == Si538xArchID.Si5380 || this.Arch_ID == Si538xArchID.Si5381)
            {
                if (setting_name == Utils.Certe(13580))
                {
                    return false;
                }
            }

            // With one PLL or none, names that DK matches are dropped.
            if (this.Part.Num_PLLs <= 1)
            {
                if (DK.IsMatch(setting_name))
                {
                    return false;
                }
            }

            // Names that QK matches are decided entirely here: they go to the base check only when
            // Meta.Supports_R_Equals_1, and they never reach the always-include cache.
            if (QK.IsMatch(setting_name))
            {
                if (Meta.Supports_R_Equals_1)
                {
                    return base.Include_Setting_In_Export(setting_name, edut_full, edut_design_only, opts);
                }
                else
                {
                    return false;
                }
            }

            // Without this option, the base class decides, and the cache below is neither built
            // nor consulted.
            if (!opts.Always_Include_Internal_Baseline_Patch_Writes)
            {
                return base.Include_Setting_In_Export(setting_name, edut_full, edut_design_only, opts);
            }
            
            //If we get here, then we want to compute the Always_Include_Valmerix_Internal_Settings

            if (Always_Include_Valmerix_Internal_Settings == null)
            {
                // The cache is built on the first call that gets this far and is reused by every
                // later call. Nothing in this method clears it.
                Always_Include_Valmerix_Internal_Settings = new Dictionary<string, bool>();

                // Collects the settings that the baseline archive marks as modified for a complete
                // NVM image, starting from the minimum baseline ID for the register map revision
                // used for writing.
                var ss = Baseline_Archive_For_Part().Modified_Settings(Reg_Map, NVMType.Complete_NVM,
                    Si538xGlobals.Min_Baseline_ID_For_Project_Write(Regmap_Revision_For_Write));

                foreach (var s in ss)
                {
                    // One named setting and two name prefixes are skipped before the register map
                    // lookup.
                    if (s == Utils.Certe(14506))
                    {
                        continue;
                    }

                    if (s.StartsWith(Utils.Certe(284239)))
                    {
                        continue;
                    }

                    if (s.StartsWith(Utils.Certe(284252)))
                    {
                        continue;
                    }

                    var setting = Reg_Map[s];
                    // Locked, self-clearing and read-only settings are left out of the cache, so
                    // they still go through the base check.
                    if (setting.Is_Locked || setting.Is_Self_Clearing)
                    {
                        continue;
                    }

                    if (setting.Is_Read_Only)
                    {
                        continue;
                    }

                    // Only the presence of the key is used at 261; the stored value is always
                    // true.
                    Always_Include_Valmerix_Internal_Settings[s] = true;
                }
            }

            if(Always_Include_Valmerix_Internal_Settings.ContainsKey(setting_name))
            {
                return true;
            }

            // Settings that are not in the cache get the same base decision as when the option is
            // off.
            return base.Include_Setting_In_Export(setting_name, edut_full, edut_design_only, opts);
        }

        /// <summary>
        /// Appends one report line with the clock name, an optional tag and the formatted
        /// frequency. If the user's entered expression differs from the fractional form, a second
        /// line shows the user's text with an empty first field.
        /// </summary>
        protected void Add_Input_To_Detailed_String(ReportBuilder sb, IClock clock)
        {
            var ss = clock as Si538xClockInputConfig;
            // The tag is non-empty only for an input config assigned to ZDB, and never on the
            // Si5341 architecture.
            string tags = (ss != null && ss.Is_Assigned_To_ZDB && Arch_ID != Si538xArchID.Si5341 ? Utils.Certe(281291) : "");

            sb.AppendLine(Utils.Certe(284259), clock.Name, tags, Format_Freq(clock));

            if (clock.Frequency_User_Is_Expression_Different_Than_Frac_Representation)
            {
                sb.AppendLine(Utils.Certe(281426), "", clock.Frequency_User);
            }
        }

        protected override void Add_Before_Design_In_Detailed_String(ReportBuilder sb, DesignTextReportOpts opts)
        {
            // The grade section appears only when the part supports fixed-frequency grades alone
            // and the design has no fixed grade yet.
            if(Part_Grading_Scheme == DeviceGradeScheme.Supports_Fixed_Frequency_Grades_Only && !Has_Fixed_Grade)
            {
                sb.AppendLine(Utils.Certe(284280));
                sb.AppendLine(Utils.Certe(284305));
                // There are three outcomes: with no plan inputs or outputs, the base part grade
                // text; with a missing or failed plan, a wrapped message; otherwise, the plan's
                // grade string.
                if (Has_No_Freq_Plan_Inputs_And_Outputs)
                {
                    sb.Append(Si538xFreqPlan.Base_Part_Grade_String(this));
                }
                else if (Plan == null || Plan.Has_Error)
                {
                    sb.AppendLine(TimingUtils.Wrap(Utils.Certe(284330)));
                }
                else
                {
                    // The flag passed is true only when the report is for the base part. It is
                    // read from the Design_Text_Report_Opts property, not from the opts parameter.
                    sb.Append(Plan.ToGradeString(Design_Text_Report_Opts.Report_Use == DesignTextReportOpts.ReportUse.BasePart));
                }

                sb.AppendLine();
            }
        }

        protected override void Add_Plan_Summary_To_Design_Report(ReportBuilder sb, DesignTextReportOpts opts)
        {
            // Engineering-mode reports leave out this summary entirely; otherwise the middle
            // fragment appears only when settings are included.
            if (opts.Is_Engineering_Mode)
            {
                return;
            }

            sb.AppendLine("");
            sb.Append(Utils.Certe(284542));

            if (opts.Include_Settings)
            {
                sb.Append(Utils.Certe(284772));
            }

            sb.AppendLine(Utils.Certe(284859));
            sb.AppendLine();
        }

        /// <summary>
        /// Appends up to six sections in this order: HSW helper, DCO, enhanced phase delay, the
        /// RevB divider offset report, estimated power and tone score.
        /// </summary>
        protected override void Add_After_Plan_In_Detailed_String(ReportBuilder sb, DesignTextReportOpts opts)
        {
            if (Meta.Supports_HSW_Helper)
            {
                sb.AppendLine(Utils.Certe(285047));
                sb.AppendLine(Utils.Certe(285114));
                sb.Append(Config.HSW_Helper);
                sb.AppendLine();
            }

            // The null-conditional comparison is true only when a plan exists and has no error,
            // because a null plan yields null, which is not equal to false.
            if (this.Plan?.Has_Error == false)
            {
                if (Meta.Supports_DCO)
                {
                    sb.AppendLine(Utils.Certe(285181));
                    sb.AppendLine(Utils.Certe(285256));
                    // When every available PLL runs free and the DCO scheme is MOuter, a fixed
                    // line replaces the DCO report, followed by a blank line.
                    if (Meta.Is_Free_Run_Only(Si538xFreeRunOnlyTest.IfAllAvailablePLLsAreFreeRun) && Meta.DCO_Scheme == Si538xDCOScheme.MOuter)
                    {
                        sb.AppendLine(Utils.Certe(238184));
                        sb.AppendLine();
                    }
                    else
                    {
                        sb.AppendLine(Config.DCO.ToTextReport());
                    }
                }
            }

            if (this.Plan?.Has_Error == false)
            {
                if (Meta.Supports_Enhanced_Phase_Delay)
                {
                    sb.AppendLine(Meta.IO_Delay_Label_Long);
                    // The underline repeats a table string once per character of the label, so its
                    // length matches the heading.
                    sb.AppendLine(Utils.Certe(106887).Repeat(Meta.IO_Delay_Label_Long.Length));
                    sb.AppendLine(Config.Enhanced_Phase_Delay.ToTextReport() + Environment.NewLine);
                }
            }

            if (Plan != null)
            {
                if (!Plan.Has_Error)
                {
                    if (Show_RevB_Px_Mx_Bug_Info)
                    {
                        if (Is_Valid)
                        {
                            // The report is built from the device revision used for writing, the
                            // plan and the dither-offset exclusion flag. It is created before the
                            // free-run check, even though the free-run branch does not use it.
                            var v = new Si538xRevBDividerBugOffsetReport(Device_Revision_For_Write, Plan, Exclude_RevB_Dither_Offset_Error_In_Design_Report);
                            sb.AppendLine(Utils.Certe(285331));
                            sb.AppendLine(Utils.Certe(285414));
                            if (Meta.Is_Free_Run_Only(Si538xFreeRunOnlyTest.IfAllAvailablePLLsAreFreeRun))
                            {
                                sb.AppendLine(Utils.Certe(238184));
                                sb.AppendLine(); 
                            }
                            else
                            {
                                sb.AppendLine();
                                sb.AppendLine(v.Create_Report(LineOutputFormat.Text));
                                sb.AppendLine();
                                sb.AppendLine(Utils.Certe(285497));
                                sb.AppendLine();
                            }
                        }
                    }
                }
            }

            if (Plan != null)
            {
                if (!Plan.Has_Error)
                {
                    // Power is left out of base-part reports, and also when the plan has no power
                    // estimate.
                    if (Plan.Power != null && Design_Text_Report_Opts.Report_Use != DesignTextReportOpts.ReportUse.BasePart)
                    {
                        sb.AppendLine(Utils.Certe(285594));
                        sb.AppendLine(Utils.Certe(285671));
                        sb.AppendLine(Plan.Power.Text_Report());
                    }
                }
            }

            // The tone score is appended only when the caller's opts.Allow_Protected permits this
            // protected item and the plan is present without error.
            if(ProtectedInfo.Tone_Score.Include_If_Protected(opts.Allow_Protected))
            {
                if (this.Plan?.Has_Error == false)
                {
                    sb.AppendLine(Plan.Tone_Score_Report());
                }
            }
          
        }

        /// <summary>
        /// Lets other classes in the assembly request a frequency plan recalculation, passing the
        /// reason through unchanged.
        /// </summary>
        internal void EventTrigger_FreqPlan2Calc(string reason)
        {
            this.OnFreqPlanNeedsCalc(reason);
        }

        protected override IEstimatedPowerSet Do_Compute_Power()
        {
            // Designs flagged as Is_FOTF_Franken_Design get no power estimate; every other design
            // uses the calculator.
            if (Is_FOTF_Franken_Design)
            {
                return null;
            }

            return Si538xEstimatedPowerCalculator.Calculate(this);
        }

        public override void OnPropertyChanged(string property)
        {
            // The base handler runs first. The extra work below happens only when the device
            // revision changes outside construction or deserialization, so loading a saved design
            // neither adjusts OOF values nor asks for a recalculation.
            base.OnPropertyChanged(property);
            if (property == SingleDeviceDesign.Device_Revision_Key && !Is_Constructing_Or_Deserializing)
            {
                //Make sure the properties don't fall outside of the current min-max
                var x = Config.Monitor.OOF;
                if (x != null)
                {
                    x.Fixup();
                }

                // A changed device revision can change plan limits, so a plan recalculation is
                // requested with a fixed reason string.
                this.OnFreqPlanNeedsCalc(Utils.Certe(285748));
            }
        }

        /// <summary>
        /// Creates the design metadata and power helper, then a 1pps helper when the part needs
        /// one: Si5383 and Si5384 set the Si5383 helper, and Si5387 and Si5388 set the Si5388
        /// helper. Any other part ID leaves both unset here.
        /// </summary>
        private void Special_Design_Constructor_Setup()
        {
            Meta = new Si538xDesignMeta(this);

            Power_Helper = new Si538xEstimatedPowerHelper(this);

            if(Si538xUtils.Is_1pps_Part(Part_ID))
            {
                switch(Part_ID)
                {
                    case PartID.Si5383:
                    case PartID.Si5384:
                    {
                        Si5383 = new Si5383DesignHelper(this);
                        break;
                    }
                    case PartID.Si5387:
                    case PartID.Si5388:
                    {
                        Si5388 = new Si5388DesignHelper(this);
                        break;
                    }
                }
            }
        }

        protected override IUserScratchBasedDesignID User_Scratch
        {
            // The user scratch design ID is kept in the Misc section of the config.
            get { return Config.Misc; }
        }

        protected override void Validate_DUT_Design_Write_Compatability(IDUT dut, DesignWriteMode mode, DeviceTarget target, Si538xDeviceRevision device_rev_on_dut)
        {
            // Register map revisions are compared rather than device revisions, so two device
            // revisions that share a register map revision pass this check.
            var regmap_rev_on_dut = Si538xGlobals.Reg_Map(Part_ID, device_rev_on_dut).Revision;
            var regmap_rev_for_write = Si538xGlobals.Reg_Map(Part_ID, Device_Revision_For_Write).Revision;

            if (regmap_rev_on_dut != regmap_rev_for_write)
            {
                throw new FormattedException(Utils.Certe(285781), device_rev_on_dut, Device_Revision_For_Write);
            }

            var edut = dut as Si538xDUT;
            PartAndGradeInfo part_info;

            try
            {
                // A failed read is rethrown with a fixed message, and the original exception is
                // kept as the inner exception.
                part_info = edut.Read_Part_And_Grade();
            }
            catch(Exception ee)
            {
                throw new Exception(Utils.Certe(286079), ee);
            }

            bool grade_as_expected = false;
            // The loop stops at the first supported grade that is compatible with the grade
            // letters read from the device. If none is compatible, including when no grades are
            // supported, the method throws with the supported grades joined into one list.
            foreach (var grade in Part_Grades_Supported)
            {
                grade_as_expected |= Si538xUtils.Are_Grades_Compatible(Part_ID, grade, part_info.Grade_Letter_String);
                if (grade_as_expected)
                {
                    break;
                }
            }

            if (!grade_as_expected)
            {
                throw new FormattedException(Utils.Certe(286140), part_info.Part_Name_Base, part_info.Grade_Letter_String, Part_Grades_Supported.Join(Utils.Certe(105962)));
            }

            // The base checks run only after the register map and grade checks here have passed.
            base.Validate_DUT_Design_Write_Compatability(dut, mode, target, device_rev_on_dut);
        }

        protected void Sync_Clock_Stick_To_Design(IDUTEVBDeviceAPI api)
        {
            // Takes no design state, so every design sends the same single register write through
            // the EVB API.
            api.DUT.Write_Register(34u, (byte)31);
        }

        protected override string Crosstalk_DRC_Footnote_Adjacent_Integer_Extra_Text()
        {
            return Utils.Certe(286328) ;
        }

        /// <summary>
        /// Appends one write of first_change at the start address of OLB_TM_OUT_ZERO, with 0xFF as
        /// the third argument. On the Si5341 and Si5347 architectures nothing is appended.
        /// </summary>
        private void Intersection_Skew_Writes(RegisterWriteList y_write, byte first_change)
        {
            if(this.Arch_ID != Si538xArchID.Si5341 && this.Arch_ID != Si538xArchID.Si5347)
             {
                var start = Reg_Map[Si5380Field.OLB_TM_OUT_ZERO].Start_Addr;
                y_write.Add(RegisterWrite.Create(start, first_change, 0xFF));
            }
        }
    };
}
