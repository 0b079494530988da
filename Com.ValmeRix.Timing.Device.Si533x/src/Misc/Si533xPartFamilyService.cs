/*
 * Plugs the Si533x family into the shared part-family service model by overriding each hook of
 * PartFamilyService. Most members return constants or delegate to family classes such as
 * Si533xGlobals, Si533xDesign, Si533xDUT, Si533xEasyDUT and Si533xDesignImporter. The members with
 * their own logic are the I2C DUT driver construction, the field-programmer preference adjustment
 * and the per-clock-type frequency expression samples.
 */
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si533x.IO;
using System;
using System.Collections.Generic;
using GenericEmbeddedDUTDriver = Com.ValmeRix.Timing.Device.IO.EmbeddedDUTDriver;

namespace Com.ValmeRix.Timing.Device.Si533x.Misc
{
    public class Si533xPartFamilyService : PartFamilyService
    {
        /// <summary>
        /// Registration passes this type as the generic argument to PartFamilyServices.Register.
        /// </summary>
        static public void Register()
        {
            var service = PartFamilyServices.Register<Si533xPartFamilyService>();
        }
        public Si533xPartFamilyService()
            : base()
        {
        }

        public override bool Has_EVB_GUI => true;
        public override bool Has_API_Tests => true;

        public override PartFamilyID Part_Family_ID => PartFamilyID.Si533x;

        public override IList<BundledProject> Bundled_Projects => Si533xGlobals.Bundled_Projects;


        public override IDeviceAPIFactory Device_API_Factory => Si533xAPIFactory.Instance;

        public override Type Design_Type => typeof(Si533xDesign);

        public override ISingleDeviceDesign Create_New_Design(PartID part_id)
        {
            return new Si533xDesign(part_id);
        }

        /// <summary>
        /// The sample design is always created for the generic Si533x part ID.
        /// </summary>
        public override ISingleDeviceDesign Create_Sample_Design()
        {
            return new Si533xDesign(PartID.Si533x);
        }

        /// <summary>
        /// Only register-map revision A is offered, and Reg_Map and Create_Baseline_Util return the
        /// same map or a fresh util whatever version object they receive.
        /// </summary>
        public override object[] Regmap_Versions => new object[] { Si533xRegmapRevision.A };

        public override string Label => "Si533x";

        public override Type Device_API_Class_Type => typeof(Si533xAPI);

        public override string Lead_Part_Name => "Si5330";

        public override Type Setting_Enum_Type => typeof(Si533xField);

        /// <summary>
        /// Repo_Top_Dir is joined by plain string concatenation, with no path separator inserted
        /// here.
        /// </summary>
        public override string Regmap_Report_Internal_Use_Repo_Directory => Repo_Top_Dir + @"RegisterMapConversion\Si533xRegMapperToolTransition";

        public override string Regmap_Report_Internal_Use_Dir_Server_Directory => @"Register_Map_Reports\Si533x";

        public override string Regmap_Report_For_Customer_Use_Server_Directory => @"Templates\Test\Si533x";

        public override string API_Test_Datafile_Top_Dir => API_Test_Datafile_Top_Dir_Server + @"Si533x";

        /// <summary>
        /// Returns true for every output ID.
        /// </summary>
        public override bool Perform_API_Test(ValidateDesignAPI.OutputID output_id)
        {
            return true;
        }


        public override IDUTRegisterMap Reg_Map(object regmap_version)
        {
            return Si533xGlobals.Reg_Map;
        }

        public override DUTBaselineUtil Create_Baseline_Util(object regmap_version)
        {
            return new Si533xDUTBaselineUtil();
        }

        public override IEnumerable<Part> Get_Parts() => Si533xGlobals.Parts.Values;

        /// <summary>
        /// Builds the I2C path in two layers. First, a register programmer is bound to the USB
        /// handle, I2C driver, bus and address from opts. Then an Si533xDUT for opts.Part_ID is
        /// built on it and wrapped in the generic embedded driver.
        /// </summary>
        public override IEmbeddedDUTDriver Create_I2C_DUT_Driver(EmbeddedDUTDriverOptions opts)
        {
            IRegisterProgrammer reg_programmer = new Si533xI2CRegisterProgrammer(opts.USB, opts.I2C_Driver, opts.DUT_Bus, opts.DUT_I2C_Address);
            return new GenericEmbeddedDUTDriver(new Si533xDUT(reg_programmer, opts.Part_ID));
        }


        /// <summary>
        /// The given DUT is cast to Si533xDUT, so passing any other IDUT implementation throws
        /// InvalidCastException.
        /// </summary>
        public override IOfflineDUT Create_Offline_DUT(PartID part_id, IDUT dut)
        {
            return new Si533xEasyDUT(part_id, (Si533xDUT)dut);
        }
        

        public override IOfflineDUT Create_Offline_DUT(PartID part_id, string device_revision)
        {
            return new Si533xEasyDUT(PartID.Si533x, Si533xDieRevision.A0);
        }

        public override int Frequency_Plan_Solver_Version => Si533xFreqPlanSolver.Version;

        public override DesignImporter Create_Design_Importer(PartID to_part_id)
        {
            return new Si533xDesignImporter(to_part_id);
        }

        public override IDUT Create_Field_Programmer_DUT(IFieldProgrammerDeviceAPI api, ReadyForProgrammingScan scan)
        {
            return Si533xDUT.Create_Field_Programmer_DUT(api, scan);
        }

        /// <summary>
        /// The base adjustment runs first, so the Comms_Mode assignment after it overrides whatever
        /// the base chose and leaves FROM_EEPROM in place.
        /// </summary>
        public override void Adjust_Field_Programmer_Prefs_For_CBPro_Dashboard(ISingleDeviceDesign design, FieldProgrammerInterfacePrefs prefs)
        {
            base.Adjust_Field_Programmer_Prefs_For_CBPro_Dashboard(design, prefs);
            prefs.Comms_Mode = FieldProgrammerCommMode.FROM_EEPROM;
        }

        /// <summary>
        /// The Output and Input sample lists are identical. The SyncE list drops the plain-Hz and
        /// ±10ppm forms and adds 156.25 MHz, a ±20ppm form and a "Mhz" spelling. Any other clock
        /// type throws a plain Exception naming the type.
        /// </summary>
        public override IEnumerable<string> Frequency_Expression_Samples(ClockType clock_type)
        {
            switch (clock_type)
            {
                case ClockType.Output:
                    return new[] { "19.44 MHz", "644.53125 MHz", "644531250 Hz", "644531250 Hz ± 0.0ppm", "644531250 Hz ± 10ppm", "10000.001 ps -> Hz" };
                case ClockType.SyncE:
                    return new[] { "19.44 MHz", "644.53125 MHz", "644531250 Hz ± 0.0ppm", "156.25 MHz", "125MHz ± 20ppm", "125.000100 Mhz", "10000.001 ps -> Hz" };
                case ClockType.Input:
                    return new[] { "19.44 MHz", "644.53125 MHz", "644531250 Hz", "644531250 Hz ± 0.0ppm", "644531250 Hz ± 10ppm", "10000.001 ps -> Hz" };
                default:
                    throw new Exception("Unknown clock type: " + clock_type);
            }
        }

    }
}
