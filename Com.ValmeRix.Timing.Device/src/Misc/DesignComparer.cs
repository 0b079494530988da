/*
 * Compares two or more single-device designs, given either as project file paths or as loaded
 * designs, register by register and setting by setting. The three shorter Compare overloads all
 * end up in the last one: they wrap their input in Options and then add a fixed set of register
 * export options. The main Compare collects the designs, exports each one, gives each a label, and
 * checks that all share one Part ID and one regmap revision. It then builds one RegisterInfo per
 * address and one SettingInfo per setting name, each holding one value per project plus a Varies
 * flag from Check_Varies_With_Default.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Com.ValmeRix.Timing.Core;
using Free.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device.Misc
{
    public static class DesignComparer
    {
        /// <summary>
        /// Wraps the file paths in Options with all other options left at their defaults, so labels
        /// are simple numbers and partly written values count as different.
        /// </summary>
        public static CompareResult Compare(IEnumerable<string> project_filenames)
        {
            var result = Compare(new Options{Project_Filenames = project_filenames});
            return result;
        }

        /// <summary>
        /// Same as the filename overload, but for designs that are already loaded; the list itself
        /// is copied into a new list before use.
        /// </summary>
        public static CompareResult Compare(IEnumerable<ISingleDeviceDesign> designs)
        {
            var result = Compare(new Options { Designs = designs });
            return result;
        }

        public static CompareResult Compare(Options opts)
        {
            // Fixes the export settings: all non-special user registers in address order, internal
            // settings included, config-load writes left out, and customer volatile as the target;
            // only the baseline patch flag comes from opts.
            var export_opts = new DUTRegisterExportOptions
            {
                Mode = ExportRegistersModeID.AllNonSpecialUserRegisters,
                Settings_Order = DUTSettingOrder.ByAddress,
                Include_Internal = true,
                Exclude_Settings_Not_Written_And_Marked_Hide_From_Customer = true,
                Include_Config_Load_Writes = false,
                Always_Include_Internal_Baseline_Patch_Writes = opts.Always_Include_Internal_Baseline_Patch_Writes,
                Target = DeviceTarget.CustomerVolatile,
            };

            var result = Compare(opts, export_opts);

            return result;
        }

        /// <summary>
        /// Note that the projects that are comapred have labels.  These can be configured in the options.
        /// </summary>
        public static CompareResult Compare(Options opts, DUTRegisterExportOptions export_opts)
        {
            // Index is taken from project_index, so a project's position in project_infos, its
            // Index and its slot in every Values list are the same number.
            var project_infos = new List<ProjectInfo>();
            var project_index = 0;
            // Cleared as soon as one Design_ID is empty or repeats; while it stays true, every
            // design has a distinct non-empty ID that can serve as its label.
            var designs_have_unique_numbers_and_ids = true;
            var design_ids = new HashSet<string>();

            var designs = new List<ISingleDeviceDesign>();
            if (opts.Project_Filenames != null)
            {
                // Project_Filenames and Designs are exclusive; when both are set, the call throws
                // before anything is loaded.
                if (opts.Designs != null) throw new Exception("Not both Project_Filenames and Designs");
            }

            if (opts.Project_Filenames != null)
            {
                // Count() enumerates the sequence, and the foreach below enumerates it again, so
                // it must give the same items both times.
                if (opts.Project_Filenames.Count() < 2) throw new Exception("Must pass at least 2 projects to be compared");

                foreach (var project_filename in opts.Project_Filenames)
                {
                    if (string.IsNullOrEmpty(project_filename)) throw new Exception("Invalid Project Filename");
                    if (!File.Exists(project_filename)) throw new Exception(string.Format("Project file does not exist: {0}", project_filename));

                    try
                    {
                        designs.Add(TimingUtils.Restore_Design(project_filename));
                    }
                    catch (Exception ex)
                    {
                        // The new exception carries only the file name and the inner message; the
                        // original exception and its stack are not kept.
                        throw new Exception(string.Format("Failed to read project '{0}'.  {1}", project_filename, ex.Message));
                    }
                }
            }
            else if (opts.Designs != null)
            {
                if (opts.Designs.Count() < 2) throw new Exception("Must pass at least 2 projects to be compared");
                foreach (var design in opts.Designs)
                {
                    if (design == null) throw new Exception("Have null design in list (Designs property)");
                    designs.Add(design);
                }
            }
            else
            {
                throw new Exception("Have neither Projecft_Filenames nor Designs - nothing to do");
            }

            foreach (var design in designs)
            {
                var project_info = new ProjectInfo
                {
                    Design = design,
                    Index = project_index,
                    Filename = design.Filename,
                };

                // An empty ID is never added to design_ids, so two designs with empty IDs are
                // caught by the IsNullOrEmpty test rather than by Contains.
                if (design_ids.Contains(project_info.Design.Design_ID) || string.IsNullOrEmpty(project_info.Design.Design_ID))
                {
                    designs_have_unique_numbers_and_ids = false;
                }
                else design_ids.Add(project_info.Design.Design_ID);    // unique within the set.  Note will check this various additional ways before we are done

                try
                {
                    // Every design is exported with the same export_opts, so the register and
                    // setting lists are comparable across projects.
                    project_info.Export = project_info.Design.Export_Registers_And_Settings(export_opts);
                    project_infos.Add(project_info);
                }
                catch (Exception ex)
                {
                    throw new Exception(string.Format("Failed to read project '{0}'.  {1}", project_info.Design.Filename, ex.Message));
                }

                project_index++;
            }

            foreach (var project_info in project_infos)
            {
                // Example: with UseDesignIDIfAvailable and IDs "A" and "A", the flag is false, so
                // the labels become "Project 1: A" and "Project 2: A". With SimpleNumber they are
                // "Project 1" and "Project 2".
                if (opts.Project_Labeling == ProjectLabeling.SimpleNumber)
                {
                    project_info.Label = "Project " + project_info.Number.ToString();
                }
                else if (designs_have_unique_numbers_and_ids)
                {
                    project_info.Label = project_info.Design_ID;
                }
                else if (string.IsNullOrWhiteSpace(project_info.Design.Design_ID))
                {
                    project_info.Label = "Project " + project_info.Number.ToString();
                }
                else
                {
                    project_info.Label = "Project " + project_info.Number.ToString() + ": " + project_info.Design.Design_ID;
                }

                // Labels are set in loop order and later projects still have a null Label, so only
                // projects labelled earlier can match here.
                var prior_label = project_infos.Find(x => x.Label == project_info.Label && x != project_info);
                if (prior_label != null) throw new Exception(string.Format("Duplicate Project Labels: Project #{0} and #{1} have the same label", prior_label.Number, project_info.Number));
            }

            // Every project is checked against project 0, which also serves as the reference for
            // the regmap and the Part ID below.
            for (var i = 1; i < project_infos.Count; i++)
            {
                if (project_infos[i].Design.Part_ID != project_infos[0].Design.Part_ID) throw new Exception("DesignComparer asked to compare multiple Part IDs -- this is not supported");
                if (opts.Written_Mismatch_Action == WrittenMismatchAction.TreatAsError)
                {
                    // With TreatAsError the lists must match in full and in order: addresses
                    // 0x10,0x11 in one project against 0x10 alone in another throws.
                    if (project_infos[i].Export.Registers().Select(x => x.Address).Join(",") != project_infos[0].Export.Registers().Select(x => x.Address).Join(",")) throw new Exception("DesignComparer asked to compare registers that do not match - projects may have written different regmap particles or other mismatch");
                    if (project_infos[i].Export.Settings.Select(x => x.Name).Join(",") != project_infos[0].Export.Settings.Select(x => x.Name).Join(",")) throw new Exception("DesignComparer asked to compare registers that do not match - projects may have written different regmap particles or other mismatch");
                }
            }

            // This check and the Part ID check above are what allow project 0's Reg_Map to
            // describe the settings of every project.
            if (project_infos.Select(x => x.Design.Regmap_Revision_For_Write).Distinct().Count() > 1) throw new Exception("Designs to compare have multiple/different regmap revisions assigned -- this is not supported");

            // Union of the names and addresses across all projects, in first-seen order; the order
            // is replaced by the sorts near the end.
            var setting_names = project_infos.SelectMany(x => x.Export.Settings.Select(y => y.Name)).Distinct().ToList();
            var register_addresses = project_infos.SelectMany(x => x.Export.Registers().Select(y => y.Address)).Distinct().ToList();

            var regmap = project_infos[0].Design.Reg_Map;


            //////////////////////////////////////////////////////////////
            ///// create list of register info

            var allregs = new List<RegisterInfo>();
            foreach (var addr in register_addresses)
            {
                var reginfo = new RegisterInfo
                {
                    Address = addr,
                    Varies = false,
                    Values = new List<byte?>()
                };

                for (var i = 0; i < project_infos.Count; i++)
                {
                    // The value is kept as the nullable that Register_Value returns;
                    // Check_Varies_With_Default gives a null in the list special handling.
                    var value = project_infos[i].Export.Register_Value(addr);
                    reginfo.Values.Add(value);
                }

                reginfo.Varies = Check_Varies_With_Default(opts, reginfo.Values, opts.Register_Default_Value);

                allregs.Add(reginfo);
            }
            //////////////////////////////////////////////////////////////


            //////////////////////////////////////////////////////////////
            ///// create list of setting info

            var allsettings = new List<SettingInfo>();

            foreach (var setting_name in setting_names)
            {
                var settinginfo = new SettingInfo
                {
                    Setting = regmap[setting_name],
                    Name = setting_name,
                    Varies = false,
                    Values = new List<ulong?>()
                };

                for (var i = 0; i < project_infos.Count; i++)
                {
                    var value = project_infos[i].Export.Setting_Value(setting_name);
                    settinginfo.Values.Add(value);
                }

                settinginfo.Varies = Check_Varies_With_Default(opts, settinginfo.Values, opts.Setting_Default_Value);

                allsettings.Add(settinginfo);
            }

            // Settings are sorted by start address, and settings that share an address are sorted
            // by the start bit of their first register field.
            allsettings = allsettings.OrderBy(x => x.Setting.Start_Addr).ThenBy(x => x.Setting.Registers.First().Start_Bit).ToList();
            allregs = allregs.OrderBy(x => x.Address).ToList();

            //////////////////////////////////////////////////////////////

            var result = new CompareResult
            {
                Part_ID = project_infos[0].Design.Part_ID,
                Projects = project_infos,
                Registers = allregs,
                Settings = allsettings
            };

            return result;
        }

        /// <summary>
        /// Decides whether one row differs between projects, looking only at its distinct values.
        /// One distinct value never varies. Three or more always vary, as do two that are both
        /// non-null. One value plus null is decided by Written_Mismatch_Action. Example: values 5,
        /// 5, null give {5, null}. TreatAsDifferntWithDefault with default 5 gives false, and with
        /// default 0 gives true. TreatAsDifferent gives true. Any other action gives false.
        /// </summary>
        private static bool Check_Varies_With_Default<T>(Options opts, IEnumerable<T?> input, T? default_value) where T : struct
        {
            // Reassigned to the Distinct query itself, so each Count() and Any() below runs the
            // distinct pass again over the original values.
            input = input.Distinct();
            if (input.Count() == 1) return false;

            if (input.Count() == 2)
            {
                if (input.Any(x => x == null))
                {
                    if (opts.Written_Mismatch_Action == WrittenMismatchAction.TreatAsDifferntWithDefault)
                    {
                        // The non-null value is compared with the default from Options:
                        // Register_Default_Value for registers, Setting_Default_Value for
                        // settings.
                        return !input.First(x => x != null).Equals(default_value);
                    }
                    return opts.Written_Mismatch_Action == WrittenMismatchAction.TreatAsDifferent;
                }
            }
            return true;
        }

        /// <summary>
        /// Holds the inputs and rules for one comparison; exactly one of Project_Filenames or
        /// Designs must be set, and that list must hold at least two items.
        /// </summary>
        public class Options
        {
            public IEnumerable<string> Project_Filenames;
            public IEnumerable<ISingleDeviceDesign> Designs;
            public bool Always_Include_Internal_Baseline_Patch_Writes;
            /// <summary>
            /// Read only under TreatAsDifferntWithDefault, as the value that a project with no
            /// written value is taken to hold.
            /// </summary>
            public byte Register_Default_Value;
            public ulong Setting_Default_Value;
            public bool Exclude_Settings_Marked_Hide_From_Customer_And_Dont_Vary = true;

            public ProjectLabeling Project_Labeling = ProjectLabeling.SimpleNumber;
            /// <summary>
            /// Under this default, a value written in some projects but null in others counts as a
            /// difference.
            /// </summary>
            public WrittenMismatchAction Written_Mismatch_Action = WrittenMismatchAction.TreatAsDifferent;
        }

        /// <summary>
        /// One compared project, in input order; the Label is filled in by Compare after every
        /// project has been exported.
        /// </summary>
        public class ProjectInfo
        {
            /// <summary>
            /// A sequential number, 0-based (use "Number" for 1-based)
            /// </summary>
            public int Index { get; internal set; }
            /// <summary>
            /// 1-based.  Use this for display purposes
            /// </summary>
            public int Number { get { return Index + 1; } }

            public string Filename { get; internal set; }

            public ISingleDeviceDesign Design { get; internal set; }

            public DUTRegistersAndSettingsExport Export { get; internal set; }

            /// <summary>
            /// Read straight from Design each time, so it is only as current as the design object.
            /// </summary>
            public string Design_ID { get { return Design.Design_ID; } }

            public string Label { get; internal set; }

            public override string ToString()
            {
                return string.Format("Number: {0} ({1}), Design ID: {2}, Filename: {3}", Number, Label, Design_ID, Filename);
            }
        }

        [Serializable]
        public enum ProjectLabeling
        {
            UseDesignIDIfAvailable,
            SimpleNumber,
        }

        /// <summary>
        /// Decides how a row counts when some projects have a value and others have null.
        /// TreatAsError also requires identical address and name lists across projects; for such
        /// rows, it and TreatAsEqual report no variation.
        /// </summary>
        public enum WrittenMismatchAction
        {
            TreatAsEqual,
            TreatAsDifferent,
            TreatAsError,
            TreatAsDifferntWithDefault,
        }

        /// <summary>
        /// One register address, with Values[i] belonging to Projects[i].
        /// </summary>
        public class RegisterInfo : ICompareRegisterResult
        {
            public uint Address { get; internal set; }
            public bool Varies { get; internal set; }
            public IList<byte?> Values { get; internal set; }
        }

        /// <summary>
        /// One setting by name, with Setting taken from the first project's regmap and Values[i]
        /// belonging to Projects[i].
        /// </summary>
        public class SettingInfo : ICompareSettingResult
        {
            public string Name { get; internal set; }
            public IRegmapSetting Setting { get; internal set; }

            public bool Varies { get; internal set; }
            public IList<ulong?> Values { get; internal set; }
        }

        /// <summary>
        /// Registers are sorted by address and Settings by position; Projects gives the column
        /// order for both.
        /// </summary>
        public class CompareResult
        {
            public PartID Part_ID { get; internal set; }
            public List<ProjectInfo> Projects { get; internal set; }
            public List<RegisterInfo> Registers { get; internal set; }
            public List<SettingInfo> Settings { get; internal set; }
        }
    }
}
