/*
 * Base part family service for limited designs that answers the abstract members with empty or
 * refusing results. The three directory properties return the same looked-up string, the version
 * list is empty, and the factory and API type lookups return null. Members that would need an
 * offline device, a test data directory or a sample design throw NotSupportedException.
 */
using System;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.LimitedDesign
{
    public abstract class LimitedPartFamilyService : PartFamilyService
    {
        #region Constructors

        protected LimitedPartFamilyService() {}
        #endregion


        #region Overrides

        public override string Regmap_Report_For_Customer_Use_Server_Directory { get { return A.LN.ZZ(4329); } }

        public override string Regmap_Report_Internal_Use_Dir_Server_Directory { get { return A.LN.ZZ(4329); } }

        public override string Regmap_Report_Internal_Use_Repo_Directory { get { return A.LN.ZZ(4329); } }

        public override object[] Regmap_Versions { get { return new object[0]; } }

        public override string API_Test_Datafile_Top_Dir { get { throw new NotSupportedException(); } }

        /// <summary>
        /// Returns null for any version, so callers of this service get no baseline util.
        /// </summary>
        public override DUTBaselineUtil Create_Baseline_Util(object regmap_version)
        {
            return null;
        }

        public override IOfflineDUT Create_Offline_DUT(PartID part_id, IDUT dut)
        {
            throw new NotSupportedException();
        }

        public override IOfflineDUT Create_Offline_DUT(PartID part_id, string device_revision)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The version argument is ignored, and each call builds a new map.
        /// </summary>
        public override IDUTRegisterMap Reg_Map(object regmap_version)
        {
            return new DummyDUTRegisterMap();
        }

        public override IDeviceAPIFactory Device_API_Factory { get { return null; } }

        public override Type Device_API_Class_Type { get { return null; } }

        /// <summary>
        /// Settings are enumerated through DummyDUTSettingID, the same settings type the dummy
        /// register map is built with.
        /// </summary>
        public override Type Setting_Enum_Type { get { return typeof(DummyDUTSettingID); } }

        public override ISingleDeviceDesign Create_Sample_Design()
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
