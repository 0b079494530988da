/*
 * Runs a family's API regression suite: it finds the test project XML files, loads each design,
 * renders a set of text outputs (report, exports, cleaned project XML and family-specific custom
 * tests), and then compares them with stored expected files or saves them as the new expected set.
 * Validate must run first, because it fills each ProjectInfo's Outputs and Custom_Outputs, which
 * Compare, Save_New_Expected and Resave_Project_Files then read. Compare writes a timestamped
 * output folder holding copies of the actual outputs, HTML diffs, per-output summary pages and an
 * HTML report built from a resource template. Events let a caller skip a project before or after
 * loading, and watch each finished project.
 */
using HtmlUtils = A.HtmlText;
using System;
using System.Collections.Generic;
using System.IO;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using System.Text.RegularExpressions;
using A;



namespace Com.ValmeRix.Timing.Device.Misc
{
    public class ValidateDesignAPI
    {
        /// <summary>
        /// Shared base for the two "processing" events. Handlers set Skip to true, and the raising
        /// code reads it back after the handlers return to decide whether to continue with the
        /// project.
        /// </summary>
        public class ProcessingProjectEventArgs : EventArgs
        {
            public string Pathname;
            public string Basename;
            public bool Skip;
        }
        /// <summary>
        /// Raised before the design is loaded, so a handler can skip a project without paying the
        /// cost of restoring it.
        /// </summary>
        public class ProcessingProject1EventArgs : ProcessingProjectEventArgs
        {
        }
        /// <summary>
        /// Raised after the design has been restored. Design is the same object later used to
        /// produce outputs, so changes a handler makes to it show up in every output.
        /// </summary>
        public class ProcessingProject2EventArgs : ProcessingProjectEventArgs
        {
            public ISingleDeviceDesign Design;
        }
        public class ProcessedProjectEventArgs : EventArgs
        {
            public string Pathname;
            public string Basename;
            /// <summary>
            /// Same dictionary instance as the project's ProjectInfo.Outputs, not a copy, so a
            /// handler can read every rendered output or change it before Compare runs.
            /// </summary>
            public Dictionary<OutputID, string> Outputs;
            public ISingleDeviceDesign Design;
        }
        /// <summary>
        /// Raised once for each expected-results directory that Remove_Orphaned_Expected deletes.
        /// </summary>
        public class OrphanedExpectedRemovedEventArgs : EventArgs
        {
            public string Directory;
        }

        public event EventHandler<ProcessingProject1EventArgs> ProcessingProject1;
        public event EventHandler<ProcessingProject2EventArgs> ProcessingProject2;
        public event EventHandler<ProcessedProjectEventArgs> ProcessedProject;
        public event EventHandler<OrphanedExpectedRemovedEventArgs> OrphanedExpectedRemoved;

        /// <summary>
        /// Set to Test_Data_Dir/test_projects. Every *.xml file under it, at any depth, is treated
        /// as a test project.
        /// </summary>
        protected readonly string Project_Dir;
        /// <summary>
        /// Set to Test_Data_Dir/expected. Each project's expected files go in a subdirectory named
        /// after its Basename.
        /// </summary>
        protected readonly string Expected_Dir;


        /// <summary>
        /// The repository top directory combined with the family's test data subdirectory.
        /// Project_Dir and Expected_Dir are both derived from it.
        /// </summary>
        internal readonly string Test_Data_Dir;
        /// <summary>
        /// Every OutputID except None, in declaration order. It seeds the Compare flags in
        /// ValidateOptions.
        /// </summary>
        public static readonly List<OutputID> Output_IDs;

        /// <summary>
        /// Declaration order matters: Compare sorts each project's outputs by enum value, so files
        /// are compared and listed in this order. None is never rendered. It serves as the key for
        /// the combined "all internal outputs" diff and summary.
        /// </summary>
        public enum OutputID { None, Report, CustomerSettingsExport, CustomerRegistersExport, PTE_NVM, ProjectXML, CustomerRegisterExportDuplicate,
    // Members that callers name, with values of their own.
    JSONFile,
    SourceCode

 }


        public ProjectInfoList Projects { get; private set; }
        public IEnumerable<CustomAPITest> Custom_API_Tests { get; private set; }
        public ValidateOptions Opts { get; private set; }
        public string Output_Dir { get; private set; }


        /// <summary>
        /// Runs before any static member is used, so Output_IDs is ready by the time the first
        /// ValidateOptions constructor reads it.
        /// </summary>
        static ValidateDesignAPI()
        {
            Output_IDs=typeof(OutputID).GetEnumValues().Cast<OutputID>().Where(id => id!=OutputID.None).ToList();
        }
        /// <summary>
        /// Holds one test project: where it lives, where its expected files are, the loaded
        /// designs, and the text outputs Process_Project produced for it.
        /// </summary>
        public class ProjectInfo
        {
            string pathname;
            string basename;
            string expected_dir;
            ISingleDeviceDesignWithPlan orig_design;
            ISingleDeviceDesignWithPlan design;

            /// <summary>
            /// Keyed by built-in output type. An entry appears only for types whose Opts.Compare
            /// flag was true when the project was processed, so a skipped project ends up with
            /// none.
            /// </summary>
            public Dictionary<OutputID, string> Outputs=new Dictionary<OutputID, string>();
            /// <summary>
            /// Keyed by CustomAPITest.Name. Save_New_Expected and Compare use each key directly as
            /// a file name stem, so "&lt;name&gt;.txt" is both the saved expected file and the
            /// saved actual file.
            /// </summary>
            public Dictionary<string, string> Custom_Outputs=new Dictionary<string, string>();
            public ProjectInfo(ValidateDesignAPI validator, string filename)
            {
                if (!File.Exists(filename))
                {
                    throw new AGLException("Filename not found");
                }
                Pathname=filename;
                // Removes everything from the first dot that is followed by a character other than
                // a slash, backslash or dot, through a trailing ".xml". It then makes the path
                // relative to Project_Dir and uses forward slashes. Example:
                // "<Project_Dir>\grp\proj.v1.xml" becomes "grp/proj". A single-dot name such as
                // "grp\proj.xml" does not match the pattern, because it needs a dot before ".xml",
                // so it keeps its extension and becomes "grp/proj.xml".
                Basename=Regex.Replace(filename, "\\.([^\\\\\\/\\.].*)\\.xml$", "").Replace(validator.Project_Dir+"\\", "").Replace("\\", "/");
                // Because Basename uses forward slashes, this path can mix separators.
                // Remove_Orphaned_Expected converts them to backslashes before comparing with
                // directory listings.
                Expected_Dir=Path.Combine(validator.Test_Data_Dir, "expected", Basename);
            }

