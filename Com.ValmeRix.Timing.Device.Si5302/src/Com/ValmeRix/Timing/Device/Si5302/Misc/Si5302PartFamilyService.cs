/*
 * Describes the Si5302 family to the shared part-family registry, which Register fills. It
 * supplies the family ID, labels, types, designs and offline DUTs. Parts, bundled projects and the
 * register map come from Si5302Globals. The solver version comes from Si5302FreqPlanSolver. Asking
 * for a baseline utility always throws.
 */
using System;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5302.Data;
using Com.ValmeRix.Timing.Device.Si5302.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si5302.IO;

namespace Com.ValmeRix.Timing.Device.Si5302.Misc
{
	public class Si5302PartFamilyService : PartFamilyService
	{
		static public void Register()
		{
			// Adds this service type to the shared registry by its generic type argument.
			PartFamilyServices.Register<Si5302PartFamilyService>();
		}

		public Si5302PartFamilyService()
			: base()
		{
		}

		public override PartFamilyID Part_Family_ID => PartFamilyID.Si5302;
		public override string Label => "Si5302";
		public override string Lead_Part_Name => "Si5302";
		public override Type Design_Type => typeof(Si5302Design);
		public override Type Setting_Enum_Type => typeof(Si5302Field);

		/// <summary>
		/// The family has an evaluation board class but no device API of its own.
		/// </summary>
		public override IDeviceAPIFactory Device_API_Factory => null;
		/// <summary>
		/// Like Device_API_Factory, this is null, so callers must handle both being absent.
		/// </summary>
		public override Type Device_API_Class_Type => null;

		/// <summary>
		/// Returns the list held in Si5302Globals rather than building one per read.
		/// </summary>
		public override IList<BundledProject> Bundled_Projects => Si5302Globals.Bundled_Projects;
		public override IEnumerable<Part> Get_Parts() => Si5302Globals.Parts.Values;

		public override ISingleDeviceDesign Create_New_Design(PartID part_id)
		{
			return new Si5302Design(part_id);
		}

		public override ISingleDeviceDesign Create_Sample_Design()
		{
			// The sample design is built for PartID.SI5302C.
			return new Si5302Design(PartID.SI5302C);
		}

		public override object[] Regmap_Versions => new object[] { Si5302RegmapRevision.A };

		public override IDUTRegisterMap Reg_Map(object regmap_version)
		{
			// The same register map is returned whatever regmap_version holds.
			return Si5302Globals.Reg_Map;
		}

		public override DUTBaselineUtil Create_Baseline_Util(object regmap_version)
		{
			// Every call throws, so callers must not rely on a baseline for this family.
			throw new NotSupportedException("The Si5302 has no baseline.");
		}

		public override IOfflineDUT Create_Offline_DUT(PartID part_id, IDUT dut)
		{
			// The cast throws InvalidCastException if dut is a non-null object that is not an
			// Si5302DUT.
			return new Si5302EasyDUT(part_id, (Si5302DUT)dut);
		}

		public override IOfflineDUT Create_Offline_DUT(PartID part_id, string device_revision)
		{
			// The offline DUT is always built at die revision A0, the same revision Si5302Design
			// uses for an offline device.
			return new Si5302EasyDUT(part_id, Si5302DieRevision.A0);
		}

		/// <summary>
		/// Shares the solver's version with Si5302Design.Latest_Freq_Plan_Algo_Version.
		/// </summary>
		public override int Frequency_Plan_Solver_Version => Si5302FreqPlanSolver.Version;

		/// <summary>
		/// Plain string joins: for example, a test-data server root "T\" gives "T\Si5302".
		/// </summary>
		public override string Regmap_Report_Internal_Use_Repo_Directory => Repo_Top_Dir + @"RegisterMapConversion\Si5302";
		public override string Regmap_Report_Internal_Use_Dir_Server_Directory => @"Register_Map_Reports\Si5302";
		public override string Regmap_Report_For_Customer_Use_Server_Directory => @"Templates\Test\Si5302";
		public override string API_Test_Datafile_Top_Dir => API_Test_Datafile_Top_Dir_Server + @"Si5302";
	}
}
