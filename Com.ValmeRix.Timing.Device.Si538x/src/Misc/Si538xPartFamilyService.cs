/*
 * Supplies the family-specific pieces that the base PartFamilyService asks for: API factory,
 * register maps, design types, parts, directories, device drivers and EVB test operations.
 * Register adds the class to PartFamilyServices. On the EVB path, Bootstrap_Test_EVB looks up the
 * test project through EVB_Test_Project and adapts it to the attached DUT with
 * Customize_Sample_Project. It then writes the project to device memory and issues a soft reset.
 * Customize_Sample_Project aligns a design's device revision and XA_XB settings with the DUT's
 * revision, grade and part flags.
 */
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Misc.EVBTesting;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc.EVBTesting;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    public class Si538xPartFamilyService : PartFamilyService
    {
        public override IDeviceAPIFactory Device_API_Factory
        {
            get { return Si538xAPIFactory.Instance; }
        }

        /// <summary>
        /// Passes the untyped regmap_version straight through; the baseline util receives the same
        /// object that Regmap_Versions hands out.
        /// </summary>
        public override DUTBaselineUtil Create_Baseline_Util(Object regmap_version)
        {
            return new Si538xDUTBaselineUtil(regmap_version);
        }

        public override string Regmap_Report_Internal_Use_Repo_Directory
        {
            get { return Utils.Repo_Top_Dir + @"Documents/Si538x/Register/Main/"; }
        }

        public override string Regmap_Report_Internal_Use_Dir_Server_Directory
        {
            get
            {
                return @"Documents/Si538x";
            }
        }


        public override string Regmap_Report_For_Customer_Use_Server_Directory
        {
            get
            {
                return @"Published_Software/ClockBuilder_Professional/Register_Scripts/Si538x";
            }
        }

        public override bool Has_EVB_GUI { get { return true; } }
        
        public override bool Has_API_Tests { get { return true; } }
        
        public override bool Has_CLI_Tests { get { return true; } }

        /// <summary>
        /// Every register map comes from the reference part ID, so the map depends only on the
        /// revision. The unboxing cast throws InvalidCastException if regmap_version is not a
        /// Si538xRegmapRevision, such as an object from another family's Regmap_Versions.
        /// </summary>
        public override Com.ValmeRix.Timing.Device.IO.IDUTRegisterMap Reg_Map(object regmap_version)
        {
            return Si538xGlobals.Reg_Map(PartID.Si5380_Reference, (Si538xRegmapRevision)regmap_version);
        }

        public override Object[] Regmap_Versions
        {
            // Builds a new three-element array on each get, so callers may modify the result
            // without affecting later reads.
            get
            {
                return new Object[] {
                    Si538xRegmapRevision.A,
                    Si538xRegmapRevision.B,
                    Si538xRegmapRevision.C,
                };
            }
        }


        public override string API_Test_Datafile_Top_Dir
        {
            get
            {
                return @"Si53xx/Si538x/";
            }
        }

        public override PartFamilyID Part_Family_ID
        {
            get { return PartFamilyID.Si538x_4x; }
        }

        public override string Lead_Part_Name
        {
            get { return @"Si5380A"; }
        }

        public override Type Device_API_Class_Type { get { return typeof(Si538xAPI); } }

        public override Type Setting_Enum_Type { get { return typeof(Si5380Field); } }

        public override IList<BundledProject> Bundled_Projects
        {
            get { return Si538xGlobals.Bundled_Projects; }
        }

        public override Type Design_Type
        {
            get { return typeof(Si538xDesign); }
        }

        public override ISingleDeviceDesign Create_New_Design(PartID part_id)
        {
            return new Si538xDesign(part_id);
        }

        /// <summary>
        /// The sample design always targets the lead part ID, matching Lead_Part_Name.
        /// </summary>
        public override ISingleDeviceDesign Create_Sample_Design()
        {
            return new Si538xDesign(PartID.Si5380A);
        }

        public override string Label
        {
            get { return @"Si538x"; }
        }

        public override IEnumerable<Part> Get_Parts()
        {
            return Si538xGlobals.Parts.Values;
        }

        #region Embedded
        /// <summary>
        /// Builds the DUT on an I2C register programmer assembled from the USB handle, I2C driver,
        /// bus and address in opts, then wraps it for embedded use.
        /// </summary>
        public override IEmbeddedDUTDriver Create_I2C_DUT_Driver(EmbeddedDUTDriverOptions opts)
        {
            var dut = new Si538xDUT(new Si538xI2CRegisterProgrammer(opts.USB, opts.I2C_Driver, opts.DUT_Bus, opts.DUT_I2C_Address), opts.Part_ID);
            return new EmbeddedDUTDriver(dut);
        }

        /// <summary>
        /// The cast requires dut to be a Si538xDUT; any other IDUT implementation throws
        /// InvalidCastException here.
        /// </summary>
        public override IOfflineDUT Create_Offline_DUT(PartID part_id, IDUT dut)
        {
            return new Si538xEasyDUT(part_id, (Si538xDUT)dut);
        }

        /// <summary>
        /// The revision string is converted to Si538xDeviceRevision through To_Enum, so it must
        /// name a member of that enum.
        /// </summary>
        public override IOfflineDUT Create_Offline_DUT(PartID part_id, string device_revision)
        {
            return new Si538xEasyDUT(part_id, device_revision.To_Enum<Si538xDeviceRevision>());
        }

        public override IDUT Create_Field_Programmer_DUT(IFieldProgrammerDeviceAPI api, ReadyForProgrammingScan scan)
        {
            return Si538xDUT.Create_Field_Programmer_DUT(api, scan);
        }
        #endregion

        #region Regmap Revision
        /// <summary>
        /// Resets the bundled design to its default device revision, so the recalculation that
        /// follows runs against the default rather than whatever revision the project was saved
        /// with.
        /// </summary>
        protected override void Adjust_Bundled_Project_Before_Recalc(ISingleDeviceDesignWithPlan design)
        {
            var si538x_design = (Si538xDesign)design;
            si538x_design.Device_Revision = si538x_design.Default_Device_Revision;
        }
        #endregion

        public static void Register()
        {
            Com.ValmeRix.Timing.Device.API.PartFamilyServices.Register<Si538xPartFamilyService>();
        }

        public override int Frequency_Plan_Solver_Version
        {
            get { return Si538xFreqPlanSolver.Version; }
        }

        #region EVB Testing
        /// <summary>
        /// Because this is an iterator, nothing runs until the result is enumerated, and each
        /// enumeration builds a fresh tester. The operations are listed in the order they are
        /// added. Specialized_For_Parts and Exclude_Parts split the two firmware writes so that a
        /// given part ID gets only one of them. Only the clock-inputs test needs the generator
        /// board.
        /// </summary>
        public override IEnumerable<EVBTester> EVB_Testers()
        {
            var evb_tester = new EVBTester();
            evb_tester.Operations = new List<EVBTester.EVBOperation>();

            evb_tester.Operations.Add(new EVBTester.EVBOperation()
            {
                Label = @"Write Latest 1GHz Firmware - Si536x and Si537x only",
                Specialized_For_Parts = new PartID[]
                {
                    PartID.Si5376A,
                },
                Requires_Generator_Board = false,
                Callback = Si538xPartFamilyEVBTests.Write_Latest_5383_FW,
            });
            // Run_If_No_Firmware is set only here, so this is the one operation flagged to run on
            // a board that has no firmware yet.
            evb_tester.Operations.Add(new EVBTester.EVBOperation()
            {
                Label = @"Write Latest 156.25MHz Firmware",
                Requires_Generator_Board = false,
                Run_If_No_Firmware = true,
                Exclude_Parts = new PartID[] { PartID.Si5376A },
                Callback = Si538xPartFamilyEVBTests.Write_Firmware,
            });
            evb_tester.Operations.Add(new EVBTester.EVBOperation()
            {
                Label = @"Set PADPIO/PWR_SEL Pins to Low",
                Requires_Generator_Board = false,
                Optional = false,
                Callback = Si538xPartFamilyEVBTests.Set_PADPIO_PWR_SEL,
            });
            evb_tester.Operations.Add(new EVBTester.EVBOperation()
            {
                Label = @"Burn XA/XB",
                Requires_Generator_Board = false,
                Optional = false,
                Callback = Si538xPartFamilyEVBTests.Burn_XA_XB,
            });
            evb_tester.Operations.Add(new EVBTester.EVBOperation()
            {
                Label = @"Verify LEDs",
                Requires_Generator_Board = false,
                Optional = false,
                Callback = Si538xPartFamilyEVBTests.Verify_LEDs,
            });
            evb_tester.Operations.Add(new EVBTester.EVBOperation()
            {
                Label = @"Clock Inputs Test",
                Requires_Generator_Board = true,
                Callback = Si538xPartFamilyEVBTests.Clock_Inputs_Test,
            });
            evb_tester.Operations.Add(new EVBTester.EVBOperation()
            {
                Label = @"Output Clocks Test",
                Requires_Generator_Board = false,
                Callback = Si538xPartFamilyEVBTests.Output_Clocks_Test,
            });
            evb_tester.Operations.Add(new EVBTester.EVBOperation()
            {
                Label = @"Voltage Regulator Test",
                Requires_Generator_Board = false,
                Callback = Si538xPartFamilyEVBTests.Voltage_Regulator_Test,
            });
            evb_tester.Operations.Add(new EVBTester.EVBOperation()
            {
                Label = @"Digital I/O Test",
                Requires_Generator_Board = false,
                Callback = Si538xPartFamilyEVBTests.Digital_IO_Test,
            });

            // A single tester is yielded; all of its operations share it.
            yield return evb_tester;
        }

        public override void Bootstrap_Test_EVB(IDUTEVBDeviceAPI api)
        {
            // The api is expected to be a Si538xAPI; a different type leaves si538x_api null and
            // the next line dereferences it.
            var si538x_api = api as Si538xAPI;

            #region Bootstrap and write EVB config
            // The project path depends on EVB_Test_Project, so Project_Table must hold the DUT's
            // part name with grade.
            var evb_project = Si538xDesign.Restore(Utils.Resolve_Path(EVB_Test_Project(si538x_api).Test_Project_Path));

            // Customizing before the write matches revision and XA_XB settings to the board, so
            // the written configuration suits the attached part.
            Customize_Sample_Project(evb_project, si538x_api);
            
            // Partial write to MEM, with FrequencyPlanUpdateMode.As_Fallback_If_Present for the
            // frequency plan.
            var options = new DesignWriteOptions();
            options.Write_Mode = DesignWriteMode.Partial;
            options.Target = DeviceTarget.MEM;
            options.Freq_Plan_Update_Mode = FrequencyPlanUpdateMode.As_Fallback_If_Present;
            evb_project.Write(si538x_api.DUT, options);
            #endregion

            // The soft reset comes after the write so the device restarts with the newly written
            // configuration.
            si538x_api.DUT.Write_Setting(Si5380Field.SOFTRESET_G, 1);
        }

        public override EVBTestProjectInfo EVB_Test_Project(IDUTEVBDeviceAPI api)
        {
            // The table key is the part name including its grade, so two grades of one part can
            // map to different test projects.
            var part_name = ((Si538xAPI)api).DUT.Part_Name_With_Grade;
            return Si538xEVBTestGlobals.Project_Table[part_name];
        }
        #endregion

        /// <summary>
        /// Picks the bundled sample projects for the API's part ID, or its fallback. For the first
        /// group of parts, the basename is the part ID followed by "_Sample". For the second group,
        /// the DUT grade's last letter decides: K selects "&lt;part&gt;K_Sample", M selects
        /// "&lt;part&gt;_Sample", and any other grade returns an empty sequence without falling
        /// back to the base. An API that is not a Si538xAPI, or a part in neither group, goes to
        /// the base implementation. The Where results are lazy, so Bundled_Projects is filtered
        /// only when they are enumerated.
        /// </summary>
        public override IEnumerable<BundledProject> EVB_Sample_Projects(IDeviceAPI api, PartID evb_part_id)
        {
            var si538x_api = api as Si538xAPI;

            if (si538x_api != null)
            {
                foreach (var part_id in new[] { PartID.Si5369A, PartID.Si5370A })
                {
                    if (si538x_api.Part_ID_Or_Fallback == part_id)
                    {
                        return Si538xGlobals.Bundled_Projects.Where(x => x.Basename == part_id.ToString() + @"_Sample");
                    }
                }

                foreach (var part_id in new[] { PartID.Si5376A, PartID.Si5377A, PartID.Si5379A, PartID.Si5383A })
                {
                    if (si538x_api.Part_ID_Or_Fallback == part_id)
                    {
                        // The patterns are anchored at the end, so only the final character of
                        // Device_Grade is checked.
                        if (System.Text.RegularExpressions.Regex.IsMatch(si538x_api.DUT.Device_Grade, @"K$"))
                        {
                            return Si538xGlobals.Bundled_Projects.Where(x => x.Basename == part_id.ToString() + @"K_Sample");
                        }
                        else if (System.Text.RegularExpressions.Regex.IsMatch(si538x_api.DUT.Device_Grade, @"M$"))
                        {
                            return Si538xGlobals.Bundled_Projects.Where(x => x.Basename == part_id.ToString() + @"_Sample");
                        }
                        else
                        {
                            return Enumerable.Empty<BundledProject>();
                        }
                    }
                }
            }

            return base.EVB_Sample_Projects(api, evb_part_id);
        }

        public override void Customize_Sample_Project(ISingleDeviceDesign design, IDeviceAPI api)
        {
            // The base customization runs first; everything below overrides it with
            // family-specific values.
            base.Customize_Sample_Project(design, api);
            var si538x_design = (Si538xDesign)design;

            var si538x_api = (Si538xAPI)api;

            #region Device Revision
            // The design takes the DUT's revision. There is one exception: the DUT reports Unknown
            // and the design is first generation. In that case revision B is used. For example, an
            // Unknown DUT with a Gen First design yields B. An Unknown DUT with any other
            // generation leaves the design set to Unknown.
            var dut_device_revision = si538x_api.Device_Revision;
            var design_device_revision = dut_device_revision;

            if (design_device_revision != si538x_design.Device_Revision)
            {
                if (design_device_revision == Si538xDeviceRevision.Unknown)
                {
                    if (si538x_design.Gen == Si538xGenerationID.First)
                    {
                        design_device_revision = Si538xDeviceRevision.B;
                    }
                }

                si538x_design.Device_Revision = design_device_revision;
            }
            #endregion

            // Only parts flagged EVB_May_Have_XTAL_Or_XO take their XA_XB mode from the DUT. The
            // raw XOSC_EXTCLK_SEL register value is read and converted to a mode, so the design
            // follows what the board is actually set to.
            if (si538x_api.Part_Or_Fallback is Si538xPart && ((Si538xPart)si538x_api.Part_Or_Fallback).EVB_May_Have_XTAL_Or_XO)
            {
                var mode = Si538xUtils.XOSC_EXTCLK_SEL_From_DUT_Value((Byte)si538x_api.DUT.Read_Setting(Si5380Field.XOSC_EXTCLK_SEL));
                si538x_design.Config.XA_XB.Mode = mode;
                Log.it(@"WARNING: {0} board may be populated with a crystal or reference clock on XA and XB. Adjusted design's XA_XB to match.", mode);
            }

            //Differential output support for 5383E gen1 ES must use XTAL via An100
            if (si538x_design.Part_ID == PartID.Si5379A)
            {
                var di = si538x_design.Device_Revision;
                // Device revisions are compared by enum order, so every revision declared before D
                // forces XTAL mode. The return also skips all the grade-based reference setup
                // below.
                if (di < Si538xDeviceRevision.D)
                {
                    si538x_design.Config.XA_XB.Mode = Si538xXAXBConfig.ModeID.XTAL;
                    return;
                }
            }

            if (si538x_design.Meta.Is_Gen2_Mixed_PICAL_And_GAINCAL_Part)
            {
                // Looks up the part's grade entry whose Grade equals the DUT grade and copies its
                // reference, location and application IDs. If no grade matches, the design keeps
                // its current values.
                var cgi = Si538xGlobals.Parts[si538x_api.Part_ID].Grades.FirstOrDefault(x => x.Grade == si538x_api.DUT.Device_Grade);
                if (cgi != null)
                {
                    si538x_design.Config.XA_XB.Reference_ID = cgi.Ref_ID;
                    si538x_design.Config.XA_XB.Location_ID = cgi.Ref_Loc;
                    si538x_design.Config.Application_ID = cgi.App_ID;
                }
            }
            else if (si538x_design.Part.Supports_Embedded_XAXB) 
            {
                var dut_grade = si538x_api.DUT.Device_Grade;
                // Takes the first fixed reference whose Grade contains the DUT grade. A match
                // makes the reference internal. No match falls back to a custom external
                // reference, with mode and frequency set per part.
                Si538xXAXBConfig.FixedReference fixed_ref = si538x_design.Config.XA_XB.Fixed_References().FirstOrDefault(x => x.Grade.Contains(dut_grade));
                if (fixed_ref != null)
                {
                    si538x_design.Config.XA_XB.Reference_ID = fixed_ref.ID;
                    si538x_design.Config.XA_XB.Location_ID = Si538xXAXBConfig.LocationID.Internal;
                }
                else
                {
                    si538x_design.Config.XA_XB.Reference_ID = Si538xXAXBConfig.ReferenceID.Custom;
                    si538x_design.Config.XA_XB.Location_ID = Si538xXAXBConfig.LocationID.External;

                    if (si538x_design.Part_ID == PartID.Si5386A || si538x_design.Part_ID == PartID.Si5387A || 
                        si538x_design.Part_ID == PartID.Si5393A)
                    {
                        // Die revisions at or below A_Through_F use an external clock; later dies
                        // use a crystal. The frequency is set to 54e6 either way.
                        si538x_design.Config.XA_XB.Mode = si538x_api.Die_Revision <= Si538xDieRevision.A_Through_F ? Si538xXAXBConfig.ModeID.ExtClock : Si538xXAXBConfig.ModeID.XTAL;

                        //per errata, must use 54MHz for Rev D 
                        si538x_design.Config.XA_XB.Frequency = RationalFraction.From_Double(54e6);
                    }
                    else
                    {
                        //need to use XTAL for Si5341 Gen2. Should be fine for Gen1, too
                        si538x_design.Config.XA_XB.Mode = Si538xXAXBConfig.ModeID.XTAL;

                        // All other parts with embedded XA_XB support and no matching fixed
                        // reference get a crystal at 48e6.
                        si538x_design.Config.XA_XB.Frequency = RationalFraction.From_Double(48e6);
                    }
                }
            }
        }

        public override OPNOnlyDerivativeDesignInfoList OPN_Only_Derivative_Designs
        {
            get { return Si538xGlobals.OPN_Only_Derivative_Designs; }
        }

        /// <summary>
        /// Fills in the I2C address only when it is still zero after the base adjustment, so an
        /// address already in prefs is kept. The design's base address is used if set, otherwise
        /// 108. Designs that are not Si538xDesign get only the base adjustment.
        /// </summary>
        public override void Adjust_Field_Programmer_Prefs_For_CBPro_Dashboard(ISingleDeviceDesign design, FieldProgrammerInterfacePrefs prefs)
        {
            base.Adjust_Field_Programmer_Prefs_For_CBPro_Dashboard(design, prefs);

            var si538x_design = design as Si538xDesign;
            if (si538x_design != null)
            {
                if (prefs.I2C_Address == 0)
                {
                    prefs.I2C_Address = si538x_design.Config.Misc.I2C_Base_Address ?? (byte)108;
                }
            }
        }

        /// <summary>
        /// The importer is created for the target part ID, which is the part that imported designs
        /// are converted to.
        /// </summary>
        public override DesignImporter Create_Design_Importer(PartID to_part_id)
        {
            return new Si538xDesignImporter(to_part_id);
        }
    }
}