            public string Pathname { get { return pathname; } private set { pathname=value; } }
            public string Basename { get { return basename; } private set { basename=value; } }
            public string Expected_Dir { get { return expected_dir; } private set { expected_dir=value; } }
            /// <summary>
            /// Comes from its own call to Restore_Design on the same file as Design. Outputs are
            /// produced only from Design, and this one is disposed together with it.
            /// </summary>
            public ISingleDeviceDesignWithPlan Orig_Design { get { return orig_design; } internal set { orig_design=value; } }
            /// <summary>
            /// This one you can mess with as you wish
            /// </summary>
            public ISingleDeviceDesignWithPlan Design { get { return design; } internal set { design=value; } }
        }
        public class ProjectInfoList : List<ProjectInfo>
        {
        }
        /// <summary>
        /// Settings for one validation run. The constructor of ValidateDesignAPI rejects a null
        /// Family_Service or an empty Output_Top_Dir.
        /// </summary>
        public class ValidateOptions
        {
            public PartFamilyService Family_Service;
            public string Output_Top_Dir;
            /// <summary>
            /// When true, Validate starts one task per project. When false, projects are processed
            /// one after another on the calling thread.
            /// </summary>
            public bool Threaded=true;
            /// <summary>
            /// Key is what type of file to compare.
            /// Value is whether or not to include that in the tests
            /// </summary>
            public SerializableDictionary<OutputID, bool> Compare;
            public ValidateOptions()
            {
                // Every real output type starts enabled. None is never added, so code that looks
                // up Compare[OutputID.None] would throw, and the summary loop in Compare filters
                // None out before indexing.
                Compare=new SerializableDictionary<OutputID, bool>();
                foreach (OutputID id in Output_IDs)
                {
                    Compare[id]=true;
                }
            }
        }
        /// <summary>
        /// Counters that Compare fills in. A "test" is one output file compared for one project. A
        /// project counts as different if any of its tests differed.
        /// </summary>
        public class CompareResult
        {
            private string output_dir;
            private string report_html_filename;
            private int num_projects_same;
            private int num_projects_different;
            private int num_tests_same;
            private int num_tests_different;

            public CompareResult()
            {
            }

