/*
 * Restores a base design and, if it has a frequency plan, recomputes that plan. It saves the base
 * as the first numbered project in the output folder. Each edit file is then applied to its own
 * clone of the base, and the result is saved as the next numbered project. All saved paths, base
 * first, go to a MultiProjectExporter that writes the selected per-project exports. Report_Index
 * is reset at the start of Run and advanced on every filename request, so files are numbered in
 * processing order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.USBXp;
using System.IO;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Misc
{
	public class MultiEditExporter
	{
		public string Base_Project;
		public bool Create_Register_Script_Text_Exports = true;
		public bool Create_Setting_Exports = true;
		public bool Create_Design_Reports = true;
		public IEnumerable<string> Edit_Files;
		public string Output_Folder;
		public bool Create_Output_Folder_If_Does_Not_Exist;
		public bool Always_Include_Internal_Baseline_Patch_Writes;
		public bool Create_Register_Script_C_Header_Exports;
		public bool Create_Per_Project_Register_Delta_Script_Text_Export = true;

		private int Report_Index; // index to guarantee uniqueness of project filenames

		public void Run()
		{
			Report_Index = 1;
			// The folder is created or rejected before any design is restored. The check for empty
			// Edit_Files runs after this, so a run with no edit files can still leave a newly
			// created folder behind.
			if (!Directory.Exists( Output_Folder ))
			{
				if (Create_Output_Folder_If_Does_Not_Exist)
				{
					Directory.CreateDirectory( Output_Folder );
					TimingLogger.OnMiscMessage( null, "Created non-existing output folder {0}", Output_Folder );
				}
				else
				{
					throw new AppException( "Output folder '{0}' does not exist", Output_Folder );
				}
			}

			// Validate inputs
			if (Edit_Files == null || !Edit_Files.Any())
				throw new ArgumentException( "No Input Edit Files Specified" );

			TimingLogger.OnMiscMessage( null, "Running multi export to output_folder: {0}", Output_Folder );
			TimingLogger.OnMiscMessage( null, "Restoring Base..." );
			var base_design = TimingUtils.Restore_Design( Base_Project );

			var project_filenames = new List<string>();

			// Create and Save Base Project
			var base_project_out_file = Get_Unique_Project_Out_Filename();
			// Only designs that carry a plan are recomputed; others are saved exactly as restored.
			// A failure here is wrapped with the original exception as its cause, and nothing is
			// saved.
			var dwp = base_design as ISingleDeviceDesignWithPlan;
			if (dwp != null)
			{
				try
				{
					TimingLogger.OnMiscMessage( null, "Recomputing frequency plan for base design...");
					dwp.Compute_Freq_Plan();
				}
				catch(Exception e)
				{
					throw new AppException( e, "Base design frequency plan could not be recomputed"  );
				}
			}
			base_design.Save(  base_project_out_file );
			TimingLogger.OnMiscMessage( null, "Saved {0}", Path.GetFileName( base_project_out_file ) );

			foreach (string edit_file in Edit_Files) 
			{
				// Edited projects are saved in the output folder, like the base project.
				var inpath = Path.GetDirectoryName( edit_file );
				var infile_basename = Path.GetFileNameWithoutExtension( edit_file );
				var outfile_basename = Get_Unique_Project_Out_Filename();
				// The exporter below receives the same path that the project is saved to.
				var outfile = outfile_basename;

				TimingLogger.OnMiscMessage( null, "Processing '{0}'", edit_file );
				// Each edit file starts from a clone of the base design, not from the previously
				// edited design, so edits from one file are never stacked onto the next.
				var design = (ISingleDeviceDesign)((ICloneable)base_design).Clone();
				try
				{
					design.Meta.Apply_Edits( edit_file );
				}
				catch (Exception e)
				{
					// On a failed edit, the partly edited design is still saved under its number
					// and the run stops. The multi-project exporter is then not run for any
					// project, including the base.
					design.Save( outfile );
					TimingLogger.OnMiscMessage( null, "Saved Failed Project {0}", Path.GetFileName( outfile ) );
					throw new AppException( e, "Could not apply edit: '{0}'", edit_file );
				}
				

				design.Save( outfile );
				TimingLogger.OnMiscMessage( null, "Saved {0}", Path.GetFileName( outfile ) );
				project_filenames.Add( outfile_basename );
			}

			// The base path is always first in Project_Filnames, followed by the edited projects
			// in Edit_Files order.
			var exporter = new MultiProjectExporter
			{
				Output_Folder = this.Output_Folder,
				Project_Filnames = Enumerable.Concat( Enumerable.Repeat( base_project_out_file, 1 ), project_filenames ),
				Create_Per_Project_Design_Report = this.Create_Design_Reports,
				Create_Per_Project_Register_Script_C_Header_Export = this.Create_Register_Script_C_Header_Exports,
				Create_Per_Project_Register_Script_Text_Export = this.Create_Register_Script_Text_Exports,
				Create_Per_Project_Setting_Export = this.Create_Setting_Exports,
				Create_Per_Project_Register_Delta_Script_Text_Export = Create_Per_Project_Register_Delta_Script_Text_Export,
				Log_Output_Folder = false
			};
			exporter.Run();
		}

		/// <summary>
		/// Post-increment makes the first call after the reset return Project_1.wstd and the next
		/// Project_2.wstd. So the base is always Project_1 and the k-th edit file gets
		/// Project_(k+1).
		/// </summary>
		private string Get_Unique_Project_Out_Filename()
		{
			return Path.Combine( Output_Folder, "Project_" + (Report_Index++) + ".wstd" );
		}
	}
}
