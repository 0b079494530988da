/*
 * Builds an EasyDUT register image for one target part from several restored source designs, then
 * writes a PTE utility file and three settings/register report files. Run checks the options,
 * exports the settings of each source design, loads the baseline of a fresh target design into the
 * EasyDUT, and then applies each line of a CSV mapping file in order, so later lines overwrite
 * earlier writes to the same target setting. SetMashupRegister does every single copy. Progress
 * and warnings go out through the Message event. Line errors are collected and thrown together
 * before any file is written.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

using Com.ValmeRix.Timing.Misc;

using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
    /// <summary>
    /// 
    /// Given multiple Si538xDesign configurations, create a new design for 
    /// the target part.<para/>
    /// 
    /// Then create an <see cref="Si538xEasyDUT"/> device, and set its baseline
    /// value to the newly created target design, then step through the mapping
    /// configuration that's supplied by the user and write the mapped source
    /// design register values into the EasyDUT device.<para/>
    /// 
    /// Each line of the mapping configuration names one source register (in the
    /// column of its source design) and the target register it is written to.
    /// 
    /// After all mapped source design registers are written to the EasyDUT,
    /// write a PTE utility file to disk.
    /// <para/>
    /// Also output the settings list, the settings list with descriptions and
    /// the register list.
    /// 
    /// </summary>
    public class Si538xDesignToDUTMashup
    {
        #region "Event/Delegate Definitions"

        /// <summary>
        /// Message categories: Copy is raised once per value written, Misc for progress, and
        /// Warning for problems that do not stop the job.
        /// </summary>
        public enum MessageType
        {
            Copy
            , Misc
            , Warning
            // The mashup window's error messages: a value of its own
            , Error
        };

        public class MessageEventArgs : EventArgs
        {
            public MessageType Type;
            public string Message;
        }

        /// <summary>
        /// Raised synchronously on the thread that calls Run, for each copy, each progress step and
        /// each warning.
        /// </summary>
        public event EventHandler<MessageEventArgs> Message;

        protected virtual void OnMessage(MessageType type, String fmt, params Object[] args)
        {
            // Copying the delegate into a local means a handler that unsubscribes between the null
            // test and the call cannot cause a null reference.
            EventHandler<MessageEventArgs> hndlr = Message;

            if (hndlr != null)
            {
                MessageEventArgs evt_args = new MessageEventArgs();

                evt_args.Type = type;
                // The text is produced by Format_With from fmt and args, so callers pass
                // composite-format placeholders such as {0}.
                evt_args.Message = fmt.Format_With(args);

                hndlr(this, evt_args);
            }
        }
        #endregion

        #region "Public Type Definitions"

        /// <summary>
        /// Job description read by Run; nothing in it is checked until Run starts.
        /// </summary>
        public class Options
        {
            /// <summary>
            /// Source design project files; at least one is required.
            /// </summary>
            public IList<String> Source_Project_Filenames;

            /// <summary>
            /// Must not be _NA or _NotInDatabase, or Run throws.
            /// </summary>
            public PartID Target_Part_ID;
            public Si538xDeviceRevision Target_Device_Revision;
            /// <summary>
            /// CSV mapping file: a header line, then one column per source design (in
            /// Source_Project_Filenames order) followed by the target register column.
            /// </summary>
            public String Config_File;
            /// <summary>
            /// Must already exist; Run does not create it.
            /// </summary>
            public String Output_Directory;

            /// <summary>
            /// Prefix of every output file name; see Output_Path.
            /// </summary>
            public String Outfile_Basename = "Si538x_EasyDUT";
            public String Creator;
        }
        #endregion

        #region "Private Fields"
        private Options opts;
        #endregion

        #region "Constructors"
        public Si538xDesignToDUTMashup(Options opts)
        {
            this.Opts = opts;
        }
        #endregion

        #region "Public Properties"

        public Options Opts
        {
            get { return opts; }
            private set { opts = value; }
        }

        /// <summary>
        /// Looked up again on every access from the current part ID and revision, so it follows any
        /// later change to those Opts fields.
        /// </summary>
        private Si538xRegisterMap Target_Reg_Map
        {
            get
            {
                return Si538xGlobals.Reg_Map(
                    Opts.Target_Part_ID,
                    Opts.Target_Device_Revision
                );
            }
        }

        #endregion

        #region "Public Methods"

        /// <summary>
        /// All option checks run before any design or file is read, so an invalid job fails without
        /// side effects.
        /// </summary>
        public void Run()
        {

            if (
                Opts.Source_Project_Filenames == null
                ||
                Opts.Source_Project_Filenames.Count == 0
            )
                throw new Exception(
@"No Source_Project_Filenames were provided in this mashup job.");

            if (
                Opts.Target_Part_ID == PartID._NA
                ||
                Opts.Target_Part_ID == PartID._NotInDatabase
            )
                throw new Exception(
@"Mashup job has no valid target part specified.");

            if (string.IsNullOrEmpty(Opts.Config_File))
                throw new ArgumentNullException(
                    @"Si538xDesignToDUTMashup::Run() -> Opts.Config_File");

            if (string.IsNullOrEmpty(Opts.Output_Directory))
                throw new ArgumentNullException(
                    @"Si538xDesignToDUTMashup::Run() -> Opts.Output_Directory");

            if (!Directory.Exists(Opts.Output_Directory))
                throw new ArgumentException(
                    @"Si538xDesignToDUTMashup::Run() -> Directory does not exist: '" + 
                    Opts.Output_Directory + @"'.");


            Match match;

            // Restore the source designs
            List<List<DUTSetting>> source_design_settings = new List<List<DUTSetting>>();
            // Both lists are indexed by the position of the file in Source_Project_Filenames,
            // which is also the index of its column in the mapping file.
            List<Si538xDesign> source_designs = new List<Si538xDesign>();
            // Filled from the mapping file's first line; entry j names source column j in
            // messages.
            string[] all_headers = null;
            foreach (String src_design_filename in Opts.Source_Project_Filenames)
            {
                Si538xDesign src_design_i = Si538xDesign.Restore(
                    src_design_filename
                );

                // Hidden settings that are not written are left out of the export, so they cannot
                // be found by SetMashupRegister.
                ExportSettingsOptions opts_ets = new ExportSettingsOptions()
                {
                    Always_Include_Internal_Baseline_Patch_Writes = false,
                    Exclude_Settings_Not_Written_And_Marked_Hide_From_Customer = true,
                    Target = DeviceTarget.GUI
                };


                List<DUTSetting> src_design_i_settings =
                    src_design_i.Export_Registers_And_Settings(opts_ets).
                        Settings;

                source_design_settings.Add(src_design_i_settings);
                source_designs.Add(src_design_i);
            }

            Si538xEasyDUT edut = new Si538xEasyDUT(
                Opts.Target_Part_ID,
                Opts.Target_Device_Revision
            );

            // A new, empty design of the target part: it provides the baseline here and is passed
            // to Customer_Export at the end.
            Si538xDesign target_design = new Si538xDesign(Opts.Target_Part_ID);
            target_design.Device_Revision = Opts.Target_Device_Revision;

            // Load baseline settings into edut instantiation
            foreach (var kvp_baseline_i in target_design.Baseline().Settings)
            {
                var kvp = kvp_baseline_i;

                // Baseline values are written first, so every target setting that no mapping line
                // touches keeps its baseline value.
                edut.Set(kvp.Key, kvp.Value);
            }

            // Per-line errors are gathered here and reported together after the whole file is
            // read.
            StringList errors = new StringList();


            using (LineReader mapping_reader = new LineReader(
                LineOutputFormat.CSV,
                Opts.Config_File
            ))
            {
                // Counts every physical line, including the header and comment lines, so messages
                // give the line's position in the file.
                int line_no = 0;
                LineReader.Line ln;

                while ((ln = mapping_reader.Get_Next_Line()) != null)
                {
                    line_no++;

                    // The first line is always taken as the header, even if it starts with '#'.
                    if (line_no == 1)
                    {
                        all_headers = ln.Strings;
                        continue;
                    }

                    // Ignore comments
                    if (Regex.IsMatch(ln.String, @"^\s*#"))
                        continue;

                    // has_error marks a malformed line, which only produces a warning; error_str
                    // marks a line that makes the whole job fail.
                    bool has_error = false;
                    String error_str = "";

                    List<DUTSetting> src_settings = null;
                    String source_header = null;

                    // With two source designs a line needs at least 3 columns: two source columns
                    // plus the target column. Extra columns are ignored.
                    if (ln.Count < 1 + source_design_settings.Count) // source file header + target file header
                    {
                        has_error = true;
                        // The string array is shorter than the number of source
                        // design configs + 1.
                    }
                    else
                    {
                        String source_regname_i = "";
                        // Exactly one source column may be non-empty; its index selects the source
                        // settings and header. E.g. with two sources, the line ",FOO,BAR" maps FOO
                        // from the second design to BAR.
                        for (int j = 0; j < source_design_settings.Count; j++)
                        {
                            if (String.IsNullOrEmpty(ln[j]))
                                continue;

                            // A second non-empty source column stops the scan, keeping the first
                            // name, and makes the line an error.
                            if (!String.IsNullOrEmpty(source_regname_i))
                            {
                                // We are overwriting a valid source description
                                // that was just found a bit earlier in the above
                                // FOR loop

                                error_str = "More than one source register name specified ";

                                break;
                            }

                            source_regname_i = ln[j].Trim();

                            src_settings = source_design_settings[j];
                            source_header = all_headers[j];
                        }

                        // Once error_str is set, no further checks or writes happen for this line.
                        if (String.IsNullOrEmpty(error_str))
                        {
                            if (String.IsNullOrEmpty(source_regname_i))
                            {
                                has_error = true;
                                // No source register name was specified on the line.
                            }
                            else
                            {
                                // The target column sits right after the last source column.
                                var target_regname_i = ln[source_design_settings.Count].Trim();

                                if (String.IsNullOrEmpty(target_regname_i))
                                {
                                    has_error = true;
                                    // No target register name was specified on the line.
                                }
                                else if (
                                    source_regname_i == "IsPageSelect" 
                                    &&
                                    line_no != 2
                                )
                                {
                                    error_str = 
                                        "The IsPageSelect register mashup must be listed as the first line after the line headers."
                                    ;
                                }
                                else if (
                                    source_regname_i == "IsPageSelect"
                                    &&
                                    target_regname_i != "IsPageSelect"
                                )
                                {
                                    error_str =
                                        "Source 'IsPageSelect' must map 'IsPageSelect' to 'IsPageSelect'."
                                    ;
                                }
                                else if (
                                    source_regname_i.Contains("IsPageSelect")
                                    &&
                                    !target_regname_i.Contains("IsPageSelect")
                                )
                                {
                                    error_str =
                                        "A source register name containing 'IsPageSelect' must map to a target register name containing 'IsPageSelect'."
                                    ;
                                }
                                else if (Regex.Match(source_regname_i, @"(\d+)\.\.(\d+)").Groups.Count > 1)
                                {
                                    error_str =
                                        "Source register names may not contain a numeric range."
                                    ;
                                }
                                else if (source_regname_i == "IsPageSelect")
                                {
                                    OnMessage(MessageType.Misc,
                                        @"Line '{0}':  copying all source settings.",
                                        source_header
                                    );

                                    // Copies every exported setting of the chosen source design
                                    // under its own name; names the EasyDUT does not know are
                                    // handled by its Set.
                                    foreach (DUTSetting src_setting_j in src_settings)
                                    {
                                        SetMashupRegister(src_setting_j.Name, src_setting_j.Name,
                                            src_settings, edut);
                                    }
                                }
                                else if (source_regname_i.Contains("IsPageSelect"))
                                {
                                    // Turns the source wildcard into a pattern for target map
                                    // names. E.g. "OUT_IsPageSelect_EN" becomes
                                    // "^(OUT_)(\w+)_EN$", so the setting "OUT_3_EN" matches with
                                    // group 2 equal to "3".
                                    String range = Regex.Replace(source_regname_i,
                                        @"^(\w*)IsPageSelect(\w*)$",
                                        m => "^(" + m.Result(@"$1") + @")(\w+)" + m.Result(@"$2") + "$");

                                    match = Regex.Match(target_regname_i, @"^(\w*)IsPageSelect(\w*)$");

                                    // This throws at once and ends the run, unlike the other line
                                    // errors, which are collected.
                                    if (!match.Success)
                                        throw new Exception(
                                            @"Invalid register name in TARGET range specification!");

                                    // Prefix and suffix around the target wildcard: for
                                    // "IN_IsPageSelect_X" they are "IN_" and "_X", so the match
                                    // above gives "IN_3_X".
                                    string prefix = match.Result(@"$1");
                                    string suffix = match.Result(@"$2");

                                    int found_count = 0;

                                    OnMessage(MessageType.Misc,
                                        @"Line '{0}':  Json '{1}' ==> '{2}'",
                                        source_header,
                                       source_regname_i,
                                       target_regname_i
                                    );

                                    // Candidates come from the target register map, and the same
                                    // name is then looked up in the source settings, so this path
                                    // relies on source and target sharing setting names.
                                    foreach (Si538xRegmapSetting target_setting in Target_Reg_Map.Settings)
                                    {
                                        // Self-clearing and read-only target settings are never
                                        // written by a wildcard line.
                                        if (target_setting.Is_Self_Clearing)
                                            continue;

                                        if (target_setting.Is_Read_Only)
                                            continue;

                                        match = Regex.Match(target_setting.Name, range);

                                        if (match.Success)
                                        {
                                            // A bare "IsPageSelect" target keeps each matched name
                                            // unchanged; otherwise the name is rebuilt from the
                                            // captured part.
                                            string dest_regname_i = target_regname_i == "IsPageSelect" ?
                                                target_setting.Name :
                                                prefix + match.Result(@"$2") + suffix;

                                            // A derived name that is missing from the target map
                                            // only warns and is not counted.
                                            if (!Target_Reg_Map.Has_Setting(dest_regname_i))
                                            {
                                                OnMessage(MessageType.Warning,
                                                    @"Line '{0}' ==> '{1}':  Register '{2}' has no setting '{3}' matching your specification:  '{4}'.  You may want to add it as an alias."
                                                    ,   source_regname_i
                                                    ,   target_regname_i
                                                    ,   target_setting.Name
                                                    ,   dest_regname_i
                                                    ,   dest_regname_i
                                                );
                                            }
                                            else
                                            {
                                                SetMashupRegister(target_setting.Name, dest_regname_i, src_settings, edut);
                                                found_count++;
                                            }
                                        }
                                    }

                                    // A wildcard that writes nothing at all makes the line an
                                    // error.
                                    if (found_count == 0)
                                        error_str =
                                                @"Line " + source_regname_i + @" has no valid targets found";
                                }
                                else if (!Target_Reg_Map.Has_Setting(target_regname_i))
                                {
                                    // Only the target name is checked against the map here; a
                                    // missing source setting is reported by SetMashupRegister as a
                                    // warning.
                                    error_str =
                                        @"Register " + target_regname_i + @" was not found";
                                }
                                else
                                {
                                    OnMessage(MessageType.Misc,
                                        @"Line '{0}':  Json '{1}' ==> '{2}'",
                                        source_header,
                                       source_regname_i,
                                       target_regname_i
                                    );

                                    if (target_regname_i.Contains("IsPageSelect"))
                                    {
                                        if (target_regname_i.Length != 1)
                                            error_str =
                                                @"Invalid register name.  Register name must either be a valid register, or a valid register followed by a wild-card character."
                                            ;
                                        else
                                            SetMashupRegister(source_regname_i, source_regname_i, src_settings, edut);
                                    }
                                    else
                                    {
                                        // Plain one-to-one mapping: the value of the named source
                                        // setting is written under the target name.
                                        SetMashupRegister(source_regname_i, target_regname_i, src_settings, edut);
                                    }
                                }
                            }
                        }
                    }

                    // Malformed lines are reported and skipped; lines with error_str are held back
                    // so the job fails after the whole file has been checked.
                    if (has_error)
                        OnMessage(MessageType.Warning,
                            @"Line # {0} not found/invalid:  '{1}'."
                            , line_no
                            , ln.String
                        );
                    else if (!String.IsNullOrEmpty(error_str))
                        errors.Add_Format(
                            @"Line # {0} ('{1}'):  {2}"
                            ,   line_no
                            ,   ln.String
                            ,   error_str
                        );
                }
            }

            // Thrown before any output is written, so a failed job leaves the output directory
            // untouched.
            if (errors.Count > 0)
                throw new Exception(
                    @"Mashup job has errors:"
                        + Environment.NewLine
                        + errors.To_String(Environment.NewLine)
                );


            Si538xImportExportUtils.ExportToPTEOptions dejit_opts;

            UserInfo user = new UserInfo();

            // Creator is formatted as "Last, First" from a new UserInfo.
            dejit_opts = new Si538xImportExportUtils.ExportToPTEOptions()
            {
                Creator = user.Last + ", " + user.First
                ,
                Description =
                    @"A programmer configuration design for a Si5380 EasyDUT.  This design is"
                    + @" intended to support testing some of the ongoing work on the QFN/M3 DCO"
                    + @" work on the Si53xx EasyDUT.  In order to test all of these features, we"
                    + @" are joining the settings/families from a couple of other EasyDUT devices"
                    + @" that were prototypes on the Si538x platform."
                ,
                EDUT = edut,
                Outfile = Output_Path(@"_DejitterizerUtility.exe"),
                Part_ID = Opts.Target_Part_ID,
                Device_Revision = Opts.Target_Device_Revision,
           };

            Si538xImportExportUtils.Export_To_PTE( dejit_opts);

            OnMessage(MessageType.Misc,
                @"Wrote PTE utility file to '{0}'.", dejit_opts.Outfile);


            // A single export of the final EasyDUT state, taken against the target design, feeds
            // all three report files below.
            DUTRegistersAndSettingsExport x_rs = edut.Customer_Export(target_design);
            
            String outfile;
            
            outfile = Output_Path(@"_EasyDUTReg.csv");
            
            x_rs.Save_Settings(outfile);
            
            OnMessage(MessageType.Misc,
                @"Wrote settings file to '{0}'.", outfile);

            outfile = Output_Path(@"_EasyDUTReg_Descriptions.txt");

            // Same settings as the CSV above, written as a space-delimited report that includes
            // descriptions.
            x_rs.Save_Settings_Report(LineOutputFormat.Radiant_3_Extra_Space_Delimited, outfile);

            OnMessage(MessageType.Misc,
                @"Wrote settings with descriptions file to '{0}'.",
                outfile);

            outfile = Output_Path(@"_EasyDUTReg_Raw_Values.csv");

            // Raw register values rather than named settings.
            x_rs.Save_Registers(outfile);

            OnMessage(MessageType.Misc,
                @"Wrote register list file to '{0}'.",
                outfile);
                
        }

        #endregion

        #region "Private Helper Methods"
        /// <summary>
        /// Looks up source_name by exact, case-sensitive match in src_settings, taking the first
        /// match. If there is none, it warns and writes nothing. Otherwise it writes that value
        /// into target_edut under target_name and reports the copy, adding the target name only
        /// when it differs from the source name.
        /// </summary>
        private void SetMashupRegister(String source_name, String target_name, List<DUTSetting> src_settings, Si538xEasyDUT target_edut)
        {
            DUTSetting setting = src_settings.Find(s => s.Name == source_name);

            if (setting == null)
            {
                OnMessage(MessageType.Warning,
@"Source does not have setting '{0}'.",
                    source_name
                );
                return;
            }
            target_edut.Set(target_name, setting.Value);

            if (source_name == target_name)
            {
                // The value is shown twice: as hex through {1:X} and in its default form through
                // {2}.
                OnMessage(MessageType.Copy,
                @"Copied source setting '{0}' ==> 0x{1:X} ({2}) into EasyDUT.",
                        source_name
                    ,   setting.Value
                    ,   setting.Value
                );
            }
            else
            {
                OnMessage(MessageType.Copy,
                @"Copied source setting '{0}' ==> 0x{1:X} ({2}) into EasyDUT as '{3}'."
                    ,   source_name
                    ,   setting.Value
                    ,   setting.Value
                    ,   target_name
                );
            }
        }

        /// <summary>
        /// E.g. Output_Directory "out" with the default base name and suffix "_EasyDUTReg.csv"
        /// gives "out" combined with "Si538x_EasyDUT_EasyDUTReg.csv", using the platform's path
        /// separator.
        /// </summary>
        private string Output_Path(string suffix)
        {
            return Path.Combine(Opts.Output_Directory, 
                Opts.Outfile_Basename + suffix);
        }
        #endregion
    }
}
