/*
 * Answers the shared registry's questions about the SiMock1 family. These include which design,
 * API and setting types belong to it, its factory, register map, parts and labels, and how to
 * create designs, baseline utils and offline DUTs. Most members return fixed values. Si5386 serves
 * as the sample design's part and the lead part name, matching the factory's simulated device.
 * Register adds this service to PartFamilyServices.
 */
using System;
using System.Collections.Generic;

using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.SiMock1.Data;
using Com.ValmeRix.Timing.Device.SiMock1.FrequencyPlan;
using Com.ValmeRix.Timing.Device.SiMock1.IO;

namespace Com.ValmeRix.Timing.Device.SiMock1.Misc
{
    /// <summary>
    /// Part family service of the simulated SiMock1 family. Its parts stay out of the wizard
    /// unless SiMockSetup.Show_In_Wizard is set.
    /// </summary>
    public class SiMock1PartFamilyService : PartFamilyService
    {
        public override PartFamilyID Part_Family_ID
        {
            get { return PartFamilyID.SiMock1; }
        }

        public override int Frequency_Plan_Solver_Version
        {
            get { return SiMock1FreqPlanSolver.Version; }
        }

        public override IList<BundledProject> Bundled_Projects
        {
            // This returns a new empty list on every read, so a caller that adds to it changes
            // nothing for the next caller.
            get { return new List<BundledProject>(); }
        }

        public override IDeviceAPIFactory Device_API_Factory
        {
            get { return SiMock1APIFactory.Instance; }
        }

        public override Type Design_Type
        {
            get { return typeof(SiMock1Design); }
        }

        public override ISingleDeviceDesign Create_New_Design(PartID part_id)
        {
            return new SiMock1Design(part_id);
        }

        public override ISingleDeviceDesign Create_Sample_Design()
        {
            return new SiMock1Design(PartID.Si5386);
        }

        public override object[] Regmap_Versions
        {
            // Revision A is the only register-map version offered. Create_Baseline_Util and
            // Reg_Map ignore the version they are given, so any value yields a new
            // SiMock1DUTBaselineUtil and the shared SiMock1Globals map.
            get { return new object[] { SiMock1RegmapRevision.A }; }
        }

        public override string Label
        {
            get { return "SiMock1"; }
        }

        public override Type Device_API_Class_Type
        {
            get { return typeof(SiMock1API); }
        }

        public override string Lead_Part_Name
        {
            get { return "Si5386"; }
        }

        public override Type Setting_Enum_Type
        {
            get { return typeof(SiMock1Field); }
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
            return new SiMock1DUTBaselineUtil();
        }

        public override IDUTRegisterMap Reg_Map(object regmap_version)
        {
            return SiMock1Globals.Reg_Map;
        }

        public override IEnumerable<Part> Get_Parts()
        {
            return SiMock1Globals.Parts.Values;
        }

        public override IOfflineDUT Create_Offline_DUT(PartID part_id, IDUT dut)
        {
            // The cast requires a SiMock1DUT. Another family's DUT throws InvalidCastException,
            // while null passes the cast as null.
            return new SiMock1EasyDUT(part_id, (SiMock1DUT)dut);
        }

        public override IOfflineDUT Create_Offline_DUT(PartID part_id, string device_revision)
        {
            // device_revision is not read, so every call builds the DUT from the part id alone.
            return new SiMock1EasyDUT(part_id);
        }

        public static void Register()
        {
            PartFamilyServices.Register<SiMock1PartFamilyService>();
        }
    }
}
