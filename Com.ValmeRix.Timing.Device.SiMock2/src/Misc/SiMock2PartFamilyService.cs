using System;
using System.Collections.Generic;

using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.SiMock2.Data;
using Com.ValmeRix.Timing.Device.SiMock2.FrequencyPlan;
using Com.ValmeRix.Timing.Device.SiMock2.IO;

namespace Com.ValmeRix.Timing.Device.SiMock2.Misc
{
    /// <summary>
    /// Part family service of the simulated SiMock2 family. Its parts stay out of the wizard
    /// unless SiMockSetup.Show_In_Wizard is set.
    /// </summary>
    public class SiMock2PartFamilyService : PartFamilyService
    {
        public override PartFamilyID Part_Family_ID
        {
            get { return PartFamilyID.SiMock2; }
        }

        public override int Frequency_Plan_Solver_Version
        {
            get { return SiMock2FreqPlanSolver.Version; }
        }

        public override IList<BundledProject> Bundled_Projects
        {
            get { return SiMock2Globals.Bundled_Projects; }
        }

        public override IDeviceAPIFactory Device_API_Factory
        {
            get { return SiMock2APIFactory.Instance; }
        }

        public override Type Design_Type
        {
            get { return typeof(SiMock2Design); }
        }

        public override ISingleDeviceDesign Create_New_Design(PartID part_id)
        {
            return new SiMock2Design(part_id);
        }

        public override ISingleDeviceDesign Create_Sample_Design()
        {
            return new SiMock2Design(PartID.Si5332A_SiMock);
        }

        public override object[] Regmap_Versions
        {
            get { return new object[] { SiMock2RegmapRevision.A }; }
        }

        public override string Label
        {
            get { return "SiMock2"; }
        }

        public override Type Device_API_Class_Type
        {
            get { return typeof(SiMock2API); }
        }

        public override string Lead_Part_Name
        {
            get { return "Si5332A"; }
        }

        public override Type Setting_Enum_Type
        {
            get { return typeof(SiMock2Field); }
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
            return new SiMock2DUTBaselineUtil();
        }

        public override IDUTRegisterMap Reg_Map(object regmap_version)
        {
            return SiMock2Globals.Reg_Map;
        }

        public override IEnumerable<Part> Get_Parts()
        {
            return SiMock2Globals.Parts.Values;
        }

        public override IOfflineDUT Create_Offline_DUT(PartID part_id, IDUT dut)
        {
            return new SiMock2EasyDUT(part_id, (SiMock2DUT)dut);
        }

        public override IOfflineDUT Create_Offline_DUT(PartID part_id, string device_revision)
        {
            return new SiMock2EasyDUT(part_id);
        }

        public static void Register()
        {
            PartFamilyServices.Register<SiMock2PartFamilyService>();
        }
    }
}