            public string Output_Dir { get { return output_dir; } internal set { output_dir=value; } }
            public string Report_Html_Filename { get { return report_html_filename; } internal set { report_html_filename=value; } }
            public int Num_Projects_Same { get { return num_projects_same; } internal set { num_projects_same=value; } }
            public int Num_Projects_Different { get { return num_projects_different; } internal set { num_projects_different=value; } }
            public int Num_Projects { get { return Num_Projects_Different+Num_Projects_Same; } }
            public int Num_Tests_Same { get { return num_tests_same; } internal set { num_tests_same=value; } }
            public int Num_Tests_Different { get { return num_tests_different; } internal set { num_tests_different=value; } }
            public int Num_Tests { get { return Num_Tests_Same+Num_Tests_Different; } }
        }
        /// <summary>
        /// A named check supplied by the family service. Process_Project calls Test on each loaded
        /// design and stores the returned string, or the exception text, under Name in
        /// Custom_Outputs.
        /// </summary>
        public class CustomAPITest
        {
            string name;
            Func<ISingleDeviceDesignWithPlan, string> test;
            string result;
            public CustomAPITest(string name, Func<ISingleDeviceDesignWithPlan, string> test)
            {
                Name=name;
                Test=test;
            }
            public string Name { get { return name; } private set { name=value; } }
            public Func<ISingleDeviceDesignWithPlan, string> Test { get { return test; } private set { test=value; } }
            public string Result { get { return result; } private set { result=value; } }
            /// <summary>
            /// Stores the delegate's return value in Result. An exception from the delegate
            /// propagates to the caller, and Result keeps its previous value.
            /// </summary>
            public void Run(ISingleDeviceDesignWithPlan project)
            {
                Result=Test(project);
            }
        }
        /// <summary>
        /// Derives all test directories from the family service. No files are read here, so a
        /// missing directory only shows up when Validate or Find_Test_Projects runs.
        /// </summary>
        public ValidateDesignAPI(ValidateOptions opts)
        {
            // Runs before anything below, which may throw, so enum serialization is registered
            // even when the options are rejected.
            SerializationUtils.Ensure_Serializable_Enums();
            if (opts.Family_Service==null)
            {
                throw new ArgumentNullException("opts.Family_Service");
            }
            if (string.IsNullOrEmpty(opts.Output_Top_Dir))
            {
                throw new ArgumentNullException("opts.Output_Top_Dir");
            }
            Test_Data_Dir=Path.Combine(GlobalData.Repo_Top_Dir, opts.Family_Service.API_Test_Datafile_Top_Dir);
            Opts=opts;
            Project_Dir=Path.Combine(Test_Data_Dir, "test_projects");
            Expected_Dir=Path.Combine(Test_Data_Dir, "expected");
        }
        /// <summary>
        /// Loads and renders every project and must be called before Compare or Save_New_Expected.
        /// Projects is replaced on each call, so any outputs from earlier runs are discarded.
        /// </summary>
        public void Validate()
        {
            Projects=Find_Test_Projects();
            // Custom_API_Tests is enumerated again for every project and again in Compare, so the
            // family service's enumerable must yield the same tests each time.
            Custom_API_Tests=Opts.Family_Service.Create_Custom_API_Tests();
            // Projects is already assigned when this throws, so it is left as an empty list.
            if (Projects.Count==0)
            {
                throw new AGLException("No projects file were found in {0}", Project_Dir);
            }
            List<Task> tasks=new List<Task>();
            foreach (ProjectInfo project in Projects)
            {
                // The foreach variable is fresh on each iteration in C# 5 and later, so each
                // delegate captures its own project even when it runs later on another thread.
                Action act=delegate
                {
                    Process_Project(project);
                };
                if (Opts.Threaded)
                {
                    Task task=Task.Factory.StartNew(act);
                    tasks.Add(task);
                }
                else
                {
                    // When not threaded, an exception here stops the loop, and the remaining
                    // projects are left unprocessed.
                    act();
                }
            }
            // With no tasks, for example in non-threaded mode, this returns at once. An exception
            // from any task surfaces here wrapped in an AggregateException, after all tasks have
            // finished.
            Task.WaitAll(tasks.ToArray());
        }
        /// <summary>
        /// Builds a fresh list on each call. The ProjectInfo constructor throws if a listed file
        /// vanishes between the directory scan and the check.
        /// </summary>
        public ProjectInfoList Find_Test_Projects()
        {
            ProjectInfoList projects=new ProjectInfoList();
            foreach (string pathname in Directory.GetFiles(Project_Dir, "*.xml", SearchOption.AllDirectories))
            {
                ProjectInfo info=new ProjectInfo(this, pathname);
                projects.Add(info);
            }
            return projects;
        }
        /// <summary>
        /// Overwrites each project's expected directory with its current outputs. Projects found
        /// but never processed, or skipped by a handler, get a directory created but no files
        /// written.
        /// </summary>
        public void Save_New_Expected()
        {
            if (Projects==null)
            {
                throw new Exception("Must call Find_Test_Projects first before calling Resave_Project_Files");
            }
            TimingLogger.OnMiscMessage(null, "Recreating expected validation results...");
            foreach (ProjectInfo info in Projects)
            {
                ProcessingProject1EventArgs arg1=new ProcessingProject1EventArgs
                {
                    Pathname=info.Pathname,
                    Basename=info.Basename
                };
                OnProcessingProject1(arg1);
                if (arg1.Skip)
                {
                    continue;
                }
                TimingLogger.OnMiscMessage(null, info.Basename);
                GlobalData.Ensure_Dir_Exists(info.Expected_Dir);
                // Writes "<OutputID name>.txt". If a custom test's Name equals an output ID name,
                // the loop below writes the same file name and the custom text replaces the
                // built-in output.
                foreach (OutputID id in info.Outputs.Keys)
                {
                    string contents=info.Outputs[id];
                    File.WriteAllText(Path.Combine(info.Expected_Dir, id.ToString()+".txt"), contents);
                }
                foreach (string label in info.Custom_Outputs.Keys)
                {
                    string contents=info.Custom_Outputs[label];
                    File.WriteAllText(Path.Combine(info.Expected_Dir, label+".txt"), contents);
                }
            }
        }
        /// <summary>
        /// Saves each loaded design back over its source file and then normalizes the XML text.
        /// Design is set only by Process_Project, so Validate must have processed every project
        /// that is not skipped here.
        /// </summary>
        public void Resave_Project_Files()
        {
            if (Projects==null)
            {
                throw new Exception("Must call Find_Test_Projects first before calling Resave_Project_Files");
            }
            TimingLogger.OnMiscMessage(null, "Resaving all project files to eliminate changes due to schema updates");
            foreach (ProjectInfo info in Projects)
            {
                ProcessingProject1EventArgs arg1=new ProcessingProject1EventArgs
                {
                    Pathname=info.Pathname,
                    Basename=info.Basename
                };
                OnProcessingProject1(arg1);
                if (arg1.Skip)
                {
                    TimingLogger.OnMiscMessage(null, "  Skipping {0}", info.Basename);
                    continue;
                }
                TimingLogger.OnMiscMessage(null, info.Basename);
                info.Design.Save(info.Pathname, false);
                // Reads back what Save just wrote, then passes it through the XML normalizer
                // before writing it over the same file again.
                string contents=XmlSerializableClass<TimingProject>.Load_Xml_Text(info.Pathname);
                contents=ExportData<TimingProject>.Normalize_Xml_Text(contents);
                File.WriteAllText(info.Pathname, contents);
            }
        }
        /// <summary>
        /// Compares every processed project's outputs with the expected files and writes all
        /// artifacts into a new timestamped folder under Output_Top_Dir. Returns the counts
        /// together with the report path.
        /// </summary>
        public CompareResult Compare()
        {
            if (Projects==null)
            {
                throw new Exception("Must call Find_Test_Projects first before calling Resave_Project_Files");
            }
            if (string.IsNullOrEmpty(Opts.Output_Top_Dir))
            {
                throw new Exception("You must specify an Output_Top_Dir before calling this method");
            }
            GlobalData.Ensure_Dir_Exists(Opts.Output_Top_Dir);
            // The timestamp makes each run's folder distinct, which File.Copy below relies on,
            // since it throws if the destination already exists.
            Output_Dir=Path.Combine(Opts.Output_Top_Dir, ExecutionInfo.Timestamp());

            CompareResult results=new CompareResult();
            results.Output_Dir=Output_Dir;

            // For each output type, this lists the projects whose expected file for that type was
            // missing. It feeds the "<id>_differences.txt" pages built after the loop.
            Dictionary<OutputID, List<ProjectInfo>> differences=new Dictionary<OutputID, List<ProjectInfo>>();
            typeof(OutputID).GetEnumValues().Cast<OutputID>().ToList().ForEach(delegate (OutputID id)
            {
                differences[id]=new List<ProjectInfo>();
            });

            // Diff HTML accumulated per output type. The None entry collects every internal diff
            // so a single combined page can be written.
            Dictionary<OutputID, DiffContents> int_diffs=new Dictionary<OutputID, DiffContents>();
            foreach (OutputID id in typeof(OutputID).GetEnumValues())
            {
                int_diffs[id]=new DiffContents();
            }
            Dictionary<string, DiffContents> cust_diffs=new Dictionary<string, DiffContents>();
            // The empty-string key plays the same role for custom tests that None plays for
            // internal outputs: it collects all of their diffs.
            cust_diffs[""]=new DiffContents();
            foreach (CustomAPITest test in Custom_API_Tests)
            {
                cust_diffs[test.Name]=new DiffContents();
            }
            StringWriter customer_message=new StringWriter();
            foreach (ProjectInfo project_info in Projects)
            {
                TimingLogger.OnMiscMessage(null, "Comparing {0}...", project_info.Basename);

                // Internal outputs come first, sorted by enum value, then custom outputs in
                // dictionary order. The loop index i walks both lists: positions below
                // internal_ids.Length are built-in outputs, and the rest index into custom_labels.
                OutputID[] internal_ids=project_info.Outputs.Keys.OrderBy(output_id => output_id).ToArray();
                string[] custom_labels=project_info.Custom_Outputs.Keys.ToArray();

                bool differences_found=false;

                // internal part

                string project_dir_basename=Path.Combine(GlobalData.Internal_Output_Subdir, project_info.Basename);
                GlobalData.Ensure_Dir_Exists(Path.Combine(Output_Dir, project_dir_basename));
                string project_file_internal_filename=Path.Combine(project_dir_basename, "ValidationProject.xml");
                string project_file_internal_pathname=Path.Combine(Output_Dir, project_file_internal_filename);
                // The source project file is copied next to its outputs, so the output folder
                // holds everything needed to reproduce a difference.
                File.Copy(project_info.Pathname, project_file_internal_pathname);

                // Zero for a project that was skipped or never processed. Such a project writes no
                // files beyond the copied XML and is counted as the same.
                int num_outputs=internal_ids.Length+project_info.Custom_Outputs.Count;
                for (int i=0 ; i<num_outputs ; i++)
                {
                    OutputID? id=null;
                    string simple_file_label;
                    string formatted_file_label;
                    string actual_file_basename;
                    string expected_file_basename;
                    string actual_file_text;
                    string actual_file_pathname;
                    string expected_file_pathname;

                    // Built-in outputs use the enum name for file names and GetDescription for
                    // display. Custom outputs use the test name for both, and id stays null, which
                    // later routes their diffs to cust_diffs.
                    if (i<internal_ids.Length)
                    {
                        id=internal_ids[i];
                        OutputID next_id=id.Value;
                        simple_file_label=next_id.ToString();
                        formatted_file_label=next_id.GetDescription();

                        actual_file_text=project_info.Outputs[next_id];
                        expected_file_basename=next_id.ToString()+".txt";
                        expected_file_pathname=Path.Combine(project_info.Expected_Dir, expected_file_basename);

                        actual_file_basename=Path.Combine(project_dir_basename, next_id.ToString()+".txt");
                    }
                    else
                    {
                        simple_file_label=custom_labels[i-internal_ids.Length];
                        formatted_file_label=simple_file_label;

                        actual_file_text=project_info.Custom_Outputs[simple_file_label];
                        expected_file_basename=simple_file_label+".txt";
                        expected_file_pathname=Path.Combine(project_info.Expected_Dir, expected_file_basename);

                        actual_file_basename=Path.Combine(project_dir_basename, expected_file_basename);
                    }
                    // The actual text is always saved, whether or not an expected file exists, so
                    // a missing baseline can be created by copying it in.
                    actual_file_pathname=Path.Combine(Output_Dir, actual_file_basename);
                    File.WriteAllText(actual_file_pathname, actual_file_text);

                    customer_message.WriteLine("  {0}");
                    if (i==0)
                    {
                        customer_message.WriteLine("  Copied {1} internal output(s) for {2} to output folder for comparison", num_outputs, project_file_internal_filename, project_info.Basename);
                    }
                    customer_message.WriteLine("  Saved {0} for comparison (expected is {1})", actual_file_basename, formatted_file_label);

                    // A missing expected file counts as neither same nor different. For built-in
                    // outputs, the project is recorded under that id for the differences pages.
                    if (!File.Exists(expected_file_pathname))
                    {
                        if (id.HasValue)
                        {
                            differences[id.Value].Add(project_info);
                        }
                        customer_message.WriteLine("  Expected file did not exist, nothing to compare -- SKIPPING");
                    }
                    else
                    {
                        string expected_file_text_with_differences=File.ReadAllText(expected_file_pathname);
                        string actual_nolines=actual_file_text;
                        string expected_nolines=expected_file_text_with_differences;
                        // Banner lines are blanked only for this equality test. The saved actual
                        // file and both diff pages still show them, so a mismatch page can include
                        // banner lines that did not cause the mismatch.
                        if (Strip_Banner(actual_nolines)!=Strip_Banner(expected_nolines))
                        {
                            // Each mismatch produces two pages in the project's folder: "<label>
                            // actual, DIFF PROJECTS ONLY.html" from the default diff settings, and
                            // "<label> actual, DIFF ALL.html" rendered after Do_Line_Diff is
                            // turned on.
                            string diff_actual_basename=Path.Combine(GlobalData.Internal_Output_Subdir, project_info.Basename, simple_file_label+" actual, DIFF PROJECTS ONLY.html");
                            string diff_actual_pathname=Path.Combine(Output_Dir, diff_actual_basename);
                            DiffPlexUtils diff_actual=new DiffPlexUtils();
                            diff_actual.Left_Title="expected";
                            diff_actual.Right_Title="actual";
                            diff_actual.Ignore_Whitespace=false;
                            diff_actual.Diff2(expected_file_text_with_differences, actual_file_text);
                            File.WriteAllText(diff_actual_pathname, diff_actual.To_Html());

                            string diff_full_basename=Path.Combine(GlobalData.Internal_Output_Subdir, project_info.Basename, simple_file_label+" actual, DIFF ALL.html");
                            string diff_full_pathname=Path.Combine(Output_Dir, diff_full_basename);
                            // The same DiffPlexUtils instance is reused, so settings changed here
                            // stay in effect for the rendering used in the summary pages below.
                            diff_actual.Do_Line_Diff=true;
                            diff_actual.Diff2(expected_file_text_with_differences, actual_file_text);
                            File.WriteAllText(diff_full_pathname, diff_actual.To_Html());

                            // The summary pages use a third rendering of the same diff, with
                            // Include_Differences_Only turned off and headed by the project name
                            // and output label.
                            diff_actual.Include_Differences_Only=false;
                            string diff_projects_only=StringUtils.Format("<h3>{0}: {1}</h3>\r\n{2}", project_info.Basename, formatted_file_label, diff_actual.To_Html());
                            if (id.HasValue)
                            {
                                // Each internal diff is appended twice: to the combined None entry
                                // and to its own type. Custom diffs do the same with the "" entry
                                // and their own label.
                                int_diffs[ValidateDesignAPI.OutputID.None].Append(diff_projects_only);
                                int_diffs[id.Value].Append(diff_projects_only);
                            }
                            else
                            {
                                cust_diffs[""].Append(diff_projects_only);
                                cust_diffs[simple_file_label].Append(diff_projects_only);
                            }
                            customer_message.WriteLine("  Expected and actual were different.  Open {0} and {1} for details", diff_actual_basename, diff_full_basename);
                            results.Num_Tests_Different++;
                            differences_found=true;
                        }
                        else
                        {
                            results.Num_Tests_Same++;
                            customer_message.WriteLine("  OK! (Difference only in versions)");
                        }
                        customer_message.WriteLine();
                    }
                }
                // One differing output is enough to mark the whole project different.
                if (differences_found)
                {
                    results.Num_Projects_Different++;
                }
                else
                {
                    results.Num_Projects_Same++;
                }
            }

            // create the summary of internal comparisons

            string summary_html="All Projects";
            // The combined internal and custom diffs go into one "Internal_Summary" page.
            // Summary_Link disposes each DiffContents it writes, so every one is written at most
            // once.
            summary_html+=Summary_Link("", "Internal_Summary", int_diffs[OutputID.None], cust_diffs[""]);
            // The None check comes first, so Opts.Compare is never indexed with None, which it
            // does not contain. Types switched off in Opts.Compare get no summary line.
            foreach (OutputID id in int_diffs.Keys.Where(output_id => output_id!=OutputID.None && Opts.Compare[output_id]))
            {
                summary_html+=Summary_Link(id.GetDescription(), id.ToString(), int_diffs[id]);
            }
            foreach (string disp in cust_diffs.Keys.Where(key => key!=""))
            {
                summary_html+=Summary_Link(disp, disp, cust_diffs[disp]);
            }
            summary_html+="\r\n";

            // create a summary file showing differences alone for each output 

            bool any_diffs=false;
            StringWriter actual_diff_text=new StringWriter();
            actual_diff_text.WriteLine("All Projects");
            actual_diff_text.WriteLine("<PRE style='line-height: 0.5;'>");
            // Lists, per output type, the outputs of projects that had no expected file. Both the
            // summary text and a "<id>_differences.txt" page are produced only when some project
            // is listed.
            foreach (OutputID id in differences.Keys)
            {
                if (id==OutputID.None)
                {
                    continue;
                }
                StringWriter next_diff=new StringWriter();
                string description=id.GetDescription();
                string id_difference_filename=Path.Combine(GlobalData.Internal_Output_Subdir, id.ToString()+"_differences.txt");
                string id_difference_output_pathname=Path.Combine(Output_Dir, id_difference_filename);
                foreach (ProjectInfo project in differences[id])
                {
                    // A project is listed under an id only when it had that output, so the
                    // ContainsKey check passes for every listed project. HtmlUtils.Encode keeps
                    // the raw output text from being read as markup inside the PRE block.
                    if (project.Outputs.ContainsKey(id))
                    {
                        next_diff.WriteLine("  "+project.Basename+":");
                        next_diff.WriteLine("<PRE>"+HtmlUtils.Encode(project.Outputs[id])+"</PRE>");
                        next_diff.WriteLine("----");
                        any_diffs=true;
                    }
                }
                if (differences[id].Count==0)
                {
                    actual_diff_text.WriteLine("  There were no "+description+" differences.");
                }
                else
                {
                    File.WriteAllText(id_difference_output_pathname, next_diff.ToString());
                    actual_diff_text.WriteLine("  <a href='"+id_difference_filename+"'>"+description+"</a>");
                }
            }
            actual_diff_text.WriteLine("</PRE>");
            // The whole section is dropped from the report unless at least one listing was
            // written.
            string actual_diff=any_diffs ? actual_diff_text.ToString() : string.Empty;

            // create the output file

            string report_text=ResourceUtils.ValidateAPIResultsTemplate
                .Replace("@@VALIDATION_FAMILY_LABEL@@", Opts.Family_Service.Label)
                .Replace("@@VALIDATION_FAMILY_SUBDIR@@", Opts.Family_Service.API_Test_Datafile_Top_Dir.Replace("\\", "/"))
                .Replace("@@VERSION@@", ExecutionInfo.Version())
                .Replace("@@APPDATA_PATH@@", GlobalData.Repo_Top_Dir);
            // Counts are filled in after all projects are compared. Nonzero "different" counts are
            // wrapped in bold by Emphasize_If_Nonzero, for example 3 becomes "<b>3</b>".
            report_text=report_text
                .Replace("@@NUM_PROJECTS_SAME@@", results.Num_Projects_Same.ToString())
                .Replace("@@NUM_PROJECTS_DIFFERENT@@", Emphasize_If_Nonzero(results.Num_Projects_Different));
            report_text=report_text
                .Replace("@@NUM_PROJECTS@@", results.Num_Projects.ToString());
            report_text=report_text
                .Replace("@@NUM_TESTS_SAME@@", results.Num_Tests_Same.ToString())
                .Replace("@@NUM_TESTS_DIFFERENT@@", Emphasize_If_Nonzero(results.Num_Tests_Different));
            report_text=report_text
                .Replace("@@NUM_TESTS@@", results.Num_Tests.ToString());
            report_text=report_text
                .Replace("@@INTERNAL_SUMMARY@@", summary_html)
                .Replace("@@EXPECTED_ACTUAL_DIFFERENCES@@", actual_diff);
            report_text=report_text
                .Replace("@@PROJECT_DETAILS@@", customer_message.ToString());
            results.Report_Html_Filename=Path.Combine(Output_Dir, "ValidateAPI_Report.html");
            File.WriteAllText(results.Report_Html_Filename, report_text);

            return results;
        }
        private string Emphasize_If_Nonzero(int count)
        {
            return count==0 ? count.ToString() : "<b>"+count.ToString()+"</b>";
        }

