using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.SwitchMatrix.IO;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.SwitchMatrix.Misc
{
    /// <summary>
    /// Device API of the switch matrix board: its MCU and the relay board (SwitchMatrixEVB). The
    /// board carries no DUT, so DUT stays null.
    /// </summary>
    public class SwitchMatrixAPI : CommonDeviceAPI1<CommonMCU1, SwitchMatrixEVB, IDUT, IDUTRegisterMap>
    {
        public static SwitchMatrixAPIFactory Factory { get { return SwitchMatrixAPIFactory.Instance; } }

        static SwitchMatrixAPI()
        {
            PartFamilyServices.Register<SwitchMatrixPartFamilyService>();
        }

        /// <summary>
        /// A board on the simulated USB device.
        /// </summary>
        public SwitchMatrixAPI()
        {
            Construct(true);
            Init();
        }

        internal SwitchMatrixAPI(USBXpressDevice usb)
        {
            Construct(usb);
            Init();
        }

        private void Init()
        {
            Board_Type = BoardTypeID.Instrument;
            MCU = new CommonMCU1(USB);
            EVB = new SwitchMatrixEVB(MCU);
        }

        public override string Family_Label { get { return "Switch Matrix"; } }
        public override string Board_Label_Short { get { return "Switch Matrix"; } }
        public override string Board_Label_Long { get { return "Switch Matrix (SN:" + Unique_ID + ")"; } }
        public override PartFamilyID Part_Family_ID { get { return PartFamilyID.SwitchMatrix; } }
        public override bool Supports_Write_CLI { get { return false; } }

        public override string ToString() { return Board_Label_Long; }

        /// <summary>
        /// The board names itself in its USB product strings.
        /// </summary>
        public static bool Is_Switch_Matrix(USBXpressDevice usb)
        {
            return Regex.IsMatch(usb.Strings.LinkName ?? "", @"switch\s*matrix", RegexOptions.IgnoreCase);
        }
    }

    public class SwitchMatrixAPIFactory : CommonDeviceAPIFactory1<SwitchMatrixAPI>
    {
        public static readonly SwitchMatrixAPIFactory Instance = new SwitchMatrixAPIFactory();

        private SwitchMatrixAPIFactory() { }

        public override PartFamilyID Family_ID { get { return PartFamilyID.SwitchMatrix; } }

        public override bool Supported(USBXpressDevice usb) { return SwitchMatrixAPI.Is_Switch_Matrix(usb); }

        protected override SwitchMatrixAPI Create(USBXpressDevice usb) { return new SwitchMatrixAPI(usb); }

        /// <summary>
        /// Simulation gives one switch matrix on the simulated USB device.
        /// </summary>
        protected override IEnumerable<SwitchMatrixAPI> Create_Simulate_Devices()
        {
            return new SwitchMatrixAPI[] { new SwitchMatrixAPI() };
        }
    }

    /// <summary>
    /// The switch matrix is a lab instrument: a board with no parts, designs or register map.
    /// </summary>
    public class SwitchMatrixPartFamilyService : SimplePartFamilyService
    {
        public static void Register()
        {
            PartFamilyServices.Register<SwitchMatrixPartFamilyService>();
        }

        public override IDeviceAPIFactory Device_API_Factory { get { return SwitchMatrixAPIFactory.Instance; } }
        public override Type Device_API_Class_Type { get { return typeof(SwitchMatrixAPI); } }
        public override PartFamilyID Part_Family_ID { get { return PartFamilyID.SwitchMatrix; } }
        public override string Label { get { return "Switch Matrix"; } }
        public override string Lead_Part_Name { get { return "SwitchMatrix"; } }
        public override Type Design_Type { get { return null; } }
        public override Type Setting_Enum_Type { get { return null; } }
        public override string Regmap_Report_For_Customer_Use_Server_Directory { get { return null; } }
        public override string Regmap_Report_Internal_Use_Dir_Server_Directory { get { return null; } }
        public override string Regmap_Report_Internal_Use_Repo_Directory { get { return null; } }
        public override string API_Test_Datafile_Top_Dir { get { return null; } }
        public override object[] Regmap_Versions { get { return new object[0]; } }

        public override DUTBaselineUtil Create_Baseline_Util(object regmap_version) { throw new NotSupportedException(); }
        public override IOfflineDUT Create_Offline_DUT(PartID part_id, IDUT dut) { throw new NotSupportedException(); }
        public override IOfflineDUT Create_Offline_DUT(PartID part_id, string device_revision) { throw new NotSupportedException(); }
        public override IDUTRegisterMap Reg_Map(object regmap_version) { throw new NotSupportedException(); }
        public override Data.ISingleDeviceDesign Create_New_Design(PartID part_id) { throw new NotSupportedException(); }
        public override Data.ISingleDeviceDesign Create_Sample_Design() { throw new NotSupportedException(); }
    }
}
