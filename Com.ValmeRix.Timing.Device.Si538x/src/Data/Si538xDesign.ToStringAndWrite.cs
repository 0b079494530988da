/*
 * Builds a readable text report of the design (communications, operating mode, reference clock,
 * inputs and outputs) and adds hooks specific to this family for writing the design to a DUT and
 * for exporting it. ToString walks Meta and Config in a fixed section order, appending lines to
 * one builder and passing shared content to Add_To_Report and Add_Input_To_Detailed_String. The
 * Write overloads, After_DUT_Write and Sync_EVB_To_Design run the base behaviour and add their own
 * steps around it: Patch_Volatile on the DUT, a soft reset, and EVB helper and regulator sync.
 * Include_Baseline_Setting filters settings for round-trip export, and
 * Create_Pre_Project_Write_Tasks builds the script of register writes, a delay and text lines that
 * comes before the project write.
 */
using RegisterValue = A.RegisterScriptWrite;
using TaskList = A.RegisterScript;
using DeviceTask = A.RegisterScriptItem;
using ReportBuilder = Com.ValmeRix.Timing.Device.Misc.ManagedStringBuilder;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using FlexCel.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    /// <summary>
    /// Contains everything required to go from an input clock frequency plan to
    /// getting values for register fields in the Si538x product family.  This is the
    /// top-level class in for the data model in this assembly.
    /// </summary>
    public partial class Si538xDesign :
        SingleDeviceDesignWithPlan<
            Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta,
            Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field,
            Si538xEstimatedPowerHelper, Si538xEstimatedPowerSet,
            Si538xFreqPlan, Si538xEasyDUT, Si538xPart, Si538xFreqPlannerPropertyID,
            Si538xFreqPlannerPropertyOverride, Si538xPlannerConfig,
            Si538xRegmapSetting, Si538xRegmapRegister
        >
    {
        /// <inheritdoc />
        public override string ToString()
        {
            // Sections are appended in a fixed order to this one builder, and its text is returned
            // at the end.
            var s = new ReportBuilder();
            // The communications section appears only when Meta says comms are configurable;
            // otherwise the report opens with the operating mode, unlock or shared content.
            if (this.Meta.Has_Configurable_Comms)
            {
                s.Line("COMMUNICATIONS");
                // When Si5388 config is present, the fixed SPI 4-wire wording and two wrapped
                // explanation paragraphs are used instead of the generic pad-power, SPI and I2C
                // lines.
                if (this.Config.Si5388 != null)
                {
                    // VddCore maps to the 3.3V text, and every other pad power value maps to 1.8V.
                    s.Line("COMM MODE: SPI 4-Wire: {0}",
                        this.Config.Misc.Pad_Power_IO == Si538xPadPowerIO.VddCore ? "3.3V VIO" : "1.8V VIO");
                    s.Line("Ranges I2C Addr: {0}", this.Config.Misc.I2C_Address_Range_String);
                    s.Line();
                    // Explanation text is wrapped at 78 columns, with Environment.NewLine as the
                    // break.
                    s.Line(Si5388.Pad_Power_IO_Programming_Explain.Wrap(Environment.NewLine, 78));
                    s.Line();
                    s.Line(Si5388.Base_I2C_Address_Programming_Explain.Wrap(Environment.NewLine, 78));
                }
                else
                {
                    s.Line("Pad Power IO: {0}",
                        Config.Misc.Pad_Power_IO == Si538xPadPowerIO.VddCore
                        ? "3.3 V" : "1.8 V");
                    // Parts without firmware report SPI mode and, if I2C is supported, the address
                    // range; firmware parts print the firmware block only when Config.FW is set,
                    // and otherwise print nothing after pad power.
                    if (!Meta.Is_Firmware_Based)
                    {
                        s.Line("SPI Mode: {0}",
                            Config.Misc.SPI_Mode == SPIMode.SPI4Wire
                            ? "4-Wire" : "3-Wire"
                        );
                        if (Meta.Supports_I2C)
                        {
                            s.Line("I2C Address Range: {0}", Config.Misc.I2C_Address_Range_String);
                        }
                    }
                    else if (Config.FW != null)
                    {
                        s.Heading("Firmware-Controlled Address/Communications Mode:");
                        if (Config.FW.I2C_Address_Mode == Si538xFirmwareMCUConfig.I2CAddressMode.Fixed)
                        {
                            s.Line("  Fixed I2C Address Mode");
                            // The same address fills both hex and decimal slots, so an address of
                            // 0x2a prints as "0x2a/42".
                            s.Line("  Hardware-Mandated I2C Address: 0x{0:x}/{0:d}", Config.FW.I2C_Address, Config.FW.I2C_Address);
                        }
                        else
                        {
                            s.Line("  User Chooses Either SPI or I2C by Pulling I2C Address Selection Pin HIGH or LOW");
                            s.Line("  Ranges Allowed For I2C Address: {0}", Config.Misc.I2C_Address_Range_String);
                        }
                    }
                }
                s.Line();
            }

            // The operating-mode line appears only for designs that carry Si5388 data.
            if (this.Si5388 != null)
            {
                s.Line("OPERATING MODE: {0}", this.Config.Si5388.Mode_String(false));
                s.Line();
            }
            // The unlock line needs three conditions together: a P-like grade, an unlock mode
            // other than None, and Allow_Si539x_Unlock returning true.
            if (this.Meta.Is_P_Like_Grade)
            {
                if (this.Config.Si539xP_Unlock_Mode != Si539xPUnlockMode.None)
                {
                    if (this.Meta.Allow_Si539x_Unlock())
                    {
                        var im = this.Config.Si539xP_Unlock_Info;
                        s.Line($"{Si539xInternalOscillatorUnlockModeID.TITLE}: {im.Caption}");
                        s.Line(im.Description(this));
                        s.Line();
                    }
                }
            }
            // Shared report content goes in after the mode and unlock lines and before the
            // reference and input sections.
            Add_To_Report(s, this.Report_Context(), true);
            // Only the Si5348 architecture gets a REFERENCE CLOCK section.
            if (this.Arch_ID == Si538xArchID.Si5348)
            {
                s.Line("REFERENCE CLOCK");
                s.Line("  Freq: {0}", this.Format_Freq(this.Config.Ref));
                // The user's expression is shown only when it differs from the fractional form, so
                // a plain value prints once.
                if (this.Config.Ref.Frequency_User_Is_Expression_Different_Than_Frac_Representation)
                {
                    s.Line("   ({0})", this.Config.Ref.Frequency_User);
                }
                s.Line("  PLLs: {0}", this.Config.Ref.PLLs_Assigned_To_Names().Join(", "));
                s.Line();
            }
            s.Line("INPUTS");

            // Only Si5341 lists the XA/XB input ahead of the regular inputs; every other
            // architecture falls to default and skips it.
            switch (this.Arch_ID)
            {
                case Si538xArchID.Si5341:
                    if (this.Config.XA_XB.Mode != Si538xXAXBConfig.ModeID.None)
                    {
                        Add_Input_To_Detailed_String(s, this.Config.XA_XB);
                        // The empty first argument fills the {0} slot, so the line starts directly
                        // with "Mode:".
                        s.Line("{0}Mode: {1}", "",
                            this.Config.XA_XB.Mode == Si538xXAXBConfig.ModeID.ExtClock
                            ? "Ext Ref Clock" : "Crystal"
                        );
                    }
                    else
                    {
                        // Unused XA/XB, and inputs or outputs left out of the plan, are listed by
                        // name with a "    ** " marker.
                        s.Line("    ** {0}", this.Config.XA_XB.Name);
                    }
                    break;
                default:
                    break;
            }

            foreach (var ic in this.Config.Inputs)
            {
                if (ic.Include_In_Freq_Plan)
                {
                    Add_Input_To_Detailed_String(s, ic);
                    s.Line("{0}Buffer Mode: {1}", "", ic.Buffer_Mode_Label);
                    // The PLL assignment line is printed only when the part has more than one PLL.
                    if (this.Part.Num_PLLs > 1)
                    {
                        s.Line("{0}Assigned PLLs: {1}", "", ic.PLLs_Assigned_To_Names().Join(", "));
                    }
                }
                else
                {
                    s.Line("    ** {0}", ic.Name);
                }
            }
            s.Line();

            s.Line("OUTPUTS");
            foreach (var oc in this.Config.Outputs)
            {
                if (oc.Include_In_Freq_Plan)
                {
                    // Multi-PLL output handling needs both more than one PLL on the part and a
                    // PLL_Config on this output.
                    var is_multi_pll = this.Part.Num_PLLs > 1 && oc.PLL_Config != null;
                    var s_assigned_to = "";
                    // This list collects every warning tag for the output: the forced-free-run
                    // tag, the BC-mode PTP tags and the unsupported-100fs tag.
                    var b_is_multi_pll_forced_free_run_fail
                        = new StringList();
                    string s_forced_free_run_success = "";
                    if (oc.Is_Assigned_To_ZDB)
                    {
                        s_assigned_to = ", Assigned to ZDB Loop";
                    }
                    // A forced-free-run output without multi-PLL handling gets a warning tag; with
                    // multi-PLL handling it gets a suffix on its PLL line instead.
                    if (oc.Is_Forced_Free_Run_Output
                        && !is_multi_pll)
                    {
                        b_is_multi_pll_forced_free_run_fail.Add(@"not_forced_free_run");
                    }
                    if (oc.Is_Forced_Free_Run_Output
                        && is_multi_pll)
                    {
                        s_forced_free_run_success = ", Forced Free Run";
                    }

                    // The null-conditional makes this false when there is no Si5388 config, so PTP
                    // tags are added only in BC mode.
                    if(Config.Si5388?.Mode == Si5388ModeID.BC)
                    {
                        switch (oc.PTP_Function_ID)
                        {
                            case Si5388PTPFunctionID.OnePPS:
                                b_is_multi_pll_forced_free_run_fail.Add(@"no_sync_1pps");
                                break;
                            case Si5388PTPFunctionID.Sysclock:
                                b_is_multi_pll_forced_free_run_fail.Add(@"no_sync_sysclock");
                                break;
                            default:
                                break;

                        }
                    }

                    if (oc.Is_100fs_Output)
                    {
                        // The tag is prefixed with the value of Part_Grade_Fixed.
                        b_is_multi_pll_forced_free_run_fail.Add($"{Part_Grade_Fixed}_100ppt_not_supported");
                    }

                    // For example, the tags not_forced_free_run and no_sync_1pps give
                    // "[not_forced_free_run,no_sync_1pps]"; an empty list gives "".
                    string s_forced_warning = b_is_multi_pll_forced_free_run_fail.Any()
                        ? "[" + b_is_multi_pll_forced_free_run_fail.Delimited(@",") + "]" : "";

                    // The warning (argument 3) comes before ": Freq" even though it is passed
                    // last, e.g. "     OUT0, Assigned to ZDB Loop[...]: Freq: ...".
                    s.Line("     {0}{1}{3}: Freq: {2}",
                        oc.Name,
                        s_assigned_to,
                        Format_Freq(oc),
                        s_forced_warning
                        );
                    if (oc.Frequency_User_Is_Expression_Different_Than_Frac_Representation)
                    {
                        s.Line("{0}   ({1})", "", oc.Frequency_User);
                    }
                    // The ?? false treats an output with no JESD204 object as non-JESD.
                    if (oc.JESD204?.Is_JESD ?? false)
                    {
                        s.Line("{0}{1}", "", oc.JESD204.Label_Long);
                    }
                    s.Line("{0}Mode: {1}, Fmt: {2}", "", oc.Mode, oc.Format);
                    if (is_multi_pll)
                    {
                        s.Line("{0}{1}{2}", "", oc.PLL_Config.Name, s_forced_free_run_success);
                    }
                }
                else
                {
                    s.Line("    ** {0}", oc.Name);
                }
            }
            return s.ToString();
        }

        /// <inheritdoc />
        public List<RegisterValue> Registers_For_Setting(
            Si5380Field setting_id, ulong value)
        {
            // Converts the enum to its name and passes it to the base overload keyed by string.
            return base.Registers_For_Setting(setting_id.ToString(), value);
        }

        #region Device-Specific Tasks
        /// <inheritdoc/>
        public override void Write(
            IDUT dut, DesignWriteMode mode,
            DeviceTarget target = DeviceTarget.DefaultNVM,
            DUTWriteValidationMode validation_mode = DUTWriteValidationMode.None)
        {
            (dut as Si538xDUT).Patch_Volatile();
            // Patch_Volatile has already run on the DUT, so the base write starts after it.
            base.Write(dut, mode, target, validation_mode);
        }

        /// <inheritdoc/>
        public override void Write(IDUT dut, DesignWriteOptions opts)
        {
            base.Write(dut, opts);
            // The soft reset is issued only after the base write returns, and only in this options
            // overload.
            dut.Soft_Reset();
        }

        /// <inheritdoc />
        public override void After_DUT_Write(IDUTEVBDeviceAPI api)
        {
            base.After_DUT_Write(api);
            // Clock-stick EVBs get an extra sync, after the base post-write step.
            if (api.EVB is Si538xClockStickEVB)
            {
                Sync_Clock_Stick_To_Design(api);
            }
        }
        /// <inheritdoc />
        public override void Sync_EVB_To_Design(IDUTEVBDeviceAPI api)
        {
            // Base sync runs first, then the generic ISi538xEVB helper, then regulator setup for
            // Si538xEEVB boards.
            base.Sync_EVB_To_Design(api);
            {
                var reg_ok = api.EVB as ISi538xEVB;
                if (reg_ok != null)
                {
                    reg_ok.Helper.Sync_To_Design(this);
                }
            }

            {
                var e = api.EVB as Si538xEEVB;
                if (e != null)
                {
                    if (e.Skip_Regulator_Setup_In_Design_Sync)
                    {
                        // The early return skips only the regulator loop, since nothing follows it
                        // in the method.
                        return;
                    }

                    foreach (var ri in e.Tables.Regulators.Values)
                    {
                        var id = new RegulatorSupplyMatch { Regulator = ri };
                        // Only regulators with an output supply index are checked; one is switched
                        // off when no configured output matches it, and none is switched on here.
                        if (id.Regulator.Output_Supply_Index != null)
                        {
                            // This is an output supply, so make sure there 
                            // is an output it can supply.  If not, disable.
                            if (!Config.Outputs.Items.Any(id.Supplies))
                            {
                                e.Set_Voltage_Regulator_Enable(id.Regulator.ID, false, false);
                            }
                        }
                    }
                }
            }
        }
        #endregion // Device-Specific Tasks

        #region Exporting

        /// <inheritdoc />
        public override bool Include_Baseline_Setting(
            ExportRegistersModeID mode, string setting_id, ulong setting_value)
        {
            // Only GUI_To_round_trip filters settings; every other mode includes them all.
            switch (mode)
            {
                case ExportRegistersModeID.GUI_To_round_trip:
                    // A setting with a customer-facing name is always included, even if it matches
                    // the patterns below.
                    if (false == string.IsNullOrEmpty(Reg_Map.Customer_Name_Real(Part_ID,
                                                              setting_id)))
                    {
                        return true;
                    }
                    // Exclusion uses an exact match, substring, prefix and suffix tests, so a
                    // setting id ending in "_NSEL" is dropped unless it has a customer name.
                    if (
                        "MS_RECAL_LOLIL" == setting_id ||
                        setting_id.Contains(@"CRO") ||
                        setting_id.Contains(@"MS_RECAL_LOS") ||
                        setting_id.Contains(@"_CLKSEL_REG") ||
                        setting_id.Contains(@"_CLKIN_ALARM_CLR") ||
                        setting_id.Contains(@"_CLKIN_PHLOSS_MSK") ||
                        setting_id.Contains(@"_CLKINX_PHLOSS_MSK") ||
                        setting_id.StartsWith(@"LOSX") || // VALT-536
                        setting_id.StartsWith(@"INTCO") || // VALT-501
                        setting_id.EndsWith(@"_NSEL")
                        )
                    {
                        return false;
                    }
                    break;
                default:
                    break;
            }

            return true;
        }
        #endregion // Exporting

        /// <inheritdoc />
        public override TaskList Create_Pre_Project_Write_Tasks(IOfflineDUT odut)
        {
            // A DUT that is not an Si538xEasyDUT makes this cast throw InvalidCastException.
            var dut = (Si538xEasyDUT)odut;
            var lst = new TaskList();

            lst.Add_Text("");
            lst.Begin_Block();

            // Fields are set on the DUT first, and Register then appends writes for that address
            // with the values set so far, so each Set must come before its Register call.
            dut.Set(Si5380Field.MS_RECAL_LOLIL, 0UL);
            dut.Set(Si5380Field.MS_RECAL_LOSREF, 0UL);
            lst.AddRange(dut.Register(2852U)); //VALT-439
            dut.Set(Si5380Field.MS_CAL_EN, 0UL);
            lst.AddRange(dut.Register(2853U)); // VALT-441
            // VAL-257
            Add_Preamble_Tasks(lst);
            // Preamble tasks come first, then recal group 1, both inside the block.
            Add_Recal_Group_Tasks(lst, 1);
            // When FW1pps exists, both the SET_1PPS and USE_1PPS fields are cleared, but only the
            // address of SET_1PPS's first register is emitted.
            if (FW1pps != null)
            {
                // VALT-478
                string s = FW1pps.Setting_Prefix + "SET_1PPS";
                // VALT-451
                dut.Set(s, 0);
                dut.Set(FW1pps.Setting_Prefix + "USE_1PPS", 0);
                uint addr = Reg_Map[s].Registers[0].Addr;
                lst.AddRange(dut.Register(addr));
            }

            lst.End_Block();
            // Empty text entries after End_Block are placed around the delay and the checksum
            // define.
            var shim5388_delay_aft_holdoff = lst.Add_Text("");
            // The delay is 625 when inner-loop calibration is PiCal, and 300 otherwise.
            var n_big_value = this.Meta.Inner_Loop_Cal == InnerLoopCalibration.PiCal
                ? 625
                : 300;
            lst.Add(DeviceTask.Delay(n_big_value));
            // The define is added as plain text in the script.
            lst.Add_Text(@"#define FEATURE_GUI_CHECKSUM");
            var b4_cksum = lst.Add_Text($"");
            var aft_cksum = lst.Add_Text($"");
            lst.Add_Text("");
            // Finish is called last, after every entry has been added and before the list is
            // returned.
            lst.Finish();
            return lst;
        }

    }

}
