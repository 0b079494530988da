/*
 * Builds text exports of a device design for production-test NVM files. The PTE exporter copies
 * baseline settings into a fresh EasyDUT, lets the design write itself onto that DUT in factory
 * virtual mode, and then appends a header, voltages, per-pin details, frequency-plan results, a
 * register byte dump and a detailed design report. Each helper appends to one shared string
 * builder, so the order of calls in Export_To_PTE fixes the layout of the output. A separate
 * method writes a 514-type NVM export from a Si514EasyDUT's bytes and cached settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.IO;
using System.Text.RegularExpressions;
using AntiDebugging;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si512x.Data;
using Com.ValmeRix.Timing.Device.Si512x.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si512x.IO;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Si514.IO;
using ReportBuilder = System.Text.StringBuilder;

namespace Com.ValmeRix.Timing.Device.Si512x.Misc
{
    /// <summary>
    /// Stateless helpers: every method works only on its arguments and the builder it is handed.
    /// </summary>
    public static class Si512xImportExportUtils
    {
        /// <summary>
        /// Builds the report through the string overload, using the design's baseline settings as
        /// the starting DUT state, and replaces any existing content of outfile.
        /// </summary>
        public static void Export_To_PTE(Si512xDesign design, string outfile)
        {
            string str = Export_To_PTE(design.Baseline().Settings, design);
            File.WriteAllText(outfile, str);
        }

        /// <summary>
        /// Writes a 514 header, then at most 16 BYTE entries in the order the Bytes dictionary
        /// enumerates its keys, then one FIELD line per cached setting; each section ends with an
        /// "@" line.
        /// </summary>
        public static void Export_514_NVM(Com.ValmeRix.Timing.Device.Si514.IO.Si514EasyDUT edut, String outfile)
        {
            ReportBuilder sb = new ReportBuilder();
            sb.Append("Device Type = 514\nNVM Type = BIN\n");
            int count1 = 0;
            foreach (uint index in edut.Bytes.Keys)
            {
                var byAddress = edut.Reg_Map.Registers_For_Address(index)[0];
                ++count1;
                // The counter is raised before the test, so the 17th key breaks the loop and only
                // the first 16 keys produce entries; with 20 keys, keys 17 to 20 are dropped.
                if (count1 > 16)
                    break;
                byte num1 = edut.Bytes[index];
                // The address is padded to four hex digits, e.g. 255 becomes "0x00FF".
                string key = String.Format("0x{0:X4}", index);
                // BYTE entries are separated by spaces on one line, so the "@\n" appended after
                // the loop is what ends that line.
                string str = MessageFormatter.Format("BYTE[{0}] = 0x{1:X2} ", key, num1);
                sb.Append(str);
            }
            sb.Append("@\n");
            sb.AppendLine();
            sb.Append("Posted settings, not additional byte writes\n");
            // Each FIELD entry is written on its own line.
            foreach (var settingsCacheEntry in edut.Settings.Values)
                sb.Append("FIELD[" + settingsCacheEntry.Name + "] = " + settingsCacheEntry.Value.ToString() + "\n");
            sb.Append("@\n");
            File.WriteAllText(outfile, ((Object)sb).ToString());
        }

        /// <summary>
        /// Checks that the design is ready for a factory virtual-mode write before anything is
        /// built, so an unfinished design fails here and not halfway through the report.
        /// </summary>
        public static String Export_To_PTE(DUTSettingsDictionary baseline, Si512xDesign design)
        {
            if (design == null)
                throw new ArgumentNullException("design");
            design.Validate_Ready_For_DUT_Write(DeviceTarget.FACTORY_VIRTUAL_MODE);
            PartID partId = design.Part_ID;
            // A new DUT model at die revision A0 is used, so the export reflects only the baseline
            // plus the design, never a connected device.
            Si512xEasyDUT dut = new Si512xEasyDUT(partId, Si512xDieRevision.A0);
            // Every baseline setting is loaded before design.Write runs, so values written by the
            // design overlay the baseline and baseline-only settings remain in the dump.
            foreach (string index in baseline.Keys)
            {
                ulong num = baseline[index];
                Si512xField si512xField = dut.Reg_Map.Setting_ID(index);
                dut.Set(index, num);
            }
            // The write target matches the mode validated above; locked settings are included and
            // the frequency plans are left unchanged by the write.
            DesignWriteOptions designWriteOptions = new DesignWriteOptions()
            {
                Target = DeviceTarget.FACTORY_VIRTUAL_MODE,
                Include_Locked = true,
                Freq_Plan_Update_Mode = FrequencyPlanUpdateMode.NO_CHANGE_BOTH
            };
            design.Write(dut, designWriteOptions);
            ReportBuilder sb1 = new ReportBuilder();
            sb1.Append("Device Type = 512");
            sb1.Append(StringDecoder.GetString(3713));
            sb1.AppendFormat(StringDecoder.GetString(3716), VersionProvider.GetVersion());
            sb1.AppendFormat(StringDecoder.GetString(3737), AppInfo.Name);
            sb1.AppendFormat("Part Number = Si{0:X4}\n", partId);
            string revision;
            // Falls back to a fixed text when the design has no device revision.
            if (design.Device_Revision.HasValue)
                revision = design.Device_Revision.ToString();
            else
                revision = StringDecoder.GetString(3858);
            sb1.AppendFormat("Device Revision = {0}", revision);
            string designFile = design != null ? StringDecoder.GetString(3900) : "(none, using factory default)";
            sb1.AppendFormat("Design File = '{0}'\n", designFile);
            if (design != null)
            {
                sb1.AppendFormat("OPN = '{0}'\n", design.OPN);
                sb1.AppendFormat("OPN Prefix = '{0}'\n", design.OPN_Revision);
                sb1.AppendFormat("Filename = '{0}'\n", design.Filename);
            }
            // These counts are taken after the design write, so they cover both the baseline and
            // the design's settings.
            sb1.Append("Regs = " + dut.Settings.Count.ToString() + ", Bytes = " + dut.Bytes.Keys.Count.ToString() + "\n");
            // VDDO is reported only for SI5121 and SI5124 parts; VDD is reported for every part.
            sb1.AppendFormat("VDD = {0}\n", FormatVoltage(design.Config.Misc.VDD));
            if (design.Part_ID == PartID.SI5121 || design.Part_ID == PartID.SI5124)
            {
                sb1.AppendFormat("VDDO = {0}\n", FormatVoltage(design.Config.Misc.VDDO));
            }
            // Pins are appended before frequency plans, and both come before the byte dump.
            AppendPins(sb1, design, dut);
            AppendFrequencyPlans(sb1, design);
            sb1.Append("Factory Locked = True");
            sb1.Append("PTE NVM, DUT NVM written as follows:");
            // The dump holds at most the first 16 bytes in ascending address order; the "@\n"
            // below ends its line.
            Add_Register_And_Setting_Dump_To_PTE_NVM(sb1, dut);
            sb1.Append("@\n");
            if (design != null)
            {
                sb1.AppendLine();
                sb1.Append("PTE NVM, contains summary of the following design data:");
                // Asks for the full reference report: settings, summary and confidential details,
                // with the configuration not limited to plan-related items.
                DesignTextReportOpts textReportOpts = new DesignTextReportOpts()
                {
                    Report_Mode = DesignTextReportOpts.ReportMode.PTE_NVM_REFERENCE,
                    Include_Settings = true,
                    Include_Summary = true,
                    Include_Customer_Confidential_Details = true,
                    Limit_Config_To_Plan_Related = false
                };
                // Splitting on Environment.NewLine and rejoining with "\n" keeps the report's line
                // endings the same as the rest of the output; on Windows "a\r\nb" becomes
                // "a\nb\n".
                foreach (string str2 in Regex.Split(design.ToDetailedString(textReportOpts), Environment.NewLine))
                    sb1.AppendFormat("{0}\n", str2);
                sb1.Append("Error source = N/A (None found)");
            }
            return ((Object)sb1).ToString();
        }

        /// <summary>
        /// Maps exact voltages to two-digit codes (3.3 to "33", 2.5 to "25", 1.8 to "18"); any
        /// other value, including one that only nearly matches, yields an empty string, so the line
        /// reads "VDD = ".
        /// </summary>
        private static string FormatVoltage(double voltage)
        {
            if (voltage == 3.3)
                return "33";
            if (voltage == 2.5)
                return "25";
            if (voltage == 1.8)
                return "18";
            return string.Empty;
        }

        /// <summary>
        /// The FS0 plan is always written; FS1 follows only when frequency select is enabled, after
        /// a separator line.
        /// </summary>
        private static void AppendFrequencyPlans(ReportBuilder builder, Si512xDesign design)
        {
            builder.Append("Pins =\n");
            AppendFrequencySelectPlan(builder, design, design.Plan.Selected_Plan.FS0);
            if (!design.Meta.Is_Freq_Select_Enabled)
                return;
            builder.Append("Less than or equal List 0 = 0\n");
            AppendFrequencySelectPlan(builder, design, design.Plan.Selected_Plan.FS1);
        }

        /// <summary>
        /// Frequencies are divided by 1,000,000 so they print in MHz, e.g. an Fin of 25,000,000
        /// prints as 25; a null Fin, Fpfd or Fvco prints "(unknown)" and M, N and the dividers are
        /// printed with ToString(0, false).
        /// </summary>
        private static void AppendFrequencySelectPlan(ReportBuilder builder, Si512xDesign design, Si512xFreqSelectPlan plan)
        {
            builder.AppendFormat("  Factory Planner Results = Fin={0}", plan.Fin != null ? (plan.Fin / (RationalFraction)1000000.0).ToString(9, false) : "(unknown)");
            builder.AppendFormat(StringDecoder.GetString(4647), StringDecoder.GetString(4678));
            builder.AppendFormat(" Fpfd={0}", plan.Fpfd != null ? (plan.Fpfd / (RationalFraction)1000000.0).ToString(9, false) : "(unknown)");
            builder.AppendFormat(" Fvco={0}", plan.Fvco != null ? (plan.Fvco / (RationalFraction)1000000.0).ToString(9, false) : "(unknown)");
            builder.AppendFormat(" M/N=({0}", plan.M.ToString(0, false));
            builder.AppendFormat("/{0})", plan.N.ToString(0, false));
            builder.AppendFormat(" Sel Out Div={0}\n", plan.Sel_Out_Divider.ToString(0, false));
            // SI5124 reports three long reference-output dividers, where a value of exactly 1
            // prints as "(unconfigured)"; every other part reports a single Ref Out Divider.
            if (design.Part_ID == PartID.SI5124)
            {
                builder.AppendFormat("    Ref Out Long Divider List = 1={0}", plan.Ref_Out_Long_Divider_1 == (RationalFraction)1 ? "(unconfigured)" : plan.Ref_Out_Long_Divider_1.ToString(9, false));
                builder.AppendFormat(" 2={0}", plan.Ref_Out_Long_Divider_2 == (RationalFraction)1 ? "(unconfigured)" : plan.Ref_Out_Long_Divider_2.ToString(9, false));
                builder.AppendFormat(" 3={0} \n", plan.Ref_Out_Long_Divider_3 == (RationalFraction)1 ? "(unconfigured)" : plan.Ref_Out_Long_Divider_3.ToString(9, false));
            }
            else
                builder.AppendFormat("   Ref Out Divider = {0}\n", plan.Ref_Out_Divider.ToString(0, false));
            // The IO divider is left out for SI5120 and SI5122 and printed for the other parts.
            if (design.Part_ID != PartID.SI5122 && design.Part_ID != PartID.SI5120)
                builder.AppendFormat("   IO Divider = {0}\n", plan.IO_Divider.ToString(0, false));
        }

        /// <summary>
        /// Dispatches on the DUT's part ID; any part other than the four handled throws
        /// InvalidOperationException before the closing driver-mode line is written.
        /// </summary>
        private static void AppendPins(ReportBuilder builder, Si512xDesign design, Si512xEasyDUT dut)
        {
            builder.Append("  Pins =\n");
            switch (dut.Part_ID)
            {
                case PartID.SI5120:
                    AppendSi5120Pins(builder, design, dut);
                    break;
                case PartID.SI5121:
                    AppendSi5121Pins(builder, design, dut);
                    break;
                case PartID.SI5122:
                    AppendSi5122Pins(builder, design, dut);
                    break;
                case PartID.SI5124:
                    AppendSi5124Pins(builder, design, dut);
                    break;
                default:
                    throw new InvalidOperationException("Unknown KatanaX part number");
            }
            builder.Append("  Output pad post driver mode = mode0_HiZ\n");
        }

        /// <summary>
        /// SI5120 reports pads for pins 4 and 5, followed by a verify flag.
        /// </summary>
        private static void AppendSi5120Pins(ReportBuilder builder, Si512xDesign design, Si512xEasyDUT dut)
        {
            builder.Append("  Output pad post driver mode = mode1_LoZ\n");
            builder.Append("    Output pad post driver current setting = 'reDoubled (Max)'\n");
            builder.Append(StringDecoder.GetString(5249));
            // Find_By_Pin_Number's result goes straight into AppendPin, which reads its members,
            // so the pin number has to exist in the design's IO pin list.
            AppendPin(builder, design.Config.IO_Pins.Find_By_Pin_Number(4U), dut);
            AppendPin(builder, design.Config.IO_Pins.Find_By_Pin_Number(5U), dut);
            builder.Append("    Factory Verify2=True\n");
        }

        /// <summary>
        /// SI5121 reports pin 4, then a different current-setting line before pins 6 and 7.
        /// </summary>
        private static void AppendSi5121Pins(ReportBuilder builder, Si512xDesign design, Si512xEasyDUT dut)
        {
            builder.Append("  Output pad post driver mode = mode1_LoZ\n");
            builder.Append("    Output pad post driver current setting = 'reDouble (End=Max)'\n");
            builder.Append(StringDecoder.GetString(5348));
            AppendPin(builder, design.Config.IO_Pins.Find_By_Pin_Number(4U), dut);
            builder.Append("    Output pad post driver current setting = 'freqN (End=Max)'\n");
            AppendPin(builder, design.Config.IO_Pins.Find_By_Pin_Number(6U), dut);
            AppendPin(builder, design.Config.IO_Pins.Find_By_Pin_Number(7U), dut);
            builder.Append("    Factory Verify2=True\n");
        }

        /// <summary>
        /// SI5122 uses the same pins as SI5120 (4 and 5) but a different current-setting text.
        /// </summary>
        private static void AppendSi5122Pins(ReportBuilder builder, Si512xDesign design, Si512xEasyDUT dut)
        {
            builder.Append("  Output pad post driver mode = mode1_LoZ\n");
            builder.Append("    Output pad post driver current setting = 'reDouble (End=Max)'\n");
            builder.Append(StringDecoder.GetString(5348));
            AppendPin(builder, design.Config.IO_Pins.Find_By_Pin_Number(4U), dut);
            AppendPin(builder, design.Config.IO_Pins.Find_By_Pin_Number(5U), dut);
            builder.Append("    Factory Verify2=True\n");
        }

        /// <summary>
        /// SI5124 has the same pin layout and text as SI5121.
        /// </summary>
        private static void AppendSi5124Pins(ReportBuilder builder, Si512xDesign design, Si512xEasyDUT dut)
        {
            builder.Append("  Output pad post driver mode = mode1_LoZ\n");
            builder.Append("    Output pad post driver current setting = 'reDouble (End=Max)'\n");
            builder.Append(StringDecoder.GetString(5348));
            AppendPin(builder, design.Config.IO_Pins.Find_By_Pin_Number(4U), dut);
            builder.Append("    Output pad post driver current setting = 'freqN (End=Max)'\n");
            AppendPin(builder, design.Config.IO_Pins.Find_By_Pin_Number(6U), dut);
            AppendPin(builder, design.Config.IO_Pins.Find_By_Pin_Number(7U), dut);
            builder.Append("    Factory Verify2=True\n");
        }

        /// <summary>
        /// Chooses one of three branches by pin mode: control pins print their function, pull mode
        /// and forced logic level; reference and output clock pins print amplitude, two
        /// frequency-list entries and their source; unused pins print that no clock output is
        /// available.
        /// </summary>
        private static void AppendPin(ReportBuilder builder, Si512xIOPin pin, Si512xEasyDUT dut)
        {
            builder.AppendLine(StringDecoder.GetString(5437), pin.Pin_Number);
            if (pin.Pin_Mode != Si512xIOPinMode.Unused && pin.Pin_Mode != Si512xIOPinMode.Out_Clk && pin.Pin_Mode != Si512xIOPinMode.Ref_Clk)
            {
                string str1 = string.Empty;
                // Any mode other than the four named leaves the label empty.
                if (pin.Pin_Mode == Si512xIOPinMode.Freq_Select)
                    str1 = "Freq Select";
                else if (pin.Pin_Mode == Si512xIOPinMode.Out_Enable)
                    str1 = "Out Enable";
                else if (pin.Pin_Mode == Si512xIOPinMode.Power_Down)
                    str1 = "Power Down";
                else if (pin.Pin_Mode == Si512xIOPinMode.SS_On)
                    str1 = "SS On";
                string str2 = string.Empty;
                // Any pull mode other than None or Down is reported as Up.
                if (pin.Pull_Mode == Si512xIOPin.PinPullMode.None)
                    str2 = "None";
                else if (pin.Pull_Mode == Si512xIOPin.PinPullMode.Down)
                    str2 = "Down";
                else
                    str2 = "Up";
                builder.AppendLine("    '{0}' pin pull mode = {1}, Factory Force Logic {2}\n", str1, str2, pin.Active_Mode == LogicMode.Active_High ? "High" : "Low");
            }
            else if (pin.Pin_Mode == Si512xIOPinMode.Ref_Clk || pin.Pin_Mode == Si512xIOPinMode.Out_Clk)
            {
                Si512xDesign design = (Si512xDesign)pin.Design;
                builder.AppendLine("    Amplitude = AMPL_3V3\n");
                // Index 0 is always filled from the primary plan; index 1 may be null, so it is
                // read only when frequency select is enabled.
                Si512xFreqPlanOutputFrequency[] Frequencies = GetOutputFrequencies(pin, design.Meta.Is_Freq_Select_Enabled, design.Meta.Is_Input_Pull_Up);
                // The calculated frequency is shown in MHz, e.g. 156,250,000 Hz prints as 156.25.
                builder.AppendLine("      Frequency List 0={0} MHz\n", (Frequencies[0].Calculated_Frequency / (RationalFraction)1000000.0).ToString(6, false));
                // List 1 holds the second plan's frequency when frequency select is on, repeats
                // the first frequency when spread spectrum is on, and is 0MHz otherwise; reference
                // clock pins always get 0MHz.
                if (design.Meta.Is_Freq_Select_Enabled && pin.Pin_Mode != Si512xIOPinMode.Ref_Clk)
                    builder.AppendLine("      Frequency List 1={0} MHz\n", (Frequencies[1].Calculated_Frequency / (RationalFraction)1000000.0).ToString(6, false));
                else if (design.Meta.Is_SSON_Enabled() && pin.Pin_Mode != Si512xIOPinMode.Ref_Clk)
                    builder.AppendLine("      Frequency List 1={0} MHz\n", (Frequencies[0].Calculated_Frequency / (RationalFraction)1000000.0).ToString(6, false));
                else
                    builder.AppendLine("      Frequency List 1=0MHz\n");
                // Reference clock pins are reported as sourced from the reference input, and
                // output clock pins as sourced from the PLL.
                if (pin.Pin_Mode == Si512xIOPinMode.Ref_Clk)
                    builder.AppendLine("    Source = Reference Input\n");
                else
                    builder.AppendLine("    Source = PLL\n");
            }
            else
                builder.AppendLine("    Clock output is not available on this pin\n");
            builder.AppendLine();
        }

        /// <summary>
        /// Returns two frequencies for the pin's pad: [0] from the primary plan, and [1] from the
        /// secondary plan only when FS1 exists and has an output for that pad, otherwise null.
        /// </summary>
        private static Si512xFreqPlanOutputFrequency[] GetOutputFrequencies(Si512xIOPin pin, bool freqSelectEnabled, bool inputPullUp)
        {
            Si512xFreqPlanOutputFrequency[] planOutputFrequencyArray = new Si512xFreqPlanOutputFrequency[2];
            Si512xMiniFreqPlan plannerResults = ((Si512xDesign)pin.Design).Plan.Selected_Plan;
            // When frequency select and input pull-up are both true the plans swap, so with pad 2
            // the result is [0] = FS1.Output_Pad_2 and [1] = FS0.Output_Pad_2.
            Si512xFreqSelectPlan si512xFreqSelectPlan1 = freqSelectEnabled & inputPullUp ? plannerResults.FS1 : plannerResults.FS0;
            Si512xFreqSelectPlan si512xFreqSelectPlan2 = freqSelectEnabled & inputPullUp ? plannerResults.FS0 : plannerResults.FS1;
            // Pad 2 and pad 3 map to their own outputs; any other pad number falls through to
            // Output_Pad_9.
            if (pin.Pad_Number == 2)
            {
                planOutputFrequencyArray[0] = si512xFreqSelectPlan1.Output_Pad_2;
                if (plannerResults.FS1 != null)
                {
                    if (plannerResults.FS1.Output_Pad_2 != null)
                        planOutputFrequencyArray[1] = si512xFreqSelectPlan2.Output_Pad_2;
                }
            }
            else if (pin.Pad_Number == 3)
            {
                planOutputFrequencyArray[0] = si512xFreqSelectPlan1.Output_Pad_3;
                if (plannerResults.FS1 != null && plannerResults.FS1.Output_Pad_3 != null)
                    planOutputFrequencyArray[1] = si512xFreqSelectPlan2.Output_Pad_3;
            }
            else
            {
                planOutputFrequencyArray[0] = si512xFreqSelectPlan1.Output_Pad_9;
                if (plannerResults.FS1 != null)
                {
                    if (plannerResults.FS1.Output_Pad_9 != null)
                        planOutputFrequencyArray[1] = si512xFreqSelectPlan2.Output_Pad_9;
                }
            }
            return planOutputFrequencyArray;
        }

        /// <summary>
        /// Follows the same 16-entry limit and format as the 514 export, but sorts addresses first
        /// so the dump is in a fixed order; it adds no terminator, leaving the caller to end the
        /// line.
        /// </summary>
        public static void Add_Register_And_Setting_Dump_To_PTE_NVM(ReportBuilder sb, Si512xEasyDUT edut)
        {
            int count1 = 0;
            // Ascending order means the lowest 16 addresses are kept; with keys 0x20, 0x05 and
            // 0x10 the output order is 0x0005, 0x0010, 0x0020.
            foreach (uint index in edut.Bytes.Keys.OrderBy(address => address))
            {
                var byAddress = edut.Reg_Map.Registers_For_Address(index)[0];
                ++count1;
                if (count1 > 16)
                    break;
                byte num2 = edut.Bytes[index];
                string key = String.Format("0x{0:X4}", index);
                string str = MessageFormatter.Format("BYTE[{0}] = 0x{1:X2} ", key, num2);
                sb.Append(str);
            }
        }
    
    }
}
