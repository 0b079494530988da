/*
 * Runs command-line regression tests found under a repository data folder and compares their
 * outputs with stored expected results. The constructor derives the test and expected roots from
 * the options. Validate finds each test folder (one holding the commands file plus matching
 * project files), runs its commands as external processes into a per-test temp folder and
 * normalizes what they write. Validate must run before Save_New_Expected, which copies those
 * outputs into the expected tree, or Compare, which diffs them file by file and writes HTML pages
 * and a report. Remove_Orphaned_Expected deletes unmatched expected folders that hold a commands
 * file, and events let callers skip tests or watch progress.
 */
using A;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Com.ValmeRix.Timing.Device.Misc
{
	public class ValidateCLI
	{
		/// <summary>
		/// Settings read by the constructor and later by Validate, Compare and
		/// Remove_Orphaned_Expected; Family_Service and a non-empty Output_Top_Dir are required, or
		/// the constructor throws.
		/// </summary>
		public class ValidateOptions
		{
			public string Output_Top_Dir;

			public PartFamilyService Family_Service;

			/// <summary>
			/// When true, Validate starts one task per test, so processing events can be raised on
			/// worker threads at the same time.
			/// </summary>
			public bool Threaded = true;

			public string Commands_File_Name = LN.ZZ(97730);
		}

		public class ProcessingTestEventArgs : EventArgs
		{
			public TestInfo Test;

			/// <summary>
			/// A ProcessingTest handler sets this to make Validate_Single or Save_New_Expected pass
			/// over the test.
			/// </summary>
			public bool Skip;
		}

		public class ProcessedTestEventArgs : EventArgs
		{
			public TestInfo Test;
		}

		public class OrphanedExpectedRemovedEventArgs : EventArgs
		{
			public string Directory;
		}

		/// <summary>
		/// One discovered test: its folder, the command lines read from its commands file, the
		/// project files beside it, and where its results and expected outputs live.
		/// </summary>
		public class TestInfo
		{
			private string path;

			private string commands_path;

			private List<string> commands;

			private string relative_directory_path;

			private string results_tmp_dir;

			private string expected_dir;

			private List<string> project_files;

			/// <summary>
			/// Set only when Validate_Single gets through every command and normalization step;
			/// Compare ignores tests where it is still false, so skipped or failed tests add
			/// nothing to the counts.
			/// </summary>
			internal bool executed_test;

			public string Path
			{
				get
				{
					return path;
				}
				set
				{
					path = value;
				}
			}

			public string Commands_Path
			{
				get
				{
					return commands_path;
				}
				private set
				{
					commands_path = value;
				}
			}

			public List<string> Commands
			{
				get
				{
					return commands;
				}
				private set
				{
					commands = value;
				}
			}

			public string Relative_Directory_Path
			{
				get
				{
					return relative_directory_path;
				}
				set
				{
					relative_directory_path = value;
				}
			}

			public string Results_Tmp_Directory
			{
				get
				{
					return results_tmp_dir;
				}
				set
				{
					results_tmp_dir = value;
				}
			}

			public string Expected_Dir
			{
				get
				{
					return expected_dir;
				}
				private set
				{
					expected_dir = value;
				}
			}

			public List<string> Project_Files
			{
				get
				{
					return project_files;
				}
				private set
				{
					project_files = value;
				}
			}

			/// <summary>
			/// Reads the commands file at once, so constructing a TestInfo throws if that file
			/// cannot be read.
			/// </summary>
			public TestInfo(ValidateCLI validator, string directory, string relative_directory_path, string expected_path)
			{
				Path = directory;
				Relative_Directory_Path = relative_directory_path;
				// Built by string concatenation rather than Path.Combine, so the joining text
				// supplied by LN.ZZ sits between the folder and the file name.
				Commands_Path = directory + LN.ZZ(58200) + validator.Commands_File_Name;
				Expected_Dir = System.IO.Path.Combine(expected_path, Relative_Directory_Path);
				Commands = new List<string>();
				Project_Files = new List<string>();
				Init();
			}

			/// <summary>
			/// Keeps lines in file order; lines starting with the prefix are dropped and empty
			/// lines are skipped.
			/// </summary>
			private void Init()
			{
				string[] array = System.IO.File.ReadAllLines(Commands_Path);
				foreach (string text in array)
				{
					// The prefix test runs on the untrimmed line, so an indented line starting
					// with that prefix after spaces is kept as a command.
					if (!text.StartsWith(LN.ZZ(18469)))
					{
						// A line of only spaces passes this check and is added as an empty string
						// after trimming.
						if (!string.IsNullOrEmpty(text))
						{
							Commands.Add(text.Trim());
						}
					}
				}
			}
		}

		private class TestInfoList : List<TestInfo>
		{
		}

		/// <summary>
		/// Totals filled in by Compare. The test counters count compared result files, not tests,
		/// so one project with three differing files adds three to Num_Tests_Different.
		/// </summary>
		public class CompareResult
		{
			private string output_dir;

			private string report_html_filename;

			private int num_projects_same;

			private int num_projects_different;

			private int num_tests_same;

			private int num_tests_different;

			public string Output_Dir
			{
				get
				{
					return output_dir;
				}
				internal set
				{
					output_dir = value;
				}
			}

			public string Report_Html_Filename
			{
				get
				{
					return report_html_filename;
				}
				internal set
				{
					report_html_filename = value;
				}
			}

			public int Num_Projects_Same
			{
				get
				{
					return num_projects_same;
				}
				internal set
				{
					num_projects_same = value;
				}
			}

			public int Num_Projects_Different
			{
				get
				{
					return num_projects_different;
				}
				internal set
				{
					num_projects_different = value;
				}
			}

			/// <summary>
			/// Derived on each read; with 4 same and 1 different it returns 5.
			/// </summary>
			public int Num_Projects
			{
				get
				{
					return Num_Projects_Different + Num_Projects_Same;
				}
			}

			public int Num_Tests_Same
			{
				get
				{
					return num_tests_same;
				}
				internal set
				{
					num_tests_same = value;
				}
			}

			public int Num_Tests_Different
			{
				get
				{
					return num_tests_different;
				}
				internal set
				{
					num_tests_different = value;
				}
			}

			public int Num_Tests
			{
				get
				{
					return Num_Tests_Same + Num_Tests_Different;
				}
			}
		}

		private EventHandler<ProcessingTestEventArgs> processingTest;

		private EventHandler<ProcessedTestEventArgs> processedTest;

		private EventHandler<OrphanedExpectedRemovedEventArgs> orphanedExpectedRemoved;

		/// <summary>
		/// Each accessor swaps the delegate with a compare-and-exchange loop: if another thread
		/// changed the field between the read and the exchange, the loop retries with the newer
		/// value, so no subscription is lost.
		/// </summary>
		public event EventHandler<ProcessingTestEventArgs> ProcessingTest
		{
			add
			{
				EventHandler<ProcessingTestEventArgs> eventHandler = this.processingTest;
				EventHandler<ProcessingTestEventArgs> eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler<ProcessingTestEventArgs> value2 = (EventHandler<ProcessingTestEventArgs>)Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange(ref this.processingTest, value2, eventHandler2);
				}
				while ((object)eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler<ProcessingTestEventArgs> eventHandler = this.processingTest;
				EventHandler<ProcessingTestEventArgs> eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler<ProcessingTestEventArgs> value2 = (EventHandler<ProcessingTestEventArgs>)Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange(ref this.processingTest, value2, eventHandler2);
				}
				while ((object)eventHandler != eventHandler2);
			}
		}

		public event EventHandler<ProcessedTestEventArgs> ProcessedTest
		{
			add
			{
				EventHandler<ProcessedTestEventArgs> eventHandler = this.processedTest;
				EventHandler<ProcessedTestEventArgs> eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler<ProcessedTestEventArgs> value2 = (EventHandler<ProcessedTestEventArgs>)Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange(ref this.processedTest, value2, eventHandler2);
				}
				while ((object)eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler<ProcessedTestEventArgs> eventHandler = this.processedTest;
				EventHandler<ProcessedTestEventArgs> eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler<ProcessedTestEventArgs> value2 = (EventHandler<ProcessedTestEventArgs>)Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange(ref this.processedTest, value2, eventHandler2);
				}
				while ((object)eventHandler != eventHandler2);
			}
		}

		public event EventHandler<OrphanedExpectedRemovedEventArgs> OrphanedExpectedRemoved
		{
			add
			{
				EventHandler<OrphanedExpectedRemovedEventArgs> eventHandler = this.orphanedExpectedRemoved;
				EventHandler<OrphanedExpectedRemovedEventArgs> eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler<OrphanedExpectedRemovedEventArgs> value2 = (EventHandler<OrphanedExpectedRemovedEventArgs>)Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange(ref this.orphanedExpectedRemoved, value2, eventHandler2);
				}
				while ((object)eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler<OrphanedExpectedRemovedEventArgs> eventHandler = this.orphanedExpectedRemoved;
				EventHandler<OrphanedExpectedRemovedEventArgs> eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler<OrphanedExpectedRemovedEventArgs> value2 = (EventHandler<OrphanedExpectedRemovedEventArgs>)Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange(ref this.orphanedExpectedRemoved, value2, eventHandler2);
				}
				while ((object)eventHandler != eventHandler2);
			}
		}

		public string Commands_File_Name
		{
			get;
			private set;
		}

		public string Output_Dir
		{
			get;
			private set;
		}

		public ValidateOptions Opts
		{
			get;
			private set;
		}

		internal readonly string Api_Datafile_Top_Dir;

		protected readonly string Test_Dir;

		protected readonly string Expected_Dir;

		protected readonly string Top_Dir;

		/// <summary>
		/// Filled by Validate; Save_New_Expected and Compare throw while it is still null.
		/// </summary>
		private TestInfoList tests;

		public ValidateCLI(ValidateOptions opts)
		{
			if (opts.Family_Service == null)
			{
				throw new ArgumentNullException(LN.ZZ(60031));
			}
			if (string.IsNullOrEmpty(opts.Output_Top_Dir))
			{
				throw new ArgumentNullException(LN.ZZ(60070));
			}
			// All derived folders hang off the repository top folder plus the family's data
			// folder, so the test and expected roots sit side by side under Api_Datafile_Top_Dir.
			Top_Dir = RepoPaths.Repo_Top_Dir;
			Api_Datafile_Top_Dir = System.IO.Path.Combine(Top_Dir, opts.Family_Service.API_Test_Datafile_Top_Dir);
			Opts = opts;
			Test_Dir = System.IO.Path.Combine(Api_Datafile_Top_Dir, LN.ZZ(60109));
			Expected_Dir = System.IO.Path.Combine(Api_Datafile_Top_Dir, LN.ZZ(60128));
			Commands_File_Name = opts.Commands_File_Name;
		}

		/// <summary>
		/// Rediscovers the tests on each call and replaces the list, discarding any earlier run's
		/// results.
		/// </summary>
		public void Validate()
		{
			tests = Get_Tests_Infos();
			List<Task> list = new List<Task>();
			foreach (TestInfo test in tests)
			{
				Action action = delegate
				{
					Validate_Single(test);
				};
				// In threaded mode the list of tasks is awaited below; otherwise each test runs
				// inline and the list stays empty, so WaitAll returns at once.
				if (Opts.Threaded)
				{
					Task item = Task.Factory.StartNew(action);
					list.Add(item);
				}
				else
				{
					action();
				}
			}
			// A fault in any task surfaces here as an AggregateException after all tasks end; in
			// inline mode the first exception stops the loop and later tests do not run.
			Task.WaitAll(list.ToArray());
		}

		private void On_Processing_Test(ProcessingTestEventArgs e)
		{
			this.processingTest?.Invoke(this, e);
		}

		private void On_Processed_Test(ProcessedTestEventArgs e)
		{
			this.processedTest?.Invoke(this, e);
		}

		/// <summary>
		/// Copies each test's temp results folder into the matching expected folder, making the
		/// latest run the new baseline.
		/// </summary>
		public void Save_New_Expected()
		{
			if (tests == null)
			{
				throw new Exception(LN.ZZ(55337));
			}
			TimingLogger.OnMiscMessage((USBXpressDevice)null, LN.ZZ(55398));
			foreach (TestInfo test in tests)
			{
				ProcessingTestEventArgs processingTestEventArgs = new ProcessingTestEventArgs();
				processingTestEventArgs.Test = test;
				On_Processing_Test(processingTestEventArgs);
				// It does not check executed_test, so it copies whatever Results_Tmp_Directory
				// points to for every test that is not skipped.
				if (!processingTestEventArgs.Skip)
				{
					TimingLogger.OnMiscMessage((USBXpressDevice)null, test.Relative_Directory_Path);
					IOUtils.Copy_Directory(test.Results_Tmp_Directory, System.IO.Path.Combine(Expected_Dir, test.Relative_Directory_Path));
				}
			}
		}

		/// <summary>
		/// Writes every result file and its diffs under a new timestamped folder inside
		/// Output_Top_Dir, then builds a summary page and a report from a template, returning the
		/// counts.
		/// </summary>
		public CompareResult Compare()
		{
			if (tests == null)
			{
				throw new Exception(LN.ZZ(55337));
			}
			if (string.IsNullOrEmpty(Opts.Output_Top_Dir))
			{
				throw new Exception(LN.ZZ(55457));
			}
			IOUtils.Create_Directory(Opts.Output_Top_Dir);
			HtmlDiffWriter _hWriter = new HtmlDiffWriter();
			_hWriter.Indent_String = LN.ZZ(55524);
			_hWriter.Line_Break = LN.ZZ(55541);
			_hWriter.Is_SUT_CLE = false;
			CompareResult compareResult = new CompareResult();
			// A fresh timestamped folder per call keeps earlier reports.
			Output_Dir = (compareResult.Output_Dir = System.IO.Path.Combine(Opts.Output_Top_Dir, SystemUtils.Get_Timestamp_String()));
			TextBuilder details = new TextBuilder();
			TextBuilder summary = new TextBuilder(LN.ZZ(55554));
			foreach (TestInfo test in tests)
			{
				// Skipped tests and tests whose run threw are left out of every count and page.
				if (!test.executed_test)
				{
					continue;
				}
				TextBuilder snippedDiffs = new TextBuilder();
				TextBuilder fullDiffs = new TextBuilder();
				TimingLogger.OnMiscMessage((USBXpressDevice)null, LN.ZZ(56774), test.Relative_Directory_Path);
				summary.Append_Format(LN.ZZ(56807), test.Relative_Directory_Path);
				// The results come from the temp folder Validate_Single filled; expected files are
				// looked up by the same file name under the expected tree.
				string[] files = Directory.GetFiles(System.IO.Path.Combine(test.Results_Tmp_Directory));
				string text = System.IO.Path.Combine(Output_Dir, LN.ZZ(56856), test.Relative_Directory_Path);
				// The relative form is used for links inside the report, which sits in Output_Dir,
				// while the absolute form is used for writing files.
				string text2 = System.IO.Path.Combine(LN.ZZ(56856), test.Relative_Directory_Path);
				IOUtils.Create_Directory(text);
				bool flag = false;
				for (int i = 0; i < files.Length; i++)
				{
					details.Append_Format(LN.ZZ(41187));
					string text3 = files[i];
					string fileName = System.IO.Path.GetFileName(text3);
					if (fileName == null)
					{
						continue;
					}
					string text4 = System.IO.Path.Combine(text, fileName);
					string text5 = System.IO.Path.Combine(Expected_Dir, test.Relative_Directory_Path, fileName);
					IOUtils.Safe_Copy_File(text3, text4);
					string p = Get_Text_From_File(text4);
					// The test header is written once, before the first file; its count is
					// files.Length + 1, so three result files show as 4.
					if (i == 0)
					{
						details.Append_Format(LN.ZZ(56871), files.Length + 1, System.IO.Path.Combine(text, Opts.Commands_File_Name), test.Relative_Directory_Path);
						foreach (string project_file in test.Project_Files)
						{
							details.Append_Format(LN.ZZ(56972), project_file, System.IO.Path.GetFileName(project_file));
						}
						details.Append_Format(LN.ZZ(57011));
					}
					details.Append_Format(LN.ZZ(57022), text4, fileName);
					// A missing expected file is noted and skipped: it counts as neither same nor
					// different and the closing text at the end of the loop body is not appended.
					if (!File.Exists(text5))
					{
						details.Append_Format(LN.ZZ(57079));
						continue;
					}
					string inputB = Get_Text_From_File(text5);
					// Both sides pass through the same stripping before comparison, so only
					// differences left after removing those pattern matches count.
					if (Rem_Whitespace(p) != Rem_Whitespace(inputB))
					{
						// Each differing file gets two pages from the shared writer: one with
						// unchanged parts kept and one with them snipped; the flags set before
						// each Get_Html call choose what that call returns.
						string text6 = fileName + LN.ZZ(57162);
						string text7 = System.IO.Path.Combine(text, text6);
						string text8 = System.IO.Path.Combine(text2, text6);
						_hWriter.Highlight_Changes = true;
						_hWriter.Snip_Unchanged = false;
						_hWriter.Format = true;
						_hWriter.Writeln_Diff_Section(inputB, p);
						File.WriteAllText(text7, _hWriter.Get_Html());
						text6 = fileName + LN.ZZ(57183);
						string text9 = System.IO.Path.Combine(text, text6);
						string arg = System.IO.Path.Combine(text2, text6);
						_hWriter.Snip_Unchanged = true;
						_hWriter.Writeln_Diff_Section(inputB, p);
						File.WriteAllText(text9, _hWriter.Get_Html());
						details.Append_Format(LN.ZZ(57212), text8, arg);
						compareResult.Num_Tests_Different++;
						_hWriter.Highlight_Changes = false;
						snippedDiffs.Append_Format(LN.ZZ(57440), test.Relative_Directory_Path, fileName, _hWriter.Get_Html());
						summary.Append_Format(LN.ZZ(57493), fileName, _hWriter.Get_Html());
						_hWriter.Snip_Unchanged = false;
						fullDiffs.Append_Format(LN.ZZ(57440), test.Relative_Directory_Path, fileName, _hWriter.Get_Html());
						flag = true;
					}
					else
					{
						details.Append_Format(LN.ZZ(57548));
						compareResult.Num_Tests_Same++;
					}
					details.Append_Format(LN.ZZ(40217));
				}
				details.Append_Format(LN.ZZ(57593));
				// A project counts as different if at least one of its files differed; it then
				// gets combined full and snipped pages built from the accumulated fragments.
				if (flag)
				{
					string text10 = System.IO.Path.Combine(text, LN.ZZ(57676));
					string arg2 = System.IO.Path.Combine(text2, LN.ZZ(57676));
					string text11 = System.IO.Path.Combine(text, LN.ZZ(57183));
					string arg3 = System.IO.Path.Combine(text2, LN.ZZ(57183));
					_hWriter.Format = false;
					string contents = _hWriter.Get_Html_Header() + fullDiffs.ToString() + _hWriter.Get_Html_Footer();
					File.WriteAllText(text10, contents);
					contents = _hWriter.Get_Html_Header() + snippedDiffs.ToString() + _hWriter.Get_Html_Footer();
					File.WriteAllText(text11, contents);
					details.Append_Format(LN.ZZ(57212), arg2, arg3);
					compareResult.Num_Projects_Different++;
				}
				else
				{
					details.Append_Format(LN.ZZ(57695));
					summary.Append_Format(LN.ZZ(57744));
					compareResult.Num_Projects_Same++;
				}
			}
			// The summary page sits at the top of Output_Dir and is linked from the status text by
			// its file name.
			string text12 = LN.ZZ(57817);
			string text13 = System.IO.Path.Combine(Output_Dir, text12);
			_hWriter.Format = false;
			string contents2 = _hWriter.Get_Html_Header() + summary.ToString() + _hWriter.Get_Html_Footer();
			File.WriteAllText(text13, contents2);
			TextBuilder status = new TextBuilder(LN.ZZ(57846));
			// The status wording depends only on whether any file differed; missing expected files
			// do not change it.
			if (compareResult.Num_Tests_Different > 0)
			{
				status.Append_Format(LN.ZZ(57949));
			}
			else
			{
				status.Append_Format(LN.ZZ(58008));
			}
			status.Append_Format(LN.ZZ(58057), text12);
			// Fills the placeholders of the report template in sequence; Rem_Zero marks non-zero
			// difference counts, while the same counts show as plain numbers.
			string value = Resources.ValidateCLIResultsTemplate.Replace(LN.ZZ(58164), Opts.Family_Service.Label).Replace(LN.ZZ(58181), Opts.Family_Service.API_Test_Datafile_Top_Dir.Replace(LN.ZZ(58200), LN.ZZ(9885))).Replace(LN.ZZ(58203), SystemUtils.Get_Computer_Email_Address())
				.Replace(LN.ZZ(58226), RepoPaths.Repo_Top_Dir)
				.Replace(LN.ZZ(58241), compareResult.Num_Projects_Same.ToString())
				.Replace(LN.ZZ(58272), Rem_Zero(compareResult.Num_Projects_Different))
				.Replace(LN.ZZ(58303), compareResult.Num_Projects.ToString())
				.Replace(LN.ZZ(58336), compareResult.Num_Tests_Same.ToString())
				.Replace(LN.ZZ(58367), Rem_Zero(compareResult.Num_Tests_Different))
				.Replace(LN.ZZ(58398), compareResult.Num_Tests.ToString())
				.Replace(LN.ZZ(58431), status.ToString())
				.Replace(LN.ZZ(58454), details.ToString());
			// The report path is stored on the result before writing so callers can open it.
			File.WriteAllText(compareResult.Report_Html_Filename = System.IO.Path.Combine(Output_Dir, LN.ZZ(58483)), value);
			return compareResult;
		}

		/// <summary>
		/// Rediscovers tests itself, so it does not need Validate; a folder under the expected root
		/// is deleted only when no test maps to it and it holds the commands file at its top level.
		/// </summary>
		public void Remove_Orphaned_Expected()
		{
			TestInfoList testInfoList = Get_Tests_Infos();
			string[] directories = Directory.GetDirectories(Expected_Dir, LN.ZZ(58504), System.IO.SearchOption.AllDirectories);
			for (int i = 0; i < directories.Length; i++)
			{
				string expected_dir = directories[i];
				// Each test's Expected_Dir goes through a character substitution before matching
				// the enumerated path exactly; text differences such as letter case are not
				// treated as matches.
				if (!testInfoList.Any((TestInfo test) => test.Expected_Dir.Replace(LN.ZZ(9885), LN.ZZ(58200)) == expected_dir))
				{
					DebugLog.Write(expected_dir);
					// Folders without their own commands file, such as parents of test folders,
					// are kept.
					if (Directory.GetFiles(expected_dir, Opts.Commands_File_Name, System.IO.SearchOption.TopDirectoryOnly).Any())
					{
						Directory.Delete(expected_dir, recursive: true);
						On_Orphaned_Expected_Removed(new OrphanedExpectedRemovedEventArgs
						{
							Directory = expected_dir
						});
					}
				}
			}
		}

		private void On_Orphaned_Expected_Removed(OrphanedExpectedRemovedEventArgs e)
		{
			this.orphanedExpectedRemoved?.Invoke(this, e);
		}

		/// <summary>
		/// Returns zero as plain text and wraps any other value in a fixed prefix and suffix, so 3
		/// becomes prefix + "3" + suffix.
		/// </summary>
		private string Rem_Zero(int val)
		{
			if (val == 0)
			{
				return val.ToString();
			}
			return LN.ZZ(58507) + val + LN.ZZ(52279);
		}

		/// <summary>
		/// Removes every match of a fixed pattern; used on both sides of each comparison.
		/// </summary>
		private string Rem_Whitespace(string input)
		{
			return Regex.Replace(input, LN.ZZ(58546), "");
		}

		/// <summary>
		/// Throws if the test root is missing. Every commands file found at any depth becomes a
		/// test, provided its folder holds at least one file matching the project pattern; other
		/// folders are skipped silently.
		/// </summary>
		private TestInfoList Get_Tests_Infos()
		{
			TestInfoList testInfoList = new TestInfoList();
			if (!Directory.Exists(Test_Dir))
			{
				throw new TimingException(LN.ZZ(58553), Test_Dir);
			}
			string[] files = Directory.GetFiles(Test_Dir, Commands_File_Name, System.IO.SearchOption.AllDirectories);
			foreach (string text in files)
			{
				string directoryName = System.IO.Path.GetDirectoryName(text);
				if (directoryName == null)
				{
					continue;
				}
				string[] files2 = Directory.GetFiles(directoryName, LN.ZZ(37029), System.IO.SearchOption.TopDirectoryOnly);
				if (!files2.Any())
				{
					continue;
				}
				// The relative path is the folder with the test root and joining text removed; the
				// same relative path locates the expected folder and the temp results folder.
				TestInfo testInfo = new TestInfo(this, directoryName, directoryName.Replace(Test_Dir + LN.ZZ(58200), ""), Expected_Dir);
				testInfo.Project_Files.AddRange(files2);
				testInfoList.Add(testInfo);
			}
			return testInfoList;
		}

		/// <summary>
		/// Applies fixed regex removals and one rewrite in order to non-project result files, so
		/// the same normalization runs on each output before it is compared.
		/// </summary>
		private string Get_Test_File_Text(string text)
		{
			text = Regex.Replace(text, LN.ZZ(58652), "", RegexOptions.Multiline);
			text = Regex.Replace(text, LN.ZZ(58765), "", RegexOptions.Multiline);
			text = Regex.Replace(text, LN.ZZ(58884), "", RegexOptions.Multiline);
			text = Regex.Replace(text, LN.ZZ(58917), "", RegexOptions.Multiline);
			text = Regex.Replace(text, LN.ZZ(58948), "", RegexOptions.Multiline);
			text = Regex.Replace(text, LN.ZZ(59021), (Match m) => m.Result(LN.ZZ(97755)), RegexOptions.Multiline);
			text = Regex.Replace(text, LN.ZZ(59347), "", RegexOptions.Multiline | RegexOptions.IgnoreCase);
			return Regex.Replace(text, LN.ZZ(59374), "", RegexOptions.Multiline | RegexOptions.IgnoreCase);
		}

		/// <summary>
		/// Runs one test's commands in order, each writing its output to a numbered file, then
		/// normalizes every top-level file in the temp folder. An exception leaves executed_test
		/// false, so Compare ignores the test.
		/// </summary>
		private void Validate_Single(TestInfo test)
		{
			ProcessingTestEventArgs processingTestEventArgs = new ProcessingTestEventArgs();
			processingTestEventArgs.Test = test;
			On_Processing_Test(processingTestEventArgs);
			if (processingTestEventArgs.Skip)
			{
				return;
			}
			TimingLogger.OnMiscMessage((USBXpressDevice)null, LN.ZZ(59425), test.Relative_Directory_Path);
			// Group 1 of each command names the executable and group 2 holds its arguments; a
			// command that does not match stops the test with an exception.
			Regex regex = new Regex(LN.ZZ(59452));
			int num = 1;
			string localDataDir = LN.ZZ(59479);
			// The temporary folder is keyed only by the test's relative path, so it is reused
			// between runs. Files left at its top level from an earlier run are deleted first.
			string text = System.IO.Path.Combine(System.IO.Path.GetTempPath(), localDataDir, test.Relative_Directory_Path);
			Directory.CreateDirectory(text);
			foreach (string staleFile in Directory.GetFiles(text))
			{
				File.Delete(staleFile);
			}
			test.Results_Tmp_Directory = text;
			foreach (string command in test.Commands)
			{
				Match match = regex.Match(command);
				if (!match.Success)
				{
					throw new TimingException(LN.ZZ(59506), test.Relative_Directory_Path, command);
				}
				// Executables resolve under a fixed tool folder below the repository top and must
				// exist before launch.
				string path = Top_Dir + LN.ZZ(59613) + LN.ZZ(59676);
				string text2 = match.Groups[1].Value;
				string text3 = System.IO.Path.Combine(path, text2);
				if (!File.Exists(text3))
				{
					throw new TimingException(LN.ZZ(59691), text3);
				}
				string text4 = match.Groups[2].Value;
				// The placeholder in the arguments becomes the temp results folder, so tools write
				// their outputs where the comparison looks.
				text4 = text4.Replace(LN.ZZ(59760), text);
				ProcessStartInfo startInfo = new ProcessStartInfo(text3, text4);
				// Running in the test's own folder lets relative paths in the command reach the
				// project files next to the commands file.
				startInfo.WorkingDirectory = test.Path;
				TimingLogger.OnMiscMessage((USBXpressDevice)null, LN.ZZ(59779), test.Relative_Directory_Path, text2, text4);
				PSOutput pSOutput = ProcessUtils.Start_And_Listen(startInfo, null);
				// num counts from 1 per command, so the second command's output goes to the name
				// formatted with 2.
				string path2 = System.IO.Path.Combine(text, string.Format(LN.ZZ(59822), num));
				// Standard output gets a header line and a trailing newline, then standard error
				// is appended under its own header, so both streams land in one file.
				pSOutput._STD_OUT.Insert(0, LN.ZZ(59849));
				pSOutput._STD_OUT.Add(Environment.NewLine);
				pSOutput._STD_ERR.Insert(0, LN.ZZ(59940));
				File.WriteAllLines(path2, pSOutput._STD_OUT);
				File.AppendAllLines(path2, pSOutput._STD_ERR);
				num++;
			}
			// The commands file is copied into the results before normalization, so it is also
			// cleaned and compared like any output.
			IOUtils.Safe_Copy_File(test.Commands_Path, System.IO.Path.Combine(text, Commands_File_Name));
			string[] files = Directory.GetFiles(text);
			foreach (string text5 in files)
			{
				// Project files are loaded and exported again so their text takes a consistent
				// form; other files get the regex normalization.
				if (TimingUtils.Is_CBPro_Project_File(text5))
				{
					string text6 = XmlSerializableClass<TimingProject>.Load_Object_From_XML_File(text5);
					text6 = ExportData<TimingProject>.Export_Object(text6);
					File.WriteAllText(text5, text6);
					continue;
				}
				string text7 = File.ReadAllText(text5);
				text7 = Get_Test_File_Text(text7);
				File.WriteAllText(text5, text7);
			}
			// Set only after every step succeeded; the processed event is raised afterwards.
			test.executed_test = true;
			ProcessedTestEventArgs processedTestEventArgs = new ProcessedTestEventArgs();
			processedTestEventArgs.Test = test;
			On_Processed_Test(processedTestEventArgs);
		}

		/// <summary>
		/// Project files are read through the XML loader, matching the form Validate_Single saved,
		/// while other files are read as plain text.
		/// </summary>
		private string Get_Text_From_File(string filename)
		{
			if (!TimingUtils.Is_CBPro_Project_File(filename))
			{
				return File.ReadAllText(filename);
			}
			return XmlSerializableClass<TimingProject>.Load_Object_From_XML_File(filename);
		}
	}
}
