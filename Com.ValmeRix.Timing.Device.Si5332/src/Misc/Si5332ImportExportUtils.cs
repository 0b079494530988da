using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Data.Multiprofile;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using RegisterWrite = A.RegisterScriptWrite;

namespace Com.ValmeRix.Timing.Device.Si5332.Misc
{
    /// <summary>
    /// Utility methods for emulating PTE import/export XML functionality.
    /// </summary>
    public static class Si5332ImportExportUtils
    {
        /// <summary>
        /// The sole purpose of this method is to provide an EXACT EQUIVALENT of the file that the C#-based TimingPro is
        /// currently exporting when the user chooses the "Export NVM-Based .PTE File..." option. This will make it easy to
        /// test the .PTE file generation end-to-end and prove that, when fed into a production (and non-preview) compile of
        /// PTE, the final result matches the customer's expectations.
        /// </summary>
        /// <param name="design"></param>
        /// <param name="outfile"></param>
        public static void Export_To_PTE(Si5332Design design, string outfile)
        {
            // If the plan is in "Parallel" mode, and fewer than two profiles are enabled, we want to write only the first enabled profile
            if (design.Meta.Multiprofile_Mode == MultiprofileMode.PARALLEL)
            {
                // The count comes from Meta.Profiles, but the profile that replaces the design
                // comes from Config.Profiles.
                if (design.Meta.Profiles.Enabled().Count() < 2)
                {
                    // Reassigning the parameter means only the clone of the first enabled
                    // profile's design is exported. When no profile is enabled, the design is
                    // exported as it is, because zero is less than two.
                    Si5332DesignProfile first_enabled = design.Config.Profiles.Enabled().FirstOrDefault();
                    if (first_enabled != null)
                    {
                        design = first_enabled.Design.Clone();
                    }
                }
            }

            string result = PTE_Export_Format(design);
            File.WriteAllText(outfile, result);
        }

        /// <summary>
        /// Write product programming part of manufacturing collateral for Si5332 device
        /// </summary>
        /// <param name="design">Si5332 device design.</param>
        /// <param name="output_path">Path of collateral to place.</param>
        public static void Export_Client_NVM_Burn(Si5332Design design, string output_path)
        {
            Si5332PTENVMFile pte_nvm_writer = new Si5332PTENVMFile(design);
            Si5332PTENVMFile.NVMClientExportResult export_result = pte_nvm_writer.Generate_NVM_Export();

            Si5332DUTHelper.ManualBurnSection section = new Si5332DUTHelper.ManualBurnSection();
            section.frame_data = new List<uint>();
            foreach (byte b in export_result.Burn_Packet)
            {
                section.frame_data.Add((uint)b);
            }
            // These are fixed protection control values applied to the single burn section.
            section.PROT0_CTRL = 0xFFu;
            section.PROT1_CTRL = 0x03u;

            // The burn helper runs against an offline EVB model built from the part ID. The export
            // log captures the burn sequence instead of programming a device.
            Si5332DUTHelper NVM_burn_helper = new Si5332DUTHelper(new Si5332CEVB(design.Part_ID), I2CBus.I2C_1);

            // The log must be started before the burn, or nothing is captured for the regex below.
            NVM_burn_helper.Start_Export_Log();
            NVM_burn_helper.Do_Burn_Export(new List<Si5332DUTHelper.ManualBurnSection>() { section });

            // Get manufacturing file once
            MatchCollection manufacturing_files = Regex.Matches(NVM_burn_helper.Export_Log_To_String(), @"\/\*(.*?)\*\/\s*?(\{.*?\})", RegexOptions.Singleline);
            foreach (Match mf in manufacturing_files)
            {
                String file_path = Path.Combine(output_path, "Si5332 Manufacturing File " + mf.Result("$1").Trim() + ".txt");
                String file_content = mf.Result("$2");
                // The first capture group holds the comment text used in the file name, and the
                // second holds the brace block written as the file content.
                file_content = file_content.Trim().Replace("\\\\", string.Empty);
                File.WriteAllText(file_path, file_content);
            }

            // Create a string for regmap burn file
            MultiLineString register_content = new MultiLineString();
            register_content.AddLine("{");
            foreach (RegisterWrite export_reg in export_result.Export_Registers)
            {
                // Register addresses are written relative to 0x4000; for example, address 0x4123
                // with data 0x5 becomes "{0x0123, 0x05},". An address below 0x4000 wraps around as
                // an unsigned value.
                register_content.AddLine(string.Format("{{0x{0:X4}, 0x{1:X2}}},", export_reg.Register_Address - 0x4000u, export_reg.Data));
            }
            File.WriteAllText(Path.Combine(output_path, "Si5332 NVM Burn Regmap List.txt"), register_content.ToString());
        }

