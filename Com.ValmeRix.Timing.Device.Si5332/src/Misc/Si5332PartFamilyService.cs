using System;
using System.Collections.Generic;
using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Misc.EVBTesting;
using static Com.ValmeRix.Timing.Device.Misc.ValidateDesignAPI;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Device.Si5332.Misc.EVBTesting;
using Com.ValmeRix.Timing.Device.API;
using FRL = Com.ValmeRix.Timing.Misc.EncryptionMode;

namespace Com.ValmeRix.Timing.Device.Si5332.Misc
{
    public class Si5332PartFamilyService : PartFamilyService
    {
        public Si5332PartFamilyService() { }

        public override bool Has_EVB_GUI => true;

        public override bool Has_API_Tests => true;

        /// <summary>This part family's ID</summary>
        public override PartFamilyID Part_Family_ID
        {
            get { return PartFamilyID.Si5332; }
        }

        public override int Frequency_Plan_Solver_Version
        {
            get { return Si5332FreqPlanSolver.Version; }
        }

        /// <summary>Provide a bunch of EVB testers</summary>
        public override IEnumerable<EVBTester> EVB_Testers()
        {
            yield return new EVBTester
            {
                Operations = new List<EVBTester.EVBOperation>
                {
                    new EVBTester.EVBOperation{Label = StringTable.Get(86343), Requires_Generator_Board = false, Callback = Si5332PartFamilyEVBTests.Voltage_Regulator_Test},
                    new EVBTester.EVBOperation{Label = StringTable.Get(86378), Requires_Generator_Board = true, Callback = Si5332PartFamilyEVBTests.Output_Clocks_Test},
                    new EVBTester.EVBOperation{Label = StringTable.Get(86405), Requires_Generator_Board = false, Callback = Si5332PartFamilyEVBTests.Digital_Inputs_Test},
                }
            };
        }

        /// <summary>Put together EVB test project information for a given device api</summary>
        public override EVBTestProjectInfo EVB_Test_Project(IDUTEVBDeviceAPI api)
        {
            // Casts to the family API type. Passing any other API throws InvalidCastException, and
            // a board type missing from Project_Table throws KeyNotFoundException.
            var board_type = ((Si5332API)api).CEVB.Board.Board_Type;
            return Si5332EVBTestGlobals.Project_Table[board_type];
        }

        /// <summary>Given an API, set the EVB to run the test project</summary>
        public override void Bootstrap_Test_EVB(IDUTEVBDeviceAPI api)
        {
            var project = EVB_Test_Project(api);
            // Restoring the test project and writing it to the board puts the EVB into the known
            // state the EVB tests expect.
            var design = Si5332Design.Restore(IBL.NL(project.Test_Project_Path), default(FRL));
            design.Write(api, default(DUTWriteValidationMode), default(DeviceTarget));
        }

        /// <summary> A bundle of projects that can be loaded at startup.</summary>
        public override IList<BundledProject> Bundled_Projects
        {
            get { return Si5332Globals.Bundled_Projects; }
        }

        /// <summary>Return a new instance of the DUT API</summary>
        public override IDeviceAPIFactory Device_API_Factory
        {
            get { return Si5332APIFactory.KZ; }
        }

		/// <summary>Get the corresponding DeviceDesign type.</summary>
        public override Type Design_Type
		{
			get { return typeof(Si5332Design); }
		}

		/// <summary>Create a new blank design</summary>
		public override ISingleDeviceDesign Create_New_Design(PartID part_id)
		{
			var design = new Si5332Design(part_id);
			return design;
		}

		/// <summary>Create a sample design with which to populate the GUI when it runs in offline mode.</summary>
        public override ISingleDeviceDesign Create_Sample_Design()
		{
			var design = new Si5332Design(PartID.Si5332A);
			return design;
		}


		/// <summary>Regmap versions that this part has.</summary>
        public override object[] Regmap_Versions
		{
			// Only one regmap revision exists, which is why Reg_Map ignores its argument.
			get { return new object[] { Si5332RegmapRevision.A }; }
		}

        /// <summary>Used in a label in dialog boxes</summary>
        public override string Label
		{
			// Uses the same string as Lead_Part_Name, so the dialog label and the lead part name
			// always match.
			get { return StringTable.Get(38219); }
		}

        /// <summary>The class Type of our device API</summary>
        public override Type Device_API_Class_Type
		{
			get { return typeof(Si5332API); }
		}

        /// <summary>The name of the lead/prototype/sample part</summary>
        public override string Lead_Part_Name
		{
			get { return StringTable.Get(38219); }
		}

        /// <summary> The enum type of our setting field ID enum</summary>
        public override Type Setting_Enum_Type
		{
			get { return typeof(Si5332Field); }
		}

        /// <summary>Where all of our repo versions live</summary>
        public override String Regmap_Report_Internal_Use_Repo_Directory
		{
			get { return IBL.Repo_Top_Dir + StringTable.Get(41882); }
		}

		/// <summary>The directory on the server where we copy reports for internal use. Value will be used as-is.</summary>
        public override String Regmap_Report_Internal_Use_Dir_Server_Directory => StringTable.Get(42009);


		/// <summary> The directory on the server to which we copy reports intended for customers. Value will be used as-is.</summary>
        public override string Regmap_Report_For_Customer_Use_Server_Directory => StringTable.Get(42185);

