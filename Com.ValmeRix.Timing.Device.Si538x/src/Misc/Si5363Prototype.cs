/*
 * Builds two parallel text outputs from up to four saved design projects. For each design it
 * restores the project, computes its frequency plan and writes a human-readable report beside it.
 * It then exports the register write script, drops writes that touch the listed device fields, and
 * stores each remaining write's address in a firmware row and its value in a script row at the
 * same index. Both outputs live in a four-slot DesignScopedExportCS whose rows are prefilled, so
 * slots with no project still emit default rows. Write_File_With_Reg_Arrays renders one scope of
 * all four slots into a template and writes it to the output folder.
 */
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.IO;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Services;
using Fmt_XDF = A.XDF;

using RegisterAddress = A.RegisterScriptItem;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    public static class Si5363Prototype
    {
        /// <summary>
        /// Maximum number of project files accepted and the fixed number of design slots, so every
        /// output file always holds this many arrays.
        /// </summary>
        private const int Device_Index_Count = 4;
        /// <summary>
        /// Fields whose register writes are left out of both outputs; a Setting write is dropped if
        /// any setting at its address has one of these names.
        /// </summary>
        private static readonly Si5380Field[] Device_Fields_To_Export = new Si5380Field[]
        {
            Si5380Field.PADPIO_PWR_SEL,
            Si5380Field.SPI_3WIRE,
            Si5380Field.I2C_DEVADDR_REG
        };
        /// <summary>
        /// Selects which of the two parallel row lists the ScopedExportCS indexer returns.
        /// </summary>
        private enum FirmwareScopeID
        {
            Firmware = 0,
            Script = 1
        }
        /// <summary>
        /// Project_Files gives one project path per design slot, in slot order; Output_Folder is
        /// joined to the file names by plain string concatenation, so it needs its own trailing
        /// separator.
        /// </summary>
        public class CreateFirmwareCodeOptions
        {
            public string[] Project_Files;
            public string Output_Folder;
        }
        /// <summary>
        /// Holds one design's firmware and script rows; row j of each list describes the same
        /// register write.
        /// </summary>
        private class ScopedExportCS
        {
            public readonly CS_StringList Firmware = new CS_StringList();
            public readonly CS_StringList Script = new CS_StringList();
            public ScopedExportCS()
            {
                // Prefills 2048 formatted default rows in each list so Create_Firmware_Code can
                // assign rows by index, and a slot with fewer writes, or none, still renders 2048
                // rows.
                for (int i = 0; i < 2048; i++)
                {
                    Firmware.Add_Format(Fmt_XDF.ZZ(308339), new object[0]);
                    Script.Add_Format(Fmt_XDF.ZZ(108704), new object[0]);
                }
            }
            public CS_StringList this[Si5363Prototype.FirmwareScopeID scope_id]
            {
                get
                {
                    // Any scope other than Firmware maps to Script.
                    if (scope_id != Si5363Prototype.FirmwareScopeID.Firmware)
                    {
                        return Script;
                    }
                    return Firmware;
                }
            }
        }
        private class DesignScopedExportCS : List<Si5363Prototype.ScopedExportCS>
        {
            public DesignScopedExportCS()
            {
                // Always four entries regardless of how many projects were given, so unused slots
                // keep their default rows.
                for (int i = 0; i < Si5363Prototype.Device_Index_Count; i++)
                {
                    Add(new Si5363Prototype.ScopedExportCS());
                }
            }
        }
        public static void Create_Firmware_Code(Si5363Prototype.CreateFirmwareCodeOptions opts)
        {
            // Rejects a null array, an empty one, or one with more than four entries.
            if (opts.Project_Files == null || opts.Project_Files.Length == 0 || opts.Project_Files.Length > Si5363Prototype.Device_Index_Count)
            {
                throw new System.ArgumentException("Project_Files must contain between 1 and " + Si5363Prototype.Device_Index_Count + " items.");
            }
            Si5363Prototype.DesignScopedExportCS designScopedExportCS = new Si5363Prototype.DesignScopedExportCS();
            for (int i = 0; i < Si5363Prototype.Device_Index_Count; i++)
            {
                if (i < opts.Project_Files.Length)
                {
                    string text = opts.Project_Files[i];
                    // A null or empty entry skips the design, leaving slot i filled with default
                    // rows.
                    if (!string.IsNullOrEmpty(text))
                    {
                        Si538xDesign design = Si538xDesign.Restore(text);
                        design.Compute_Freq_Plan();
                        string text2 = design.ToDetailedString(new DesignTextReportOpts
                        {
                            Include_Settings = true,
                            Report_Mode = DesignTextReportOpts.ReportMode.Human
                        });
                        // The report goes next to the design's Other_Filename with .txt appended,
                        // not into Output_Folder.
                        File.WriteAllText(design.Other_Filename + ".txt", text2);
                        DUTRegisterExportOptions exportOptions = new DUTRegisterExportOptions
                        {
                            Exclude_Settings_Not_Written_And_Marked_Hide_From_Customer = false,
                            Include_Config_Load_Writes = true,
                            Mode = ExportRegistersModeID.AllRegistersRequiredAndNeeded,
                            Target = DeviceTarget.Production,
                            Include_Internal = true
                        };
                        DUTRegistersAndSettingsExport dUTRegistersAndSettingsExport = design.Export_Registers_And_Settings(exportOptions);
                        // Field enum values are turned into names so they can be compared against
                        // each Si538xRegmapSetting.Name.
                        string[] dont_export_these_settings = (from ofs in (IEnumerable<Si5380Field>)Si5363Prototype.Device_Fields_To_Export
                                                               select ofs.ToString()).ToArray<string>();
                        List<RegisterAddress> list = new List<RegisterAddress>();
                        foreach (RegisterAddress current in dUTRegistersAndSettingsExport.Register_Script)
                        {
                            RegisterAddress registerAddress = current;
                            bool flag = true;
                            // Only Setting items are filtered; other item kinds are always kept.
                            if (registerAddress.Item == RegisterAddress.ItemID.Setting && design.Reg_Map.Settings_For_Address(registerAddress.Address).Any((Si538xRegmapSetting s) => dont_export_these_settings.Contains(s.Name)))
                            {
                                flag = false;
                            }
                            if (flag)
                            {
                                list.Add(registerAddress);
                            }
                        }
                        // Kept writes are compacted, so row j in both scopes is the j-th kept
                        // write; rows from list.Count onward keep their defaults.
                        for (int j = 0; j < list.Count; j++)
                        {
                            designScopedExportCS[i][Si5363Prototype.FirmwareScopeID.Firmware][j] = CS_String.Format(Fmt_XDF.ZZ(108674), new object[]
                            {
                                list[j].Address
                            });
                            designScopedExportCS[i][Si5363Prototype.FirmwareScopeID.Script][j] = CS_String.Format(Fmt_XDF.ZZ(108689), new object[]
                            {
                                list[j].Value
                            });
                        }
                    }
                }
            }
            // Both files are written from the same slot data, one scope each: the firmware file
            // gets the address rows and the script file the value rows.
            Si5363Prototype.Write_File_With_Reg_Arrays(opts.Output_Folder + "SI538x_RevD_firmware.c", designScopedExportCS, Si5363Prototype.FirmwareScopeID.Firmware, "Firmware");
            Si5363Prototype.Write_File_With_Reg_Arrays(opts.Output_Folder + "SI538x_script.txt", designScopedExportCS, Si5363Prototype.FirmwareScopeID.Script, "Script");
        }
        /// <summary>
        /// Renders one scope of all design slots into a text template and writes it to file_path,
        /// replacing any existing file.
        /// </summary>
        private static void Write_File_With_Reg_Arrays(string file_path, Si5363Prototype.DesignScopedExportCS design_scoped_export, Si5363Prototype.FirmwareScopeID scope_id, string scope_name)
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            for (int i = 0; i < design_scoped_export.Count; i++)
            {
                // A separator line goes between slot blocks but not before the first.
                if (i > 0)
                {
                    stringBuilder.AppendLine(Fmt_XDF.ZZ(105962));
                }
                // Joins the slot's rows with newlines, passes them with 72 to CS_String.Split,
                // then to Format_Append_At_End with a comma; each block is headed with the slot
                // index and scope and closed with a semicolon.
                string text = CS_String.Split(CS_Enumerable.Join(design_scoped_export[i][scope_id], Environment.NewLine), 72);
                text = CS_String.Format_Append_At_End(text, ",");
                stringBuilder.AppendLine(Fmt_XDF.ZZ(126452));
                stringBuilder.AppendFormat(Fmt_XDF.ZZ(126463), new object[] { i, scope_id }).AppendLine();
                stringBuilder.AppendLine(text);
                stringBuilder.Append(";");
            }
            // Fills the template's placeholders with the scope, the scope name, the slot count and
            // the accumulated blocks.
            string text2 = Fmt_XDF.ZZ(126523).Replace(Fmt_XDF.ZZ(127957), scope_id.ToString()).Replace(Fmt_XDF.ZZ(127970), scope_name).Replace(Fmt_XDF.ZZ(127983), Si5363Prototype.Device_Index_Count.ToString()).Replace(Fmt_XDF.ZZ(128012), stringBuilder.ToString());
            File.WriteAllText(file_path, text2);
        }
    }
}