        /// <summary>
        /// Converts the provided Si5332 design into a string formatted the same as the PTE XML file that results from C# TimingPro's
        /// Export NVM-Based Application File function.
        /// </summary>
        private static string PTE_Export_Format(Si5332Design design)
        {
            // Build the result using multiple lines of text.
            MultiLineString result = new MultiLineString();

            // IF [design] IS NULL
            if (design is null) { throw new ArgumentNullException("[design] is null"); }

            // Sync OPN info (master only)
            if (design.Is_Master)
            {
                // The OPN information is synchronised across profiles before the header reads OPN
                // fields. This runs only for the master design, so a cloned profile design is
                // exported with its own fields.
                design.Config.Profiles.Sync_OPN_Info();
            }

            //WRITELN header
            pte_write_header(result, design);

            //WRITELN newline
            result.AddLine();

            // DUT setup
            Si5332EasyDUT dut_to_write = pte_write_dut_setup(result, design);

            if (design.Meta.Multiprofile_Mode == MultiprofileMode.INDEPENDENT)
            {
                pte_write_setup_report(result, dut_to_write);
            }

            // WRITELN footer
            pte_write_footer(result, design);

            // DONE
            // return as string
            return result.ToString();
        }

        /// <summary>
        /// Prints the header to the text result of C# TimingPro's Export NVM-Based Application File function.
        /// </summary>
        private static void pte_write_header(MultiLineString result, Si5332Design design)
        {
            result.AddLine("<DOCUMENT version=\"1\">");
            result.AddLine(" <TESTER type=\"Si5332\">");

            // WRITELN DESIGN NOTES
            if (design != null)
            {
                // An empty or null OPN_ID is written as "X".
                string dev_rev = string.IsNullOrEmpty(design.OPN_ID) ? "X" : design.OPN_ID;
                result.AddLine("  <OPN value=\"{0}\" />", design.OPN);
                result.AddLine("  <PART_NUMBER value=\"{0}\" />", Si5332Utils.Get_Part_Number_String(design));
                result.AddLine("  <REVISION value=\"{0}\" />", Si5332Utils.Get_Revision_String(design));
                result.AddLine("  <PACKAGE value=\"{0}\" />", Si5332Utils.Get_Package_String(design));
                if (!String.IsNullOrEmpty(design.OPN_Grade))
                {
                    // The grade value is the derived grade followed by the raw OPN_Grade text. An
                    // empty grade writes an empty attribute.
                    result.AddLine("  <GRADE value=\"{0}{1}\" />", Si5332Utils.Device_Grade_From_String(design.OPN_Grade), design.OPN_Grade);
                }
                else
                {
                    result.AddLine("  <GRADE value=\"\" />");
                }
                result.AddLine("  <OPN_ID value=\"{0}\" />", dev_rev);
                result.AddLine("  <OPN_REVISION value=\"{0}\" />", design.OPN_Revision);
                result.AddLine("  <FILENAME value=\"{0}\" />", design.Filename);
            }

            // WRITELN PLATFORM
            result.AddLine("  <PLATFORM option=\"{0}\" />", SystemInfo.OperatingSystemSimpleName);

            // WRITELN CLIENT
            result.AddLine("  <CLIENT type=\"{0}\" />", AppVersion.AssemblyVersionShortString());
        }