        /// <summary>
        /// Deletes expected-result directories that no current test project maps to, but only those
        /// holding .txt files directly. Parent directories that only group projects are kept,
        /// because their Basename-derived paths never match and they hold no .txt files of their
        /// own.
        /// </summary>
        public void Remove_Orphaned_Expected()
        {
            ProjectInfoList project_files=Find_Test_Projects();
            // Lists all directories at any depth. A deleted directory's subdirectories are still
            // in this array and are visited afterwards.
            string[] expected_dirs=Directory.GetDirectories(Expected_Dir, "*", SearchOption.AllDirectories);
            for (int i=0 ; i<expected_dirs.Length ; i++)
            {
                string dir=expected_dirs[i];
                // Exact, case-sensitive string comparison after forward slashes are turned into
                // backslashes. Expected_Dir and the listing are both rooted at Test_Data_Dir, so
                // the two forms line up.
                if (!project_files.Any(project => project.Expected_Dir.Replace("/", "\\")==dir))
                {
                    DebugUtils.Print(dir);
                    if (Directory.GetFiles(dir, "*.txt", SearchOption.TopDirectoryOnly).Any())
                    {
                        Directory.Delete(dir, true);
                        OnOrphanedExpectedRemoved(new OrphanedExpectedRemovedEventArgs
                        {
                            Directory=dir
                        });
                    }
                }
            }
        }
        #region Events

