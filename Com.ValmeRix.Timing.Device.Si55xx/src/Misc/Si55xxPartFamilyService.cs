/*
 * Describes the Si55xx part family to the shared part-family services: it gives the family ID,
 * hands out the one shared API factory, creates designs, offline DUTs and baseline utilities, and
 * resolves directories for regmap reports, API test data and Python planner code. Registration
 * goes through PartFamilyServices.Register, called by the static Register method here and also by
 * the Si55xxAPI static constructor.
 */
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.IO;

namespace Com.ValmeRix.Timing.Device.Si55xx.Misc
{
    /// <summary>
    /// This class provides custom facilities required by Si55xx
    /// which are not provided by the base PartFamilyService class
    /// </summary>
    public class Si55xxPartFamilyService : PyPartFamilyService
    {
        public Si55xxPartFamilyService() { }

        public override PartFamilyID Part_Family_ID { get { return PartFamilyID.Si55xx; } }
        /// <summary>
        /// The version is the static Version of the Python solver type closed over the Si55xx
        /// design, power-set and plan types.
        /// </summary>
        public override int Frequency_Plan_Solver_Version { get { return PyFreqPlanSolver<Si55xxDesign, Si55xxEstimatedPowerSet, Si55xxFreqPlan>.Version; } }
        public override bool Has_API_Tests { get { return true; } }
        public override IList<BundledProject> Bundled_Projects { get { return Si55xxGlobals.Bundled_Projects; } }

        /// <summary>
        /// The same Instance is returned by Si55xxAPI.Factory, so devices discovered through either
        /// path land in one factory.
        /// </summary>
        public override IDeviceAPIFactory Device_API_Factory { get { return Si55xxAPIFactory.Instance; } }
        public override Type Design_Type { get { return typeof(Si55xxDesign); } }

        public override ISingleDeviceDesign Create_New_Design(PartID part_id) { return new Si55xxDesign(part_id); }
        /// <summary>
        /// The sample design uses a fixed part, which differs from the Si5509_C_GM part the factory
        /// uses for simulated boards.
        /// </summary>
        public override ISingleDeviceDesign Create_Sample_Design() { return new Si55xxDesign(PartID.Si5508_GM); }
        /// <summary>
        /// Only regmap revision A is offered, while Reg_Map below throws for any version.
        /// </summary>
        public override object[] Regmap_Versions { get { return new object[] { Si55xxRegmapRevision.A }; } }
        public override string Label { get { return A.FNF._2017_09_12_1343; } }

        public override bool Has_EVB_GUI { get { return true; } }
        public override Type Device_API_Class_Type { get { return typeof(Si55xxAPI); } }
        /// <summary>
        /// Returns the same string as Label.
        /// </summary>
        public override string Lead_Part_Name { get { return A.FNF._2017_09_12_1343; } }
        public override Type Setting_Enum_Type { get { return typeof(Si5500Field); } }

        /// <summary>
        /// The repo path is built by string concatenation rather than Path.Combine, so any
        /// separator has to come from the appended string itself.
        /// </summary>
        public override string Regmap_Report_Internal_Use_Repo_Directory { get { return A.Env.Repo_Top_Dir + A.FNF._2017_09_12_1400; } }
        public override string Regmap_Report_Internal_Use_Dir_Server_Directory { get { return A.FNF._2017_09_12_1404; } }
        public override string Regmap_Report_For_Customer_Use_Server_Directory { get { return A.FNF._2017_09_12_1404b; } }
        public override string API_Test_Datafile_Top_Dir { get { return A.FNF._2017_09_12_1408; } }

        public override IDUTRegisterMap Reg_Map(object regmap_version)
        {
            throw new NotSupportedException();
        }

        public override DUTBaselineUtil Create_Baseline_Util(object regmap_version)
        {
            // regmap_version is ignored and each call returns a new utility.
            return new Si55xxDUTBaselineUtil();
        }

        public override IEnumerable<Part> Get_Parts()
        {
            return Si55xxGlobals.Parts.Values;
        }

        public override IOfflineDUT Create_Offline_DUT(PartID part_id, IDUT dut)
        {
            // The cast throws InvalidCastException when dut is a different IDUT type; a null dut
            // passes the cast unchanged.
            return new Si55xxEasyDUT(part_id, (Si55xxDUT)dut);
        }
        /// <summary>
        /// device_revision is ignored; every offline DUT is built as die revision A0.
        /// </summary>
        public override IOfflineDUT Create_Offline_DUT(PartID part_id, string device_revision)
        {
            return new Si55xxEasyDUT(part_id, Si55xxDieRevision.A0);
        }
        public override IDUT Create_Field_Programmer_DUT(IFieldProgrammerDeviceAPI api, ReadyForProgrammingScan scan)
        {
            // Builds the DUT through the static factory method on Si55xxDUT.
            return Si55xxDUT.Create_Field_Programmer_DUT(api, scan);
        }
        /// <summary>
        /// Development and Released use the repository root. Installation uses the install root for
        /// release installs, or the caller's installation_top_dir otherwise.
        /// </summary>
        public override string Py_Planner_Code_Top_Dir(PyFreqPlannerCodeSource type, string installation_top_dir)
        {
            switch (type)
            {
                case PyFreqPlannerCodeSource.Development: return A.Env.Repo_Top_Dir + A.FNF._2018_07_23_1338;
                case PyFreqPlannerCodeSource.Released: return A.Env.Repo_Top_Dir + A.FNF._2019_04_10_1010;

                case PyFreqPlannerCodeSource.Installation:
                    // In a release install, installation_top_dir is ignored and the path is the
                    // install root plus two fixed segments.
                    if (A.Env.Is_Release_Installation)
                        return Path.Combine(A.InstallPaths.Installation_Root_Directory, A.FNF._2019_04_17_1331, A.FNF._2019_04_17_1333);
                    else
                        return Path.Combine(installation_top_dir, A.FNF._2019_04_17_1335);
                // Any other enum value throws, so a new code source needs its own case here.
                default: throw new NotSupportedException();
            }
        }
        /// <summary>
        /// Same registration as the Si55xxAPI static constructor; the result is discarded.
        /// </summary>
        public static void Register()
        {
            // Safe to call more than once only as far as PartFamilyServices.Register tolerates
            // repeated registration of the same type.
            var s = PartFamilyServices.Register<Si55xxPartFamilyService>();
        }
    }
}