		/// <summary>What our API unit test framework points to.</summary>
        public override string API_Test_Datafile_Top_Dir => StringTable.Get(42363);

        /// <summary>We generate multiple Output_IDs in the output of the API test in order to make it easier to read the output and find problems. Decide which  are meaningful for this device family, i.e. which ones it actually has, and return true or false.</summary>
        public override bool Perform_API_Test(ValidateDesignAPI.OutputID output_id)
        {
            // Every output ID is treated as meaningful for this family.
            return true;
        }

        /// <summary> The list of sample projects with which to populate the toolbox's 'Sample Projects' drop-down.</summary>
        public override IEnumerable<BundledProject> EVB_Sample_Projects(IDeviceAPI api, PartID evb_part_id)
        {
            // The encapsulated QFN-32 CEVB gets no sample projects. The family cast runs only when
            // the board type is CEVB, so non-CEVB APIs never hit it.
            if (api.Board_Type == BoardTypeID.Customer && ((Si5332API)api).CEVB.Board.Board_Type == Si5332CEVB.BoardType.Si5332_Encapsulated_QFN_32)
            {
                return new BundledProject[0];
            }

            return base.EVB_Sample_Projects(api, evb_part_id);
        }

        /// <summary>The one static register map, used for every regmap version.</summary>
        public override IDUTRegisterMap Reg_Map(object regmap_version)
        {
            return Si5332Globals.Reg_Map;
        }

        /// <summary>Create a utility class that knows how to create and parse DUTBaseline records written to the baseline register space in DUT NVMs</summary>
        public override DUTBaselineUtil Create_Baseline_Util(object regmap_version)
        {
            return new Si5332DUTBaselineUtil();
        }

        /// <summary>Get our list of parts with which to populate the drop down "Device Part#" field in the toolbox</summary>
        public override IEnumerable<Part> Get_Parts()
        {
            return Si5332Globals.Parts.Values;
        }

        /// <summary>An offline DUT is one that is cooked up, not read from hardware, and may not have a physical EVB attached.</summary>
        public override IOfflineDUT Create_Offline_DUT(PartID part_id, IDUT dut)
        {
            return new Si5332EasyDUT(part_id, (Si5332DUT)dut);
        }

        /// <summary>An offline DUT is one that is cooked up, not read from hardware, and may not have a physical EVB attached.</summary>
        public override IOfflineDUT Create_Offline_DUT(Device.Misc.PartID part_id, string device_revision)
        {
            // The device_revision argument is ignored, and every offline part from this overload
            // is built as die revision A3.
            return new Si5332EasyDUT(part_id, Si5332DieRevision.A3);
        }

        /// <summary>Create a DUT for in-system field programming usually to be able to use the dut.dut_API to interact with the DUT</summary>
        public override IDUT Create_Field_Programmer_DUT(Device.API.IFieldProgrammerDeviceAPI api, ReadyForProgrammingScan scan)
        {
            return Si5332DUT.Create_Field_Programmer_DUT(api, scan);
        }


        /// <summary> Add a reference to ourselves to the global static part service registry</summary>
        public static void Register()
        {
            // The returned service is not used. The call is made for its side effect of adding
            // this family to the registry.
            var service = PartFamilyServices.Register<Si5332PartFamilyService>();
        }

        /// <summary>Tweak settings on the sample project to match the attached device and its package</summary> 
        public override void Customize_Sample_Project(Com.ValmeRix.Timing.Device.Data.ISingleDeviceDesign design, Com.ValmeRix.Timing.Device.API.IDeviceAPI api)
        {
            // Base customization runs first so that the family-specific settings below take
            // precedence over it.
            base.Customize_Sample_Project(design, api);
            var sample = (Si5332Design)design;
            var device_api = (Si5332API)api;
            var dut_revision = device_api.DUT.Device_Revision;
            var design_revision = sample.Device_Revision;
            // The design follows the attached DUT's revision, unless the revision could not be
            // read, in which case the sample keeps its own.
            if((dut_revision != design_revision) && (dut_revision != Si5332DeviceRevision.Unknown))
            {
                sample.Device_Revision = dut_revision;
            }

            // No CEVB means there is no board to match, so the crystal selection is left
            // unchanged.
            if (device_api.CEVB != null)
            {
                var cevb = device_api.CEVB;
                // The encapsulated check comes first and wins, even if the board also reports the
                // automotive external-crystal package.
                if (cevb.Is_Encapsulated)
                {
                    sample.Config.Misc.Crystal_Package_Selection = Si5332PackageSelection.Internal_50M_Crystal;
                }
                else if (cevb.Board.Package_Type == Si5332PackageSelection.External_Crystal_Automotive)
                {
                    // Any other package type leaves the sample's crystal selection as it was.
                    sample.Config.Misc.Crystal_Package_Selection = Si5332PackageSelection.External_Crystal_Automotive;
                }
            }
        }


        /// <summary>Device tests that we can fire from the Misc tab of the Special window</summary>
        public override IEnumerable<CustomAPITest> Create_Custom_API_Tests()
        {
            yield return new CustomAPITest(StringTable.Get(86434), Si5332FieldProgrammerNVMBurner.NVM_Burn_API_Test);
        }

    }
}