        /// <summary>
        /// The delegate is copied to a local first, so a handler unsubscribing on another thread
        /// between the null check and the call cannot leave a null to invoke. The same pattern is
        /// used by the three raisers below.
        /// </summary>
        protected virtual void OnProcessingProject1(ProcessingProject1EventArgs e)
        {
            EventHandler<ProcessingProject1EventArgs> tmp = this.ProcessingProject1;
            if (tmp != null)
            {
                tmp(this, e);
            }
        }

        protected virtual void OnProcessingProject2(ProcessingProject2EventArgs e)
        {
            EventHandler<ProcessingProject2EventArgs> tmp = this.ProcessingProject2;
            if (tmp != null)
            {
                tmp(this, e);
            }
        }

        protected virtual void OnOrphanedExpectedRemoved(OrphanedExpectedRemovedEventArgs e)
        {
            EventHandler<OrphanedExpectedRemovedEventArgs> tmp = this.OrphanedExpectedRemoved;
            if (tmp != null)
            {
                tmp(this, e);
            }
        }

        protected virtual void OnProcessedProject(ProcessedProjectEventArgs e)
        {
            EventHandler<ProcessedProjectEventArgs> tmp = this.ProcessedProject;
            if (tmp != null)
            {
                tmp(this, e);
            }
        }
        /// <summary>
        /// Removes text that changes from run to run without reflecting a design change. The two
        /// prefix patterns are simply cut out. The others blank whole matching lines, keeping the
        /// line break, so the line count is unchanged. Example: "  UC iteration 3 done" becomes an
        /// empty line.
        /// </summary>
        private string Strip_Volatile_Lines(string text)
        {
            text=Regex.Replace(text, "^Expert text relating to", "", RegexOptions.Multiline);
            text=Regex.Replace(text, "\\(expert valmerix only\\) ", "", RegexOptions.Multiline);

            text=Regex.Replace(text, @"^((\s*)(UC iteration \d+.*))$", "", RegexOptions.IgnoreCase|RegexOptions.Multiline);
            text=Regex.Replace(text, @"^((\s*)(Using settings ).*)$", "", RegexOptions.IgnoreCase|RegexOptions.Multiline);
            text=Regex.Replace(text, @"^((\s*)(Computed reg \d+, bit \d+ = .*))$", "", RegexOptions.IgnoreCase|RegexOptions.Multiline);
            text=Regex.Replace(text, @"^((\s*)(Calculating goals\. Elapsed => .*))$", "", RegexOptions.IgnoreCase|RegexOptions.Multiline);
            text=Regex.Replace(text, @"^((\s*)(plan.*computed\.  Elapsed => .*))$", "", RegexOptions.IgnoreCase|RegexOptions.Multiline);
            return text;
        }
        /// <summary>
        /// Blanks every line whose non-blank content begins and ends with "***". Used only for the
        /// equality test in Compare.
        /// </summary>
        private string Strip_Banner(string text)
        {
            return Regex.Replace(text, @"^(\s*)(\*\*\*.*\*\*\*)(\s*)$", "", RegexOptions.Multiline);
        }

