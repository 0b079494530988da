/*
 * Builds a text export of an Si535x design and writes it to a file. Export_To_PTE takes the
 * design's baseline settings and passes them to Export_To_CS_String. That method writes two parts
 * in a fixed order. The configuration part covers the header, pin and register assignments,
 * output-enable masks, I2C address, inputs, PLLs and the eight output drivers. The register part
 * is the byte image produced by writing the design to an in-memory device model, followed by the
 * design's detailed text report. Every method appends to one shared IReportWriter, and all literal
 * text comes from StringTable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Device.Si535x.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Com.ValmeRix.Timing.Misc;
using System.Text;
using Com.ValmeRix.Timing.Core.Misc;
using System.Text.RegularExpressions;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using NativeInterop;

namespace Com.ValmeRix.Timing.Device.Si535x.IO
{
    /// <summary>
    /// Provides utilities for exporting a Si535x design to different file formats besides its standard
    /// XML export.
    /// </summary>
    public class Si535xImportExportUtils
    {
        /// <summary>
        /// Chooses which frequency-select variant of an output is written. FS1 makes
        /// Get_Frequency_Advanced use the FSel frequencies instead of the normal ones, and stops a
        /// disabled output from getting its disabled line.
        /// </summary>
        public enum OutputFsIdentifier
        {
            None = 0,
            FS0 = 1,
            FS1 = 2,
        }

        #region C#
        /// <summary>
        /// Creates file containing plugin C# code.
        /// </summary>
        public static void Export_To_PTE(Si535xDesign design, string outfile)
        {
            // The baseline settings are the seed register values for the device model in
            // Write_DUT_Settings. File.WriteAllText creates the file or overwrites an existing
            // one.
            String s = Export_To_CS_String(design.Baseline().Settings, design);
            System.IO.File.WriteAllText(outfile, s);
        }

        /// <summary>
        /// Creates string containing plugin C# code.
        /// </summary>
        /// <returns>The export to C string.</returns>
        private static string Export_To_CS_String(DUTSettingsDictionary pairs, Si535xDesign design)
        {
            // The configuration and register parts both go into this single writer, and the result
            // is returned as one string.
            IReportWriter sb = new IReportWriter();

            // The check comes before anything is written, so a null design yields an exception and
            // never a partial export.
            if (design == null)
                throw new ArgumentNullException(StringTable.GetString(6700));

            // Configuration must come before the register part, because the register part ends the
            // export with the detailed report.
            Write_Config(sb, design);
            Write_DUT_Settings(sb, design, pairs);
            return sb.ToString();
        }

        /// <summary>
        /// Writes plugin code related to device configuration to sb.
        /// </summary>
        private static void Write_Config(IReportWriter sb, Si535xDesign design)
        {
            // The header lines carry the application version, the tool name and the literal number
            // 3. They do not depend on the design.
            sb.AppendNewLine(StringTable.GetString(6713));
            sb.AppendNewLine(StringTable.GetString(6796));
            sb.AppendFormatLine(StringTable.GetString(6825), VersionInfo.Get_Version_String());
            sb.AppendFormatLine(StringTable.GetString(6846), ToolInfo.Tool_Name);
            sb.AppendFormatLine(StringTable.GetString(6891), 3);

            if (design != null)
            {
                // AppendFormat leaves the line open, so the package text that follows lands on the
                // same line as the part and die revision. Only MSOP_10 and QFN_16 add a package
                // name. Any other package, QFN_20 included, just ends the line.
                sb.AppendFormat(StringTable.GetString(6928), design.Part_ID, design.Die_Revision);
                if (design.Config.Package_Type == Si535xPackageType.MSOP_10)
                {
                    sb.AppendFormatLine(StringTable.GetString(6969), StringTable.GetString(3013));
                }
                else if(design.Config.Package_Type == Si535xPackageType.QFN_16)
                {
                    sb.AppendFormatLine(StringTable.GetString(6969), StringTable.GetString(3006));
                }
                else
                {
                    sb.AppendNewLine();
                }

                sb.AppendFormatLine(StringTable.GetString(6976), design.OPN);
                sb.AppendFormatLine(StringTable.GetString(6993), design.OPN_Revision);
                sb.AppendFormatLine(StringTable.GetString(7028), design.Filename);
            }

            // Pin assignments are written before the masks. The masks only report which outputs
            // are tied to each output-enable function, while the pin lines report which function
            // each pin carries.
            Add_Pins(sb, design);
            Add_Masks(sb, design);

            // The I2C address line is left out for parts where Is_5350 is true. Every other part
            // gets it.
            if (!design.Is_5350)
                sb.AppendFormatLine(StringTable.GetString(7063), design.Config.I2C_Address);

            Write_Config_Input(sb, design);
            Write_Config_Oscillator(sb, design);

            // The output section is enclosed by an opening and a closing line, with exactly eight
            // driver blocks between them.
            sb.AppendNewLine(StringTable.GetString(7110));
            Write_Config_Output(sb, design);
            sb.AppendNewLine(StringTable.GetString(7139));
        }

        private static void Write_Config_Output(IReportWriter sb, Si535xDesign design)
        {
            // Maps each output in the frequency plan to the normalized identifier of the PLL that
            // feeds it. Dictionary.Add throws if the same output object shows up under two PLLs.
            // With no plan, the map stays empty and all eight drivers are written as disabled.
            Dictionary<Si535xFreqPlanOutput, char> active_outputs_to_pll_id = new Dictionary<Si535xFreqPlanOutput, char>();

            if (design.Plan != null)
            {
                foreach (Si535xFreqPlanPLL pll in design.Plan.PLLs)
                {
                    foreach (Si535xFreqPlanOutput output in pll.Outputs)
                    {
                        active_outputs_to_pll_id.Add(output, pll.Normalized_Identifier);
                    }
                }
            }

            // Sorting by Index means that when two plan outputs share a Driver_Index, the one with
            // the lower Index is picked below.
            IOrderedEnumerable<Si535xFreqPlanOutput> drivers = active_outputs_to_pll_id.Keys.OrderBy(o => o.Index);

            // Driver slots 0 to 7 are always written. A slot with no plan output gets the disabled
            // block. Plan outputs whose Driver_Index falls outside 0 to 7 are never written.
            for (int i = 0; i < 8; i++)
            {
                Si535xFreqPlanOutput output = drivers.FirstOrDefault(o => o.Driver_Index == i);

                if (output == null)
                {
                    Write_Config_Output_Disabled(sb, i);
                    continue;
                }

                Write_Config_Output(sb, design, output, i, active_outputs_to_pll_id[output]);
            }
        }

        /// <summary>
        /// Convenience overload that writes a driver with no frequency-select variant.
        /// </summary>
        private static void Write_Config_Output(IReportWriter sb, Si535xDesign design, Si535xFreqPlanOutput output,
                                                int outputIndex, char plldID)
        {
            Write_Config_Output(sb, design, output, outputIndex, plldID, OutputFsIdentifier.None);
        }

        /// <summary>
        /// A disabled driver gets two lines: its header and the disabled marker.
        /// </summary>
        private static void Write_Config_Output_Disabled(IReportWriter sb, int outputIndex)
        {
            sb.AppendFormatLine(StringTable.GetString(7142), outputIndex);
            sb.AppendNewLine(StringTable.GetString(7167));
        }

        private static void Write_Config_Output(IReportWriter sb, Si535xDesign design, Si535xFreqPlanOutput output,
                                                int outputIndex, char plldID, OutputFsIdentifier fsIdt)
        {
            // The header is left open so a frequency-select suffix can finish it. With None, the
            // line just ends.
            sb.AppendFormat(StringTable.GetString(7142), outputIndex);

            if (fsIdt == OutputFsIdentifier.FS0)
                sb.AppendNewLine(StringTable.GetString(7198));
            else if (fsIdt == OutputFsIdentifier.FS1)
                sb.AppendNewLine(StringTable.GetString(7215));
            else
                sb.AppendNewLine();

            // When there is no output, the disabled marker is written unless the variant is FS1,
            // so an FS1 block for an absent output contains only its header.
            if (output == null)
            {
                if (fsIdt != OutputFsIdentifier.FS1)
                {
                    sb.AppendNewLine(StringTable.GetString(7167));
                }

                return;
            }

            // Matches the plan output to its pin configuration by Index, not by driver index. If
            // no configuration matches, the block stops after its header line.
            Si535xClockOutputConfig outputPinout = design.Config.Outputs.Items.FirstOrDefault(o => o.Index == output.Index);

            if (outputPinout == null)
                return;

            // On the MSOP_10 package, outputs with Index above 2 are written as disabled, whatever
            // their mode. Get_Output_Mask uses the same cutoff.
            if (outputPinout.Mode == ClockConfigMode.Inactive || design.Config.Package_Type == Si535xPackageType.MSOP_10 && output.Index > 2)
            {
                sb.AppendNewLine(StringTable.GetString(7167));
                return;
            }

            // The frequency is converted with RationalFraction.Million and printed with nine
            // decimal places.
            sb.AppendFormatLine(StringTable.GetString(7232), output.Frequency.Convert_To_Reduced_Decimal(RationalFraction.Million).To_Decimal_Text_String(9, true));
            sb.AppendFormatLine(StringTable.GetString(7291), output.N.To_SI_Prefix_String());
            sb.AppendFormatLine(StringTable.GetString(7342), output.RDivider);

            // The FSel frequency line is written only when frequency select is enabled on the
            // output. It uses the same nine-decimal format.
            if (output.FSel_Enabled)
            {
                sb.AppendFormatLine(StringTable.GetString(7375), output.FSel_Frequency.Convert_To_Reduced_Decimal(RationalFraction.Million).To_Decimal_Text_String(9, true));
            }

            sb.AppendFormatLine(StringTable.GetString(7426), plldID);

            // Phase delay is written only for driver slots 0 to 5. The delay is multiplied by one
            // billion and printed with three decimals, so 0.0000000015 becomes 1.500.
            if (outputIndex < 6)
            {
                sb.AppendFormatLine(StringTable.GetString(7467), (outputPinout.Phase_Delay.Delay_Time_Actual * RationalFraction.Billion).To_Decimal_Text_String(3, true));
            }

            // The offset of the actual frequency from the nominal one, worked out by
            // Get_Frequency_Advanced for the selected variant.
            sb.AppendFormatLine(StringTable.GetString(7532), Get_Frequency_Advanced(output, design, fsIdt));

            // A mode line is written only for PLL_Source_VCXO and Enabled. Other active modes get
            // none.
            if (outputPinout.Mode == ClockConfigMode.PLL_Source_VCXO)
                sb.AppendNewLine(StringTable.GetString(7569));
            else if (outputPinout.Mode == ClockConfigMode.Enabled)
                sb.AppendNewLine(StringTable.GetString(7610));

            // Invert picks one of two literal strings. Drive strength and the disabled-state text
            // follow.
            sb.AppendFormatLine(StringTable.GetString(7639), outputPinout.Features.Has(ClockOutputFeature.Invert) ? StringTable.GetString(7675) : StringTable.GetString(7670));
            sb.AppendFormatLine(StringTable.GetString(7682), outputPinout.Drive_Strength);
            sb.AppendFormatLine(StringTable.GetString(7735), Output_Disable_String(outputPinout));
        }


        /// <summary>
        /// Maps the driver's disabled state to its text. Any state other than the four listed
        /// yields an empty string, so the line is still written but with a blank value.
        /// </summary>
        private static string Output_Disable_String(Si535xClockOutputConfig outputPinout)
        {
            switch (outputPinout.Disabled_State)
            {
                case OutputDisabledStateID.HiZ:
                    return StringTable.GetString(7776);

                case OutputDisabledStateID.StopLow:
                    return StringTable.GetString(7783);

                case OutputDisabledStateID.StopHigh:
                    return StringTable.GetString(7792);

                case OutputDisabledStateID.Disable_Low_Centered_SSC:
                    return StringTable.GetString(7799);
                default: return String.Empty;
            }

        }

        /// <summary>
        /// First finds a match here because the only caller has already returned when no pin
        /// configuration matches output.Index.
        /// </summary>
        private static string Get_Frequency_Advanced(Si535xFreqPlanOutput output, Si535xDesign design, OutputFsIdentifier fsIdt)
        {
            var outputPinout = design.Config.Outputs.Items.First(o => o.Index == output.Index);

            // FS1 pairs the pin configuration's Clock_Config_FS frequency with the plan's FSel
            // frequency. None and FS0 pair the two normal frequencies.
            RationalFraction actualFreq = fsIdt == OutputFsIdentifier.FS1 ? outputPinout.Clock_Config_FS.Frequency : outputPinout.Frequency;
            RationalFraction nominalFreq = fsIdt == OutputFsIdentifier.FS1 ? output.FSel_Frequency : output.Frequency;
            RationalFraction fractionalDifference;
            // Both branches give the actual minus the nominal frequency, so the offset is positive
            // when the actual frequency is above the nominal one, for the FS1 pair as well.
            if (outputPinout.Frequency.Is_Greater_Than(output.Frequency))
            {
                fractionalDifference = (actualFreq - nominalFreq).Convert_To_Reduced_Decimal(actualFreq);
            }
            else
            {
                fractionalDifference = (actualFreq - nominalFreq).Convert_To_Reduced_Decimal(actualFreq);
            }

            // The difference is converted relative to the actual frequency, then scaled by one
            // million and printed with three decimals. If the conversion gives the ratio, an
            // actual 25.000025 MHz against a nominal 25 MHz prints 1.000.
            fractionalDifference = fractionalDifference * RationalFraction.Million;

            return fractionalDifference.To_Decimal_Text_String(3, true);
        }

        /// <summary>
        /// Writes one block for each PLL in the plan. Nothing is written when there is no plan.
        /// </summary>
        private static void Write_Config_Oscillator(IReportWriter sb, Si535xDesign design)
        {
            if (design.Plan == null)
                return;

            foreach (var pll in design.Plan.PLLs)
            {
                // PLLs with no input or no VCO frequency are skipped entirely, header included.
                if (pll.Input == null || pll.Fvco == null)
                    continue;

                string p = string.Empty;

                // The clock-type line is written only for Crystal or CLKIN inputs. Any other type
                // leaves p empty, and the line at the check below is left out.
                if (pll.Input.Input_Clock_Type == InputClockType.Crystal)
                    p = StringTable.GetString(7806);
                else if (pll.Input.Input_Clock_Type == InputClockType.CLKIN)
                    p = StringTable.GetString(7815);

                sb.AppendFormatLine(StringTable.GetString(7826), pll.Identifier);
                if (!string.IsNullOrEmpty(p))
                {
                    sb.AppendNewLine(StringTable.GetString(7841) + p);
                }
                // Input divider P, PFD frequency and VCO frequency follow. The two frequencies use
                // the nine-decimal format.
                sb.AppendFormatLine(StringTable.GetString(7870), pll.Input.P);
                sb.AppendFormatLine(StringTable.GetString(7903), pll.Input.Fpfd.Convert_To_Reduced_Decimal(RationalFraction.Million).To_Decimal_Text_String(9, true));
                sb.AppendFormatLine(StringTable.GetString(7936), pll.Fvco.Convert_To_Reduced_Decimal(RationalFraction.Million).To_Decimal_Text_String(9, true));
                sb.AppendFormatLine(StringTable.GetString(7989), pll.MDivider.To_SI_Prefix_String());

                // Load capacitance applies only to crystal inputs.
                if (pll.Input.Input_Clock_Type == InputClockType.Crystal)
                {
                    sb.AppendFormatLine(StringTable.GetString(8036), Load_Capacitance_String(pll.Input.Load_Capacitance));
                }
                // Spread spectrum is reported only for the PLL whose normalized identifier is 'A'.
                // Pull range is reported only for 'B', and only when that PLL offers the VCXO
                // feature.
                if (pll.Normalized_Identifier == 'A')
                {
                    Write_Config_SpreadSpectrum(sb, pll, design);
                }
                if (pll.Normalized_Identifier == 'B')
                {
                    if (pll.Available_Features.Has(ClockOutputFeature.VCXO))
                    {
                        sb.AppendFormatLine(StringTable.GetString(8095), pll.Absolute_Pull_Range);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the spread-spectrum state line, plus a mode and amplitude line when the PLL
        /// offers spread spectrum.
        /// </summary>
        private static void Write_Config_SpreadSpectrum(IReportWriter sb, Si535xFreqPlanPLL pll, Si535xDesign design)
        {
            string p = "";
            string ssmode = "";
            // The amplitude is multiplied by 100 and made positive, so -0.015 becomes 1.5.
            double absPull = Math.Abs(design.Config.Spread_Spectrum_Amplitude * 100);
            var ssFeatureEnabled = pll.Available_Features.Has(ClockOutputFeature.SpreadSpectrum);
            if (ssFeatureEnabled)
            {
                // When the feature is assigned, pin control takes precedence over the
                // configuration flag. If neither holds, p stays empty and the state line has no
                // value after its prefix.
                if (design.Meta.Is_Spread_Spectrum_Feature_Assigned)
                {
                    if (design.Meta.Is_SS_Pin_Enabled)
                        p = StringTable.GetString(8148);
                    else if (design.Config.Spread_Spectrum_Feature_Enabled)
                        p = StringTable.GetString(8155);
                }
                else
                    p = StringTable.GetString(4235);

                // Only Down and Center modes have text. Any other mode leaves ssmode empty on the
                // amplitude line.
                if (design.Config.Spread_Spectrum_Mode == SpreadSpectrumMode.Down)
                    ssmode = StringTable.GetString(8160);
                else
                {
                    if (design.Config.Spread_Spectrum_Mode == SpreadSpectrumMode.Center)
                        ssmode = StringTable.GetString(8193);
                }
            }
            else
            {
                // Without the PLL feature, a fixed state is written and the amplitude line is left
                // out.
                p = StringTable.GetString(8228);
            }

            sb.AppendNewLine(StringTable.GetString(8235) + p);
            if (ssFeatureEnabled)
            {
                sb.AppendNewLine(string.Format(StringTable.GetString(8268), ssmode, absPull));
            }
        }
        /// <summary>
        /// Only the three listed capacitances have their own text. Any other value falls back to
        /// the same string 4235 used for an unassigned pin function or an empty mask.
        /// </summary>
        private static string Load_Capacitance_String(Si535xLoadCapacitance s)
        {
            switch (s)
            {
                case Si535xLoadCapacitance.Load_06pF: return StringTable.GetString(8309);
                case Si535xLoadCapacitance.Load_08pF: return StringTable.GetString(8312);
                case Si535xLoadCapacitance.Load_10pF: return StringTable.GetString(8315);
                default: return StringTable.GetString(4235);
            }
        }

        /// <summary>
        /// Only inputs in Enabled mode are written, one line each, giving the clock type and the
        /// frequency in the nine-decimal format.
        /// </summary>
        private static void Write_Config_Input(IReportWriter sb, Si535xDesign design)
        {
            foreach (Si535xClockInputConfig input in design.Config.Inputs)
            {
                if (input.Mode != ClockConfigMode.Enabled)
                    continue;

                sb.AppendFormatLine(StringTable.GetString(8320), Get_Input_Clock_Type_String(input), input.Frequency.Convert_To_Reduced_Decimal(RationalFraction.Million).To_Decimal_Text_String(9, true));
            }
        }

        /// <summary>
        /// CLKIN and Crystal reuse the same strings as the PLL input lines. Any other type gets its
        /// own fallback text.
        /// </summary>
        private static string Get_Input_Clock_Type_String(Si535xClockInputConfig clockConfig)
        {
            switch (clockConfig.Input_Clock_Type)
            {
                case InputClockType.CLKIN:
                    return StringTable.GetString(7815);

                case InputClockType.Crystal:
                    return StringTable.GetString(7806);
                default:
                    return StringTable.GetString(8349);
            }

        }

        /// <summary>
        /// Appends plugin code for settings masks.
        /// </summary>
        /// <param name="sb">Sb.</param>
        /// <param name="design">Design.</param>
        public static void Add_Masks(IReportWriter sb, Si535xDesign design)
        {
            // One line for each output-enable function, 0 to 2, listing the outputs tied to that
            // function.
            sb.AppendFormatLine(StringTable.GetString(8384), Get_Output_Mask(sb, design, PinControlledFunction.Output_Enable_0));
            sb.AppendFormatLine(StringTable.GetString(8417), Get_Output_Mask(sb, design, PinControlledFunction.Output_Enable_1));
            sb.AppendFormatLine(StringTable.GetString(8450), Get_Output_Mask(sb, design, PinControlledFunction.Output_Enable_2));
        }

        /// <summary>
        /// Gets the output mask.
        /// </summary>
        /// <returns>The output mask.</returns>
        /// <param name="design">Design.</param>
        /// <param name="pcf">Pcf.</param>
        private static string Get_Output_Mask(IReportWriter sb, Si535xDesign design, PinControlledFunction pcf)
        {
            // Collects one formatted entry per output that carries the function, in ascending
            // Index order.
            List<String> outputs = new List<String>();

            foreach (Si535xClockOutputConfig output in design.Config.Outputs.Items.OrderBy(o => o.Index))
            {
                // Outputs the package cannot bring out are skipped: Index above 2 on MSOP_10, and
                // Index above 3 on QFN_16.
                if (design.Config.Package_Type == Si535xPackageType.MSOP_10 && output.Index > 2)
                {
                    continue;
                }

                if (design.Config.Package_Type == Si535xPackageType.QFN_16 && output.Index > 3)
                {
                    continue;
                }

                if (output.Pin_Controlled_Functions.Has(pcf))
                {
                    outputs.Add(Formatter.String(StringTable.GetString(8483), output.Index));
                }
            }

            // With no matching output, the fallback string is returned, so the mask line always
            // has a value. Otherwise the entries are joined with the separator string.
            if (!outputs.Any())
                return StringTable.GetString(4235);
            else
                return outputs.JoinUsing(StringTable.GetString(8494));
        }



        /// <summary>
        /// Adds the pins.
        /// </summary>
        /// <param name="sb">Sb.</param>
        /// <param name="design">Design.</param>
        public static void Add_Pins(IReportWriter sb, Si535xDesign design)
        {

            // Picks the pin writer for the exact part and package pair. Pairs not listed, such as
            // any part flagged Is_5350 or an Si5354 in MSOP_10, write no pin lines.
            PartID part = design.Part_ID;
            Si535xPackageType packageType = design.Config.Package_Type;

            if (part == PartID.Si5351A && packageType == Si535xPackageType.QFN_20)
            {
                Write_Register_Registers_5351A_QFN20(sb, design);
            }
            else if (part == PartID.Si5351A && packageType == Si535xPackageType.MSOP_10)
            {
                Write_Register_Registers_5351A_MSOP10(sb, design);
            }
            else if (part == PartID.Si5351B && packageType == Si535xPackageType.QFN_20)
            {
                Write_Register_Registers_5351B_QFN20(sb, design);
            }
            else if (part == PartID.Si5351B && packageType == Si535xPackageType.MSOP_10)
            {
                Write_Register_Registers_5351B_MSOP10(sb, design);
            }
            else if (part == PartID.Si5352A && packageType == Si535xPackageType.QFN_20)
            {
                Write_Register_Registers_5352A_QFN20(sb, design);
            }
            else if (part == PartID.Si5352A && packageType == Si535xPackageType.MSOP_10)
            {
                Write_Register_Registers_5352A_MSOP10(sb, design);
            }
            else if (part == PartID.Si5351A && packageType == Si535xPackageType.QFN_16)
            {
                Write_Register_Registers_5351A_QFN16(sb, design);
            }
            else if (part == PartID.Si5351B && packageType == Si535xPackageType.QFN_16)
            {
                Write_Register_Registers_5351B_QFN16(sb, design);
            }
            else if (part == PartID.Si5352A && packageType == Si535xPackageType.QFN_16)
            {
                Write_Register_Registers_5352A_QFN16(sb, design);
            }
            else if (part == PartID.Si5352B && packageType == Si535xPackageType.MSOP_10)
            {
                // The Si5352B, Si5354A and Si5354B writers take no design. They emit fixed lines
                // that do not depend on the configuration.
                Write_Register_Registers_5352B_MSOP10(sb);
            }
            else if (part == PartID.Si5352B && packageType == Si535xPackageType.QFN_20)
            {
                Write_Register_Registers_5352B_QFN20(sb);
            }
            else if (part == PartID.Si5354A && packageType == Si535xPackageType.QFN_20)
            {
                Write_Register_Registers_5354A_QFN20(sb);
            }
            else if (part == PartID.Si5354B && packageType == Si535xPackageType.QFN_20)
            {
                Write_Register_Registers_5354B_QFN20(sb);
            }
            else if (part == PartID.Si5352B && packageType == Si535xPackageType.QFN_16)
            {
                Write_Register_Registers_5352B_QFN16(sb);
            }
            else if (part == PartID.Si5354A && packageType == Si535xPackageType.QFN_16)
            {
                Write_Register_Registers_5354A_QFN16(sb);
            }
            else if (part == PartID.Si5354B && packageType == Si535xPackageType.QFN_16)
            {
                Write_Register_Registers_5354B_QFN16(sb);
            }
        }

        /// <summary>
        /// Pin configuration slots 0 to 4 map to the design's five pin-function fields. Any other
        /// index returns None.
        /// </summary>
        private static PinControlledFunction Get_PinControlledFunction_From_Design_and_Output_Driver_Index(int index, Si535xDesign design)
        {
            switch (index)
            {
                case 0: return design.Config.Pin0_Function;
                case 1: return design.Config.Pin1_Function;
                case 2: return design.Config.Pin2_Function;
                case 3: return design.Config.Pin3_Function;
                case 4: return design.Config.Pin4_Function;
                default: return PinControlledFunction.None;
            }
        }

        private static string Get_Pin_Function(int index, Si535xDesign design)
        {
            // Gives the text for the function assigned to a pin index. None, and any function not
            // listed, fall back to the shared string 4235.
            switch (Get_PinControlledFunction_From_Design_and_Output_Driver_Index(index, design))
            {
                case PinControlledFunction.Enable_Spread_Spectrum:
                    return StringTable.GetString(8497);
                case PinControlledFunction.Frequency_Select_0:
                    return StringTable.GetString(8508);
                case PinControlledFunction.Output_Enable_0:
                    return StringTable.GetString(8522);
                case PinControlledFunction.Output_Enable_1:
                    return StringTable.GetString(8531);
                case PinControlledFunction.Output_Enable_2:
                    return StringTable.GetString(8540);
                case PinControlledFunction.Frequency_Select_1:
                    return StringTable.GetString(8515);
                case PinControlledFunction.LOL:
                    return StringTable.GetString(8549);
                case PinControlledFunction.PDN:
                    return StringTable.GetString(8556);
                default:
                    return StringTable.GetString(4235);
            }
        }

        private static void Write_Register_Registers_5351A_QFN20(IReportWriter sb, Si535xDesign design)
        {
            // Looks up the pin-to-register map for the design's part and package. The indexer
            // throws if either key is absent.
            var pinRegisterMap = Si535xGlobals.Pin_Register_Map[design.Part_ID][design.Config.Package_Type];

            // Writes every map entry, ordered by register index. Each line carries the pin label
            // index, pin index, register index and the pin's function text.
            foreach (var item in pinRegisterMap.Values.OrderBy(v => v.Register_Index))
            {
                sb.AppendFormatLine(StringTable.GetString(8579), item.Pin_Label_Index, item.Pin_Index, item.Register_Index, Get_Pin_Function(item.Pin_Index, design));
            }
        }

        private static void Write_Register_Registers_5351B_QFN20(IReportWriter sb, Si535xDesign design)
        {
            var pinRegisterMap = Si535xGlobals.Pin_Register_Map[design.Part_ID][design.Config.Package_Type];

            // Writes fixed lines for pin labels 4, 5 and 7, with a literal line where label 6
            // would sit.
            sb.AppendFormatLine(StringTable.GetString(8626), Get_Set_Pin_Attr_String(pinRegisterMap, 4, design));
            sb.AppendFormatLine(StringTable.GetString(8645), Get_Set_Pin_Attr_String(pinRegisterMap, 5, design));
            sb.AppendNewLine(StringTable.GetString(8664));
            sb.AppendFormatLine(StringTable.GetString(8723), Get_Set_Pin_Attr_String(pinRegisterMap, 6, design));
            sb.AppendFormatLine(StringTable.GetString(8742), Get_Set_Pin_Attr_String(pinRegisterMap, 7, design));
        }

        private static void Write_Register_Registers_5352A_QFN20(IReportWriter sb, Si535xDesign design)
        {
            var pinRegisterMap = Si535xGlobals.Pin_Register_Map[design.Part_ID][design.Config.Package_Type];

            // Same shape as the Si5351B QFN20 writer, but uses pin label 3 in place of 6, plus a
            // different literal line.
            sb.AppendFormatLine(StringTable.GetString(8626), Get_Set_Pin_Attr_String(pinRegisterMap, 4, design));
            sb.AppendFormatLine(StringTable.GetString(8645), Get_Set_Pin_Attr_String(pinRegisterMap, 5, design));
            sb.AppendFormatLine(StringTable.GetString(8761), Get_Set_Pin_Attr_String(pinRegisterMap, 3, design));
            sb.AppendNewLine(StringTable.GetString(8780));
            sb.AppendFormatLine(StringTable.GetString(8742), Get_Set_Pin_Attr_String(pinRegisterMap, 7, design));
        }

        private static void Write_Register_Registers_5351A_QFN16(IReportWriter sb, Si535xDesign design)
        {
            var pinRegisterMap = Si535xGlobals.Pin_Register_Map[design.Part_ID][design.Config.Package_Type];

            foreach (var item in pinRegisterMap.Values.OrderBy(v => v.Register_Index))
            {
                // Register index 3 is left out of the generic lines. Pin label 6 is then written
                // separately by write_reg.
                if (item.Register_Index != 3)
                {
                    sb.AppendFormatLine(StringTable.GetString(8579), item.Pin_Label_Index, item.Pin_Index, item.Register_Index, Get_Pin_Function(item.Pin_Index, design));
                }
            }

            write_reg(sb, design, pinRegisterMap);
        }

        private static void Write_Register_Registers_5351B_QFN16(IReportWriter sb, Si535xDesign design)
        {
            var pinRegisterMap = Si535xGlobals.Pin_Register_Map[design.Part_ID][design.Config.Package_Type];

            // Labels 4 and 5 are written directly, followed by a literal line. Label 6 is handled
            // by write_reg.
            sb.AppendFormatLine(StringTable.GetString(8626), Get_Set_Pin_Attr_String(pinRegisterMap, 4, design));
            sb.AppendFormatLine(StringTable.GetString(8645), Get_Set_Pin_Attr_String(pinRegisterMap, 5, design));
            sb.AppendNewLine(StringTable.GetString(8664));
            write_reg(sb, design, pinRegisterMap);
        }

        /// <summary>
        /// Writes pin label 6. If its pin slot holds the PDN function, two lines naming the pin
        /// index are written instead of the attribute line. Otherwise the attribute line is
        /// followed by one register line for the same pin index.
        /// </summary>
        private static void write_reg(IReportWriter sb, Si535xDesign design, Dictionary<int, Si535xPinRegisterMapItem> pinRegisterMap)
        {
            // FirstOrDefault returns null when no entry has label 6, and the next line
            // dereferences the result.
            var pinRegisterMapItem = pinRegisterMap.Values.FirstOrDefault(i => i.Pin_Label_Index == 6);

            if (Get_PinControlledFunction_From_Design_and_Output_Driver_Index(pinRegisterMapItem.Pin_Index, design) == PinControlledFunction.PDN)
            {
                sb.AppendNewLine(string.Format(StringTable.GetString(8845), pinRegisterMapItem.Pin_Index));
                sb.AppendNewLine(string.Format(StringTable.GetString(8892), pinRegisterMapItem.Pin_Index));

                return;
            }

            sb.AppendFormatLine(StringTable.GetString(8723), Get_Set_Pin_Attr_String(pinRegisterMap, 6, design));
            sb.AppendNewLine(string.Format(StringTable.GetString(8955), pinRegisterMapItem.Pin_Index));
        }

        /// <summary>
        /// Like write_reg, but for pin label 5, and it takes a value to put in the trailing line.
        /// The MSOP10 callers pass 1 for Si5351A and 0 for Si5351B.
        /// </summary>
        private static void write_reg5(IReportWriter sb, Si535xDesign design, Dictionary<int, Si535xPinRegisterMapItem> pinRegisterMap, int reg5_value)
        {
            var pinRegisterMapItem = pinRegisterMap.Values.FirstOrDefault(i => i.Pin_Label_Index == 5);

            if (Get_PinControlledFunction_From_Design_and_Output_Driver_Index(pinRegisterMapItem.Pin_Index, design) == PinControlledFunction.PDN)
            {
                sb.AppendNewLine(string.Format(StringTable.GetString(9004), pinRegisterMapItem.Pin_Index));
                sb.AppendNewLine(string.Format(StringTable.GetString(9051), pinRegisterMapItem.Pin_Index));
                return;
            }

            sb.AppendFormatLine(StringTable.GetString(8645), Get_Set_Pin_Attr_String(pinRegisterMap, 5, design));
            sb.AppendNewLine(string.Format(StringTable.GetString(9114), reg5_value));
        }

        private static void Write_Register_Registers_5352A_QFN16(IReportWriter sb, Si535xDesign design)
        {
            var pinRegisterMap = Si535xGlobals.Pin_Register_Map[design.Part_ID][design.Config.Package_Type];

            // Writes labels 4, 5 and 3 and a literal line. Unlike the Si5351 QFN16 writers, it
            // does not call write_reg.
            sb.AppendFormatLine(StringTable.GetString(8626), Get_Set_Pin_Attr_String(pinRegisterMap, 4, design));
            sb.AppendFormatLine(StringTable.GetString(8645), Get_Set_Pin_Attr_String(pinRegisterMap, 5, design));
            sb.AppendFormatLine(StringTable.GetString(8761), Get_Set_Pin_Attr_String(pinRegisterMap, 3, design));
            sb.AppendNewLine(StringTable.GetString(8780));
        }

        private static void Write_Register_Registers_5351A_MSOP10(IReportWriter sb, Si535xDesign design)
        {
            var pinRegisterMap = Si535xGlobals.Pin_Register_Map[design.Part_ID][design.Config.Package_Type];

            sb.AppendFormatLine(StringTable.GetString(8626), Get_Set_Pin_Attr_String(pinRegisterMap, 4, design));
            // Label 4 is written directly. Label 5 goes through write_reg5 with value 1.
            write_reg5(sb, design, pinRegisterMap, 1);
        }

        private static void Write_Register_Registers_5351B_MSOP10(IReportWriter sb, Si535xDesign design)
        {
            var pinRegisterMap = Si535xGlobals.Pin_Register_Map[design.Part_ID][design.Config.Package_Type];

            // Si5351B on MSOP_10 writes a fixed line where the Si5351A variant writes label 4,
            // then label 5 with value 0.
            sb.AppendNewLine(StringTable.GetString(9165));
            write_reg5(sb, design, pinRegisterMap, 0);
        }

        private static void Write_Register_Registers_5352A_MSOP10(IReportWriter sb, Si535xDesign design)
        {
            var pinRegisterMap = Si535xGlobals.Pin_Register_Map[design.Part_ID][design.Config.Package_Type];

            sb.AppendFormatLine(StringTable.GetString(8626), Get_Set_Pin_Attr_String(pinRegisterMap, 4, design));

            // Which of two lines is written depends only on whether output 1 is inactive. Both
            // cases end with the same closing line.
            if (design.Config.Outputs[1].Mode != ClockConfigMode.Inactive)
            {
                sb.AppendNewLine(StringTable.GetString(9224));
                sb.AppendNewLine(StringTable.GetString(9289));
                return;
            }

            sb.AppendNewLine(StringTable.GetString(9340));
            sb.AppendNewLine(StringTable.GetString(9289));
        }

        /// <summary>
        /// Fixed lines only. Si5354A QFN20 shares every line with this writer except the third.
        /// </summary>
        private static void Write_Register_Registers_5352B_QFN20(IReportWriter sb)
        {
            sb.AppendNewLine(StringTable.GetString(9391));
            sb.AppendNewLine(StringTable.GetString(9436));
            sb.AppendNewLine(StringTable.GetString(9481));
            sb.AppendNewLine(StringTable.GetString(9528));
            sb.AppendNewLine(StringTable.GetString(9577));
        }

        private static void Write_Register_Registers_5352B_MSOP10(IReportWriter sb)
        {
            sb.AppendNewLine(StringTable.GetString(9624));
            sb.AppendNewLine(StringTable.GetString(9669));
        }

        private static void Write_Register_Registers_5354A_QFN20(IReportWriter sb)
        {
            sb.AppendNewLine(StringTable.GetString(9391));
            sb.AppendNewLine(StringTable.GetString(9436));
            sb.AppendNewLine(StringTable.GetString(9714));
            sb.AppendNewLine(StringTable.GetString(9528));
            sb.AppendNewLine(StringTable.GetString(9577));
        }

        private static void Write_Register_Registers_5354B_QFN20(IReportWriter sb)
        {
            sb.AppendNewLine(StringTable.GetString(9775));
            sb.AppendNewLine(StringTable.GetString(9822));
            sb.AppendNewLine(StringTable.GetString(9869));
            sb.AppendNewLine(StringTable.GetString(9916));
            sb.AppendNewLine(StringTable.GetString(9979));
        }

        /// <summary>
        /// Fixed lines only. The Si5354 QFN16 writers share the first two lines and differ in the
        /// rest.
        /// </summary>
        private static void Write_Register_Registers_5352B_QFN16(IReportWriter sb)
        {
            sb.AppendNewLine(StringTable.GetString(9775));
            sb.AppendNewLine(StringTable.GetString(9822));
            sb.AppendNewLine(StringTable.GetString(10028));
            sb.AppendNewLine(StringTable.GetString(10077));
        }

        private static void Write_Register_Registers_5354A_QFN16(IReportWriter sb)
        {
            sb.AppendNewLine(StringTable.GetString(9775));
            sb.AppendNewLine(StringTable.GetString(9822));
            sb.AppendNewLine(StringTable.GetString(10126));
            sb.AppendNewLine(StringTable.GetString(10077));
        }

        private static void Write_Register_Registers_5354B_QFN16(IReportWriter sb)
        {
            sb.AppendNewLine(StringTable.GetString(9775));
            sb.AppendNewLine(StringTable.GetString(9822));
            sb.AppendNewLine(StringTable.GetString(10189));
            sb.AppendNewLine(StringTable.GetString(9916));
        }

        /// <summary>
        /// Builds the attribute text for one pin label: pin index, register index and function
        /// text. When the label is not in the map, it returns an empty string, and the caller still
        /// writes its line with a blank value.
        /// </summary>
        private static string Get_Set_Pin_Attr_String(Dictionary<int, Si535xPinRegisterMapItem> pinregMap, int pinLabel, Si535xDesign design)
        {
            var l = pinregMap.Values.FirstOrDefault(v => v.Pin_Label_Index == pinLabel);

            if (l == null)
                return string.Empty;

            return Formatter.String(StringTable.GetString(10238), l.Pin_Index, l.Register_Index, Get_Pin_Function(l.Pin_Index, design));
        }

        private static void Write_DUT_Settings(IReportWriter sb, Si535xDesign design, DUTSettingsDictionary pairs)
        {
            // The in-memory device model is seeded with every baseline setting before the design
            // is applied on top of it.
            Si535xEasyDUT si5351DUT = new Si535xEasyDUT(design.Part_ID, design.Config.Package_Type);
            foreach (var pair in pairs)
            {
                si5351DUT.Set(pair.Key, pair.Value);
            }

            // Targets RAM only, includes locked settings, and refreshes driver parameters from the
            // frequency plan before writing.
            DesignWriteOptions designWriteOptions = new DesignWriteOptions
            {
                Target = DeviceTarget.Device_RAM_Only,
                Include_Locked = true,
                Freq_Plan_Update_Mode = FrequencyPlanUpdateMode.Update_Driver_Parameters_From_Plan
            };

            // The write must come before Write_Registers, because the register dump reads the
            // bytes this call leaves in the model.
            design.Write(si5351DUT, designWriteOptions);

            sb.AppendNewLine(StringTable.GetString(10269));
            Write_Registers(sb, si5351DUT);

            sb.AppendNewLine(StringTable.GetString(10296));
            sb.AppendNewLine();
            sb.AppendNewLine(StringTable.GetString(10321));

            // The report includes all active settings, the summary and the detailed fields, and is
            // not limited to plan-related configuration.
            DesignTextReportOpts designTextReportOpts = new DesignTextReportOpts();
            designTextReportOpts.Report_Mode = DesignTextReportOpts.ReportMode.AllActiveSettings;
            designTextReportOpts.Include_Settings = true;
            designTextReportOpts.Include_Summary = true;
            designTextReportOpts.Include_Customer_Confidential_Details = true;
            designTextReportOpts.Limit_Config_To_Plan_Related = false;

            // Each report line is split on Environment.NewLine and wrapped in the same line
            // format.
            foreach (string s in Regex.Split(design.ToDetailedString(designTextReportOpts), Environment.NewLine))
            {
                sb.AppendFormatLine(StringTable.GetString(10364), s);
            }

            sb.AppendNewLine(StringTable.GetString(10373));
        }

        /// <summary>
        /// Writes the registers.
        /// </summary>
        /// <param name="sb">String Builder</param>
        /// <param name="si5351DUT">Si5351 DU.</param>
        private static void Write_Registers(IReportWriter sb, Si535xEasyDUT si5351DUT)
        {
            // Dumps registers 0 through 233 in order. An address the model holds no byte for is
            // written as 0. For example, if address 5 was never set, its line shows 0.
            for (uint regAddress = 0; regAddress < 234; regAddress++)
            {
                byte value;
                string leftSide = string.Format(StringTable.GetString(10412), regAddress);
                string line = Formatter.String(StringTable.GetString(10423), leftSide, si5351DUT.Bytes.TryGetValue(regAddress, out value) ? value : 0);
                sb.AppendNewLine(line);
            }
        }
        #endregion
    }
}
