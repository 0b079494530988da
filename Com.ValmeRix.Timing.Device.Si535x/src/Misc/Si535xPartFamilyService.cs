/*
 * Describes the Si535x device family to the shared part-family framework by overriding
 * PartFamilyService members. Most members return fixed Si535x types, shared Si535xGlobals data,
 * singletons, enum values or string-table entries. Register adds the class to PartFamilyServices
 * by type. The framework then asks the service for designs, API objects, register maps, parts, and
 * offline or field-programmer DUT objects.
 */
using System;
using System.Collections.Generic;

using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Device.Si535x.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si535x.IO;
using NativeInterop;

namespace Com.ValmeRix.Timing.Device.Si535x.Misc
{
    /// <summary>
    /// Part family service describing the Si535x device family.
    /// </summary>
    public class Si535xPartFamilyService : PartFamilyService
    {
        /// <summary>
        /// The service keeps no fields, so every member reads constants or shared globals.
        /// </summary>
        public Si535xPartFamilyService()
        {
        }

        public override PartFamilyID Part_Family_ID
        {
            get { return PartFamilyID.Si535x; }
        }

        public override int Frequency_Plan_Solver_Version
        {
            get { return Si535xFreqPlanSolver.Version; }
        }

        public override IList<BundledProject> Bundled_Projects
        {
            get { return Si535xGlobals.Bundled_Projects; }
        }

        public override IDeviceAPIFactory Device_API_Factory
        {
            get { return Si535xAPIFactory.Instance; }
        }

        public override Type Design_Type
        {
            get { return typeof(Si535xDesign); }
        }

        public override ISingleDeviceDesign Create_New_Design(PartID part_id)
        {
            return new Si535xDesign(part_id);
        }

        public override ISingleDeviceDesign Create_Sample_Design()
        {
            // The sample design is always built for the Si5351C part.
            return new Si535xDesign(PartID.Si5351C);
        }

        public override object[] Regmap_Versions
        {
            // A new one-element array is built on each read. It lists revision A as the only
            // register map version.
            get { return new object[] { Si535xRegmapRevision.A }; }
        }

        public override string Label
        {
            // The display label is string-table entry 750, so the text is edited in the string
            // table, not here.
            get { return StringTable.GetString(750); }
        }

        public override Type Device_API_Class_Type
        {
            get { return typeof(Si535xAPI); }
        }

        public override string Lead_Part_Name
        {
            get { return StringTable.GetString(2396); }
        }

        public override Type Setting_Enum_Type
        {
            get { return typeof(Si535xField); }
        }

        public override string Regmap_Report_Internal_Use_Repo_Directory
        {
            // Plain string concatenation joins the two pieces, so no path separator is inserted
            // between the repository top directory and the string-table entry.
            get { return AppHelpers.Repo_Top_Dir + StringTable.GetString(2409); }
        }

        public override string Regmap_Report_Internal_Use_Dir_Server_Directory
        {
            get { return StringTable.GetString(2536); }
        }

        public override string Regmap_Report_For_Customer_Use_Server_Directory
        {
            get { return StringTable.GetString(2714); }
        }

        public override string API_Test_Datafile_Top_Dir
        {
            get { return StringTable.GetString(2894); }
        }

        public override bool Has_EVB_GUI
        {
            get { return true; }
        }

        public override bool Has_API_Tests
        {
            get { return true; }
        }

        public override DUTBaselineUtil Create_Baseline_Util(object regmap_version)
        {
            // Every regmap_version gets a new baseline utility of the same type.
            return new Si535xDUTBaselineUtil();
        }

        public override IDUTRegisterMap Reg_Map(object regmap_version)
        {
            // The same shared register map is returned whatever regmap_version is passed.
            return Si535xGlobals.Reg_Map;
        }

        public override IEnumerable<Part> Get_Parts()
        {
            return Si535xGlobals.Parts.Values;
        }

        public override IOfflineDUT Create_Offline_DUT(PartID part_id, IDUT dut)
        {
            // The online DUT is cast to Si535xDUT, so a non-null IDUT of another type throws
            // InvalidCastException. The package is fixed at QFN_20.
            return new Si535xEasyDUT(part_id, (Si535xDUT)dut, Si535xPackageType.QFN_20);
        }

        public override IOfflineDUT Create_Offline_DUT(PartID part_id, string device_revision)
        {
            // The offline DUT uses die revision B and the QFN_20 package, and the result does not
            // depend on device_revision.
            return new Si535xEasyDUT(part_id, Si535xDieRevision.B, Si535xPackageType.QFN_20);
        }

        public override IDUT Create_Field_Programmer_DUT(IFieldProgrammerDeviceAPI api, ReadyForProgrammingScan scan)
        {
            // Construction from the programmer API and the readiness scan is delegated to
            // Si535xDUT's static factory.
            return Si535xDUT.Create_Field_Programmer_DUT(api, scan);
        }

        /// <summary>
        /// Registers this part family service with the global service registry.
        /// </summary>
        public static void Register()
        {
            PartFamilyServices.Register<Si535xPartFamilyService>();
        }
    }
}
