/*
 * Describes the Si512x device family to the framework's part-family registry, which Register
 * fills. Most members return fixed values: the family ID, the label, the design, API and field
 * types, and one register-map revision. The creation members hand out new Si512x designs, baseline
 * utilities and offline DUTs. Every design, offline DUT and register map is tied to the single
 * part, regmap and solver version that this family defines.
 */
using System;
using System.Collections.Generic;

using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si512x.Data;
using Com.ValmeRix.Timing.Device.Si512x.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si512x.IO;

namespace Com.ValmeRix.Timing.Device.Si512x.Misc
{
	/// <summary>
	/// Part family service describing the Si512x device family.
	/// </summary>
	public class Si512xPartFamilyService : PartFamilyService
	{
		public Si512xPartFamilyService()
		{
		}

		public override PartFamilyID Part_Family_ID
		{
			get { return PartFamilyID.Si512xx; }
		}

		public override int Frequency_Plan_Solver_Version
		{
			// Reads the solver's own version number, so the service and the solver cannot
			// disagree.
			get { return Si512xFreqPlanSolver.Version; }
		}

		/// <summary>The family ships no bundled projects.</summary>
		public override IList<BundledProject> Bundled_Projects
		{
			// A new empty list is built on every read, so anything a caller adds to it is not
			// kept.
			get { return new List<BundledProject>(); }
		}

		public override IDeviceAPIFactory Device_API_Factory
		{
			get { return Si512xAPIFactory.Instance; }
		}

		public override Type Design_Type
		{
			get { return typeof(Si512xDesign); }
		}

		public override ISingleDeviceDesign Create_New_Design(PartID part_id)
		{
			return new Si512xDesign(part_id);
		}

		public override ISingleDeviceDesign Create_Sample_Design()
		{
			// The sample design uses Si51210, the same part named by Lead_Part_Name and used by
			// Reg_Map.
			return new Si512xDesign(PartID.Si51210);
		}

		public override object[] Regmap_Versions
		{
			// A new one-element array is built on every read, so callers cannot change the
			// family's list.
			get { return new object[] { Si512xRegmapRevision.A }; }
		}

		public override string Label
		{
			get { return "Si512x"; }
		}

		public override Type Device_API_Class_Type
		{
			get { return typeof(Si512xAPI); }
		}

		public override string Lead_Part_Name
		{
			get { return "Si51210"; }
		}

		public override Type Setting_Enum_Type
		{
			get { return typeof(Si512xField); }
		}

		public override string Regmap_Report_Internal_Use_Repo_Directory
		{
			get { return string.Empty; }
		}

		public override string Regmap_Report_Internal_Use_Dir_Server_Directory
		{
			get { return string.Empty; }
		}

		public override string Regmap_Report_For_Customer_Use_Server_Directory
		{
			get { return string.Empty; }
		}

		public override string API_Test_Datafile_Top_Dir
		{
			get { return string.Empty; }
		}

		public override DUTBaselineUtil Create_Baseline_Util(object regmap_version)
		{
			// Whatever regmap_version holds, the result is a new Si512xDUTBaselineUtil.
			return new Si512xDUTBaselineUtil();
		}

		public override IDUTRegisterMap Reg_Map(object regmap_version)
		{
			// Every regmap version maps to the Si51210 register map held by Si512xGlobals.
			return Si512xGlobals.Reg_Map(PartID.Si51210);
		}

		public override IEnumerable<Part> Get_Parts()
		{
			return Si512xGlobals.Parts.Values;
		}

		public override IOfflineDUT Create_Offline_DUT(PartID part_id, IDUT dut)
		{
			// The cast throws InvalidCastException if dut is a non-null object that is not an
			// Si512xDUT.
			return new Si512xEasyDUT(part_id, (Si512xDUT)dut);
		}

		public override IOfflineDUT Create_Offline_DUT(PartID part_id, string device_revision)
		{
			// The offline DUT is built from the part ID alone.
			return new Si512xEasyDUT(part_id);
		}

		/// <summary>
		/// Registers this part family service with the global service registry.
		/// </summary>
		public static void Register()
		{
			// Adds this service type to the shared registry by its generic type argument.
			PartFamilyServices.Register<Si512xPartFamilyService>();
		}
	}
}
