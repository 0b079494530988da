/*
 * Holds a three-profile frequency plan (NVM, Profile_1, Profile_2) for Si5335 and Si5355 parts and
 * pushes it to hardware through the legacy FlexClk helpers. Write steps through the profiles,
 * setting Current_Profile for each one. For each profile it opens a new FlexClk, applies the
 * frequency plan and the output drivers, and applies pins on CROSSOVER targets. For the profile
 * that was current on entry, it copies the device's in-memory registers into the EasyDUT register
 * map. The Legacy_* overrides all read Configs at Plan_To_Write_Index, which follows
 * Current_Profile, so they rely on Write having set it first. ToString(IncludeProtected) prints a
 * per-profile divider report.
 */
using IncludeProtected = A.WXK;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB;
using Com.ValmeRix.Timing.Device.Si533x.IO;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan
{
    [Serializable]
    [DataContract]
    public class Si5335FreqPlan : Si533xFreqPlan
    {
        /// <summary>
        /// Configs stays unset here, yet most members index into it, so it must be filled by
        /// deserialization before use.
        /// </summary>
        public Si5335FreqPlan() { }
        public Si5335FreqPlan(Si533xDesign design)
            : base(design)
        {
            // The order matters: index 0 is NVM, 1 is Profile_1 and 2 is Profile_2, and these
            // positions are used as profile indices by Configs[i] and Plan_To_Write_Index.
            Configs = new List<Si5335FreqPlanConfig>(3)
                { new Si5335FreqPlanConfig(this, Si533xProfile.NVM), new Si5335FreqPlanConfig(this, Si533xProfile.Profile_1), new Si5335FreqPlanConfig(this, Si533xProfile.Profile_2) };
        }

        [DataMember(Name = Tag.Si5335_FREQ_PLAN_CONFIGS, IsRequired = true)]
        public List<Si5335FreqPlanConfig> Configs { get; set; }
        public override int Planner_Version { get => 2; }
        /// <summary>
        /// Reads the live Current_Profile rather than a stored copy, so its value changes whenever
        /// Write advances its loop.
        /// </summary>
        public int Plan_To_Write_Index { get => Design.Config.Misc.Current_Profile; }

        public override string ToString()
        {
            return base.ToString();
        }

        public override void Plan_Calc_Successful()
        {
            base.Plan_Calc_Successful();
        }

        public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            return base.Check(ignore_incomplete_data_entry);
        }

        public override void Write(Si533xEasyDUT edut)
        {
            // Captured before the loop because the loop rewrites Current_Profile, which would
            // otherwise move Plan_To_Write_Index along with i.
            int nvm_profile_idx = Plan_To_Write_Index;
            for (int i = 0; i < Design.Config.Misc.Number_Of_Profiles; i++)
            {
                // Setting this makes Plan_To_Write_Index equal i, so every Legacy_* call below
                // targets profile i's config.
                Design.Config.Misc.Current_Profile = i;
                // A separate FlexClk is created and opened for each profile, and it is attached to
                // that profile's legacy plan.
                FlexClk dut = new FlexClk();
                dut.Open(false);
                Configs[Plan_To_Write_Index].Legacy_Plan.DUT = dut;
                FlexClkHelper helper = new FlexClkHelper(dut);

                // All steps share one helper wrapping the same dut, so the readback below sees the
                // combined result of all of them.
                Legacy_Apply_Frequency_Plan(helper);
                Legacy_Configure_Ouput_Drivers(helper);
                // Pin configuration is applied only when the design targets CROSSOVER.
                if (Design.Target == DeviceTarget.CROSSOVER)
                {
                    Legacy_Apply_Pin_Configuration(helper, dut);
                }

                // Read device and update registers (memory map)
                if (nvm_profile_idx == i)
                {
                    // Readback happens only for the profile that was current when Write started,
                    // and covers addresses 0 through 350 inclusive (351 reads).
                    for (int j = 0; j <= 350; j++)
                    {
                        byte val = dut.ReadInMemoryRegister(j);
                        // Ignore read-only and SSC writes
                        List<Si533xRegmapSetting> settings = edut.Reg_Map.Settings_For_Address((uint)j);
                        // An address is written only if the map has settings for it and none of
                        // them is read-only. An address with no settings, or with one read-only
                        // setting among writable ones, is skipped entirely.
                        if (settings.Any() && !settings.Any(z => z.Is_Read_Only))
                        {
                            edut.Set_Reg((uint)j, val);
                        }
                    }
                }
            }
        }

        public override string ToString(IncludeProtected include_protected)
        {
            StringBuilder sb = new StringBuilder();
            // Configs[i] is indexed up to Number_Of_Profiles - 1, so the profile count must not
            // exceed the three configs created by the constructor.
            int nprofiles = Design.Config.Misc.Number_Of_Profiles;
            for (int i = 0; i < nprofiles; i++)
            {
                Si5335FreqPlanConfig fp = Configs[i];
                // A profile with no matching input config prints nothing at all, not even its
                // header.
                Si533xClockInputConfig ic = Design.Config.Inputs.Items.FirstOrDefault(z => z.Profile == fp.Profile);
                IEnumerable<Si533xClockOutputConfig> xos = Design.Config.Outputs.Items.Where(z => z.Profile == fp.Profile);
                if (ic != null)
                {
                    sb.AppendFormat($"Profile: {Si533xUtils.Get_Profile_String_From_Index(i)}" + Environment.NewLine);

                    // Buffered inputs get a single note, and their dividers and bandwidth are not
                    // printed.
                    if (ic.Input_Use == Data.Si533xInputUseType.Buffer)
                    {
                        sb.AppendFormat($"(Buffered frequency, no calculations" + Environment.NewLine);
                    }
                    else
                    {
                        // Fpfd and Fvco
                        sb.AppendFormat($"Fpdf: {fp.Fpfd.ToFreqString()} " + Environment.NewLine);
                        sb.AppendFormat($"Fvco: {fp.Fvco.ToFreqString()} " + Environment.NewLine);
                        // Loop bandwidth is left out for HzGenerator inputs.
                        if (ic.Input_Type != Si533xClockInputModeID.HzGenerator)
                        {
                            sb.AppendFormat($"Loop Bandwidth: {Si533xUtils.Loop_Bandwidth_ToString(fp.Loop_Bandwidth)} " + Environment.NewLine);
                        }
                        // P, M
                        sb.AppendLine();
                        sb.AppendLine("Step 1: P and M Dividers");
                        if (ic != null)
                        {
                            RationalFraction p = fp.P[ic.Index];
                            // P is shown as a divider string when present with a nonzero
                            // numerator, as "0" when null or zero, and as "[N/A]" when the input
                            // is excluded from the plan.
                            sb.AppendFormat("{0} P: {1}" + Environment.NewLine, ic.Suffix,
                                    ic.Include_In_Freq_Plan ? (p != null && p.N != 0 ? p.ToDividerString() : "0") : "[N/A]");
                        }
                        sb.AppendLine();

                        // M
                        sb.AppendLine("Step 2: Intermediate N Divider(s)");
                        foreach (NDivider n in fp.N)
                        {
                            sb.AppendLine(n.ToString().Prepend("M"));
                        }
                        sb.AppendLine();

                        // R
                        sb.AppendLine("Step 3: Output R Dividers");
                        foreach (Si533xClockOutputConfig xo in xos)
                        {
                            // An output whose index is past the end of fp.R is treated like a null
                            // R and prints "0". Only the numerator N is shown for R.
                            RationalFraction r = xo.Index >= fp.R.Count ? null : fp.R[xo.Index];
                            sb.AppendFormat("{0} R: {1}" + Environment.NewLine, xo.Suffix,
                                xo.Include_In_Freq_Plan ? (r != null && r.N != 0 ? r.N.ToString() : "0") : "[N/A]");
                        }
                        // A blank line separates profiles, and none is added after the last one.
                        if (i < nprofiles - 1)
                        {
                            sb.AppendLine();
                        }
                    }
                }
            }
            return sb.ToString();
        }

        public override void Post_Deserialize(Si533xDesign design)
        {
            // The base state is restored first, then each config is re-linked to the design and to
            // this plan.
            base.Post_Deserialize(design);
            foreach (Si5335FreqPlanConfig cfg in Configs)
            {
                cfg.Post_Deserialize(design, this);
            }
        }

        protected override void Legacy_Apply_Pin_Configuration(FlexClkHelper helper, FlexClk dut)
        {
            // Each pin is dispatched by part ID. Part IDs other than Si5335 and Si5355 leave the
            // pin untouched.
            foreach (Si533xPinConfig pc in Design.Config.Misc.Pins)
            {
                switch (Design.Part_ID)
                {
                    case PartID.Si5335:
                        Apply_Si5335_Pin(helper, dut, pc);
                        break;
                    case PartID.Si5355:
                        Apply_Si5355_Pin(helper, dut, pc);
                        break;
                }
            }
        }
        private void Apply_Si5335_Pin(FlexClkHelper helper, FlexClk dut, Si533xPinConfig pc)
        {
            // The enum name is built from the pin index, so index 3 becomes "PIN_3" and is parsed
            // into the Si5335 pin enum.
            FlexClk.Si5335PinName pn = ("PIN_" + pc.Index.ToString()).EnumFromString<FlexClk.Si5335PinName>();
            dut.SetSi5335PinOut(pn, Si533xLegacyUtils.Get_Legacy_Si5335_Pin_Function(pc.Control_Function));
        }
        private void Apply_Si5355_Pin(FlexClkHelper helper, FlexClk dut, Si533xPinConfig pc)
        {
            // Same mapping as the Si5335 case, but using the Si5355 pin enum and function table.
            FlexClk.Si5355PinName pn = ("PIN_" + pc.Index.ToString()).EnumFromString<FlexClk.Si5355PinName>();
            dut.SetSi5355PinOut(pn, Si533xLegacyUtils.Get_Legacy_Si5355_Pin_Function(pc.Control_Function));
        }

        protected override void Legacy_Apply_Frequency_Plan(FlexClkHelper helper)
        {
            // The helper is told it is driving an actual device only on CROSSOVER targets.
            bool is_actual_device = Design.Target == DeviceTarget.CROSSOVER;

            Si5335FreqPlanConfig plan_cfg = Configs[Plan_To_Write_Index];
            FreqPlanComponents com = plan_cfg.Legacy_Plan.Components;
            FlexClkHelper.Si5335LoopBandwidthOption lp_bw = Si533xLegacyUtils.Get_Legacy_Loop_Bandwidth(Design.Config.Misc.Profiles[Plan_To_Write_Index].Loop_Bandwidth);

            // NVM uses the bare tag, and other profiles append their profile. For example,
            // Profile_1's input is TAG_INPUT_EXTERNAL + Profile_1.
            string suffix = plan_cfg.Profile == Si533xProfile.NVM ? "" : plan_cfg.Profile;
            Si533xClockInputConfig ic = Design.Config.Inputs[Design.TAG_INPUT_EXTERNAL + suffix];
            FlexClkHelper.Si5335InputModeOption input_mode = Si533xLegacyUtils.Get_Legacy_Input_Mode(ic.Input_Type);
            // Throws before anything is sent to the helper, so a plan that needs truncation leaves
            // the device untouched by this call.
            if (PlanTruncation.IsTruncationNeeded(com))
            {
                throw new FrequencyPlanUnrealizableException("Frequency plan truncation is required.  Please use the Apply Frequency Plan menu item in EVB.");
            }

            if (Design.Part_ID == PartID.Si5335)
            {
                if (ic.Input_Use == Data.Si533xInputUseType.Buffer)
                {
                    FlexClkHelper.Si5335InputModeOption select_mode = Si533xLegacyUtils.Get_Legacy_Input_Mode(ic.Input_Type);
                    // The buffer path applies the buffered NVM setup and then rebuilds the stored
                    // Components from the helper, using the input frequency.
                    helper.ApplyFrequencyPlanSi5335NVM_Buffer(is_actual_device, select_mode);
                    plan_cfg.Legacy_Plan.Components = helper.GetFrequencyPlanSi5335(select_mode, new Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB.LegacyRationalFraction(ic.Frequency_Double));
                }
                else
                {
                    // com is passed by ref, so the helper may replace it. The SSC step below uses
                    // com as it is after this call.
                    helper.ApplyFrequencyPlanSi5335NVM_Generator(is_actual_device, input_mode, ref com, lp_bw);

                    // SSC is enabled in NVM only if at least one pin is assigned the
                    // Spread_Spectrum_Enabled function.
                    if (Design.Config.Misc.Pins.Any(z => z.Control_Function == Data.Si533xPinControlledFunction.Spread_Spectrum_Enabled))
                    {
                        helper.EnableSSCinNVM(com.fvcoFrac, com.outClks);
                    }
                }

            }
            else
            {
                // Non-Si5335 parts skip the buffer, generator and SSC branches and use the generic
                // plan apply.
                helper.ApplyFrequencyPlan(com, true, false, is_actual_device);
            }
        }

        protected override void Legacy_Configure_Ouput_Drivers(FlexClkHelper helper)
        {
            Si5335FreqPlanConfig plan_cfg = Configs[Plan_To_Write_Index];
            // Exactly four output drivers, 0 to 3, are built. Each is looked up by
            // TAG_OUTPUT_PREFIX + index + suffix, so output 2 of Profile_1 uses prefix + "2" +
            // Profile_1.
            OutputDriverComponents[] outs = new OutputDriverComponents[4];
            for (int i = 0; i < 4; i++)
            {
                string suffix = plan_cfg.Profile == Si533xProfile.NVM ? "" : plan_cfg.Profile;
                Si533xClockOutputConfig oc = Design.Config.Outputs[Design.TAG_OUTPUT_PREFIX + i.ToString() + suffix];

                // A driver is enabled for any mode except Off, and powered only when the mode is
                // On_Enabled.
                outs[i] = new OutputDriverComponents()
                {
                    isEnabled = oc.Mode != ClockConfigMode.Off,
                    isPowered = oc.Mode == ClockConfigMode.On_Enabled,
                    drvStateCode = (byte)Si533xLegacyUtils.Get_Legacy_Driver_Disabled_State(oc.Format.Disabled_State),
                };
                // Off outputs keep default drvConfig and inversion values, and only their disabled
                // state is set.
                if (oc.Mode != ClockConfigMode.Off)
                {
                    if (Design.Part_ID == PartID.Si5335)
                    {
                        outs[i].drvConfig = Si533xLegacyUtils.Get_Legacy_OutputType(oc.Format.Mode, oc.Format.IO_Voltage);
                    }
                    else /* Si5355 */
                    {
                        outs[i].drvConfig = Si533xLegacyUtils.Get_Legacy_OutputType_Si5355(oc.Output_Mode, oc.Format.IO_Voltage);
                    }
                    if (oc.Format.Is_LVCMOS)
                    {
                        // Inversion code 0 is used for plain LVCMOS mode, and 2 for any other
                        // LVCMOS-family format mode.
                        outs[i].drvInversionCode = oc.Format.Mode == OutputModeID.LVCMOS ? (byte)0 : (byte)2;
                    }
                }
            }
            // The driver array is stored on the current profile's legacy plan before being sent to
            // the device.
            Configs[Plan_To_Write_Index].Legacy_Plan.Outputs = outs;
            helper.SetOutputDrivers(outs);
        }

        protected override void Do_Check(DesignCheckResult result, Si533xFreqPlanSolver solver, bool ignore_incomplete_data_entry)
        {
            base.Do_Check(result, solver, ignore_incomplete_data_entry);
        }
    }
}
