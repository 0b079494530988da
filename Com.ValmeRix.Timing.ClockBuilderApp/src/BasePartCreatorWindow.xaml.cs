/*
 * Builds base-part files for one device generation and revision, taking the generation, revision,
 * version, archive folder and an optional part-name regex filter from a preferences object that
 * the window's settings controls are bound to. Clicking Create derives an output folder from the
 * archive folder, revision and version, and asks before reusing one that already exists. The build
 * then runs on a background task while the button and settings group are disabled. For each Si538x
 * part of the chosen generation, and each of its grades that passes the filter and supports the
 * revision, it saves a baseline design, a PTE export and an HTML summary. Each built grade also
 * adds a row to a combined summary page, which is written and launched at the end.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Media;
using System.Threading.Tasks;
using Com.ValmeRix.Timing.ClockBuilderApp.Common;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.Logging;

namespace Com.ValmeRix.Timing.ClockBuilderApp
{
	/// <summary>
	/// Interaction logic for BasePartCreatorWindow.xaml
	/// </summary>
	public partial class BasePartCreatorWindow : Window
	{
		/// <summary>
		/// Supplied by the caller; the settings controls are bound to it, and Do_Create and
		/// Update_Create read their values from it.
		/// </summary>
		private BasePartCreatorPrefs m_Prefs;
		/// <summary>
		/// Set on each Create click before Do_Create runs on the worker thread; Out_Path and the
		/// summary page are built from it.
		/// </summary>
		private string m_Out_Folder;

		public BasePartCreatorWindow(BasePartCreatorPrefs prefs)
		{
			InitializeComponent();

			Icon = SiApp.Engine.Icon;

			m_Prefs = prefs;

			Combo_Gen.Bind(m_Prefs, nameof(BasePartCreatorPrefs.Gen_ID));
			Archive_Folder.Bind(m_Prefs, BasePartCreatorPrefs.Archive_Folder_Key);
			Version.Bind(m_Prefs, BasePartCreatorPrefs.Version_Key);
			Combo_Device_Revision.Bind(m_Prefs, BasePartCreatorPrefs.Device_Revision_Key);

			Check_Filter_Part_Enable.Bind(m_Prefs, nameof(BasePartCreatorPrefs.Filter_Part_Enable));
			Text_Filter_Part_Regex.Bind(m_Prefs, nameof(BasePartCreatorPrefs.Filter_Part_Regex));

			// Runs once here so the Create button starts disabled until a revision and a known
			// generation are selected.
			Update_Create();
		}

		private async void Button_Create_Click(object sender, RoutedEventArgs e)
		{
			// A revision R and version V give the folder "<Archive_Folder>\R_V", so each revision
			// and version pair has its own folder.
			m_Out_Folder = Path.Combine(m_Prefs.Archive_Folder, $"{m_Prefs.Device_Revision}_{m_Prefs.Version}");
			if (Directory.Exists(m_Out_Folder))
			{
                // Answering No cancels the run; Yes reuses the folder, and files with the same
                // names are written over.
                if (MessageWindow.Do_Show_Html_Dialog(MessageWindow.MessageButtons.YesNo, DialogPictureID.Critical, $"<p>Version {m_Prefs.Version.ToString()} : Folder <b>{m_Out_Folder}</b> already exists.</p><p>Overwrite?</p>", "Overwrite Base Part Creation") == MessageWindow.ResultID.No)
					return;
			}
			// Do_Create runs off the UI thread; any exception it throws is logged by
			// Do_Catch_Task_Async rather than rethrown.
			await Do_Catch_Task_Async("Create Base Parts", () => Do_Create());
		}

		private void Do_Create()
		{
			if (!Directory.Exists(m_Out_Folder))
				Directory.CreateDirectory(m_Out_Folder);

			var summary_path = Path.Combine(m_Out_Folder, "_SUMMARY.html");
			// Deletes any earlier summary page so the new one replaces it.
			TextUtils.Delete_File(summary_path, false);

			var summary_out = new HtmlOut(HtmlOut.TableStyle.Default, LineOutputFormat.HTML);
			summary_out.Do_Begin_Document(new object[] { "Build", "File(s)", "Notes", "Regmap Diffs" });

			foreach (var part in TimingDeviceGlobals.Parts.Values.OfType<Si538xPart>())
			{
				// Parts flagged not to get a base part are logged and skipped.
				if (!part.Create_Base_Part)
				{
					LoggerControl.LogMessage part_message = Logger.Add(LogLevel.Info, "{0,20} : Excluded", part.Name);
					continue;
				}

				// Only parts of the generation selected in the window are built.
				if (part.Gen_ID != m_Prefs.Gen_ID)
				{
					Logger.Add(LogLevel.Info, "{0,20} : Wrong Generation {1} - Skipped", part.Name, part.Gen_ID);
					continue;
				}

				Message($"====== {part.ID} ======");

				// The try covers all grades of one part, so an exception skips that part's
				// remaining grades, and the loop goes on with the next part.
				try
				{
					foreach (var grade in Si538xUtils.All_Grade_Letters_For_Part(part.ID))
					{
						var name = part.Name_Base + grade;

						if (m_Prefs.Filter_Part_Enable)
						{
							// The match is made against the base name plus the grade letter,
							// ignoring case; an invalid pattern throws here, and the per-part
							// catch logs it.
							var is_match = Regex.IsMatch(name, m_Prefs.Filter_Part_Regex, RegexOptions.IgnoreCase);

							if (!is_match)
							{
								LoggerControl.LogMessage part_message = Logger.Add(LogLevel.Info, "{0,16} : Excluded - Doesn't match filter", name);
								continue;
							}
						}

						var d = Si538xDesign.Base_Part(part.ID, grade);
						// Reading Value relies on the Create button being enabled only while a
						// revision is set.
						if (!d.Supported_Device_Revisions.Contains(m_Prefs.Device_Revision.Value))
						{
                            LoggerControl.LogMessage part_message = Logger.Add(LogLevel.Info, "{0,20} : Doesn't support device revision {1}", name, m_Prefs.Device_Revision);
							continue;
						}

						d.Device_Revision = m_Prefs.Device_Revision;
						d.OPN_Grade = grade;
						var part_name = d.Part_Name_Base;

						Message($"{part.Name_Base},{grade}");
						d.Notes = $"I was used to create OPN <b>{d.Part_Name_Base}</b>." + Environment.NewLine + Environment.NewLine +
							$"Created with <b>{MyApp.Engine.Name}</b>." + Environment.NewLine + Environment.NewLine +
							$"Run Time : <b>{DateTime.Now.ToString()}</b>.";
						// The scratch field records the graded name with "-CBPro" removed,
						// followed by the version.
						d.Config.Misc.User_Scratch = d.Part_Name_Graded.Replace("-CBPro", "") + $" (BasePartCreator) v{m_Prefs.Version.ToString()}";

						var file_name = part_name + "_BASELINE";
						Message($"O {file_name}");
						d.Save(Out_Path(file_name));

						var pte_file_name = part_name + "_BASELINE_FOR_PTE";
						Message($"O {pte_file_name}");
						d.Export_For_PTE(Out_Path(pte_file_name));

						var sum_export = new Si538xSummaryExport(d, Si538xSummaryExport.Format.HTML);
						var sum_file_name = part_name + "_SUMMARY";
						Message($"O {sum_file_name}");
						sum_export.Export(Out_Path(sum_file_name));

						// Adds one row per built grade, holding the part ID, base name, baseline
						// version and design ID.
						summary_out.Do_Row(new object[] { d.Part_ID, d.Part_Name_Base, d.Baseline().Version, d.Design_ID });
					}
				}
				catch (Exception ex)
				{
					Logger.Add(LogLevel.Error, ex.Message);
				}
			}

			summary_out.Do_End_Document();

			// The page is written by hand around the table: a timestamp and the app name come
			// first, then the table, then fixed follow-up notes.
			StreamWriter w = File.CreateText(summary_path);
			w.WriteLine($"<p><color gray>{DateTime.Now.ToString()}");
			w.WriteLine("<p>Base Parts created with " + SiApp.Engine.App_Name_And_Version);
			w.WriteLine();
			w.Write(summary_out.ToString());
			w.WriteLine();

			w.WriteLine("<p>Later, merely upload Baseline to Production and Export for Simplicity PC.</p>");
			w.WriteLine("<p>In addition, Export for Pricing & Ordering and Import into Pricing & Ordering programs for: <p>");
			w.WriteLine("<p>(1) OPN Creation Tracker worksheet. (2) Pricing Database. </p>");
			w.WriteLine("<p>(3) USA and Embedded Field Stock Matrix worksheets. <p>");
			w.Close();

			// Launches the new summary page from the output folder, then plays a sound to mark the
			// end of the run.
			UIUtils.Launch_URL(m_Out_Folder, "_SUMMARY.html");

			SystemSounds.Asterisk.Play();
		}

		private string Out_Path(string file_name)
		{
			return Path.Combine(m_Out_Folder, file_name);
		}

		private async Task Do_Catch_Task_Async(string msg, Action act)
		{
			UIUtils.Cursor_Busy();

			// Disabling both prevents a second run or settings edits while the worker uses
			// m_Out_Folder and m_Prefs.
			Button_Create.IsEnabled = Group_Settings.IsEnabled = false;
			try
			{
				await Task.Run(act);
			}
			catch (Exception ex)
			{
				Logger.Add(LogLevel.Error, msg);
				Logger.Add_Stacktrace(ex);
			}
			// Reached after both success and a logged failure.
			Button_Create.IsEnabled = Group_Settings.IsEnabled = true;

			UIUtils.Cursor_Normal();
		}

		private void Message(string msg, params object[] args)
		{
			Logger.Add(msg, args);
		}

		void Update_Create()
		{
			// Create needs a selected revision and a known generation; both selection-changed
			// handlers call this on every change.
			Button_Create.IsEnabled = m_Prefs.Device_Revision.HasValue && m_Prefs.Gen_ID != Si538xGenerationID.Unknown;
		}

		private void Combo_Device_Revision_SelectedItemChanged(object sender, EventArgs e)
		{
			Update_Create();
		}

		private void Combo_Gen_SelectedItemChanged(object sender, EventArgs e)
		{
			Update_Create();
		}
	}
}
