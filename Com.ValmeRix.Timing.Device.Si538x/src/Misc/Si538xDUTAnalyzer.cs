using LFL = A.EventSender;
using A;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    /// <summary>
    /// Analyzes a Si538x DUT, either from a dump file or from a live device
    /// </summary>
    public class Si538xDUTAnalyzer : LFL
    {

        /// <summary>
        /// Direction that settings of Si5380 device are read 
        /// </summary>
        [Serializable()]
        public enum DUTSourceMode 
        {
            /// <summary>
            /// From the actual device, through the API
            /// </summary>
            Device = 0,

            /// <summary>
            /// From the a saved dump file
            /// </summary>
            DumpFile = 1
        }

        /// <summary>
        /// Options for running a Si538x DUT analysis
        /// </summary>
        public class Options 
        {
            /// <summary>
            /// Whether to read the DUT from the actual device (Through the <see cref="API"/>, or from a dump file (Specified by <see cref="DUT_Dump_File"/>)
            /// </summary>
            public DUTSourceMode DUT_Source_Mode;

            /// <summary>
            /// Directory in which to save files created during the analysis
            /// </summary>
            public string Dest_Directory;

            /// <summary>
            /// The API used to communicate to the device (Only needed when <see cref="DUT_Source_Mode"/> is Device
            /// </summary>
            public IDUTEVBDeviceAPI API;

            /// <summary>
            /// Object used to put the device (<see cref="API"/> into its starting point (Only needed when <see cref="DUT_Source_Mode"/> is Device.
            /// <para>If null, there is no burning of the device, and it is assumed that the device is already in its starting configuration (Such as for a production DX board)</para>
            /// </summary>
            public Si538xFieldProgrammerNVMBurner Burner;

            /// <summary>
            /// Filename of the file holding a dump of the DUT (Only needed when <see cref="DUT_Source_Mode"/> is DumpFile.
            /// </summary>
            public string DUT_Dump_File;

            /// <summary>
            /// Optonal override of identifier settings (Only used when <see cref="DUT_Source_Mode"/> is Device).  If not specified, then identifier settings are determined automatically.
            /// </summary>
            public Si538xIdentifierSettings ID_Settings;

            /// <summary>
            /// Required filename of file holding PTE's NVM writes
            /// </summary>
            public string PTE_NVM_File;

            /// <summary>
            /// Optional filename of ZIp file that will be created holding files written as part of this analysis, relative to <see cref="Dest_Directory"/>
            /// </summary>
            public string ZIP_Filename;
        }

        /// <summary>
        /// Full result of DUT analysis
        /// </summary>
        public class AnalysisResult
        {
            /// <summary>
            /// Timestamp of analysis run
            /// </summary>
            public DateTime Timestamp;

            /// <summary>
            /// Whether the analysis passed (No entries in <see cref="Issues"/>)
            /// </summary>
            public bool Pass { get { return Issues.Count == 0; } }

            /// <summary>
            /// Issues found, if any 
            /// </summary>
            public MultiLineText Issues = new MultiLineText();

            /// <summary>
            /// Non-issue notes to bring to attention
            /// </summary>
            public MultiLineText Notes = new MultiLineText();

            /// <summary>
            /// Directory that all files in this result were saved in
            /// </summary>
            public string Directory;

            /// <summary>
            /// The dump of the DUT, either from the device or from a saved dump file
            /// </summary>
            public Si538xDUTDump Dump;

            /// <summary>
            /// Any files that were created by the analysis
            /// </summary>
            public List<FileInfo> Files = new List<FileInfo>();

            /// <summary>
            /// If specified, the PTE NVM file used as part of the analysis
            /// </summary>
            public Si538xPTENVMFile NVM;

            /// <summary>
            /// If specified, the parsed identifier settings of the device (Determined either automatically, or overridden by the <see cref="Options.ID_Settings"/>.
            /// </summary>
            public Si538xIdentifierSettings ID_Settings;

            /// <summary>
            /// The trims found
            /// </summary>
            public List<Si538xTrimSetting> Trims;

            /// <summary>
            /// If created, the full pathname of the HTML report generated
            /// </summary>
            public string Report_HTML_Pathname;
        }

        /// <summary>
        /// Holds information on a file created
        /// </summary>
        public class FileInfo
        {
            /// <summary>
            /// Filename of file
            /// </summary>
            public string Filename;

            /// <summary>
            /// Directory of file
            /// </summary>
            public string Dir;

            /// <summary>
            /// Description of file
            /// </summary>
            public string Description;

            /// <summary>
            /// Full pathname of file
            /// </summary>
            public string Pathname {  get { return Path.Combine(Dir, Filename); } }
        }

        private readonly Options opts;
        private static int only_init;
        private AnalysisResult res;

        private double total_progress_so_far;
        private int last_percent_progress = -1;

        /// <summary>
        /// Create a DUT analyzer object with the specified options
        /// </summary>
        /// <param name="opts">Options describing how this will be run</param>
        /// <exception cref="Exception">Destination directory is not specified or doesn't exist</exception>
        public Si538xDUTAnalyzer(Options opts)
        {
            if (string.IsNullOrEmpty(opts.Dest_Directory))
                throw new Exception(XDF.ZZ(138687)
                    );

            if (!Directory.Exists(opts.Dest_Directory))
                throw new AGL(XDF.ZZ(138748), opts.Dest_Directory);

            this.opts = opts;

            // The tester window follows the same reports under its progress bar's names.
            Process_Begun += (s, e) => ProgressBarStart?.Invoke(this, new ProgressBarStartEventArgs { Minimum = (int)e.Minimum, Maximum = (int)e.Maximum, Message = e.Description });
            Some_Progress += (s, e) => ProgressBarValueUpdate?.Invoke(this, new ProgressBarValueEventArgs { Value = (int)e.Position });
            Status_Changed += (s, e) => ProgressBarMessageUpdate?.Invoke(this, new ProgressBarMessageEventArgs { Message = e.Status });
        }

        /// <summary>The process begun, progress and status reports, as the tester window's progress bar names them.</summary>
        public event EventHandler<ProgressBarStartEventArgs> ProgressBarStart;
        public event EventHandler<ProgressBarValueEventArgs> ProgressBarValueUpdate;
        public event EventHandler<ProgressBarMessageEventArgs> ProgressBarMessageUpdate;

        /// <summary>
        /// Runs the DUT analysis
        /// </summary>
        /// <param name="cts">Token that enables cancelling this action</param>
        /// <returns>If successful, an AnalyzeResult object describing the result.  If cancelled, null.  If unsuccessful, an exception has been thrown</returns>
        /// <exception cref="ArgumentException">Options supplied to constructor aren't applicable to the Run() routine</exception>
        /// <exception cref="Exception">Any other error, including device programming error, verification error, excel export error, etc..</exception>
        public AnalysisResult Run(System.Threading.CancellationTokenSource cts)
        {
            // Each run replaces res, so Add_File and the report steps always write into this run's
            // result and directory. The timestamp set here also names the output directory below.
            res = new AnalysisResult() { Timestamp = System.DateTime.Now};

            if (!string.IsNullOrEmpty(opts.PTE_NVM_File))             
                res.NVM = new  Si538xPTENVMFile(opts.PTE_NVM_File);

            if (opts.DUT_Source_Mode == DUTSourceMode.Device)
            {
                if (opts.API == null)
                    throw new ArgumentException(XDF.ZZ(134698));

                // On this board type there is no burner to configure the device before the read.
                // That makes the combination an argument error rather than a silent read of an
                // unconfigured part.
                if (opts.Burner == null && ((IDeviceAPI)opts.API).Board_Type == BoardTypeID.C8051F5xx_USBXpress_EVB)
                    throw new ArgumentException(XDF.ZZ(134751));

                // The resolved identifier settings are written back into opts, so later runs of
                // this analyzer reuse them instead of re-reading the device, even if a different
                // device is attached.
                res.ID_Settings = opts.ID_Settings != null ? opts.ID_Settings : (opts.ID_Settings = new Si538xIdentifierSettings((Si538xDUT)opts.API.DUT));
                Si538xDUTDump.OnlineCreateOptions create_opts = new Si538xDUTDump.OnlineCreateOptions()
                {
                    API = opts.API,
                    Include_ZalvoLix_Registers = true,
                    Volatile_Mode = Si538xDUTDump.VolatileReadMode.Include,
                    Non_Volatile_Mode = Si538xDUTDump.NonVolatileReadMode.UpToCurrentBank 
                };

                try
                {
                    // The handlers are attached before power-up and dump creation so progress from
                    // both is forwarded. The finally block detaches them on every path, because
                    // TimingLogger events are static and would otherwise keep this instance alive
                    // and duplicate progress on the next run.
                    TimingLogger.ProgressBarStart += TimingLogger_ProgressBarStart;
                    TimingLogger.ProgressBarMessageUpdate += TimingLogger_ProgressBarMessageUpdate;
                    TimingLogger.ProgressBarValueUpdate += TimingLogger_ProgressBarValueUpdate;
                    if (opts.Burner != null)
                        opts.Burner.Power_Up_And_Configure();

                    res.Dump = new Si538xDUTDump(create_opts, cts.Token);
                } 
                catch (OperationCanceledException)
                {
                    Debug.WriteLine(XDF.ZZ(134852));
                }
                catch (Exception ee)
                {
                    // Any other failure is wrapped, but the finally block still powers down the
                    // burner, the device and the supply before the exception propagates.
                    throw new AGL(ee, XDF.ZZ(134889));
                }
                finally
                {
                    // The burner is powered down before the API power-down and supply-off,
                    // reversing the order in which they were brought up.
                    if (opts.Burner != null)
                        opts.Burner.Power_Down();

                    // Turn off the power supply
                    ((IDeviceAPI)opts.API).Power_Down();
                    ((IDeviceAPI)opts.API).Power_Supply_Off();
                    TimingLogger.ProgressBarStart -= TimingLogger_ProgressBarStart;
                    TimingLogger.ProgressBarMessageUpdate -= TimingLogger_ProgressBarMessageUpdate;
                    TimingLogger.ProgressBarValueUpdate -= TimingLogger_ProgressBarValueUpdate;
                }

                // A null dump only comes from a cancelled read. No output directory has been
                // created at this point, so cancelling leaves nothing on disk.
                if (res.Dump == null)
                    return null;
            }
            else
            {
                // From dump file
                if (string.IsNullOrEmpty(opts.DUT_Dump_File))
                    throw new ArgumentException(XDF.ZZ(134942));
                res.Dump = new Si538xDUTDump(opts.DUT_Dump_File);
                res.ID_Settings = new Si538xIdentifierSettings(res.Dump);
            }

            // Create output directory
            res.Directory = Path.Combine(opts.Dest_Directory, BAL.BZ(res.Timestamp));
            // The directory name is the timestamp plus the part number with revision. It falls
            // back to the numeric Part_ID when no revision string is known.
            if (!string.IsNullOrEmpty(res.ID_Settings.Part_Number_With_Revision))
                res.Directory += XDF.ZZ(105297) + res.ID_Settings.Part_Number_With_Revision;
            else
                res.Directory += XDF.ZZ(105297) + res.ID_Settings.Part_ID.ToString();

            // An existing directory is treated as an error rather than reused, so files from an
            // earlier run are never overwritten or mixed with these. Two runs started in the same
            // timestamp resolution would collide here.
            if (Directory.Exists(res.Directory))
            {
                throw new AGL(XDF.ZZ(135015), res.Directory);
            }
            DirectoryInfo outdir = Directory.CreateDirectory(res.Directory);

            // Copy PTE Excel file
            if (!string.IsNullOrEmpty(opts.PTE_NVM_File))
            {
                // Add_File only builds the path and records it for the summary page's links. The
                // copy must come after Directory.CreateDirectory, because the path lies inside
                // res.Directory.
                FileInfo fi = Add_File(XDF.ZZ(135116), XDF.ZZ(135159), true);
                File.Copy(opts.PTE_NVM_File, fi.Pathname);
            }

            // Save raw dump
            FileInfo link = Add_File(XDF.ZZ(135222), XDF.ZZ(135247), true);
            res.Dump.Save(link.Pathname, false);

            
            // This is a progress message for the report stage. It advances one step past the last
            // dump-read position so the bar keeps moving after the device phase.
            DA(XDF.ZZ(135286));
            IA(Last_Progress_Position + 1.0);
            // The settings report includes every NVM bank, not just the current one, and uses
            // engineering names. One options object is reused for the three formats, with only
            // Format changing between calls.
            Si538xDUTDump.SettingsReportOptions ro = new Si538xDUTDump.SettingsReportOptions()
            {
                Current_NVM_Bank_Only = false, Setting_Name_Mode = SettingNameMode.Engineering, Summarize_Different_Setting_Names = true
            };

            ro.Format = LineOutputFormat.Exceli97;
            link = Add_File(XDF.ZZ(135323), XDF.ZZ(135364), true);
            res.Dump.Report(ro, link.Pathname);
            ro.Format = LineOutputFormat.CSV;
            link = Add_File(XDF.ZZ(135409), XDF.ZZ(135448), true);
            res.Dump.Report(ro, link.Pathname);
            ro.Format = LineOutputFormat.HTML;
            link = Add_File(XDF.ZZ(135493), XDF.ZZ(135532), true);
            res.Dump.Report(ro, link.Pathname);

            // cr stays null when no PTE NVM file was given. Check_Trims then skips the PTE-vs-DUT
            // mismatch step and only checks limits.
            Si538xSettingsComparer.CompareResult cr = null;
            if (res.NVM != null)
            {
                // The comparison uses the dump's non-volatile field, since the PTE file holds NVM
                // writes. Hidden, non-varying settings are kept in so no mismatch is filtered out.
                Si538xSettingsComparer.CompareOptions co = new Si538xSettingsComparer.CompareOptions()
                {
                    DUT_Dump_Compare_Field = Si538xSettingsComparer.DUTDumpField.NonVolatile,
                    Exclude_Settings_Marked_Hide_From_Customer_And_Dont_Vary = false
                };

                // The input order matters: Check_Trims reads Value(0) as the PTE value and
                // Value(1) as the DUT value.
                co.Inputs.Add_PTE_NVM(res.NVM, XDF.ZZ(135575));
                co.Inputs.Add_DUT_Dump(res.Dump, XDF.ZZ(113279));
                cr = Si538xSettingsComparer.Compare(co);
                Si538xSettingsComparer.ReportOptions sro = new Si538xSettingsComparer.ReportOptions()
                {
                    DUT_Dump_Display_Field = Si538xSettingsComparer.DUTDumpField.NonVolatile,
                    Customer_Documented_Only = false,
                    Different_Only = false,
                    Setting_Name_Mode = SettingNameMode.Engineering
                };

                link = Add_File(XDF.ZZ(135590), XDF.ZZ(135637), true);
                sro.Format = LineOutputFormat.Exceli97;
                cr.Report(sro, link.Pathname);

                link = Add_File(XDF.ZZ(135740), XDF.ZZ(135785), true);
                sro.Format = LineOutputFormat.CSV;
                cr.Report(sro, link.Pathname);

                link = Add_File(XDF.ZZ(135888), XDF.ZZ(135933), true);
                sro.Format = LineOutputFormat.HTML;
                cr.Report(sro, link.Pathname);
            }

            // Step:  Check the trims
            Check_Trims(res.Dump, cr);

            // Step:  Generate dump report
            Generate_HTML_Report();
            return res;
        }

        private void TimingLogger_ProgressBarStart(object sender, TimingLogger.ProgressBarStartEventArgs e)
        {
            // Events from every logger source arrive here, so only those for this API's USB
            // connection are forwarded. These handlers dereference opts.API, which they can only
            // reach in Device mode, where it is checked non-null.
            if (e.USB == ((IDeviceAPI)opts.API).USB)
            {
                // total_progress_so_far holds the start event's Minimum and becomes the divisor in
                // the value handler. A Minimum of zero makes that division yield infinity or NaN
                // for a double.
                total_progress_so_far = e.Minimum;

                YA(e.Description, e.Minimum + 2, e.Maximum);
            }
        }

        private void TimingLogger_ProgressBarMessageUpdate(object sender, TimingLogger.ProgressBarMessageUpdateEventArgs e)
        {
            if (e.USB == ((IDeviceAPI)opts.API).USB)
            {
                DA(e.Message);
            }
        }
        private void TimingLogger_ProgressBarValueUpdate(object sender, TimingLogger.ProgressBarValueUpdateEventArgs e)
        {
            if (e.USB == ((IDeviceAPI)opts.API).USB)
            {
                // The percentage is scaled by 200 relative to the start minimum. The forward call
                // to IA only happens when the integer result changes, which keeps UI updates rare.
                // For example, with a minimum of 50 and Progress_Now at 10, the result is 40.
                int percent_progess = (int)IBL.FL((200 * e.Progress_Now) / total_progress_so_far);
                if (percent_progess != last_percent_progress)
                {
                    last_percent_progress = percent_progess;
                    IA(e.Progress_Now);
                }
            }
        }

        /// <summary>
        /// The incl flag decides whether the file appears in res.Files and therefore in the summary
        /// page's link list. Every caller here passes true.
        /// </summary>
        private FileInfo Add_File(string filename, string desc, bool incl = true)
        {
            FileInfo result = new FileInfo()
            {
                Dir = res.Directory, Filename = filename, Description = desc
            };
            if (incl)
                res.Files.Add(result);
            return result;
        }

        private void Check_Trims(Si538xDUTDump dump, Si538xSettingsComparer.CompareResult cr)
        {
            // 1) Read all defined trims
            res.Trims = Si538xUtils.PTE_Trims(dump.Die_Rev); 

            // 1.5) See all trims that varied between PTE and DuT
            if (cr != null)
            {
                // A varying setting that is not a known trim is an issue, since only trims may
                // differ between the PTE write and the DUT. Varying trims are judged by their
                // limits in step 2 instead.
                foreach (Si538xSettingsComparer.SettingInfo curr_mismatch in cr.Settings.Values)
                {                    
                    if (!curr_mismatch.Varies)
                        continue;

                    if (!res.Trims.Any(t => t.Name == curr_mismatch.Setting.Name))
                        res.Issues.WA(XDF.ZZ(136034), curr_mismatch.Name,
                            curr_mismatch.Value(0, MemoryType.NonVolatile), curr_mismatch.Value(1, MemoryType.NonVolatile));
                }
            }

            // 2) Calculate each trim, and adjust max (in case it's not defined in data)
            //    For each trim, read the value
            foreach (Si538xTrimSetting curr in res.Trims)
            {
                // A Max of ulong.MaxValue marks "no limit in data". It is replaced by the register
                // map's field maximum; for example, a 6-bit field gives 63. A trim missing from
                // the register map is reported and keeps its unbounded Max.
                Si538xRegmapSetting reg_trim_map = dump.Reg_Map.Find_By_Engineering_Name(curr.Name);
                if (reg_trim_map == null)
                    res.Issues.WA(XDF.ZZ(136133), curr.Name);
                else if (curr.Max == ulong.MaxValue)
                    curr.Max = reg_trim_map.Max_Value;

                // A trim with no NVM value is reported once and skipped, so it does not also
                // produce a limit-failure issue.
                curr.Value = dump.NVM(curr.Name);              
                if (!curr.Value.HasValue)
                {
                    res.Issues.WA(XDF.ZZ(136196), curr.Name);
                    continue;
                }
                if (!curr.Pass)
                    res.Issues.WA(XDF.ZZ(136263), curr.Name, curr.Value.Value, curr.Min, curr.Max);
            }
        }

        /// <summary>
        /// Creates the HTML report
        /// </summary>
        private void Generate_HTML_Report()
        {
            // The summary page is built in sections: the header, device identity, and overall
            // pass/fail, then issues, trims, optional notes, and links. Pass reflects Issues, so
            // it must be written after Check_Trims has finished.
            MGL sb = new MGL();
            sb.GZ(XDF.ZZ(136393) + XKL.SZ(XDF.ZZ(136480)) + XDF.ZZ(136696));
            sb.GZ(XDF.ZZ(136727));
            sb.GZ(XDF.ZZ(136762));
            sb.GZ(XDF.ZZ(136851), BAL.YZ(res.Timestamp));
            
            string part_desc = res.ID_Settings.Part_Type == Si538xIdentifierSettings.PartType.OPN ? XDF.ZZ(136949) : XDF.ZZ(136926);
            sb.GZ(XDF.ZZ(136956), part_desc, HYL.FF(res.ID_Settings.Part_Number));
            if (res.ID_Settings.Part_Type == Si538xIdentifierSettings.PartType.OPN)
                sb.GZ(XDF.ZZ(137017), res.ID_Settings.OPN_REVISION);

            // Unknown part IDs and missing baseline IDs print the same placeholder text rather
            // than failing the report.
            sb.GZ(XDF.ZZ(137098), (TimingDeviceGlobals.Parts.ContainsKey(res.Dump.Part_ID)) ? TimingDeviceGlobals.Parts[res.Dump.Part_ID].Name : XDF.ZZ(137181));
            sb.GZ(XDF.ZZ(137200), res.Dump.Die_Rev);
            sb.GZ(XDF.ZZ(137281), res.Dump.Baseline_ID != null ? res.Dump.Baseline_ID.ToString() : XDF.ZZ(137181));
            sb.GZ(XDF.ZZ(137372), res.Dump.Active_ValmeRix_Bank);
            sb.GZ(XDF.ZZ(137483), res.Dump.Active_User_Bank);

            string nvm_filename = string.IsNullOrEmpty(opts.PTE_NVM_File) ? XDF.ZZ(137641) : opts.PTE_NVM_File + XDF.ZZ(137580);
            sb.GZ(XDF.ZZ(137811), nvm_filename);
            sb.GZ(XDF.ZZ(137932), PassFailText(res.Pass));
            sb.GZ(XDF.ZZ(118888));
            sb.GZ(XDF.ZZ(138003));
            if (res.Issues.Count == 0)
                sb.GZ(XDF.ZZ(138042));
            else
            {
                foreach (string s in res.Issues)
                {
                    sb.GZ(XDF.ZZ(138059), s);
                }
            }
            sb.GZ(XDF.ZZ(138072));
            sb.GZ(XDF.ZZ(138083));

            // Trims
            sb.GZ(XDF.ZZ(136762));
            sb.GZ(XDF.ZZ(138126));
            foreach (Si538xTrimSetting curr in res.Trims)
            {
                sb.GZ(XDF.ZZ(138290), curr.Name, curr.Min, curr.Max, curr.Value_String, PassFailText(curr.Pass));
            }
            sb.GZ(XDF.ZZ(118888));

            // Notes
            if (res.Notes.Count > 0)
            {
                sb.GZ(XDF.ZZ(138436));
                foreach (string s in res.Notes)
                {
                    sb.GZ(XDF.ZZ(138059), s);
                }
                sb.GZ(XDF.ZZ(138072));
            }
            // Links
            sb.GZ(XDF.ZZ(138473));
            // Only files registered before this point are linked. The summary page registers
            // itself afterward, so it is not in its own link list.
            foreach (FileInfo curr in res.Files)
            {
                sb.GZ(XDF.ZZ(138510), curr.Filename, curr.Description);
            }
            sb.GZ(XDF.ZZ(138072));
            sb.GZ(XDF.ZZ(138557));

            // The page is added to res.Files after it is written, so callers see it in the file
            // list and through Report_HTML_Pathname.
            FileInfo link = Add_File(XDF.ZZ(138572), XDF.ZZ(6548), true);
            File.WriteAllText(link.Pathname, sb.ToString());
            res.Report_HTML_Pathname = link.Pathname;
        }

        private string PassFailText(bool pass)
        {
            return XDF.ZZ(138595) + (pass ? XDF.ZZ(138643) : XDF.ZZ(138626)) + XDF.ZZ(138664);
        }
    }
}