        /// <summary>
        /// Prints the setup information for the design to the text result of C# TimingPro's Export NVM-Based Application File function.
        /// </summary>
        private static Si5332EasyDUT pte_write_dut_setup(MultiLineString result, Si5332Design design)
        {
            Si5332PTENVMFile pte_nvm_writer = new Si5332PTENVMFile(design);
            Si5332MultiprofileRegGen.RegGenResult result_gen = null;
            // Independent mode, and parallel mode with no enabled profiles, take the
            // single-profile path. Every other case runs the multiprofile evaluation, and
            // result_gen is set only there.
            if (design.Meta.Multiprofile_Mode == MultiprofileMode.INDEPENDENT
                || (design.Meta.Multiprofile_Mode == MultiprofileMode.PARALLEL && !design.Meta.Profiles.Enabled().Any()))
            {
                Si5332PTENVMFile.MultiprofileNVMResult single_profile_result =
                    pte_nvm_writer.Generate_Sections();
            }
            else
            {
                // The XOSC calibration section is generated explicitly on the multiprofile path.
                // The XOSC_Cal lookup below calls First(), which throws if that section list is
                // empty.
                pte_nvm_writer.Generate_XOSC_Cal();
                bool is_not_released_enabled = Si5332Utils.Enable_Not_Released_Feature();
                result_gen = Evaluate_Multiprofile(design, true, is_not_released_enabled);
                Si5332PTENVMFile.MultiprofileNVMResult multi_result = pte_nvm_writer.Generate_Multiprofile_Sections(result_gen.Data_RAM,
                    result_gen.Number_Of_Profiles, is_not_released_enabled, true);
            }
            //Prints XOSCCAL section, if needed
            if (design.Meta.Is_Embedded_Crystal)
            {
                //write xosccal
                result.WRITE(pte_nvm_writer.File_Sections.XOSC_Cal.First().ToString());
                result.AddLine();
            }

            if (design.Plan != null)
            {
                if (design.Plan.Fvco != null)
                {
                    // The VCO calibration section is written only in independent mode, only when a
                    // plan with an Fvco exists, and only when FCAL is not disabled. First()
                    // requires the VCO_Cal list to be non-empty.
                    if (design.Meta.Multiprofile_Mode == MultiprofileMode.INDEPENDENT)
                    {
                        if (design.Config.Misc.Disable_VCO_FCAL == false)
                        {
                            result.WRITE(pte_nvm_writer.File_Sections.VCO_Cal.First().ToString());
                            result.AddLine();
                        }
                    }
                }
            }

            //Writes config section
            foreach (Si5332PTENVMFileConfigSection section in pte_nvm_writer.File_Sections.Config)
            {
                result.WRITE(section.ToString());
                result.AddLine();
            }

            // The multiprofile blocks are written only when the evaluation ran, so a parallel
            // design with no enabled profiles gets none of them.
            if (design.Meta.Multiprofile_Mode == MultiprofileMode.PARALLEL && result_gen != null)
            {
                result.AddLine("    <DPLL_CONFIG>");
                result.AddLine(TextFormat.Indent_Lines(result_gen.ToString_DPRAM_Verbose(), "      "));
                result.AddLine("    </DPLL_CONFIG>");
                result.AddLine();
                result.AddLine("    <PROFILE_SELECT>");
                result.AddLine(TextFormat.Indent_Lines(result_gen.ToString_XREG_Verbose(), "      "));
                result.AddLine("    </PROFILE_SELECT>");
                result.AddLine();
                result.AddLine("    <SETTINGS_COMPARE>");
                result.AddLine(TextFormat.Indent_Lines(result_gen.Settings_Compare.To_String(TextTable.OutputFormat.Plain), "      "));
                result.AddLine("    </SETTINGS_COMPARE>");
                result.AddLine();
            }
            return pte_nvm_writer.Offline_DUT;
        }

        private static void pte_write_setup_report(MultiLineString result, Si5332EasyDUT dut_to_write)
        {
            result.AddLine();
            result.AddLine("    <SETUP_INFO>");
            // The report is split on Environment.NewLine, so line endings that differ from the
            // platform newline stay inside a line. Each line is prefixed with five spaces.
            foreach (string s in Regex.Split(dut_to_write.Export_Settings_Report(LineOutputFormat.C_CODE, true, DUTSettingOrder.INTERNAL_ORDER),
                Environment.NewLine))
            {
                result.AddLine("     {0}", s);
            }
            result.AddLine("    </SETUP_INFO>");
        }

