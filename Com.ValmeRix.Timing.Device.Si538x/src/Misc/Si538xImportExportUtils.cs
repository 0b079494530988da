/*
 * Turns an Si538x design and a baseline register-setting dictionary into a text export for PTE.
 * Baseline settings are loaded into a Si538xEasyDUT, design values are written over them, and the
 * result is rendered as header lines, %-prefixed setting dumps, ew(...) register lines and
 * optional firmware EPROM blocks. Export_PTE_NVM_To_EDUT must run before rendering, since every
 * dump reads the EDUT it returns. The helpers share no state: each appends to a StringBuilder
 * passed in, so the order of calls fixes the order of sections in the output. Other overloads take
 * the baseline from a register-map export or from the design itself, write straight to a file, or
 * dump a plain baseline for a part and revision.
 */
using TimeUtils = Com.ValmeRix.Timing.Misc.GeneratedFileInfo;
using EpromImage = A.FirmwareImage;
using EpromRecord = Com.ValmeRix.Timing.Misc.RegisterData;
using MathNet.Numerics;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Text.RegularExpressions;
using FlexCel.Core;
using FlexCel.Render;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    /// <summary>
    /// Static helpers only; all state lives in the StringBuilders and EDUTs that the methods pass
    /// between each other.
    /// </summary>
    public static class Si538xImportExportUtils
    {
        #region Ember

        /// <summary>
        /// Result of Export_PTE_NVM_To_EDUT, carrying the filled EDUT together with the part and
        /// baseline ID that the PTE header prints.
        /// </summary>
        public class PTEExportData
        {
            public Si538xEasyDUT EDUT;
            public PartID Part_ID;
            /// <summary>
            /// Holds the byte read from SW_SCRATCH6, so it lies in 1..255 once
            /// Export_PTE_NVM_To_EDUT returns, because zero is rejected there.
            /// </summary>
            public int Baseline_ID;
        }

        /// <summary>
        /// Take in the NVM import from the existing NVM and map it over to Si538xEasyDUT which is the
        /// mouthpiece used to export for PTE.
        /// </summary>
        /// <param name="baseline"></param>
        /// <param name="design"></param>
        /// <returns></returns>
        public static PTEExportData Export_PTE_NVM_To_EDUT(DUTSettingsDictionary baseline, Si538xDesign design)
        {
            if (baseline == null)
                throw new ArgumentNullException("baseline");

            if (design == null)
                throw new ArgumentNullException("design");

            // Checks that the design is ready for a hardware write before any EDUT is built from
            // it.
            design.Validate_Ready_For_DUT_Write(DeviceTarget.HARDWARE);

            // The baseline ID is the SW_SCRATCH6 value cast to byte, so only its low eight bits
            // count; a stored value of 0x100 reads as 0 and is rejected below.
            byte baseline_id = (byte)baseline[Si5380Field.SW_SCRATCH6.ToString()];
            if (baseline_id == 0)
                throw new Exception("Can not export to PTE without a valid baseline-ID. This won't write");

            PartID part_id = design.Part_ID;
            // The EDUT starts from the design, and baseline values are then copied over it field
            // by field.
            Si538xEasyDUT edut = new Si538xEasyDUT(design);
            foreach(string reg_name in baseline.Keys)
            {
                ulong val = baseline[reg_name];

                // Work around the import fields with the updated full scope map.
                if(edut.Reg_Map[reg_name].Registers[0].NVM_Type == NVMType.RAM)
                {
                    Console.Error.WriteLine("ILLEGAL FIELD IS OUTSIDE OF NVM. Skipping {0}={1}", reg_name, val);
                    continue;
                }
                edut.Set(reg_name, val);
            }



            // With firmware present, the loaded baseline is kept and only the design's setting
            // overrides and output fields are written in NVM-only mode; without firmware, the
            // baseline is adjusted and the whole design is written with active frequency-plan
            // fields.
            if (design.FW != null)
            {
                edut.Set_User_Scratch(design.Config.Misc);

                DesignWriteOptions dwo = new DesignWriteOptions();
                dwo.Target = DeviceTarget.HARDWARE;
                dwo.Include_Locked = true;
                dwo.Write_Mode = DesignWriteMode.NVM_ONLY;
                dwo.Freq_Plan_Update_Mode = FrequencyPlanUpdateMode.OUTPUT_FIELDS;

                design.Write_Setting_Overrides(edut, dwo);
                // Set after the overrides, so whatever they wrote to I2C_DEVADDR_REG ends up as 0
                // in the export.
                edut.Set(Si5380Field.I2C_DEVADDR_REG, 0);

                // Pad power selection is written only for the Si5388 variant.
                if (design.Variant_ID == Si538xVariantID.Si5388)
                    edut.Set(Si5380Field.PADPIO_PWR_SEL, (byte)design.Config.Misc.Pad_Power_IO.Value);

                edut.Set_ID_Registers(design);

            }
            else
            {
                edut.Adjust_Baseline();

                DesignWriteOptions dwo = new DesignWriteOptions();
                dwo.Target = DeviceTarget.HARDWARE;
                dwo.Include_Locked = true;
                dwo.Freq_Plan_Update_Mode = FrequencyPlanUpdateMode.ACTIVE_FIELDS;

                design.Write(edut, dwo);
            }

            // Errata are applied last in both branches, so no earlier write in this method can
            // overwrite them.
            edut.Set_Design_Errata(design);

            return new PTEExportData() { EDUT = edut, Part_ID = part_id, Baseline_ID = baseline_id };
        }

        /// <summary>
        /// This will create an export in the PTE format, this will write the EDUT.
        /// </summary>
        /// <param name="baseline"></param>
        /// <param name="design"></param>
        /// <returns></returns>
        public static string Export_To_PTE(DUTSettingsDictionary baseline, Si538xDesign design)
        {
            // Builds the EDUT first; every section written below reads from it, and a failing
            // baseline ID stops the export before any text is produced.
            PTEExportData export_data = Export_PTE_NVM_To_EDUT(baseline, design);

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("NVM Parameters");
            sb.AppendLine();


            sb.AppendFormat("Part Number: {0}", export_data.Part_ID).AppendLine();
            // A design without a device revision prints -1.
            sb.AppendFormat("Part Revision: {0}", !design.Device_Revision.HasValue ? "-1" : design.Device_Revision.ToString()).AppendLine();
            // The \n in the format plus AppendLine leaves a blank line after this field; the same
            // pattern recurs for later header fields.
            sb.AppendFormat("Baseline ID: {0}\n", export_data.Baseline_ID).AppendLine();

            if (design.FW != null)
            {
                // Firmware type and version lines appear only when firmware exists and is not
                // skipped.
                if (!design.FW.Skip_Firmware)
                {
                    Si538xFirmwareSpecification fw = design.FW.Firmware_Spec();

                    sb.AppendFormat("Firmware Configured: {0}", design.Meta.Firmware_Processor).AppendLine();
                    sb.AppendFormat("Firmware Version: {0}.{1}.{2}-{3}", fw.Major_Version, fw.Minor_Version, fw.Build, fw.Type_String).AppendLine();
                }
                    

            }

            string design_src = design != null ? "External Config Source" : "Half-Baked Baseline (No Config)";
            sb.AppendFormat("Matlab Configured: {0}\n", design_src).AppendLine();



            if (design != null)
            {
                sb.AppendFormat("Design OPN : {0}", design.OPN).AppendLine();
                sb.AppendFormat("Design OPN Rev: {0}", design.OPN_Revision).AppendLine();
                sb.AppendFormat("Design File: {0}", design.Filename).AppendLine();
                sb.AppendFormat("Design ID: {0}\n", string.IsNullOrWhiteSpace(design.Design_ID) ? "No Design ID" : design.Design_ID).AppendLine();
            }



            sb.AppendLine();
            sb.AppendLine("Created: " + TimeUtils.Timestamp() + ", Creator: " + ToolInfo.Creator);
            sb.AppendLine();


            // Reports how many settings and how many byte addresses the EDUT holds;
            // Add_DUT_Registers_To_PTE_NVM can print fewer lines, since it keeps only NVM and
            // FLASH addresses.
            sb.AppendLine("All settings that should be written during CUT INITIALIZATION (" + export_data.EDUT.Settings.Count.ToString() + ").\nPatch writes (" + export_data.EDUT.Bytes.Keys.Count.ToString() + ")");
            sb.AppendLine();



            // data_blocks collects block names in the order their sections are appended to
            // data_sb; the header lists these names before data_sb is copied in, so header and
            // body are built in two passes.
            PelsaRel<string> data_blocks = new PelsaRel<string>();
            StringBuilder data_sb = new StringBuilder();



            // For the Si5388 the bootloader summary block comes first, ahead of the settings
            // dumps.
            if(design.Si5388 != null)
            {
                data_blocks.Add("Si5388 Bootloader Accessor");
                Add_Si5388_Bootloader_Data(data_sb, "BootloaderEPROM", design);
            }

            Add_Verbose_Settings_Dump_To_PTE_NVM(data_sb, export_data.EDUT);
            data_blocks.Add("DUT_Registers");
            Add_DUT_Registers_To_PTE_NVM(data_sb, export_data.EDUT);
            data_blocks.Add("Simple_Settings");
            Add_Simple_Settings_Dump_To_PTE_NVM(data_sb, export_data.EDUT);



            // Si5383 firmware goes out as three address/value blocks: the DSR records, a
            // bootloader patched with the I2C address settings, and the program firmware.
            if (design.Si5383 != null)
            {
                if (!design.FW.Skip_Firmware)
                {
                    // For the Si5383 we write/read DSR as if its random data following the reset sequence.
                    Write_Simple_Data_Block(data_sb, "DSR", design.FW.DSR);
                    data_blocks.Add("FW_BLOCK");
                    EpromImage bootloader_eprom = Create_Custom_Si5383_Bootloader(design);
                    Write_Simple_Data_Block(data_sb, "BootloaderEPROM", bootloader_eprom);
                    data_blocks.Add("BootloaderEPROM");
                    Write_Simple_Data_Block(data_sb, "FirmwareEPROM", design.FW.Gen_Custom_Firmware(FlashContents.Program));
                    data_blocks.Add("FirmwareEPROM");
                }
            }

            // The Si5388 bootloader and program firmware are joined into one image, which is then
            // written twice, once as Intel HEX and once as a comma-separated hex dump.
            if (design.Si5388 != null)
            {
                if (!design.FW.Skip_Firmware)
                {
                    EpromImage joined_eprom = new EpromImage();
                    joined_eprom.AddRange(Create_Custom_Si5388_Bootloader(design));
                    joined_eprom.AddRange(design.FW.Gen_Custom_Firmware(FlashContents.Program));
                    Write_Intel_Hex_And_Hex_Dump_Data_Block(data_sb, "CustomEPROM", "HexDumpEPROM", joined_eprom);
                    data_blocks.Add("CustomEPROM");
                    data_blocks.Add("HexDumpEPROM");
                }
            }


            // Write the verbose report of the project.
            if (design != null)
            {
                // The report includes customer-confidential details and the full configuration,
                // not only plan-related fields.
                DesignTextReportOpts opts = new DesignTextReportOpts();
                opts.Report_Mode = DesignTextReportOpts.ReportMode.COMPLETE_OP;
                opts.Include_Settings = true;
                opts.Include_Summary = true;
                opts.Include_Customer_Confidential_Details = true;
                opts.Limit_Config_To_Plan_Related = false;

                string report = design.ToDetailedString(opts);

                data_sb.AppendLine();
                Add_Report_To_PTE_NVM(data_sb, report);
                data_blocks.Add("Text_Report");
            }



            // Count is the number of names added above; for example, an Si5388 design with
            // firmware and no Si5383 part lists Si5388 Bootloader Accessor, DUT_Registers,
            // Simple_Settings, CustomEPROM, HexDumpEPROM and Text_Report, giving Total Size [6].
            sb.AppendFormat("\n\nTotal Size [{0}] Fields Follow:\n", data_blocks.Count).AppendLine();
            sb.AppendLine();
            foreach (string blk in data_blocks)
            {
                sb.AppendLine("\t" + blk);
            }
            sb.AppendLine();
            // Body sections follow the header in the order they were appended.
            sb.Append(data_sb);


            return sb.ToString();
        }




        /// <summary>
        /// This will export the register map to a PTE File
        /// </summary>
        /// <param name="design_team_regmap"></param>
        /// <param name="outfile"></param>
        public static void Export_To_PTE(Si538xDesign design, DesignTeamRegisterMapExport design_team_regmap, string outfile)
        {
            // Converts the register-map export into a settings dictionary and uses it as the
            // baseline for the design export.
            string text = Si538xImportExportUtils.Export_To_PTE(design_team_regmap.To_Settings_Dictionary(), design);
            File.WriteAllText(outfile, text);
        }

        public static void Export_To_PTE(Si538xDesign design, string outfile)
        {
            // Uses the design's own baseline settings, so the baseline ID comes from their
            // SW_SCRATCH6 value.
            string text = Si538xImportExportUtils.Export_To_PTE(design.Baseline().Settings, design);
            File.WriteAllText(outfile, text);
        }

        /// <summary>
        /// Legacy export ability.
        /// </summary>
        /// <param name="regmap"></param>
        /// <param name="device_rev"></param>
        /// <param name="outfile"></param>
        public static void Export_To_PTE(DesignTeamRegisterMapExport regmap, Si538xDeviceRevision device_rev, string outfile)
        {
            // No design is involved here: the EDUT is filled only from the register map, skipping
            // RAM fields as above, and is then rendered by the options overload.
            Si538xEasyDUT edut = new Si538xEasyDUT(regmap.Part_ID, device_rev);
            foreach (DesignTeamRegisterMapSetting setting in regmap.Settings)
            {
                // Work around the import fields with the updated full scope map.
                if (edut.Reg_Map[setting.ID].Registers[0].NVM_Type == NVMType.RAM)
                {
                    Console.Error.WriteLine("ILLEGAL FIELD IS OUTSIDE OF NVM. Skipping {0}={1}", setting.ID, setting.Plan_Value);
                    continue;
                }

                edut.Set(setting.ID, setting.Plan_Value);
            }

            ExportToPTEOptions opts = new ExportToPTEOptions
            {
                EDUT = edut,
                Creator = regmap.Creator,
                Description = regmap.Description,
                Outfile = outfile,
                Part_ID = regmap.Part_ID,
            };

            Export_To_PTE(opts);
        }

        /// <summary>
        /// Inputs for the file-writing overload; EDUT must already be filled, and any existing file
        /// at Outfile is overwritten.
        /// </summary>
        public class ExportToPTEOptions
        {
            public Si538xEasyDUT EDUT;
            public PartID Part_ID;
            /// <summary>
            /// When null, the revision prints as -1 and DEVICE_REV is left unchanged.
            /// </summary>
            public Si538xDeviceRevision? Device_Revision;
            public string Creator;
            public string Description;
            public string Outfile;
        }

        public static void Export_To_PTE(ExportToPTEOptions opts)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("NVM Parameters");
            sb.AppendLine();
            sb.AppendFormat("Part Number: {0}", opts.Part_ID).AppendLine();
            sb.AppendFormat("Part Revision: {0}", !opts.Device_Revision.HasValue ? "-1" : opts.Device_Revision.ToString()).AppendLine();
            // The baseline ID is taken from SW_SCRATCH6 when the EDUT holds that setting, and is
            // -1 otherwise.
            sb.AppendFormat("Baseline ID: {0}\n", !opts.EDUT.Has_Setting(Si5380Field.SW_SCRATCH6) ? "-1" : opts.EDUT.Settings[Si5380Field.SW_SCRATCH6].Value.ToString()).AppendLine();
            sb.AppendFormat("Project Description: {0}\n", opts.Description).AppendLine();
            sb.AppendLine();



            // Generator of the NVM:
            sb.AppendLine("Simple data block of contents being set. Adapted from the Si5380 transform");
            sb.AppendLine("Created: " + TimeUtils.Timestamp() + ", Creator: " + opts.Creator);
            sb.AppendLine();



            // DEVICE_REV is set before the dumps, so all three sections show the given revision.
            if (opts.Device_Revision.HasValue)
                opts.EDUT.Set(Si5380Field.DEVICE_REV, (byte)opts.Device_Revision.Value);

            // Unlike the design export, these sections go straight into sb, with no block list,
            // text report or firmware data.
            Add_Verbose_Settings_Dump_To_PTE_NVM(sb, opts.EDUT);
            Add_DUT_Registers_To_PTE_NVM(sb, opts.EDUT);
            Add_Simple_Settings_Dump_To_PTE_NVM(sb, opts.EDUT);

            File.WriteAllText(opts.Outfile, sb.ToString());
        }

        /// <summary>
        /// Add raw register information to the PTE NVM sb.
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="edut"></param>
        public static void Add_DUT_Registers_To_PTE_NVM(StringBuilder sb, Si538xEasyDUT edut)
        {
            sb.AppendLine("NVM/FLASH Data Blocks:");
            sb.AppendLine("// --Reg-- // Dev //--Name---// ------Value------");



            // Use the NVM or FLASH true addresses.
            int cnt_bytes = 0;
            int cnt_regs = 0;
            // Walks every byte address the EDUT holds and classes it by the first register mapped
            // to that address.
            foreach (var reg_addr in edut.Bytes.Keys)
            {
                var reg = edut.Reg_Map.Registers_For_Address(reg_addr)[0];

                // Only NVM and FLASH addresses are emitted; every other address is left out of
                // both the output and the totals.
                if (reg.NVM_Type == NVMType.NVM || reg.NVM_Type == NVMType.FLASH)
                {
                    cnt_regs++;
                    var type = reg.NVM_Type == NVMType.FLASH ? "FLA" : "NVM";
                    var val = edut.Bytes[reg_addr];
                    cnt_bytes += BitUtils.Byte_Count(val);

                    // Each line carries the type tag, the byte address, the mapped register's
                    // Addr_Int and the byte value, for example ew(FLA,...) for a FLASH register.
                    string txt = string.Format("ew({0},{1},{2},{3})", type, reg_addr, reg.Addr_Int, val);
                    sb.AppendLine(txt);
                }
            }

            // The totals count only the lines emitted above, with the size summed from
            // BitUtils.Byte_Count of each value.
            sb.AppendFormat("fprintf(['Total NVM]/[FLash] Regs:[{0:D}] Size[{1:D}]]\\n');", cnt_regs, cnt_bytes).AppendLine();
        }

        /// <summary>
        /// Write out a sanitized document to the PTE NVM Sb. 
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="edut"></param>
        public static void Add_Verbose_Settings_Dump_To_PTE_NVM(StringBuilder sb, Si538xEasyDUT edut)
        {
            sb.AppendLine("NVM DESIGN INFORMATION :");
            // The sorted hex settings report is split on Environment.NewLine, and each line is
            // prefixed with %, which turns it into comment lines in the output.
            foreach (string x in Regex.Split(edut.Export_Settings_Report(LineOutputFormat.HEX, true, DUTSettingOrder.SORTED), Environment.NewLine))
                sb.AppendLine("%" + x);
            sb.AppendLine("END   DESIGN INFORMATION");
            sb.AppendLine();

        }


        public static void Add_Simple_Settings_Dump_To_PTE_NVM(StringBuilder sb, Si538xEasyDUT edut)
        {
            sb.AppendLine();
            sb.AppendLine("DUT_SETTINGS");
            // Writes one %Name = Value line per setting, in the order Settings.Values enumerates
            // them.
            foreach (var x in edut.Settings.Values)
                sb.AppendLine("%" + x.Name + " = " + x.Value.ToString());
            sb.AppendLine("END_DUT_SETTINGS");

        }

        public static void Add_Report_To_PTE_NVM(StringBuilder sb, string report)
        {
            // The START and END markers let the report be found as one block among the other
            // sections.
            sb.AppendLine("DESIGN_TEXT_REPORT");
            // This just adds %<here> to every line in the prev document.
            Add_Text_As_Comment(sb, report);
            sb.AppendLine("DESIGN_TEXT_REPORT_END");
        }

        /// <summary>
        /// Empty text still yields one % line, because splitting an empty string returns one empty
        /// element.
        /// </summary>
        public static void Add_Text_As_Comment(StringBuilder sb, string text)
        {
            // This just adds %<here> to every line in the prev document.
            foreach (var line in Regex.Split(text, Environment.NewLine))
                sb.AppendFormat("%{0}", line).AppendLine();
        }

        public static void Export_Baseline(PartID part_id, Si538xDeviceRevision rev, string directory)
        {
            // Loads the part's baseline into a fresh EDUT before the four reports are written.
            Si538xEasyDUT edut = Fill_EDUT_With_Baseline(part_id, rev);

            // All four files share one prefix; for part P and revision R in directory D, the hex
            // register report is D\P_R_Baseline_HEX.txt, with a fixed backslash as separator.
            string path = directory + "\\" + part_id.ToString() + "_" + rev.ToString() + "_Baseline";

            // Writes register reports in binary and hex, then settings reports in binary and hex,
            // all in sorted order.
            edut.Export_Register_Report(path + "_BIN.txt", LineOutputFormat.BIN, OfflineDUT.DUTRegisterOrder.SORTED);
            edut.Export_Register_Report(path + "_HEX.txt", LineOutputFormat.HEX, OfflineDUT.DUTRegisterOrder.SORTED);
            edut.Export_Settings_Report(path + "_BIN_Settings.txt", LineOutputFormat.BIN, true, DUTSettingOrder.SORTED);
            edut.Export_Settings_Report(path + "_HEX_Settings.txt", LineOutputFormat.HEX, true, DUTSettingOrder.SORTED);
        }

        public static Si538xEasyDUT Fill_EDUT_With_Baseline(PartID part_id, Si538xDeviceRevision rev)
        {
            // A throwaway design with the given revision is created only to produce the baseline.
            Si538xDesign design = new Si538xDesign(part_id);
            design.Device_Revision = rev;
            DUTBaseline baseline = design.Baseline();
            Si538xEasyDUT edut = new Si538xEasyDUT(part_id, rev);
            foreach (string reg_name in baseline.Settings.Keys)
            {
                ulong val = baseline.Settings[reg_name];



                // RAM fields are dropped silently here, whereas the PTE paths log them to stderr.
                if (edut.Reg_Map[reg_name].Registers[0].NVM_Type == NVMType.RAM)
                {
                    continue;
                }


                edut.Set(reg_name, val);
            }

            return edut;
        }


        public static EpromImage Create_Custom_Si5383_Bootloader(Si538xDesign design)
        {
            // Patches the result of Clone() rather than design.FW.Bootloader itself.
            var bootloader = design.FW.Bootloader.Clone();

            byte addr;
            byte addr_mode;
            // Fixed address mode uses the firmware's own I2C address with mode value 0xFF;
            // otherwise the misc base address is used with mode value 0xC3.
            if(design.Config.FW.I2C_Address_Mode == Si538xFirmwareMCUConfig.I2CAddressMode.Fixed)
            {
                addr = design.Config.FW.I2C_Address;
                addr_mode = 0xFF;
            }
            else
            {
                addr = design.Config.Misc.I2C_Base_Address.Value;
                addr_mode = 0xC3;
            }

            // The mode value is placed at 0xFBFB and the chosen address at 0xFBFC.
            bootloader.Add(0xFBFB, 0xFBFB, addr_mode);
            bootloader.Add16(0xFBFC, addr);

            return bootloader;
        }

        public static EpromImage Create_Custom_Si5388_Bootloader(Si538xDesign design)
        {
            var bootloader = design.FW.Bootloader.Clone();
            // The Si5388 bootloader receives only the misc I2C base address, at 0x3FFF.
            bootloader.Add16(0x3FFF, design.Config.Misc.I2C_Base_Address.Value);

            return bootloader;
        }

        /// <summary>
        /// Use to write out simplistic views of a data-set.
        /// 1. Short data
        /// DSR -- 0x166
        /// Bootload -- ~0x3C0
        /// </summary>
        /// <param name="label"></param>
        /// <param name="registers"></param>
        public static string Create_Simple_Data_Block(string label, IEnumerable<EpromRecord> registers)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("NVM DATA START ({0})", label).AppendLine();
            sb.AppendLine("// -ADDR- // NVM-VAL // ");

            // Counts the records and sums BitUtils.Byte_Count of each value; for example, three
            // records give Regs:[3].
            int bytes_programmed = 0;
            int regs_programmed = 0;
            foreach (var reg in registers)
            {
                regs_programmed++;
                bytes_programmed += BitUtils.Byte_Count(reg.Value);
                // Lines use ew(NVM,address,value) and have no register-address column, unlike the
                // lines from Add_DUT_Registers_To_PTE_NVM.
                sb.AppendFormat("ew(NVM,{0},{1})", reg.Address, reg.Value).AppendLine();
            }

            // The block opens with a start marker but closes with this fprintf total line rather
            // than an NVM DATA END marker.
            sb.AppendFormat("fprintf(['Total {0}] Regs:[{1}] Size:[{2}]\\n']);", label, regs_programmed, bytes_programmed).AppendLine();

            return sb.ToString();
        }

        public static string Create_Simple_Data_Block(string label, EpromImage eprom)
        {
            // Passes every record of the image in ascending address order.
            return Create_Simple_Data_Block(label, eprom.Records(EpromImage.RecordFilter.ALL, EpromImage.RecordOrder.ASCENDING));
        }

        public static string Create_Intel_Hex_Data_Block(string label, EpromImage eprom)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("NVM DATA START ({0})", label).AppendLine();
            // The Intel HEX text is wrapped in START and END markers that carry the label.
            sb.Append(eprom.To_String(EpromImage.Format.INTEL_HEX));
            sb.AppendFormat("NVM DATA END ({0})", label).AppendLine();

            return sb.ToString();
        }
        public static string Create_Hex_Dump_Data_Block(string label, EpromImage eprom)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("NVM DATA START ({0})", label).AppendLine();
            // The comma-separated hex text is wrapped in the same labelled START and END markers.
            sb.Append(eprom.To_String(EpromImage.Format.COMMA_HEX));
            sb.AppendFormat("NVM DATA END ({0})", label).AppendLine();

            return sb.ToString();
        }

        private static void Write_Simple_Data_Block(StringBuilder sb, string label, IList<EpromRecord> data)
        {
            // The leading blank line separates this block from the previous section.
            sb.AppendLine();
            sb.Append(Create_Simple_Data_Block(label, data));
        }

        private static void Write_Simple_Data_Block(StringBuilder sb, string label, EpromImage data)
        {
            // The EPROM image is expanded to its records through the overload that takes an image,
            // and is then appended after a blank line.
            sb.AppendLine();
            sb.Append(Create_Simple_Data_Block(label, data));
        }


        /// <summary>
        /// For Si5388 custom EPROMs that have different segments.
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="data"></param>
        private static void Write_Intel_Hex_And_Hex_Dump_Data_Block(StringBuilder sb, string label, string label_dump, EpromImage data)
        {
            // The same image is written twice, as Intel HEX under label and as comma hex under
            // label_dump, each after a blank line.
            sb.AppendLine();
            sb.Append(Create_Intel_Hex_Data_Block(label, data));

            sb.AppendLine();
            sb.Append(Create_Hex_Dump_Data_Block(label_dump, data));
        }

        /// <summary>
        /// Writes the Si5388 I2C base address and the bootloader and firmware specifications.
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="label"></param>
        /// <param name="design"></param>
        private static void Add_Si5388_Bootloader_Data(StringBuilder sb, string label, Si538xDesign design)
        {

            // The base-address line is written whenever this method runs; the firmware spec lines
            // are added only when firmware is not skipped.
            sb.AppendFormat("NVM DATA START ({0})", label).AppendLine();
            sb.AppendFormat("% I2C_BASE_ADDRESS = {0}", design.Config.Misc.I2C_Base_Address.Value.ToString("0x00")).AppendLine();


            if (!design.FW.Skip_Firmware)
            {
                Si538xFirmwareSpecification boot_spec = design.FW.Bootloader_Spec();
                Add_Firmware_Spec(sb, "BootloaderEPROM", boot_spec);

                Si538xFirmwareSpecification firm_spec = design.FW.Firmware_Spec();
                Add_Firmware_Spec(sb, "FirmwareEPROM", firm_spec);
            }

            sb.AppendFormat("NVM DATA END ({0})", label).AppendLine();
            sb.AppendLine();

        }
        /// <summary>
        /// Write out verbose information about the firmware.
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="label"></param>
        /// <param name="spec"></param>
        private static void Add_Firmware_Spec(StringBuilder sb, string label, Si538xFirmwareSpecification spec)
        {
            // The firmware type is printed as its integer value followed by its name, and the
            // version numbers use the custom format 0x00.
            sb.AppendFormat("% {0}.FirmwareType = {1} ({2});", label, (int)spec.Type, spec.Type_String).AppendLine();
            sb.AppendFormat("% {0}.FirmwareVersion.MajorVersion = {1:0x00};", label, spec.Major_Version).AppendLine();
            sb.AppendFormat("% {0}.FirmwareVersion.MinorVersion = {1:0x00};", label, spec.Minor_Version).AppendLine();
            sb.AppendFormat("% {0}.FirmwareVersion.BuildNumber = {1:0x00};", label, spec.Build).AppendLine();
        }

        #endregion
    }
}
