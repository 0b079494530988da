/*
 * Exports a set of timing project files into one existing folder. The projects are first compared
 * with DesignComparer. Two CSV summaries then put every setting and every register side by side,
 * with one column per project, and optional per-project files follow. Run drives the whole
 * sequence and reads the public fields as its configuration, so they must be set before it is
 * called. Export_Register_Deltas is called from Run's per-project loop and reuses the same
 * comparison result, picking the column for one project by its Index.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Misc {
    public class MultiProjectExporter {
        /// <summary>
        /// Only this flag and Log_Output_Folder default to true; every other export switch stays
        /// off unless set before Run.
        /// </summary>
        public bool Create_Per_Project_Design_Report = true;
        /// <summary>
        /// Gates only the opening message naming the folder; the later progress and file-created
        /// messages are logged regardless.
        /// </summary>
        public bool Log_Output_Folder = true;

        /// <summary>
        /// Handed unchanged to DesignComparer as Project_Filenames; it is the only source of
        /// projects for the export.
        /// </summary>
        public IEnumerable<string> Project_Filnames;
        /// <summary>
        /// Must name an existing directory when Run starts, else Run throws ExportException before
        /// any comparison is made. Every output file is placed directly in it.
        /// </summary>
        public string Output_Folder;

        /// <summary>
        /// Affects only the comparison in Run; the register delta export always passes false for
        /// its own option of the same name.
        /// </summary>
        public bool Always_Include_Internal_Baseline_Patch_Writes;

        public bool Create_Per_Project_Register_Script_Text_Export;
        public bool Create_Per_Project_Register_Script_C_Header_Export;
        public bool Create_Per_Project_Register_Delta_Script_Text_Export;
        public bool Create_Per_Project_Setting_Export;

        /// <summary>
        /// When set, each project file is copied into the output folder under its label.
        /// </summary>
        public bool Copy_Project;

        /// <summary>
        /// Labels from this scheme become both the CSV column headings and the prefix of every
        /// per-project file name, so they must differ between projects or later files collide with
        /// earlier ones.
        /// </summary>
        public DesignComparer.ProjectLabeling Project_Labeling = DesignComparer.ProjectLabeling.SimpleNumber;

        public MultiProjectExporter() {}

        public void Run() {
            if (!Directory.Exists(Output_Folder))
                throw new ExportException(Lang.Get("ExportException.DirectoryMissing"), Output_Folder);

            // The comparison uses WrittenMismatchAction.TreatAsEqual and the caller's labeling
            // scheme; its result feeds both summaries and every per-project export.
            DesignComparer.Options options = new DesignComparer.Options() {
                                                                              Project_Filenames = Project_Filnames,
                                                                              Always_Include_Internal_Baseline_Patch_Writes = Always_Include_Internal_Baseline_Patch_Writes,
                                                                              Project_Labeling = Project_Labeling,
                                                                              Written_Mismatch_Action = DesignComparer.WrittenMismatchAction.TreatAsEqual
                                                                          };
            var compare_result = DesignComparer.Compare(options);

            // Only the first project's design is checked for multi-project export support and
            // supplies the register map, so the comparison must yield at least one project; the
            // other projects are not checked here.
            ISingleDeviceDesign first = compare_result.Projects[0].Design;
            if (!first.Meta.Supports_Export(StandardExportID.MultiProject))
                throw new ExportException(Lang.Get("ExportException.MultiProjectMode.DUTNotSupported"), first.Part_Name);

            IDUTRegisterMap reg_map = first.Reg_Map;

            if (Log_Output_Folder)
                TimingLogger.OnMiscMessage(null, Lang.Get("Messages.MultiProjectExport.CreatingFiles"), Output_Folder);

            // Setting Summary
            {
                var csv = CSVFile.Create(Path.Combine(Output_Folder, Lang.Get("Messages.MultiProjectExport.SettingSummaryCSV")));
                {
                    var line = new PelsaRel<string>();
                    line.Add(Lang.Get("Tab.Setting.Location"));
                    line.Add(Lang.Get("Setting.Name.Setting"));
                    line.Add(Lang.Get("Setting.Name.Varies"));
                    line.AddRange(compare_result.Projects.Select(it => it.Label));
                    csv.Write_Header(line);
                }
                foreach (DesignComparer.SettingInfo setting_info in compare_result.Settings) {
                    // For every row, the location and display name come from the first project's
                    // register map, looked up by setting name and the comparison's Part_ID.
                    string loc_str = reg_map.Location(setting_info.Name);
                    string name_str = reg_map.Customer_Display_Name(compare_result.Part_ID, setting_info.Name);

                    // Row layout matches the header: location, name, VARIES or an empty cell, then
                    // one value per project in the same order as the label columns.
                    var line = new PelsaRel<string>(loc_str, name_str, setting_info.Varies ? "VARIES" : "");
                    // A null value leaves an empty cell for that project; otherwise the value uses
                    // format 0x{0:X}, so 255 reads 0xFF and 4096 reads 0x1000, with no padding.
                    foreach (ulong? nullable in setting_info.Values) {
                        if (nullable == null)
                            line.Add("");
                        else
                            line.A("0x{0:X}", nullable);
                    }

                    csv.Append(line);
                }
                csv.Close();
            }

            TimingLogger.OnMiscMessage(null, Lang.Get("Messages.MultiProjectExport.RegisterSummaryCSV"));

            // Register Summary
            {
                var csv = CSVFile.Create(Path.Combine(Output_Folder, Lang.Get("Messages.MultiProjectExport.RegisterSummaryCSV")));
                {
                    var line = new PelsaRel<string>();
                    line.Add(Lang.Get("DesignComparer.ColHead.Register"));
                    line.Add(Lang.Get("Setting.Name.Varies"));
                    line.AddRange(compare_result.Projects.Select(it => it.Label));

                    csv.Write_Header(line);
                }
                foreach (DesignComparer.RegisterInfo register_info in compare_result.Registers) {
                    DesignComparer.RegisterInfo it = register_info;

                    var line = new PelsaRel<string>();
                    // Address and values use 0x{0:X2}, padding to at least two hex digits: an
                    // address of 10 reads 0x0A.
                    line.A("0x{0:X2}", it.Address);
                    line.A(it.Varies ? "VARIES" : "");
                    // Null entries become empty cells, keeping each later value under its own
                    // project column.
                    foreach (byte? nullable in it.Values) {
                        if (nullable == null)
                            line.Add("");
                        else
                            line.A("0x{0:X2}", nullable);
                    }

                    csv.Append(line);
                }
                csv.Close();
            }

            TimingLogger.OnMiscMessage(null, Lang.Get("Messages.MultiProjectExport.PerProjectScriptExportStart"));

            // Each enabled export below runs once per project, and each file name is the project
            // label plus a localized suffix. With two projects and all six flags on, each label
            // gets six files.
            foreach (DesignComparer.ProjectInfo project in compare_result.Projects) {
                DesignComparer.ProjectInfo proj = project;

                if (Copy_Project) {
                    String filename = proj.Label + Lang.Get("MultiProjectExport.Suffix.SloshFile");
                    // File.Copy without the overwrite argument throws if a file of that name
                    // already exists in the output folder, for instance from an earlier run.
                    File.Copy(proj.Filename, Path.Combine(Output_Folder, filename));
                    TimingLogger.OnMiscMessage(null, Lang.Get("Messages.MultiProjectExport.MSG__0__FILE_CREATED"), filename);
                }

                if (Create_Per_Project_Design_Report) {
                    String filename = proj.Label + Lang.Get("MultiProjectExport.Suffix.TxtFile");

                    var opts = new DesignTextReportOpts() {
                                                              Include_Customer_Confidential_Details = true,
                                                              Include_Settings = true,
                                                              Include_Summary = true,
                                                              Limit_Config_To_Plan_Related = false,
                                                              Report_Mode = DesignTextReportOpts.ReportMode.Customer,
                                                              Report_Use = DesignTextReportOpts.ReportUse.Standard,
                                                              Show_Filename = true
                                                          };

                    // ToDetailedString returns the whole report as text, and WriteAllText then
                    // stores it, replacing any existing file of that name.
                    string txt = proj.Design.ToDetailedString(opts);

                    File.WriteAllText(Path.Combine(Output_Folder, filename), txt);
                    TimingLogger.OnMiscMessage(null, Lang.Get("Messages.MultiProjectExport.MSG__0__FILE_CREATED"), filename);
                }

                if (Create_Per_Project_Register_Script_Text_Export) {
                    String filename = proj.Label + Lang.Get("MultiProjectExport.Suffix.RegisterCSVFile");

                    var opts = new ExportRegistersPrefs() {
                                                              Include_Config_Load_Writes = true,
                                                              Include_Header = true,
                                                              Mode = ExportRegistersMode.CSV
                                                          };

                    // Export_Registers_Dump is given the target path and writes the file itself,
                    // unlike the report and setting exports, which return text for this method to
                    // write.
                    proj.Design.Export_Registers_Dump(opts, Path.Combine(Output_Folder, filename));
                    TimingLogger.OnMiscMessage(null, Lang.Get("Messages.MultiProjectExport.MSG__0__FILE_CREATED"), filename);
                }

                if (Create_Per_Project_Register_Script_C_Header_Export) {
                    String filename = proj.Label + Lang.Get("MultiProjectExport.Suffix.RegisterHFile");

                    // Same preferences as the CSV export apart from Mode, which is set to CCode.
                    var opts = new ExportRegistersPrefs() {
                                                              Include_Config_Load_Writes = true,
                                                              Include_Header = true,
                                                              Mode = ExportRegistersMode.CCode,
                                                          };

                    proj.Design.Export_Registers_Dump(opts, Path.Combine(Output_Folder, filename));
                    TimingLogger.OnMiscMessage(null, Lang.Get("Messages.MultiProjectExport.MSG__0__FILE_CREATED"), filename);
                }

                if (Create_Per_Project_Setting_Export) {
                    String filename = proj.Label + Lang.Get("MultiProjectExport.Suffix.SettingCSVFile");

                    var opts = new ExportSettingsPrefs() {
                                                             Include_Header = true,
                                                             Mode = ExportRegistersModeID.AllNonSpecialUserRegisters,
                                                         };

                    string setting_txt = proj.Design.Export_Settings_Dump(opts);

                    File.WriteAllText(Path.Combine(Output_Folder, filename), setting_txt);
                    TimingLogger.OnMiscMessage(null, Lang.Get("Messages.MultiProjectExport.MSG__0__FILE_CREATED"), filename);
                }

                if (Create_Per_Project_Register_Delta_Script_Text_Export) {
                    String filename = proj.Label + Lang.Get("MultiProjectExport.Suffix.RegisterDeltaCSVFile");
                    // The delta text is built from the shared comparison result, so it lists only
                    // registers whose values differ across the compared projects.
                    string text = Export_Register_Deltas(compare_result, proj);
                    File.WriteAllText(Path.Combine(Output_Folder, filename), text);
                    TimingLogger.OnMiscMessage(null, Lang.Get("Messages.MultiProjectExport.MSG__0__FILE_CREATED"), filename);
                }
            }
        }

        /// <summary>
        /// Builds the text of one project's register delta file: a generated header followed by the
        /// text of a task list. The header records whether pre- and post-write sequences are
        /// included, taken from the design's Has_Register_Export_Pre_Post_Write_Sequence flag.
        /// </summary>
        string Export_Register_Deltas(DesignComparer.CompareResult compare_result, DesignComparer.ProjectInfo proj) {
            SiSB time_sequence = new SiSB();

            FileHeaderEntryList hdr = new FileHeaderEntryList();
            hdr.Add(Lang.Get("MultiProjectExport.Header.Comment.IncludesExtrasNotCustomerSettings"), BoolText.Get(proj.Design.Meta.Has_Register_Export_Pre_Post_Write_Sequence));
            // The device label is the part family's label followed by a localized word.
            string dut_label = proj.Design.Part.Family.Label + Lang.Get("MultiProjectExport.Header.DUTLabelSuffix.ConfigGroupWord");
            string dut_subtitle = Lang.Get("MultiProjectExport.Header.DUTSubtitle");
            string header = proj.Design.Gen_File_Header(StandardExportID.MultiProject, dut_label, dut_subtitle, Lang.Get("MultiProjectExport.Header.FeatureDescriptionRegisterDeltaList"), false, hdr);

            time_sequence.A(header);
            
            // This export is made only to obtain EDUT_Full for building the pre- and post-write
            // tasks; the delta rows themselves come from the comparison, not from it.
            var opts = new ExportRegistersOptions() {
                                                        Always_Include_Internal_Baseline_Patch_Writes = false,
                                                        Exclude_Settings_Not_Written_And_Marked_Hide_From_Customer = true,
                                                        Include_Config_Load_Writes = true,
                                                        Include_Internal = true,
                                                        Mode = ExportRegistersModeID.AllNonSpecialUserRegisters,
                                                        Target = DeviceTarget.CustomerVolatile
                                                    };
            var export = proj.Design.Export_Registers_And_Settings(opts);

            var list = new EUT_RAccessList();

            // Pre-project tasks go first, delta writes in the middle and post-project tasks last;
            // the post block is added only when the same flag allowed the pre block.
            if (proj.Design.Meta.Has_Register_Export_Pre_Post_Write_Sequence) {
                list.AddRange(proj.Design.Create_Pre_Project_Write_Tasks(export.EDUT_Full));
            }

            // Values is indexed by proj.Index, so it follows the order of the comparison's
            // projects. A register is added only if it varies and this project's value is not
            // null. If register 0x20 holds 0x11 in one project and 0x12 in another, both delta
            // files get it, while a register equal everywhere is left out of all of them.
            foreach (var register_info in compare_result.Registers) {
                byte? value = register_info.Values[proj.Index];
                if (register_info.Varies && value != null) {
                    // Each entry passes the register address, this project's byte and 0xFF to
                    // list.A_R, in the comparison's register order.
                    var task = list.A_R(register_info.Address, value.Value, 0xFF);
                }
            }

            if (proj.Design.Meta.Has_Register_Export_Pre_Post_Write_Sequence) {
                list.AddRange(proj.Design.Create_Post_Project_Write_Tasks(export.EDUT_Full));
            }

            // The header and the list's text are joined through time_sequence, and Run writes the
            // returned string to the delta file.
            time_sequence.A(list.ToString());

            return time_sequence.ToString();
        }
    }
}