        public static Si5332MultiprofileRegGen.RegGenResult Evaluate_Multiprofile(Si5332Design design, bool generate_settings_compare_table = true, bool ignore_max_nvm = false)
        {
            AutoStopwatch sw = new AutoStopwatch(true);
            // Only enabled profiles are passed to the generator, so its profile count matches the
            // number of Define calls below.
            List<Si5332DesignProfile> profiles = design.Config.Profiles.Enabled().ToList();
            Si5332MultiprofileRegGen gen = new Si5332MultiprofileRegGen(profiles.Count);
            foreach (Si5332DesignProfile profile in profiles)
            {
                gen.Define(profile.Design, profile.Pin_Value, profile.Enable);
            }
            // Num_GPIOs is cast to byte, so a count above 255 wraps.
            Si5332MultiprofileRegGen.GPIOCtrlOpts options = new Si5332MultiprofileRegGen.GPIOCtrlOpts()
            {
                Num_GPIOs = (byte)design.Config.Profiles.Num_Config_GPIOs,
                Change_Profile_In_Active = false,
                Discard_On_Power = true,
                Discard_On_Ready = false,
                Use_Tristate = false,
                Generate_Settings_Compare_Table = generate_settings_compare_table
            };
            // There is one entry per profile-select index, from 0 to Num_Config_GPIOs - 1.
            // Find_Input_Pin throws if any index has no pin configured.
            gen.Define_GPIOs(Get_Input_Pins_Setting(design));
            Si5332MultiprofileRegGen.RegGenResult result = gen.Evaluate(options, ignore_max_nvm);
            sw.Stop();
            DebugLog.WriteLine("Multiprofile emulation duration: {0}", sw.Elapsed);

            return result;
        }

        private static byte[] Get_Input_Pins_Setting(Si5332Design design)
        {
            int num_pins = design.Config.Profiles.Num_Config_GPIOs;
            byte[] a_input_pins = new byte[num_pins];
            for (int i = 0; i < num_pins; ++i)
            {
                Si5332PinConfig pin_setting = Find_Input_Pin(design.Config.Misc.Input_Pins, i);
                // GPIO_Index is truncated to a byte.
                a_input_pins[i] = (byte)pin_setting.GPIO_Index;
            }
            return a_input_pins;
        }

        private static Si5332PinConfig Find_Input_Pin(Si5332PinConfigList input_pins, int profile_sel_index)
        {
            // When several pins share an index, the first one in list order wins.
            Si5332PinConfig pin_setting = input_pins.FirstOrDefault(p => p.Profile_Sel_Index == profile_sel_index);
            if (pin_setting == null)
            {
                throw new Exception(string.Format("No input pin is configured for profile select index {0}.", profile_sel_index));
            }
            return pin_setting;
        }

        /// <summary>
        /// Prints the footer to the text result of C# TimingPro's Export NVM-Based Application File function.
        /// </summary>
        private static void pte_write_footer(MultiLineString result, Si5332Design design)
        {
            // WRITELN sees the newline
            result.AddLine();

            // WRITELN DESCRIPTIONS section
            result.AddLine("    <DESCRIPTIONS>");
            DesignTextReportOpts opts = new DesignTextReportOpts()
            {
                Report_Mode = DesignTextReportOpts.ReportMode.Description_Only,
                Include_Settings = true,
                Include_Summary = true,
                Include_Customer_Confidential_Details = true,
                Limit_Config_To_Plan_Related = false,
                Target = DeviceTarget.PTE4
            };
            // The detailed report includes customer-confidential details and unfiltered config,
            // and it targets PTE4.
            foreach (string s in Regex.Split(design.ToDetailedString(opts),
                Environment.NewLine))
            {
                result.AddLine("     {0}", s);
            }
            result.AddLine("    </DESCRIPTIONS>");
        }
    }
}
