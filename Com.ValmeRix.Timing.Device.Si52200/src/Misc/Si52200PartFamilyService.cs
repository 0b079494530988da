/*
 * Describes the Si52200 family to the shared part-family registry, which Register fills. It gives
 * the family's ID, labels and types, and hands out new designs, baseline utilities and offline
 * DUTs. Part lists, bundled projects and the register map come from Si52200Globals. Report and
 * test-data directories are built from base-class roots plus a family-specific folder.
 */
using System;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si52200.Data;
using Com.ValmeRix.Timing.Device.Si52200.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si52200.IO;

namespace Com.ValmeRix.Timing.Device.Si52200.Misc
{
	public class Si52200PartFamilyService : PartFamilyService
	{
		static public void Register()
		{
			// Adds this service type to the shared registry by its generic type argument.
			PartFamilyServices.Register<Si52200PartFamilyService>();
		}

		public Si52200PartFamilyService()
			: base()
		{
		}

		public override PartFamilyID Part_Family_ID => PartFamilyID.Si52200;
		public override string Label => "Si52200";
		public override string Lead_Part_Name => "Si52200";
		public override Type Design_Type => typeof(Si52200Design);
		public override Type Setting_Enum_Type => typeof(Si52200Field);

		/// <summary>
		/// The family has an evaluation board class but no device API of its own.
		/// </summary>
		public override IDeviceAPIFactory Device_API_Factory => null;
		/// <summary>
		/// Like Device_API_Factory, this is null, so callers must handle both being absent.
		/// </summary>
		public override Type Device_API_Class_Type => null;

		/// <summary>
		/// Returns the list held in Si52200Globals rather than building one per read.
		/// </summary>
		public override IList<BundledProject> Bundled_Projects => Si52200Globals.Bundled_Projects;
		public override IEnumerable<Part> Get_Parts() => Si52200Globals.Parts.Values;

		public override ISingleDeviceDesign Create_New_Design(PartID part_id)
		{
			return new Si52200Design(part_id);
		}

		public override ISingleDeviceDesign Create_Sample_Design()
		{
			// The sample design uses PartID.Si52200, the part named by Lead_Part_Name.
			return new Si52200Design(PartID.Si52200);
		}

		/// <summary>
		/// A new one-element array is built on every read.
		/// </summary>
		public override object[] Regmap_Versions => new object[] { Si52200RegmapRevision.A };

		public override IDUTRegisterMap Reg_Map(object regmap_version)
		{
			// One register map serves every revision, since A is the only one listed.
			return Si52200Globals.Reg_Map;
		}

		public override DUTBaselineUtil Create_Baseline_Util(object regmap_version)
		{
			return new Si52200DUTBaselineUtil();
		}

		public override IOfflineDUT Create_Offline_DUT(PartID part_id, IDUT dut)
		{
			// The cast throws InvalidCastException if dut is a non-null object that is not an
			// Si52200DUT.
			return new Si52200EasyDUT(part_id, (Si52200DUT)dut);
		}

		public override IOfflineDUT Create_Offline_DUT(PartID part_id, string device_revision)
		{
			// The offline DUT is always built at die revision A0, the same revision Si52200Design
			// uses for an offline device.
			return new Si52200EasyDUT(part_id, Si52200DieRevision.A0);
		}

		/// <summary>
		/// Kept equal to Latest_Freq_Plan_Algo_Version in Si52200Design, which is also 1.
		/// </summary>
		public override int Frequency_Plan_Solver_Version => 1;

		/// <summary>
		/// Plain string joins: for example, a repository root "R\" gives
		/// "R\RegisterMapConversion\Si52200".
		/// </summary>
		public override string Regmap_Report_Internal_Use_Repo_Directory => Repo_Top_Dir + @"RegisterMapConversion\Si52200";
		public override string Regmap_Report_Internal_Use_Dir_Server_Directory => @"Register_Map_Reports\Si52200";
		public override string Regmap_Report_For_Customer_Use_Server_Directory => @"Templates\Test\Si52200";
		public override string API_Test_Datafile_Top_Dir => API_Test_Datafile_Top_Dir_Server + @"Si52200";
	}
}
