using VeltaRixException = Com.ValmeRix.Timing.Misc.FormattedException;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.IO;

namespace Com.ValmeRix.Timing.Device.Si538x.PTENVMFileUpdate
{
	public abstract class Si538xPTENVMFileUpdater
	{
		/// <summary>
		/// Only .txt or .INC names pass. The match is case-sensitive, so ".TXT" or ".inc" files are
		/// skipped with no log entry.
		/// </summary>
		public string Source_File_Regex = @".*\.(txt|INC)$";
		public byte Old_OPN_Revision;
		public byte New_OPN_Revision;
		/// <summary>
		/// Plain concatenation, so Dest_Dir needs a trailing separator for the log files to land
		/// inside it.
		/// </summary>
		public string Log_CSV { get { return Dest_Dir + "Update_Log.CSV"; } }
		public string Log_Txt { get { return Dest_Dir + "Update_Log.txt"; } }
		public string Source_Dir;
		public string Dest_Dir;
		public bool Allow_Non_Empty_Dest_Dir;
		public bool Copy_If_No_Change;

		protected Si538xPTENVMFileUpdater() { }

		public void Run()
		{
			// Check/prep directories.
			if (!Directory.Exists(Source_Dir)) { throw new VeltaRixException("The specified source directory {0} does not exist.", Source_Dir); }
			if (String.IsNullOrEmpty(Dest_Dir)) { throw new VeltaRixException("The destination directory is not specified."); }
			if (Directory.Exists(Dest_Dir))
				 { if (!Allow_Non_Empty_Dest_Dir && !IOUtils.Is_Folder_Empty(Dest_Dir)) { throw new VeltaRixException("The specified destination directory {0} already exists.", Dest_Dir); } }
			IOUtils.Create_Directory_To_For_File(Dest_Dir); //Makes sure dest dir exists.

			// Throw exception if revision didn't increment.
			if (New_OPN_Revision <= Old_OPN_Revision) { throw new Exception("New OPN_Revision must be higher than old."); }

			// Prepare the log.
			var SFCSVW = CSVWriter.Open(Log_CSV);
			SFCSVW.Write("Filename", "Filename", "Die", "Baseline", "Timestamp", "Creator", "Update Status");
			var LOGSW = File.CreateText(Log_Txt);

			var USUM = new UpdateSummary();
			foreach(var Full_Source_File in Directory.GetFiles(Source_Dir))
			{
				// This local shadows System.IO.File, which is why the copy and write calls below
				// are fully qualified.
				var File = Path.GetFileName(Full_Source_File);
				if (Regex.IsMatch(File, Source_File_Regex))
				{
					Console.WriteLine(File + ".");
					#region - Load the file; continue to next file if load failed -
					Si538xPTENVMFile NVM;
					try { NVM = new Si538xPTENVMFile(Full_Source_File); }
					catch(Exception EX)
					{
						// A load-failure row has only two cells, fewer than the seven header
						// columns.
						SFCSVW.Write(File, "Load failed. " + EX.Message);
						LOGSW.WriteLine(File);
						LOGSW.WriteLine("=".Repeat(File.Length));
						LOGSW.WriteLine("Load failed. " + EX.ToLongString());
						continue;
					}
					#endregion
					//	Write to the log anything related to the file version.
					var Dest_File = Path.Combine(Dest_Dir, File);
					// The "Si538xA-" prefix is dropped only in the CSV. The text log keeps the
					// full OPN.
					var OPN = NVM.Header.OPN.Replace("Si538xA-", "");
					var CSVRow = new PelsaRel<string>();
					CSVRow.Add(OPN, NVM.Header.Part_ID.ToString(), NVM.Device_Revision.ToString(), NVM.Header.Baseline_ID.ToString(), NVM.Header.Timestamp.YMD_HMS(), NVM.Header.Creator);
					var LLog = new CSW();
					LLog.WriteLine(NVM.Header.OPN);
					LLog.WriteLine("=".Repeat(NVM.Header.OPN.Length));
					LLog.WriteLine("Baseline: {0}", NVM.Header.Baseline_ID);
					LLog.WriteLine("Timestamp: {0}", NVM.Header.Timestamp.YMD_HMS());
					LLog.WriteLine("Creator: {0}", NVM.Header.Creator);
					var Status = "";
					var Change_Log_Text = "";
					#region - Renew the file version, or copy file only -
					//	Create a device initialized from the file, adjust it, and then compare it to one programmed from the
					//		original file.
					var DUT1 = NVM.Create_EDUT(true); //DUT1 is for comparing next to DUT2 to see what changed.
					var DUT2 = NVM.Create_EDUT(true); //DUT2 will be adjusted and have report added if there's a difference.
					var Adjs = Adjust_Registers(NVM, DUT2);
					var Comp = DUT1.Compare(DUT2);
					if (!Comp.Has_Differences)
					{
						if (Copy_If_No_Change)
						{
							// File.Copy overwrites here, so a same-named file left in the
							// destination by Allow_Non_Empty_Dest_Dir is replaced.
							System.IO.File.Copy(Full_Source_File, Dest_File, true);
							Status = "No differences; file copied.";
						}
						else
						{
							Status = "No differences; file not copied.";
						}
					}
					else
					{
						// The revision is written only after a difference has been found, so files
						// whose adjustments change nothing keep their old revision. It is also
						// kept out of Adjs, so it never shows up as an adjustment message.
						DUT2.Set(Si5380Field.SW_SCRATCH5, New_OPN_Revision);
						// Compare again so the diff report also lists the SW_SCRATCH5 revision
						// change, not just the register adjustments.
						Comp = DUT1.Compare(DUT2);
						var NNVM_Text = new CSW();
						//Adjust and add in report.
						var Adjs_Str = Adjs.Cat(Environment.NewLine + Environment.NewLine);
						// With Singleline, '.' also matches newlines, so the text before and after
						// the first "Version: n" is kept whole.
						var Header_Match = Regex.Match(NVM.Header.Text, @"(?<PreVer>.*?)Version\s*:\s*\d+(?<PostVer>.*)", RegexOptions.Singleline);
						// Unlike a load failure, a bad header throws out of Run and stops the
						// whole batch.
						if (!Header_Match.Success) { throw new Exception("NVM header doesn't end with following fmt: \"(**Header special chars**)(Version):(Ver_#s)(**EndHeader special chars**)\""); }
						// Swaps only the number, e.g. "Version: 3" becomes "Version: 4" when
						// New_OPN_Revision is 4.
						var Header2 = Header_Match.Result("${PreVer}") + New_OPN_Revision.ToString() + Header_Match.Result("${PostVer}");
						NNVM_Text.Append(Header2);
						var Change_Log = new CSW();
						foreach(var Str in Adjs)
						{
							// Each adjustment message is wrapped to 72 columns before it goes into
							// the comment block.
							foreach(var Line in Regex.Split(Str.ToStringBlockWrapped(72), Environment.NewLine))
							{
								Change_Log.WriteLine(Line);
							}
						}
						Change_Log.WriteLine();
						Change_Log.Append(Comp.Diff_Report("Before Updates::", "After Updates:"));

						NNVM_Text.WriteLine("| Changes resulting from latest version update |");
						NNVM_Text.WriteLine("-----------");
						NNVM_Text.WriteLine("Timestamp:            " + DateTime.Now.YMD_HMS() + "    Version:              " + GetType().Name);
						NNVM_Text.WriteLine("New Ver ({0})", New_OPN_Revision);
						NNVM_Text.WriteLine("-----------");
						NNVM_Text.WriteLine("NVM Changes");
						NNVM_Text.WriteLine("-----------");
						Si538xImportExportUtils.Add_Text_As_Comment(NNVM_Text, Change_Log.ToString());
						NNVM_Text.WriteLine("+----------------------------------------------+");
						NNVM_Text.WriteLine();
						NNVM_Text.WriteLine("This NVM is in the following state:");
						NNVM_Text.WriteLine();
						Si538xImportExportUtils.Add_DUT_Registers_To_PTE_NVM(NNVM_Text, DUT2);
						NNVM_Text.WriteLine();
						NNVM_Text.WriteLine("This NVM will result in the following:");
						Si538xImportExportUtils.Add_Simple_Settings_Dump_To_PTE_NVM(NNVM_Text, DUT2);
						NNVM_Text.WriteLine();
						NNVM_Text.WriteLine("The NVM source file for the above NVM prior to this most recent version update:");
						NNVM_Text.WriteLine();
						Si538xImportExportUtils.Add_Report_To_PTE_NVM(NNVM_Text, NVM.Report);
						System.IO.File.WriteAllText(Dest_File, NNVM_Text.ToString());
						Status = "Version bump. See changelog.";
						Change_Log_Text = Change_Log.ToString();
					}
					#endregion
					//	Write out updates to the source file log.
					CSVRow.Add(Status);
					SFCSVW.WriteList(CSVRow);
					// Flushing after each file keeps the rows already written if a later file
					// throws.
					SFCSVW.Flush();
					LLog.WriteLine("Update Status: {0}", Status);
					if (!string.IsNullOrEmpty(Change_Log_Text))
						{ LLog.WriteLine(); }
					LLog.Append(Change_Log_Text);
					LLog.WriteLine();
					LOGSW.Write(LLog);
					LOGSW.Flush();
				}
			}
			SFCSVW.Close();
			LOGSW.Close();
		}

		/// <summary>
		/// Adjust NVM as needed for the update.
		/// </summary>
		/// <param name="NVM">NVM loaded from file to be updated.</param>
		/// <param name="EDUT">Virtual device initialized from the original</param>
		/// <returns>The changes.</returns>
		protected abstract IEnumerable<string> Adjust_Registers(Si538xPTENVMFile NVM, Si538xEasyDUT EDUT);

		public class UpdateSummary
		{
			public int Num_Skipped;
			public int Num_Updated;
			public int Num_Error;
		}

	}
}