        /// <summary>
        /// Renders every enabled output for one project into info.Outputs and info.Custom_Outputs.
        /// Each output is wrapped in its own try/catch, so a failure is stored as exception text
        /// and then compared like any other output, rather than aborting the project.
        /// </summary>
        private void Process_Project(ProjectInfo info)
        {
            try
            {
                // Only the first event and the two restores run under this lock. Everything after
                // it runs concurrently across tasks when Threaded is set, so ProcessingProject2
                // and ProcessedProject handlers can run on several threads at once.
                lock (this)
                {
                    ProcessingProject1EventArgs arg1=new ProcessingProject1EventArgs
                    {
                        Pathname=info.Pathname,
                        Basename=info.Basename
                    };
                    OnProcessingProject1(arg1);
                    if (arg1.Skip)
                    {
                        TimingLogger.OnMiscMessage(null, "  Skipping {0}", info.Basename);
                        return;
                    }
                    TimingLogger.OnMiscMessage(null, "Processing {0}", info.Basename);
                    try
                    {
                        // The inner exception is wrapped with the project name and path. It
                        // propagates out of Process_Project, so it fails that task, or in
                        // non-threaded mode it stops Validate.
                        info.Design=(ISingleDeviceDesignWithPlan)TimingUtils.Restore_Design(info.Pathname);
                        info.Orig_Design=(ISingleDeviceDesignWithPlan)TimingUtils.Restore_Design(info.Pathname);
                    }
                    catch (Exception e)
                    {
                        throw new AGLException(e, "Exception while restoring design {0} from pathname {1}", info.Basename, info.Pathname);
                    }
                }
                ProcessingProject2EventArgs arg2=new ProcessingProject2EventArgs
                {
                    Pathname=info.Pathname,
                    Basename=info.Basename,
                    Design=info.Design
                };
                OnProcessingProject2(arg2);
                if (arg2.Skip)
                {
                    TimingLogger.OnMiscMessage(null, "  Skipping {0}", info.Basename);
                    return;
                }
                try
                {
                    // A design that is not ready gets a null Plan rather than a stale one. Any
                    // exception from the plan computation is swallowed below, so the outputs then
                    // show whatever state the design was left in.
                    if (info.Design.Is_Ready_To_Calculate_Plan())
                    {
                        info.Design.Compute_Freq_Plan();
                    }
                    else
                    {
                        info.Design.Plan=null;
                    }
                }
                catch (Exception)
                {
                    // just ignore any exceptions raised by the computation
                }
                {
                    if (Opts.Compare[OutputID.Report])
                    {
                        string Report;
                        try
                        {
                            DesignTextReportOpts report_options=new DesignTextReportOpts
                            {
                                Report_Mode=DesignTextReportOpts.ReportMode.Engineering,
                                Report_Use=DesignTextReportOpts.ReportUse.APITest,
                            };
                            // Engineering mode with the API-test use setting. The report text is
                            // cleaned of volatile lines before it is stored.
                            Report=Strip_Volatile_Lines(info.Design.ToDetailedString(report_options));
                        }
                        catch (Exception e)
                        {
                            Report=e.ToStringWithType();
                        }
                        info.Outputs[OutputID.Report]=Report;
                    }

                    if (Opts.Compare[OutputID.PTE_NVM])
                    {
                        string PTE_NVM;
                        string PTE_NVM_Pathname=string.Empty;
                        try
                        {
                            // The export goes through a temporary file that is deleted afterwards,
                            // even when the export throws, as long as the file name was obtained.
                            PTE_NVM_Pathname=Path.GetTempFileName();
                            // This changes the design object itself. OPN_Grade keeps this value
                            // for every output generated after this point.
                            info.Design.OPN_Grade=info.Design.OPN_Grade_For_API_Test;
                            info.Design.Export_For_PTE(PTE_NVM_Pathname);
                            PTE_NVM=Strip_Volatile_Lines(File.ReadAllText(PTE_NVM_Pathname));
                            // With Singleline, "." also matches line breaks and the match is
                            // greedy, so everything from the first "//" through the last "//" in
                            // the file is removed in one piece.
                            PTE_NVM=Regex.Replace(PTE_NVM, @"(//+.*//+)", "", RegexOptions.Singleline);
                            // Without Multiline, "^" anchors only at the start of the text, so
                            // this and the next replacement remove at most one leading
                            // CRLF-terminated line each.
                            PTE_NVM=Regex.Replace(PTE_NVM, @"^(\*\*\*.*\*\*\*)\r\n", "", RegexOptions.Singleline);
                            PTE_NVM=Regex.Replace(PTE_NVM, @"^(BradeFen AN.*Timing CalC)\r\n", "", RegexOptions.Singleline);
                        }
                        catch (Exception e)
                        {
                            PTE_NVM=e.ToStringWithType();
                        }
                        info.Outputs[OutputID.PTE_NVM]=PTE_NVM;
                        if (!string.IsNullOrEmpty(PTE_NVM_Pathname))
                        {
                            GlobalData.SafeDelete(PTE_NVM_Pathname, true);
                        }
                    }

                    if (Opts.Compare[OutputID.CustomerRegistersExport])
                    {
                        string RegistersDump;
                        try
                        {
                            ExportRegistersOptions rd_opts=new ExportRegistersOptions
                            {
                                Include_Header=false,
                                Include_Config_Load_Writes=true,
                                Target=DeviceTarget.CustomerVolatile,
                            };
                            RegistersDump=info.Design.Export_Registers_Dump(rd_opts);
                        }
                        catch (Exception e)
                        {
                            RegistersDump=e.ToStringWithType();
                        }
                        info.Outputs[OutputID.CustomerRegistersExport]=RegistersDump;
                    }
                    if (Opts.Compare[OutputID.CustomerRegisterExportDuplicate])
                    {
                        string RegistersDump;
                        try
                        {
                            ExportRegistersOptions rd_opts=new ExportRegistersOptions
                            {
                                Include_Header=false,
                                Include_Config_Load_Writes=true,
                                Target=DeviceTarget.CustomerVolatile,
                            };
                            RegistersDump=info.Design.Export_Registers_Dump(rd_opts);
                            StringWriter sw=new StringWriter();
                            sw.WriteLine("Duplicate registers in export, if any\r\n");
                            Dictionary<string, int> seen=new Dictionary<string, int>();
                            HashSet<string> duplicates=new HashSet<string>();
                            List<int> duplicate_indices=new List<int>();
                            // Only lines beginning with "0x" are examined. Such a line without a
                            // comma makes the split index fail, and the output becomes the
                            // exception text.
                            string[] lines=RegistersDump.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
                            int linenum=0;
                            foreach (string ln in lines)
                            {
                                linenum++;
                                if (ln.StartsWith("0x"))
                                {
                                    string reg=ln.Split(',')[0];
                                    string value=ln.Split(',')[1];
                                    // The second occurrence of a register records both the first
                                    // index and its own. Later occurrences fall through to the
                                    // final branch and add only their own index.
                                    if (seen.ContainsKey(reg) && !duplicates.Contains(reg))
                                    {
                                        duplicate_indices.Add(seen[reg]);
                                        duplicate_indices.Add(linenum-1);
                                        duplicates.Add(reg);
                                    }
                                    else if (!seen.ContainsKey(reg))
                                    {
                                        // Stored indices are zero-based. The report adds one when
                                        // printing.
                                        seen[reg]=linenum-1;
                                    }
                                    else
                                    {
                                        duplicate_indices.Add(linenum-1);
                                    }
                                }
                            }
                            if (duplicates.Count==0)
                            {
                                sw.WriteLine("NONE");
                            }
                            else
                            {
                                duplicate_indices.Sort();
                                // The list always has at least two entries here and its largest
                                // index is at least 1, so Log10 is finite. For indices below 10
                                // the pad width is 20, and PadLeft only pads lines shorter than
                                // that.
                                int max_linenum=(int)Math.Log10(duplicate_indices[duplicate_indices.Count-1])+20;
                                foreach (int dup_i in duplicate_indices)
                                {
                                    string[] parts=lines[dup_i].Split(',');
                                    string value=parts[1];
                                    string reg=parts[0];
                                    sw.WriteLine(string.Format("Line {0} is duplicate of {1}--{0} has value of {2}", dup_i+1, reg, value).PadLeft(max_linenum));
                                }
                            }
                            RegistersDump=sw.ToString();
                            info.Outputs[OutputID.CustomerRegisterExportDuplicate]=RegistersDump;
                        }
                        catch (Exception e)
                        {
                            RegistersDump=e.ToStringWithType();
                            info.Outputs[OutputID.CustomerRegisterExportDuplicate]=RegistersDump;
                        }
                    }

                    // Exports all user registers in settings form, with no header, for the
                    // customer volatile target.
                    if (Opts.Compare[OutputID.CustomerSettingsExport])
                    {
                        string SettingsDump;
                        try
                        {
                            ExportSettingsOptions rd_opts=new ExportSettingsOptions
                            {
                                Include_Header=false,
                                Mode=ExportRegistersModeID.AllUserRegisters,
                                Target=DeviceTarget.CustomerVolatile,
                            };
                            SettingsDump=info.Design.Export_Settings_Dump(rd_opts);
                        }
                        catch (Exception e)
                        {
                            SettingsDump=e.ToStringWithType();
                        }
                        info.Outputs[OutputID.CustomerSettingsExport]=SettingsDump;
                    }
                    // Saves the design to a temporary file and reloads it as XML, so the output
                    // reflects what Save writes rather than the file on disk. The temporary file
                    // is deleted in the finally block below.
                    if (Opts.Compare[OutputID.ProjectXML])
                    {
                        string ProjectXML;
                        try
                        {
                            string temp_pathname=null;
                            try
                            {
                                temp_pathname=Path.GetTempFileName();
                                info.Design.Save(temp_pathname, false);
                                XmlDocument doc=new XmlDocument();
                                doc.Load(temp_pathname);

                                // Strip out program path and run time, which change a lot

                                XmlElement root=doc.GetElementsByTagName("timing_project")[0] as XmlElement;
                                try
                                {
                                    // Takes the first execution_info element found anywhere under
                                    // the root. If there is none, or removal throws, the exception
                                    // is swallowed and the document is kept as is.
                                    root.RemoveChild(root.GetElementsByTagName("execution_info")[0]);
                                }
                                catch { }
                                // Merged sub-projects carry their own execution details. Each
                                // removal is tried on its own, and a failing removal is swallowed,
                                // leaving that element in place.
                                foreach (XmlNode node in root.SelectNodes("./merge_entry/timing_project"))
                                {
                                    if (node!=null)
                                    {
                                        string[] remove_attributes=new[] {
                                            "execution_info/executable_filename",
                                            "execution_info/user_logon_name",
                                            "execution_info/robot_username",
                                            "execution_info/run_time"
                                        };
                                        foreach (string selectSingleNode in remove_attributes)
                                        {
                                            try
                                            {
                                                XmlNode bbb=node.RemoveChild(node.SelectSingleNode(selectSingleNode));
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                }

                                // Formats from the timing_project element, not the whole document.
                                ProjectXML=XmlUtils.Format_Element(root);
                            }
                            finally
                            {
                                if (!string.IsNullOrEmpty(temp_pathname))
                                {
                                    File.Delete(temp_pathname);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            ProjectXML=e.ToStringWithType();
                        }
                        info.Outputs[OutputID.ProjectXML]=ProjectXML;
                    }
                    // Custom tests receive the design after all the built-in exports above,
                    // including the OPN_Grade change.
                    foreach (CustomAPITest test in Custom_API_Tests)
                    {
                        string Result;
                        try
                        {
                            Result=test.Test(info.Design);
                        }
                        catch (Exception e)
                        {
                            Result=e.ToStringWithType();
                        }
                        info.Custom_Outputs[test.Name]=Result;
                    }
                    // Raised only for projects that were not skipped. Outputs is passed by
                    // reference, so handler changes carry into Compare and Save_New_Expected.
                    ProcessedProjectEventArgs arg3=new ProcessedProjectEventArgs
                    {
                        Pathname=info.Pathname,
                        Basename=info.Basename,
                        Design=info.Design,
                        Outputs=info.Outputs
                    };
                    OnProcessedProject(arg3);
                    // Forces a full collection after each project to reclaim the large design
                    // objects before the next one loads.
                    GC.Collect(2);
                }
            }
            finally
            {
                // Runs on every path, including skips and restore failures. If Design was never
                // loaded, Family_ID is null, the condition holds, and both null-conditional calls
                // do nothing. Designs whose Family_ID is Si538x_4x are not disposed.
                if (info.Design?.Family_ID!=PartFamilyID.Si538x_4x)
                {
                    ((IDisposable)info.Design)?.Dispose();
                    ((IDisposable)info.Orig_Design)?.Dispose();
                }
            }
        }
        /// <summary>
        /// Returns one summary line for the report. If any of the given accumulators holds data,
        /// they are all written into "&lt;Internal_Output_Subdir&gt;/&lt;name&gt;.html" and the
        /// line is a link labelled with label. Otherwise it is plain "No &lt;label&gt; mismatches"
        /// text.
        /// </summary>
        private string Summary_Link(string label, string name, params DiffContents[] contents)
        {
            if (contents.Any(c => c.Has_Contents))
            {
                string filename=Path.Combine(GlobalData.Internal_Output_Subdir, name+".html");
                string pathname=Path.Combine(Output_Dir, filename);
                Write_Diff_File(pathname, contents);
                return "<a href='"+filename+"'>"+label+"</a><br/>";
            }
            return "No "+label+" mismatches<br/>";
        }
        /// <summary>
        /// Each accumulator gets its own header and footer pair in the same file. Accumulators
        /// without contents add only that empty pair.
        /// </summary>
        private void Write_Diff_File(string pathname, params DiffContents[] contents)
        {
            DiffPlexUtils diff=new DiffPlexUtils();
            diff.AutoFlush=false;
            using (StreamWriter writer=File.CreateText(pathname))
            {
                foreach (DiffContents cnts in contents)
                {
                    writer.Write(diff.Html_Header());
                    cnts.Write_To(writer);
                    // Write_To has already closed this accumulator's writer. Dispose then deletes
                    // its temporary file, so an accumulator can be written once only.
                    cnts.Dispose();
                    writer.Write(diff.Html_Footer());
                }
            }
        }
        #endregion
        /// <summary>
        /// Collects diff HTML in a temporary file instead of memory, because one entry can gather
        /// diffs from every project. The file is created lazily on the first Append.
        /// </summary>
        private class DiffContents : IDisposable
        {
            string temp_pathname;
            TextWriter writer;

            public DiffContents()
            {
            }
            /// <summary>
            /// The first call creates the temporary file. Appending after Write_To would write to a
            /// closed writer and throw.
            /// </summary>
            public void Append(string text)
            {
                if (writer==null)
                {
                    temp_pathname=Path.GetTempFileName();
                    writer=File.CreateText(temp_pathname);
                }
                writer.Write(text);
            }
            /// <summary>
            /// True once anything has been appended, even an empty string, and stays true until
            /// Dispose.
            /// </summary>
            public bool Has_Contents
            {
                get { return writer!=null; }
            }
            /// <summary>
            /// Safe to call more than once, since the writer is nulled after the first call. A
            /// never-used instance has nothing to release.
            /// </summary>
            public void Dispose()
            {
                if (writer!=null)
                {
                    writer.Close();
                    writer=null;
                    GlobalData.SafeDelete(temp_pathname, true);
                }
            }
            /// <summary>
            /// Closing first flushes buffered text to the temporary file, so the copy into
            /// destination is complete.
            /// </summary>
            public void Write_To(TextWriter destination)
            {
                if (!Has_Contents)
                {
                    return;
                }
                writer.Close();
                GlobalData.Append_File_To_Writer(temp_pathname, destination, true);
            }
        }
    }
}
