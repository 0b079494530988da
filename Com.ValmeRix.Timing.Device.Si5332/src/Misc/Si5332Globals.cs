using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;
using Free.Misc;
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using A;
using ArgumentException = System.ArgumentException;
namespace Com.ValmeRix.Timing.Device.Si5332.Misc
{
    /// <summary>
    /// Static lookup data for the part family. Most tables are filled by field initializers or by
    /// the static constructor below. Field initializers run first, in textual order, so those
    /// tables already exist when the constructor body runs.
    /// </summary>
    public static class Si5332Globals
    {
        /// <summary>
        /// Assigned by its field initializer, which runs before the static constructor body, so the
        /// constructor and anything it calls can already read it. Being readonly only stops the
        /// reference from being replaced; it says nothing about whether the dictionary's contents
        /// can change.
        /// </summary>
        public static readonly Si5332PartDictionary Parts = new Si5332PartDictionary();
        /// <summary>
        /// Stays null until the first read of Reg_Map. Being private, it can only be written inside
        /// this class, and the getter below is the only place that writes it.
        /// </summary>
        private static Si5332RegisterMap reg_map;// Backing field
        /// <summary>
        /// Created on first read and cached in reg_map, so every later read returns the same
        /// register map instance.
        /// </summary>
        public static Si5332RegisterMap Reg_Map
        {
            get
            {
                // Reads the field once into a local, so the null test, the possible assignment and
                // the return all work with the same reference.
                Si5332RegisterMap registerMap = reg_map;
                // The cast to object makes this a plain reference comparison, so any == operator
                // defined on the register map type plays no part in the null test.
                if ((object)registerMap == null)
                {
                    // Reached only when the field is still null, so the cost of building the
                    // register map is paid on this first read instead of while the static
                    // constructor runs.
                    registerMap = new Si5332RegisterMap();
                    // Without this store every read would build a fresh map, and changes made
                    // through one returned reference would not be seen through the next.
                    reg_map = registerMap;
                }
                return registerMap;
            }
        }
        /// <summary>
        /// Part to numeric code. Codes are not unique: Si5332F, Si5332E and Si5332D all map to 0,
        /// and Si5332_NQFP32 and Si5332B both map to 10. A reverse lookup from code to part
        /// therefore cannot recover a single part.
        /// </summary>
        public static Dictionary<PartID, int> Part_Number_Table = new Dictionary<PartID, int>
        {
            {
                PartID.Si5332F,
                0
            },
            {
                PartID.Si5332E,
                0
            },
            {
                PartID.Si5332D,
                0
            },
            {
                PartID.Si5332G_ES,
                1
            },
            {
                PartID.Si5332C,
                2
            },
            {
                PartID.Si5332H,
                3
            },
            {
                PartID.Si5332I,
                4
            },
            {
                PartID.Si5332J,
                5
            },
            {
                PartID.Si5324,
                6
            },
            {
                PartID.Si5322,
                7
            },
            {
                PartID.Si5320,
                8
            },
            {
                PartID.Si5321,
                9
            },
            {
                PartID.Si5332_NQFP32,
                10
            },
            {
                PartID.Si5332B,
                10
            },
            {
                PartID.Si5332A,
                11
            }
        };
        /// <summary>
        /// Codes are not in declaration order. QFN_56 is 0, and the automotive packages take 4 to 6
        /// above their plain counterparts' 1 to 3. For example, QFN_48 is 3 and QFN_48_Automotive
        /// is 6.
        /// </summary>
        public static Dictionary<Si5332PackageType, int> Package_Type_Table = new Dictionary<Si5332PackageType, int>
        {
            {
                Si5332PackageType.QFN_56,
                0
            },
            {
                Si5332PackageType.QFN_48_Automotive,
                6
            },
            {
                Si5332PackageType.QFN_40_Automotive,
                5
            },
            {
                Si5332PackageType.QFN_32_Automotive,
                4
            },
            {
                Si5332PackageType.QFN_48,
                3
            },
            {
                Si5332PackageType.QFN_40,
                2
            },
            {
                Si5332PackageType.QFN_32,
                1
            }
        };
        /// <summary>
        /// Early die revisions A0, A1 and A2 get 99, 98 and 97, counting down. A3 and B0 get 0 and
        /// 1. Callers comparing these codes numerically will see A0 as the largest.
        /// </summary>
        public static Dictionary<Si5332DieRevision, int> Die_Revision_Table = new Dictionary<Si5332DieRevision, int>
        {
            {
                Si5332DieRevision.A0,
                99
            },
            {
                Si5332DieRevision.A1,
                98
            },
            {
                Si5332DieRevision.A2,
                97
            },
            {
                Si5332DieRevision.A3,
                0
            },
            {
                Si5332DieRevision.B0,
                1
            }
        };
        /// <summary>
        /// As with die revisions, the early revisions A and B get high codes (99 and 88), while C
        /// and D get 0 and 1.
        /// </summary>
        public static Dictionary<Si5332DeviceRevision, int> Device_Revision_Table = new Dictionary<Si5332DeviceRevision, int>
        {
            {
                Si5332DeviceRevision.A,
                99
            },
            {
                Si5332DeviceRevision.B,
                88
            },
            {
                Si5332DeviceRevision.C,
                0
            },
            {
                Si5332DeviceRevision.D,
                1
            }
        };
        /// <summary>
        /// Grades A to H map to 0 to 7 in letter order.
        /// </summary>
        public static Dictionary<Si5332DeviceGrade, int> Device_Grade_Table = new Dictionary<Si5332DeviceGrade, int>
        {
            {
                Si5332DeviceGrade.A,
                0
            },
            {
                Si5332DeviceGrade.B,
                1
            },
            {
                Si5332DeviceGrade.C,
                2
            },
            {
                Si5332DeviceGrade.D,
                3
            },
            {
                Si5332DeviceGrade.E,
                4
            },
            {
                Si5332DeviceGrade.F,
                5
            },
            {
                Si5332DeviceGrade.G,
                6
            },
            {
                Si5332DeviceGrade.H,
                7
            }
        };
        /// <summary>
        /// Written only through the private Bundled_Projects setter, which Init_Bundled_Projects
        /// calls once, early in the static constructor.
        /// </summary>
        private static BundledProjectList bundled_projects;// Backing field
        /// <summary>
        /// Filled once by Init_Bundled_Projects from the static constructor. The setter is private,
        /// so outside code can only change the list's contents, not replace the list.
        /// </summary>
        public static BundledProjectList Bundled_Projects
        {
            get
            {
                return bundled_projects;
            }
            private set
            {
                // Stores the reference as given, so the list Init_Bundled_Projects creates and
                // then fills is the same object every reader of Bundled_Projects gets.
                bundled_projects = value;
            }
        }
        /// <summary>
        /// Builds a new list on each read, so callers may modify the result without affecting other
        /// callers. Reset is not offered here, although ControlFunctionInfoList has an entry for
        /// it.
        /// </summary>
        public static List<Si5332PinControlledFunction> Pin_Functions
        {
            get
            {
                // The list has 25 entries: None plus every function in ControlFunctionInfoList
                // except Reset. Positions here do not follow ControlFunctionInfo.Index. For
                // example, I2C_Address_Select is at position 1 here but has Index 23 there, so
                // callers needing that index must look it up rather than use the list position.
                return new List<Si5332PinControlledFunction>
                {
                    Si5332PinControlledFunction.None,
                    Si5332PinControlledFunction.I2C_Address_Select,
                    Si5332PinControlledFunction.Input_Select_0,
                    Si5332PinControlledFunction.Input_Select_1,
                    Si5332PinControlledFunction.OEB_OUT0A,
                    Si5332PinControlledFunction.OEB_OUT1A,
                    Si5332PinControlledFunction.OEB_OUT1B,
                    Si5332PinControlledFunction.OEB_OUT2A,
                    Si5332PinControlledFunction.OEB_OUT2B,
                    Si5332PinControlledFunction.OEB_OUT2C,
                    Si5332PinControlledFunction.OEB_OUT3A,
                    Si5332PinControlledFunction.OEB_OUT3B,
                    Si5332PinControlledFunction.OEB_OUT3C,
                    Si5332PinControlledFunction.OEB_OUT4A,
                    Si5332PinControlledFunction.OEB_OUT5A,
                    Si5332PinControlledFunction.OEB_OUT5B,
                    Si5332PinControlledFunction.Spread_Spectrum_N0,
                    Si5332PinControlledFunction.Spread_Spectrum_N1,
                    Si5332PinControlledFunction.Frequency_Select_O0,
                    Si5332PinControlledFunction.Frequency_Select_O1,
                    Si5332PinControlledFunction.Frequency_Select_O2,
                    Si5332PinControlledFunction.Frequency_Select_O3,
                    Si5332PinControlledFunction.Frequency_Select_O4,
                    Si5332PinControlledFunction.Frequency_Select_N0,
                    Si5332PinControlledFunction.Frequency_Select_N1
                };
            }
        }
        /// <summary>
        /// Public and writable with no initializer, so it reads 0 until some code assigns it.
        /// </summary>
        public static int Min_Baseline_ID_For_Project_Write;
        /// <summary>
        /// Created empty by its initializer. The static constructor then adds entries for
        /// Clock_Source, Clock_Source_LOS and Output. A ClockType without an entry throws
        /// KeyNotFoundException from the indexer, so a lookup for any other clock type should use
        /// TryGetValue.
        /// </summary>
        public static Dictionary<ClockType, MultiLineText> Sample_Expressions = new Dictionary<ClockType, MultiLineText>();
        /// <summary>
        /// No initializer, so it holds 0 until assigned; the same holds for Frac_Divider_Min below.
        /// </summary>
        public static int Frac_Divider_Scaler;
        /// <summary>
        /// Holds 0 until some code writes it.
        /// </summary>
        public static int Frac_Divider_Min;
        /// <summary>
        /// A fixed 2.5 GHz value, held as a rational so later divider arithmetic stays exact.
        /// </summary>
        public static RationalFraction Freq_VCO_Galvorio = RationalFraction.OA(2500000000.0);
        /// <summary>
        /// This string and HSDIV_Prefix below have no initializer, so both are null until assigned.
        /// </summary>
        public static string Multisynth_Prefix;
        public static string HSDIV_Prefix;
        /// <summary>
        /// Board IDs that callers compare against. The arrays are public and mutable, so any writer
        /// changes them for the whole process.
        /// </summary>
        public static byte[] Encapsulated_Board_IDs = new byte[3]
        {
            6,
            5,
            7
        };
        /// <summary>
        /// Three IDs, 8 to 10, as initialized. They do not overlap the encapsulated set 5 to 7, so
        /// a given board ID matches at most one of the two arrays unless a caller rewrites their
        /// elements.
        /// </summary>
        public static byte[] Automotive_Board_IDs = new byte[3]
        {
            8,
            9,
            10
        };
        /// <summary>
        /// Six, matching the OMUX0_DIS to OMUX5_DIS settings in the baseline tables and the bank
        /// numbers 0 to 5 from Get_Bank_Number.
        /// </summary>
        public static int Num_Of_Output_Muxes = 6;
        /// <summary>
        /// A fixed 31.5 kHz value, held as a rational.
        /// </summary>
        public static RationalFraction Spread_Spectrum_Frequency_Modulation = RationalFraction.OA(31500.0);
        /// <summary>
        /// Has no initializer, so it is 0.0 until some code assigns it.
        /// </summary>
        public static double Acceptable_Frquency_Error;
        /// <summary>
        /// This and the readonly fields through Max_Bytes_PROG2 are each assigned exactly once in
        /// the static constructor. That constructor is the only place C# lets a static readonly
        /// field be set outside its initializer.
        /// </summary>
        public static readonly ControlFunctionInfoList Control_Function_Info;
        /// <summary>
        /// Keyed by package type, with no QFN_56 entry, the same key set as Number_Of_Input_Pins.
        /// </summary>
        public static readonly PinRegisterMap Pin_Map;
        /// <summary>
        /// Keyed by part, then by output name, with thirteen parts. Si5332C and Si5332G_ES have
        /// codes in Part_Number_Table but no entry here, so indexing this map with either throws
        /// KeyNotFoundException.
        /// </summary>
        public static readonly OutputMap Output_Map;
        /// <summary>
        /// Keyed by part, with seven parts; each part maps package selections to display names.
        /// </summary>
        public static readonly PartNames Part_Names;
        /// <summary>
        /// Holds twelve keys, 0 to 11, one per output driver.
        /// </summary>
        public static readonly OutputDriverIndexToSupplyIndexMap Output_Driver_To_Supply_Index;
        public static readonly Dictionary<Si5332PackageType, int> Number_Of_Input_Pins;
        /// <summary>
        /// Readonly fixes only the array reference; any caller can still overwrite its eight
        /// elements, which would change the value every later reader sees for a given position.
        /// </summary>
        public static readonly int[] Load_Capacitance_Values;
        /// <summary>
        /// Keyed by part, with the same thirteen parts as Baseline_Settings_Info. Several parts'
        /// lists hold only External_Crystal_Automotive rows, and Si5332B holds only
        /// External_Crystal rows.
        /// </summary>
        public static readonly Si5332Globals.ThermalInfoByPackage Thermal_Info;
        /// <summary>
        /// A list of fourteen strings whose positions 0 to 13 are fixed by the RegisterSuffix
        /// constructor.
        /// </summary>
        public static readonly RegisterSuffix Register_Suffixes;
        /// <summary>
        /// Keyed by part, then by field name as text. The inner maps hold very different numbers of
        /// rows: four for some parts and about forty for others.
        /// </summary>
        public static readonly BaselineSettingsInfo Baseline_Settings_Info;
        /// <summary>
        /// A readonly byte, so it cannot exceed 255. Control_Type_Str formats the address stored in
        /// a design's configuration, not this default.
        /// </summary>
        public static readonly byte Default_Base_Address;
        /// <summary>
        /// A flat list of part, revision and range rows rather than a keyed table, so finding a
        /// part's range means scanning it.
        /// </summary>
        public static readonly PartOutputRangeInfo Output_Range_Info;
        public static readonly double Internal_Stray_Capacitance;
        public static readonly double Internal_Chip_Capacitance;
        /// <summary>
        /// Readonly and set once to 644 in the static constructor.
        /// </summary>
        public static readonly int Max_Bytes_PROG2;
        /// <summary>
        /// Unlike Max_Bytes_PROG2, this is not readonly, so the 800 set by the static constructor
        /// can be changed by any code at run time.
        /// </summary>
        public static int Multiprofile_Max_Allowed_NVM_Space;
        /// <summary>
        /// Not readonly, so the reference assigned in the static constructor can be replaced later.
        /// Code that keeps the old reference would then read a different list from code that reads
        /// this field again.
        /// </summary>
        public static OutputsForPackageType Outputs_Information;
        /// <summary>
        /// Order matters here. The readonly tables can only be assigned in this constructor. Any
        /// exception thrown while building a table, such as a duplicate dictionary key, makes the
        /// whole type unusable with a TypeInitializationException.
        /// </summary>
        static Si5332Globals()
        {
            // There is no QFN_56 entry, so indexing this dictionary with QFN_56 throws
            // KeyNotFoundException. The counts (7, 7, 5) match the number of pins per package in
            // PinRegisterMap.
            Number_Of_Input_Pins = new Dictionary<Si5332PackageType, int>
            {
                {
                    Si5332PackageType.QFN_48,
                    7
                },
                {
                    Si5332PackageType.QFN_40,
                    7
                },
                {
                    Si5332PackageType.QFN_32,
                    5
                },
                {
                    Si5332PackageType.QFN_48_Automotive,
                    7
                },
                {
                    Si5332PackageType.QFN_40_Automotive,
                    7
                },
                {
                    Si5332PackageType.QFN_32_Automotive,
                    5
                }
            };
            // Eight values from 6 to 20 in steps of 2. A position in this array selects a value,
            // for example position 3 is 12.
            Load_Capacitance_Values = new int[8]
            {
                6,
                8,
                10,
                12,
                14,
                16,
                18,
                20
            };
            // 106 is decimal, which is 0x6A.
            Default_Base_Address = 106;
            // The scalar constants are set before any table is built. None of the table
            // constructors called below reads them, so moving these lines would not change the
            // tables.
            Internal_Stray_Capacitance = 2.4;
            Internal_Chip_Capacitance = 7.84;
            // Can be set only here because it is readonly; 644 is below the 800 given to the
            // writable NVM limit on the next line.
            Max_Bytes_PROG2 = 644;
            Multiprofile_Max_Allowed_NVM_Space = 800;
            // Runs before the other tables are built. It depends only on the bundled project
            // types, not on anything assigned later in this constructor.
            Init_Bundled_Projects();
            // None of the nested table constructors below reads another static field of this
            // class; they use only literals and constants. Their relative order therefore does not
            // change the data they hold, though an exception in any one of them aborts the whole
            // initialization.
            Output_Map = new OutputMap();
            Part_Names = new PartNames();
            Output_Driver_To_Supply_Index = new OutputDriverIndexToSupplyIndexMap();
            // The only table in this group assigned to a field that is not readonly.
            Outputs_Information = new OutputsForPackageType();
            Thermal_Info = new ThermalInfoByPackage();
            Register_Suffixes = new RegisterSuffix();
            Baseline_Settings_Info = new BaselineSettingsInfo();
            Output_Range_Info = new PartOutputRangeInfo();
            // Built as an instance, so its Maximum_Pins, Control_Sel_String and
            // Divider_Name_To_FS_Function dictionaries are reached through this field, for example
            // Control_Function_Info.Maximum_Pins.
            Control_Function_Info = new ControlFunctionInfoList();
            // Pin_Map is the last readonly table assigned. The Sample_Expressions entries that
            // follow go into the dictionary already created by its field initializer.
            Pin_Map = new PinRegisterMap();
            // Each clock type gets its own MultiLineText built from shared literals. Clock_Source_LOS reuses
            // several of the Clock_Source entries, and all three lists end with the same item.
            Sample_Expressions[ClockType.Clock_Source] = new MultiLineText(new string[]
            {
                Literals.B7377,
                Literals.B7388,
                Literals.B7405,
                Literals.B7426,
                Literals.B7437,
                Literals.B7482
            });
            // Uses the indexer, so if a key already had an entry it would be replaced rather than
            // raise an exception.
            Sample_Expressions[ClockType.Clock_Source_LOS] = new MultiLineText(new string[]
            {
                Literals.B7377,
                Literals.B7388,
                Literals.B7426,
                Literals.B7511,
                Literals.B7520,
                Literals.B7545,
                Literals.B7482
            });
            // Output's list is the shortest, with four lines, and its last two items are the same
            // literals that close the Clock_Source list.
            Sample_Expressions[ClockType.Output] = new MultiLineText(new string[]
            {
                Literals.B7588,
                Literals.B7595,
                Literals.B7437,
                Literals.B7482
            });
        }
        /// <summary>
        /// Only Si5332F, Si5332E and Si5332D are covered, with 8, 64 and 32 respectively. Any other
        /// part throws NotImplementedException, so callers must restrict the part first.
        /// </summary>
        public static int Max_Number_Of_Profiles(PartID part_id)
        {
            // Profile counts differ per part and do not follow Part_Number_Table, where Si5332F,
            // Si5332E and Si5332D all share code 0; the switch is on PartID itself.
            switch (part_id)
            {
                case PartID.Si5332F:
                    return 8;
                case PartID.Si5332E:
                    return 64;
                case PartID.Si5332D:
                    return 32;
                default:
                    // Parts outside these three reach this throw, including Si5332H and the other
                    // parts that have baseline tables.
                    throw new NotImplementedException();
            }
        }
        /// <summary>
        /// Returns 1 for every part and revision; neither argument is read.
        /// </summary>
        public static int Latest_Production_Baseline_ID(PartID part_id, Si5332DeviceRevision revision)
        {
            // No table is consulted, so the result does not change when parts or revisions are
            // added to the tables in this class.
            return 1;
        }
        /// <summary>
        /// Returns a new array on each call, three entries long.
        /// </summary>
        public static string[] PLL_Inputs()
        {
            // The order is fixed by this initializer, and callers that pick an input by position
            // depend on it. Because the array is new on every call, writing to it affects only the
            // caller.
            return new string[]
            {
                Literals.B1260,
                Literals.B1240,
                Literals.B1241
            };
        }
        /// <summary>
        /// Maps an output driver index (0 to 11) to its bank (0 to 5). For example, index 7 falls
        /// in 6 to 8, giving bank 3. The result agrees with OutputDriverIndexToSupplyIndexMap and
        /// with the Bank_Index column of OutputsForPackageType for the same driver index.
        /// </summary>
        public static int Get_Bank_Number(PartID part_id, int index)
        {
            // Only these eight parts are accepted; any other part throws InvalidOperationException
            // before the index is checked.
            if (part_id != PartID.Si5332F && part_id != PartID.Si5332D && part_id != PartID.Si5332E && part_id != PartID.Si5332H && part_id != PartID.Si5324 && part_id != PartID.Si5322 && part_id != PartID.Si5320 && part_id != PartID.Si5321)
            {
                // Si5332J, Si5332I, Si5332A, Si5332B, Si5332C, Si5332G_ES and Si5332_NQFP32 are
                // rejected here, even though OutputMap and OutputsForPackageType describe outputs
                // for several of them.
                throw new InvalidOperationException(Literals.B1261);
            }
            // The ranges are contiguous: 0; 1 to 2; 3 to 5; 6 to 8; 9; 10 to 11.
            if (index == 0)
            {
                // Driver 0 is alone in bank 0.
                return 0;
            }
            // Each test checks both ends of its range, so the order of these if statements does
            // not affect the result. For example, index 4 fails the first two tests and passes
            // index > 2 && index <= 5, returning 2.
            if (index > 0 && index <= 2)
            {
                return 1;
            }
            if (index > 2 && index <= 5)
            {
                return 2;
            }
            if (index > 5 && index <= 8)
            {
                return 3;
            }
            // Driver 9 is the only member of bank 4, matching the single 9-to-4 row in
            // OutputDriverIndexToSupplyIndexMap and the single bank-4 row per package in
            // OutputsForPackageType.
            if (index == 9)
            {
                return 4;
            }
            // Bank 5 holds drivers 10 and 11, the highest valid indexes.
            if (index > 9 && index <= 11)
            {
                return 5;
            }
            // A negative index, or one of 12 or more, reaches this throw.
            throw new ArgumentOutOfRangeException(Literals.B1262, Literals.B1263);
        }
        /// <summary>
        /// Exactly three strengths are handled. Any other value throws ArgumentException.
        /// </summary>
        public static string Get_Format_Strength_String(Si5332OutputFormatStrength strength)
        {
            // The enum's default value is tested first, so a strength that was never set takes
            // this branch.
            if (strength == default(Si5332OutputFormatStrength))
            {
                return Literals.B1264;
            }
            if (strength == Si5332OutputFormatStrength.Voltage_1p8_2p5_3p3)
            {
                return Literals.B1265;
            }
            if (strength == Si5332OutputFormatStrength.Voltage_1p8)
            {
                return Literals.B1266;
            }
            // The second argument of this ArgumentException constructor is the parameter name, so
            // both the message and the reported parameter come from literals.
            throw new ArgumentException(Literals.B1267, Literals.B1268);
        }
        /// <summary>
        /// Returns two impedance values for LP_HCSL and for the four LVCMOS modes, for example
        /// {50.0, 25.0} for LVCMOS. Every other mode returns an empty array, never null, so callers
        /// must check the length before indexing.
        /// </summary>
        public static double[] Get_Format_Impedances(Si5332ClockOutputFormat format)
        {
            // Only format.Mode is read, so two formats with the same mode always get equal arrays.
            // format has to be non-null, because Mode is read without a check.
            if (format.Mode == OutputModeID.LP_HCSL)
            {
                // LP_HCSL gives 50.0 then 42.5. The first value is 50.0 for both groups that
                // return data; only the second value differs.
                return new double[] { 50.0, 42.5 };
            }
            // All four LVCMOS modes share one result, so adding another LVCMOS mode means
            // extending this condition.
            if (format.Mode == OutputModeID.LVCMOS_A_Only || format.Mode == OutputModeID.LVCMOS_B_Only || format.Mode == OutputModeID.LVCMOSInPhase || format.Mode == OutputModeID.LVCMOSComplementary)
            {
                return new double[] { 50.0, 25.0 };
            }
            // A fresh zero-length array on each call, so callers may keep or modify it without
            // affecting others.
            return new double[0];
        }
        /// <summary>
        /// Adds three starter projects for the same evaluation board, for Si5332D, Si5332E and
        /// Si5332F in that order. They share the same applications and sample frequency literals
        /// and differ only in part and text.
        /// </summary>
        private static void Init_Bundled_Projects()
        {
            // Replaces whatever list was there with a new empty one, so running this method again
            // would drop earlier entries rather than duplicate them.
            Bundled_Projects = new BundledProjectList();
            // Holds each project as the base type only for the Add call; the project local is
            // reused for all three entries.
            Si5332BundledProject bundled_project;
            // Each project is a new object, so the three entries stay independent even though one
            // local variable is reassigned between them.
            Si5332BundledProject project = new Si5332BundledProject();
            project.Board_Targets = BoardTypeID.Si533x_AUTO_EVB;
            // Part is the only field besides the texts that differs between the three projects.
            project.Part_ID = PartID.Si5332D;
            // The file base name and both descriptions come from different literals for each
            // project.
            project.Basename = Literals.B1269;
            project.Short_Descr = Literals.B1270;
            project.Long_Descr = Literals.B1271;
            // A new MultiLineText and string array are built for each project, so the projects
            // share the literal strings but not the containers. Editing one project's application
            // list does not touch the others.
            project.Typical_Applications = new MultiLineText(new string[]
            {
                Literals.B1272,
                Literals.B1273,
                Literals.B1274,
                Literals.B1275
            });
            // Six sample frequency lines, the same six literals in all three projects.
            project.Sample_Frequencies = new MultiLineText(new string[]
            {
                Literals.B1276,
                Literals.B1277,
                Literals.B1278,
                Literals.B1279,
                Literals.B1280,
                Literals.B1281
            });
            // The cast relies on BundledProjectList being a List<BundledProject>; the entry is
            // appended in construction order.
            bundled_project = project;
            ((List<BundledProject>)Bundled_Projects).Add(bundled_project);
            // Reassigning the local after Add leaves the first project, already stored in the
            // list, untouched.
            project = new Si5332BundledProject();
            project.Board_Targets = BoardTypeID.Si533x_AUTO_EVB;
            // The second entry in the list is for Si5332E.
            project.Part_ID = PartID.Si5332E;
            project.Basename = Literals.B1282;
            project.Short_Descr = Literals.B1283;
            project.Long_Descr = Literals.B1284;
            project.Typical_Applications = new MultiLineText(new string[]
            {
                Literals.B1272,
                Literals.B1273,
                Literals.B1274,
                Literals.B1275
            });
            project.Sample_Frequencies = new MultiLineText(new string[]
            {
                Literals.B1276,
                Literals.B1277,
                Literals.B1278,
                Literals.B1279,
                Literals.B1280,
                Literals.B1281
            });
            // Appended after the Si5332D entry, so Si5332E is at position 1.
            bundled_project = project;
            ((List<BundledProject>)Bundled_Projects).Add(bundled_project);
            // Third and last project.
            project = new Si5332BundledProject();
            project.Board_Targets = BoardTypeID.Si533x_AUTO_EVB;
            // Si5332F ends the list at position 2.
            project.Part_ID = PartID.Si5332F;
            project.Basename = Literals.B1285;
            project.Short_Descr = Literals.B1286;
            project.Long_Descr = Literals.B1287;
            project.Typical_Applications = new MultiLineText(new string[]
            {
                Literals.B1272,
                Literals.B1273,
                Literals.B1274,
                Literals.B1275
            });
            project.Sample_Frequencies = new MultiLineText(new string[]
            {
                Literals.B1276,
                Literals.B1277,
                Literals.B1278,
                Literals.B1279,
                Literals.B1280,
                Literals.B1281
            });
            bundled_project = project;
            ((List<BundledProject>)Bundled_Projects).Add(bundled_project);
        }
        /// <summary>
        /// One mapping row: a pin's position in the package list, its physical pin number, and the
        /// GPIO index it drives.
        /// </summary>
        [Serializable]
        public class PinRegisterMapItem
        {
            /// <summary>
            /// Numbered from 1 within each package list built below, so QFN_48 uses 1 to 7 and
            /// QFN_32 uses 1 to 5. It is not a zero-based list position.
            /// </summary>
            public int Pin_Index
            {
                get;
                set;
            }
            /// <summary>
            /// The physical pin. For example, in QFN_48 pin index 4 is pin 23.
            /// </summary>
            public int Pin_Number
            {
                get;
                set;
            }
            /// <summary>
            /// GPIO numbers are not contiguous: QFN_48 skips 4 to 6 and 9, QFN_40 skips 2 to 5, and
            /// QFN_32 uses only 1, 7, 8, 10 and 11.
            /// </summary>
            public int GPIO_Index
            {
                get;
                set;
            }
            /// <summary>
            /// Sets all three values at once; the properties can still be changed afterwards
            /// through their public setters.
            /// </summary>
            public PinRegisterMapItem(int pin_index, int pin_number, int gpio_index)
            {
                Pin_Index = pin_index;
                Pin_Number = pin_number;
                GPIO_Index = gpio_index;
            }
        }
        /// <summary>
        /// Package to ordered pin list. Each automotive package repeats the rows of its plain
        /// counterpart exactly. For example, QFN_40 pin index 2 is pin 19 on GPIO 6 in both
        /// variants.
        /// </summary>
        public class PinRegisterMap : Dictionary<Si5332PackageType, List<PinRegisterMapItem>>
        {
            #region contructor for PinRegisterMap
            /// <summary>
            /// Every package except QFN_56 gets rows. In each package the first row is GPIO 1 and
            /// the last two are GPIO 10 and 11, but the physical pins for them differ between
            /// package sizes.
            /// </summary>
            public PinRegisterMap() : base()
            {
                // Arguments are package, pin index, pin number and GPIO index, in that order.
                this.Add(Si5332PackageType.QFN_48, 1, 10, 1);
                this.Add(Si5332PackageType.QFN_48, 2, 11, 2);
                this.Add(Si5332PackageType.QFN_48, 3, 12, 3);
                this.Add(Si5332PackageType.QFN_48, 4, 23, 7);
                this.Add(Si5332PackageType.QFN_48, 5, 38, 8);
                this.Add(Si5332PackageType.QFN_48, 6, 42, 10);
                this.Add(Si5332PackageType.QFN_48, 7, 43, 11);
                this.Add(Si5332PackageType.QFN_48_Automotive, 1, 10, 1);
                this.Add(Si5332PackageType.QFN_48_Automotive, 2, 11, 2);
                this.Add(Si5332PackageType.QFN_48_Automotive, 3, 12, 3);
                this.Add(Si5332PackageType.QFN_48_Automotive, 4, 23, 7);
                this.Add(Si5332PackageType.QFN_48_Automotive, 5, 38, 8);
                this.Add(Si5332PackageType.QFN_48_Automotive, 6, 42, 10);
                this.Add(Si5332PackageType.QFN_48_Automotive, 7, 43, 11);
                // QFN_40 shares GPIO 1, 7, 8, 10 and 11 with QFN_48 but on different pins. For
                // example, GPIO 7 is pin 23 on QFN_48 and pin 20 on QFN_40.
                this.Add(Si5332PackageType.QFN_40, 1, 10, 1);
                this.Add(Si5332PackageType.QFN_40, 2, 19, 6);
                this.Add(Si5332PackageType.QFN_40, 3, 20, 7);
                this.Add(Si5332PackageType.QFN_40, 4, 31, 8);
                this.Add(Si5332PackageType.QFN_40, 5, 32, 9);
                this.Add(Si5332PackageType.QFN_40, 6, 36, 10);
                this.Add(Si5332PackageType.QFN_40, 7, 37, 11);
                this.Add(Si5332PackageType.QFN_40_Automotive, 1, 10, 1);
                this.Add(Si5332PackageType.QFN_40_Automotive, 2, 19, 6);
                this.Add(Si5332PackageType.QFN_40_Automotive, 3, 20, 7);
                this.Add(Si5332PackageType.QFN_40_Automotive, 4, 31, 8);
                this.Add(Si5332PackageType.QFN_40_Automotive, 5, 32, 9);
                this.Add(Si5332PackageType.QFN_40_Automotive, 6, 36, 10);
                this.Add(Si5332PackageType.QFN_40_Automotive, 7, 37, 11);
                // QFN_32 has five rows, so its pin indexes stop at 5. GPIO 1 is on pin 8 here
                // instead of pin 10.
                this.Add(Si5332PackageType.QFN_32, 1, 8, 1);
                this.Add(Si5332PackageType.QFN_32, 2, 17, 7);
                this.Add(Si5332PackageType.QFN_32, 3, 24, 8);
                this.Add(Si5332PackageType.QFN_32, 4, 28, 10);
                this.Add(Si5332PackageType.QFN_32, 5, 29, 11);
                this.Add(Si5332PackageType.QFN_32_Automotive, 1, 8, 1);
                this.Add(Si5332PackageType.QFN_32_Automotive, 2, 17, 7);
                this.Add(Si5332PackageType.QFN_32_Automotive, 3, 24, 8);
                this.Add(Si5332PackageType.QFN_32_Automotive, 4, 28, 10);
                this.Add(Si5332PackageType.QFN_32_Automotive, 5, 29, 11);
            }
            #endregion
            /// <summary>
            /// Creates the package's list on first use, then appends. Repeated pin indexes are not
            /// rejected, and rows keep their insertion order.
            /// </summary>
            public void Add(Si5332PackageType package_type, int pin_index, int pin_number, int gpio_index)
            {
                // TryGetValue returns the existing list when there is one, so a package's later
                // rows extend the same list in place.
                List<PinRegisterMapItem> list;
                if (!this.TryGetValue(package_type, out list))
                {
                    list = new List<PinRegisterMapItem>();
                    // Registers the new list under the package before the row is appended, so the
                    // list stored in the dictionary and the list being filled are the same object.
                    base.Add(package_type, list);
                }
                // Every call appends exactly one new item.
                list.Add(new PinRegisterMapItem(pin_index, pin_number, gpio_index));
            }
        }
        /// <summary>
        /// Describes how one pin-controlled function is stored. Setting names the PMUX_SEL field,
        /// Lower_Nibble chooses which half of that field is used, and Selection_Group is the kind
        /// of control it belongs to.
        /// </summary>
        public class ControlFunctionInfo
        {
            /// <summary>
            /// The function this row describes. Each function appears in only one row of
            /// ControlFunctionInfoList, so a search by function finds at most one match.
            /// </summary>
            public Si5332PinControlledFunction Control_Function;
            /// <summary>
            /// PMUX_SEL0 to PMUX_SEL11 each appear in two rows, and PMUX_SEL12 in one.
            /// </summary>
            public Si5332Field Setting;
            /// <summary>
            /// true for the first row added for each field and false for the second.
            /// </summary>
            public bool Lower_Nibble;
            /// <summary>
            /// The group is the key into Maximum_Pins, Control_Sel_String and Control_Type_Str.
            /// </summary>
            public Si5332PinControlledSelection Selection_Group;
            /// <summary>
            /// A public field, so it holds whatever Add was given. It is not recomputed if rows are
            /// inserted or removed later.
            /// </summary>
            public int Index;
        }
        /// <summary>
        /// Two functions share each PMUX_SEL field, one in the lower nibble (true) and one in the
        /// upper. For example, OEB_OUT0A and OEB_OUT1A both use PMUX_SEL0. Index runs from 0 to 24
        /// in Add order, so reordering the calls changes the indexes.
        /// </summary>
        public class ControlFunctionInfoList : List<ControlFunctionInfo>
        {
            /// <summary>
            /// Fifteen groups, including LOS and the six multiprofile selects, which have no
            /// function rows in this list.
            /// </summary>
            public readonly Dictionary<Si5332PinControlledSelection, int> Maximum_Pins;
            /// <summary>
            /// Also fifteen keys, the same groups as Maximum_Pins.
            /// </summary>
            public readonly Dictionary<Si5332PinControlledSelection, string> Control_Sel_String;
            /// <summary>
            /// Seven names, one per FS function; its values are exactly the seven FS-group
            /// functions added above.
            /// </summary>
            public readonly Dictionary<string, Si5332PinControlledFunction> Divider_Name_To_FS_Function;
            /// <summary>
            /// Private and read only through Control_Type_Str. It has eight keys. I2C_Address is
            /// not among them because Control_Type_Str formats that group directly.
            /// </summary>
            private Dictionary<Si5332PinControlledSelection, string> control_type_strings;
            /// <summary>
            /// Function rows are added first, then the four dictionaries are built. The readonly
            /// dictionary fields can only be assigned in this constructor.
            /// </summary>
            public ControlFunctionInfoList()
            {
                // Arguments are function, PMUX_SEL field, lower-nibble flag, group and index.
                this.Add(Si5332PinControlledFunction.OEB_OUT0A, Si5332Field.PMUX_SEL0, true, Si5332PinControlledSelection.OEB, 0);
                this.Add(Si5332PinControlledFunction.OEB_OUT1A, Si5332Field.PMUX_SEL0, false, Si5332PinControlledSelection.OEB, 1);
                this.Add(Si5332PinControlledFunction.OEB_OUT1B, Si5332Field.PMUX_SEL1, true, Si5332PinControlledSelection.OEB, 2);
                this.Add(Si5332PinControlledFunction.OEB_OUT2A, Si5332Field.PMUX_SEL1, false, Si5332PinControlledSelection.OEB, 3);
                this.Add(Si5332PinControlledFunction.OEB_OUT2B, Si5332Field.PMUX_SEL2, true, Si5332PinControlledSelection.OEB, 4);
                this.Add(Si5332PinControlledFunction.OEB_OUT2C, Si5332Field.PMUX_SEL2, false, Si5332PinControlledSelection.OEB, 5);
                this.Add(Si5332PinControlledFunction.OEB_OUT3A, Si5332Field.PMUX_SEL3, true, Si5332PinControlledSelection.OEB, 6);
                this.Add(Si5332PinControlledFunction.OEB_OUT3B, Si5332Field.PMUX_SEL3, false, Si5332PinControlledSelection.OEB, 7);
                this.Add(Si5332PinControlledFunction.OEB_OUT3C, Si5332Field.PMUX_SEL4, true, Si5332PinControlledSelection.OEB, 8);
                this.Add(Si5332PinControlledFunction.OEB_OUT4A, Si5332Field.PMUX_SEL4, false, Si5332PinControlledSelection.OEB, 9);
                this.Add(Si5332PinControlledFunction.OEB_OUT5A, Si5332Field.PMUX_SEL5, true, Si5332PinControlledSelection.OEB, 10);
                this.Add(Si5332PinControlledFunction.OEB_OUT5B, Si5332Field.PMUX_SEL5, false, Si5332PinControlledSelection.OEB, 11);
                // Spread spectrum functions start at index 12 and share PMUX_SEL6.
                this.Add(Si5332PinControlledFunction.Spread_Spectrum_N0, Si5332Field.PMUX_SEL6, true, Si5332PinControlledSelection.SS, 12);
                this.Add(Si5332PinControlledFunction.Spread_Spectrum_N1, Si5332Field.PMUX_SEL6, false, Si5332PinControlledSelection.SS, 13);
                // The N functions are added before the O functions here, although Pin_Functions
                // lists O0 to O4 first.
                this.Add(Si5332PinControlledFunction.Frequency_Select_N0, Si5332Field.PMUX_SEL7, true, Si5332PinControlledSelection.FS, 14);
                this.Add(Si5332PinControlledFunction.Frequency_Select_N1, Si5332Field.PMUX_SEL7, false, Si5332PinControlledSelection.FS, 15);
                this.Add(Si5332PinControlledFunction.Frequency_Select_O0, Si5332Field.PMUX_SEL8, true, Si5332PinControlledSelection.FS, 16);
                this.Add(Si5332PinControlledFunction.Frequency_Select_O1, Si5332Field.PMUX_SEL8, false, Si5332PinControlledSelection.FS, 17);
                this.Add(Si5332PinControlledFunction.Frequency_Select_O2, Si5332Field.PMUX_SEL9, true, Si5332PinControlledSelection.FS, 18);
                this.Add(Si5332PinControlledFunction.Frequency_Select_O3, Si5332Field.PMUX_SEL9, false, Si5332PinControlledSelection.FS, 19);
                this.Add(Si5332PinControlledFunction.Frequency_Select_O4, Si5332Field.PMUX_SEL10, true, Si5332PinControlledSelection.FS, 20);
                // Input_Select_0 takes the upper half of PMUX_SEL10, which it shares with
                // Frequency_Select_O4, so one field mixes two groups.
                this.Add(Si5332PinControlledFunction.Input_Select_0, Si5332Field.PMUX_SEL10, false, Si5332PinControlledSelection.In_Sel_0, 21);
                this.Add(Si5332PinControlledFunction.Input_Select_1, Si5332Field.PMUX_SEL11, true, Si5332PinControlledSelection.In_Sel_1, 22);
                // I2C_Address_Select takes the upper nibble of PMUX_SEL11, which it shares with
                // Input_Select_1.
                this.Add(Si5332PinControlledFunction.I2C_Address_Select, Si5332Field.PMUX_SEL11, false, Si5332PinControlledSelection.I2C_Address, 23);
                // Reset is the only function with PMUX_SEL12, so its upper nibble has no user
                // here.
                this.Add(Si5332PinControlledFunction.Reset, Si5332Field.PMUX_SEL12, true, Si5332PinControlledSelection.Reset, 24);
                // Per-group pin counts match the function entries above: 12 OEB entries, 7 FS
                // entries (N0, N1 and O0 to O4) and 2 SS entries. None gets 99.
                Maximum_Pins = new Dictionary<Si5332PinControlledSelection, int>
                {
                    {
                        Si5332PinControlledSelection.None,
                        99
                    },
                    {
                        Si5332PinControlledSelection.OEB,
                        12
                    },
                    {
                        Si5332PinControlledSelection.FS,
                        7
                    },
                    {
                        Si5332PinControlledSelection.SS,
                        2
                    },
                    {
                        Si5332PinControlledSelection.In_Sel_0,
                        1
                    },
                    {
                        Si5332PinControlledSelection.In_Sel_1,
                        1
                    },
                    {
                        Si5332PinControlledSelection.I2C_Address,
                        1
                    },
                    {
                        Si5332PinControlledSelection.LOS,
                        1
                    },
                    {
                        Si5332PinControlledSelection.Reset,
                        1
                    },
                    {
                        Si5332PinControlledSelection.Multiprofile_Sel_0,
                        1
                    },
                    {
                        Si5332PinControlledSelection.Multiprofile_Sel_1,
                        1
                    },
                    {
                        Si5332PinControlledSelection.Multiprofile_Sel_2,
                        1
                    },
                    {
                        Si5332PinControlledSelection.Multiprofile_Sel_3,
                        1
                    },
                    {
                        Si5332PinControlledSelection.Multiprofile_Sel_4,
                        1
                    },
                    {
                        Si5332PinControlledSelection.Multiprofile_Sel_5,
                        1
                    }
                };
                // Display label for each selection group. Both this and the dictionary below have
                // one key per group; a repeated key throws during type initialization.
                Control_Sel_String = new Dictionary<Si5332PinControlledSelection, string>
                {
                    {
                        Si5332PinControlledSelection.None,
                        Literals.B1364
                    },
                    {
                        Si5332PinControlledSelection.Multiprofile_Sel_0,
                        Literals.B1365
                    },
                    {
                        Si5332PinControlledSelection.Multiprofile_Sel_1,
                        Literals.B1370
                    },
                    {
                        Si5332PinControlledSelection.Multiprofile_Sel_2,
                        Literals.B1375
                    },
                    {
                        Si5332PinControlledSelection.Multiprofile_Sel_3,
                        Literals.B1380
                    },
                    {
                        Si5332PinControlledSelection.Multiprofile_Sel_4,
                        Literals.B1385
                    },
                    {
                        Si5332PinControlledSelection.Multiprofile_Sel_5,
                        Literals.B1390
                    },
                    {
                        Si5332PinControlledSelection.OEB,
                        Literals.B1395
                    },
                    {
                        Si5332PinControlledSelection.FS,
                        Literals.B1400
                    },
                    {
                        Si5332PinControlledSelection.SS,
                        Literals.B1405
                    },
                    {
                        Si5332PinControlledSelection.In_Sel_0,
                        Literals.B7292
                    },
                    {
                        Si5332PinControlledSelection.In_Sel_1,
                        Literals.B7267
                    },
                    {
                        Si5332PinControlledSelection.I2C_Address,
                        Literals.B1410
                    },
                    {
                        Si5332PinControlledSelection.Reset,
                        Literals.B1415
                    },
                    {
                        Si5332PinControlledSelection.LOS,
                        Literals.B1420
                    }
                };
                // Not every group is listed; missing ones, such as the multiprofile selects, make
                // Control_Type_Str return null. SS and Reset share one label, as do In_Sel_0 and
                // In_Sel_1. None maps to an empty string.
                control_type_strings = new Dictionary<Si5332PinControlledSelection, string>
                {
                    {
                        Si5332PinControlledSelection.None,
                        string.Empty
                    },
                    {
                        Si5332PinControlledSelection.LOS,
                        Literals.B1425
                    },
                    {
                        Si5332PinControlledSelection.OEB,
                        Literals.B1440
                    },
                    {
                        Si5332PinControlledSelection.SS,
                        Literals.B1455
                    },
                    {
                        Si5332PinControlledSelection.Reset,
                        Literals.B1455
                    },
                    {
                        Si5332PinControlledSelection.FS,
                        Literals.B1460
                    },
                    {
                        Si5332PinControlledSelection.In_Sel_0,
                        Literals.B1480
                    },
                    {
                        Si5332PinControlledSelection.In_Sel_1,
                        Literals.B1480
                    }
                };
                // Keyed by divider name. Two names mapping to the same literal text would throw at
                // construction.
                Divider_Name_To_FS_Function = new Dictionary<string, Si5332PinControlledFunction>
                {
                    {
                        Literals.B1505,
                        Si5332PinControlledFunction.Frequency_Select_O0
                    },
                    {
                        Literals.B1510,
                        Si5332PinControlledFunction.Frequency_Select_O1
                    },
                    {
                        Literals.B1515,
                        Si5332PinControlledFunction.Frequency_Select_O2
                    },
                    {
                        Literals.B1520,
                        Si5332PinControlledFunction.Frequency_Select_O3
                    },
                    {
                        Literals.B1525,
                        Si5332PinControlledFunction.Frequency_Select_O4
                    },
                    {
                        Literals.B6645,
                        Si5332PinControlledFunction.Frequency_Select_N0
                    },
                    {
                        Literals.B6650,
                        Si5332PinControlledFunction.Frequency_Select_N1
                    }
                };
            }
            /// <summary>
            /// Hides List.Add with a flattened form; Index is taken from the caller, not from the
            /// list position.
            /// </summary>
            public void Add(Si5332PinControlledFunction control_function, Si5332Field setting_name, bool lower_nibble, Si5332PinControlledSelection selection_group, int index)
            {
                // Each call builds a new ControlFunctionInfo, so rows are distinct objects even
                // when some of their values repeat.
                base.Add(new ControlFunctionInfo
                {
                    Control_Function = control_function,
                    Setting = setting_name,
                    Lower_Nibble = lower_nibble,
                    Selection_Group = selection_group,
                    Index = index
                });
            }
            /// <summary>
            /// For I2C_Address, the text is formatted from the design's base address and that
            /// address plus one. For example, 106 gives 106 and 107. With no address set, both
            /// arguments are null and string.Format renders them as empty.
            /// </summary>
            public string Control_Type_Str(Si5332PinControlledSelection pin, Si5332Design design)
            {
                // I2C_Address is handled before the dictionary lookup because its text depends on
                // the design, not on the group alone.
                if (pin == Si5332PinControlledSelection.I2C_Address)
                {
                    // The format receives the base address as argument 0 and the next address as
                    // argument 1.
                    string format = Literals.B1499;
                    // Config is read through this base-typed reference. A null design makes the
                    // Config read below throw NullReferenceException.
                    SingleDeviceDesign<Si5332PartFamilyService, Si5332Design, Si5332Config, Si5332DesignMeta, Si5332RegisterMap, Si5332RegmapRevision, Si5332DeviceRevision, Si5332Field, Si5332Part, Si5332RegmapSetting, Si5332RegmapRegister> device_design = design;
                    // A nullable byte; HasValue is false when no address is configured.
                    byte? i2C_Base_Address = device_design.Config.Misc.I2C_Base_Address;
                    // GetValueOrDefault() + 1 is computed as int, so a base address of 255 gives
                    // 256 rather than wrapping to 0.
                    return string.Format(format, i2C_Base_Address, i2C_Base_Address.HasValue ? new int?(i2C_Base_Address.GetValueOrDefault() + 1) : default(int?));
                }
                // TryGetValue leaves result null when the group has no entry, and that null is
                // returned as is.
                string result;
                // The bool returned by TryGetValue is ignored; the out value alone decides the
                // result.
                control_type_strings.TryGetValue(pin, out result);
                return result;
            }
        }
        /// <summary>
        /// Driver index to supply index. The grouping is the same as the banks in Get_Bank_Number,
        /// for example drivers 6, 7 and 8 all use supply 3.
        /// </summary>
        public class OutputDriverIndexToSupplyIndexMap : Dictionary<int, int>
        {
            #region contructor for OutputDriverIndexToSupplyIndexMap
            /// <summary>
            /// These calls bind to the two-int Add declared below, which hides the dictionary's own
            /// Add, so every entry here is written through the indexer.
            /// </summary>
            public OutputDriverIndexToSupplyIndexMap()
            {
                // Driver 0 is the only driver on supply 0.
                this.Add(0, 0);
                this.Add(1, 1);
                this.Add(2, 1);
                this.Add(3, 2);
                this.Add(4, 2);
                this.Add(5, 2);
                // Drivers 6, 7 and 8 form the largest group, together with 3, 4 and 5.
                this.Add(6, 3);
                this.Add(7, 3);
                this.Add(8, 3);
                this.Add(9, 4);
                // Drivers 10 and 11 share supply 5, the last supply index.
                this.Add(10, 5);
                this.Add(11, 5);
            }
            #endregion
            /// <summary>
            /// Uses the indexer, so re-adding a driver overwrites its supply instead of throwing.
            /// </summary>
            public void Add(int driver_index, int supply_index)
            {
                // No range check is made, so any int may be used as a driver or supply index.
                base[driver_index] = supply_index;
            }
        }
        /// <summary>
        /// An ordered list of suffixes. Callers that address entries by position depend on this Add
        /// order.
        /// </summary>
        public class RegisterSuffix : List<string>
        {
            #region contructor for RegisterSuffix
            /// <summary>
            /// Fourteen entries at positions 0 to 13.
            /// </summary>
            public RegisterSuffix() : base()
            {
                // The literal numbering does not follow list order. For example, B1355 is at
                // position 0 and B1345 at position 3.
                Add(Literals.B1355);
                Add(Literals.B1350);
                Add(Literals.B1360);
                Add(Literals.B1345);
                Add(Literals.B1346);
                Add(Literals.B1347);
                Add(Literals.B6605);
                Add(Literals.B6610);
                Add(Literals.B6615);
                Add(Literals.B6620);
                Add(Literals.B1348);
                Add(Literals.B1349);
                Add(Literals.B1356);
                // Last entry, at position 13.
                Add(Literals.B6835);
            }
            #endregion
        }
        /// <summary>
        /// Part to a map from output name to setting base name. Parts whose rows list twelve
        /// outputs (Si5332F, Si5321) use every base name. Eight-output and six-output parts skip
        /// some base names. For example, on Si5332D the fourth name maps to B6685 rather than
        /// B6670.
        /// </summary>
        public class OutputMap : Dictionary<PartID, Dictionary<string, string>>
        {
            #region constructor for OutputMap
            /// <summary>
            /// Arguments are part, output name and setting base name. All parts draw their output
            /// names from the same set of literals; only how many names a part uses and which base
            /// name each maps to change.
            /// </summary>
            public OutputMap()
            {
                // Si5332F gets twelve rows, whose base names run B6655 to B6710 in steps of 5.
                this.Add(PartID.Si5332F, Literals.B1249, Literals.B6655);
                this.Add(PartID.Si5332F, Literals.B1250, Literals.B6660);
                this.Add(PartID.Si5332F, Literals.B1251, Literals.B6665);
                this.Add(PartID.Si5332F, Literals.B1252, Literals.B6670);
                this.Add(PartID.Si5332F, Literals.B1253, Literals.B6675);
                // B7511 is used as the sixth output name here and also appears in the
                // Clock_Source_LOS sample expression.
                this.Add(PartID.Si5332F, Literals.B7511, Literals.B6680);
                this.Add(PartID.Si5332F, Literals.B1254, Literals.B6685);
                this.Add(PartID.Si5332F, Literals.B1255, Literals.B6690);
                this.Add(PartID.Si5332F, Literals.B1256, Literals.B6695);
                this.Add(PartID.Si5332F, Literals.B1257, Literals.B6700);
                this.Add(PartID.Si5332F, Literals.B1258, Literals.B6705);
                this.Add(PartID.Si5332F, Literals.B1259, Literals.B6710);
                // Si5321 repeats the Si5332F rows exactly.
                this.Add(PartID.Si5321, Literals.B1249, Literals.B6655);
                this.Add(PartID.Si5321, Literals.B1250, Literals.B6660);
                this.Add(PartID.Si5321, Literals.B1251, Literals.B6665);
                this.Add(PartID.Si5321, Literals.B1252, Literals.B6670);
                this.Add(PartID.Si5321, Literals.B1253, Literals.B6675);
                this.Add(PartID.Si5321, Literals.B7511, Literals.B6680);
                this.Add(PartID.Si5321, Literals.B1254, Literals.B6685);
                this.Add(PartID.Si5321, Literals.B1255, Literals.B6690);
                this.Add(PartID.Si5321, Literals.B1256, Literals.B6695);
                this.Add(PartID.Si5321, Literals.B1257, Literals.B6700);
                this.Add(PartID.Si5321, Literals.B1258, Literals.B6705);
                this.Add(PartID.Si5321, Literals.B1259, Literals.B6710);
                // The eight-output parts (Si5332E, Si5332J, Si5332A, Si5320, Si5322 and Si5332B)
                // skip B6665, B6680, B6695 and B6710, so their third name maps to B6670.
                this.Add(PartID.Si5332E, Literals.B1249, Literals.B6655);
                this.Add(PartID.Si5332E, Literals.B1250, Literals.B6660);
                this.Add(PartID.Si5332E, Literals.B1251, Literals.B6670);
                this.Add(PartID.Si5332E, Literals.B1252, Literals.B6675);
                this.Add(PartID.Si5332E, Literals.B1253, Literals.B6685);
                this.Add(PartID.Si5332E, Literals.B7511, Literals.B6690);
                this.Add(PartID.Si5332E, Literals.B1254, Literals.B6700);
                this.Add(PartID.Si5332E, Literals.B1255, Literals.B6705);
                this.Add(PartID.Si5332J, Literals.B1249, Literals.B6655);
                this.Add(PartID.Si5332J, Literals.B1250, Literals.B6660);
                this.Add(PartID.Si5332J, Literals.B1251, Literals.B6670);
                this.Add(PartID.Si5332J, Literals.B1252, Literals.B6675);
                this.Add(PartID.Si5332J, Literals.B1253, Literals.B6685);
                this.Add(PartID.Si5332J, Literals.B7511, Literals.B6690);
                this.Add(PartID.Si5332J, Literals.B1254, Literals.B6700);
                this.Add(PartID.Si5332J, Literals.B1255, Literals.B6705);
                this.Add(PartID.Si5332A, Literals.B1249, Literals.B6655);
                this.Add(PartID.Si5332A, Literals.B1250, Literals.B6660);
                this.Add(PartID.Si5332A, Literals.B1251, Literals.B6670);
                this.Add(PartID.Si5332A, Literals.B1252, Literals.B6675);
                this.Add(PartID.Si5332A, Literals.B1253, Literals.B6685);
                this.Add(PartID.Si5332A, Literals.B7511, Literals.B6690);
                this.Add(PartID.Si5332A, Literals.B1254, Literals.B6700);
                this.Add(PartID.Si5332A, Literals.B1255, Literals.B6705);
                this.Add(PartID.Si5320, Literals.B1249, Literals.B6655);
                this.Add(PartID.Si5320, Literals.B1250, Literals.B6660);
                this.Add(PartID.Si5320, Literals.B1251, Literals.B6670);
                this.Add(PartID.Si5320, Literals.B1252, Literals.B6675);
                this.Add(PartID.Si5320, Literals.B1253, Literals.B6685);
                this.Add(PartID.Si5320, Literals.B7511, Literals.B6690);
                this.Add(PartID.Si5320, Literals.B1254, Literals.B6700);
                this.Add(PartID.Si5320, Literals.B1255, Literals.B6705);
                this.Add(PartID.Si5322, Literals.B1249, Literals.B6655);
                this.Add(PartID.Si5322, Literals.B1250, Literals.B6660);
                this.Add(PartID.Si5322, Literals.B1251, Literals.B6670);
                this.Add(PartID.Si5322, Literals.B1252, Literals.B6675);
                this.Add(PartID.Si5322, Literals.B1253, Literals.B6685);
                this.Add(PartID.Si5322, Literals.B7511, Literals.B6690);
                this.Add(PartID.Si5322, Literals.B1254, Literals.B6700);
                this.Add(PartID.Si5322, Literals.B1255, Literals.B6705);
                this.Add(PartID.Si5332B, Literals.B1249, Literals.B6655);
                this.Add(PartID.Si5332B, Literals.B1250, Literals.B6660);
                this.Add(PartID.Si5332B, Literals.B1251, Literals.B6670);
                this.Add(PartID.Si5332B, Literals.B1252, Literals.B6675);
                this.Add(PartID.Si5332B, Literals.B1253, Literals.B6685);
                this.Add(PartID.Si5332B, Literals.B7511, Literals.B6690);
                this.Add(PartID.Si5332B, Literals.B1254, Literals.B6700);
                this.Add(PartID.Si5332B, Literals.B1255, Literals.B6705);
                // The six-output parts (Si5332D, Si5332I, Si5332_NQFP32, Si5324 and Si5332H) use
                // base names B6655, B6660, B6670, B6685, B6700 and B6705.
                this.Add(PartID.Si5332D, Literals.B1249, Literals.B6655);
                this.Add(PartID.Si5332D, Literals.B1250, Literals.B6660);
                this.Add(PartID.Si5332D, Literals.B1251, Literals.B6670);
                this.Add(PartID.Si5332D, Literals.B1252, Literals.B6685);
                this.Add(PartID.Si5332D, Literals.B1253, Literals.B6700);
                this.Add(PartID.Si5332D, Literals.B7511, Literals.B6705);
                this.Add(PartID.Si5332I, Literals.B1249, Literals.B6655);
                this.Add(PartID.Si5332I, Literals.B1250, Literals.B6660);
                this.Add(PartID.Si5332I, Literals.B1251, Literals.B6670);
                this.Add(PartID.Si5332I, Literals.B1252, Literals.B6685);
                this.Add(PartID.Si5332I, Literals.B1253, Literals.B6700);
                this.Add(PartID.Si5332I, Literals.B7511, Literals.B6705);
                this.Add(PartID.Si5332_NQFP32, Literals.B1249, Literals.B6655);
                this.Add(PartID.Si5332_NQFP32, Literals.B1250, Literals.B6660);
                this.Add(PartID.Si5332_NQFP32, Literals.B1251, Literals.B6670);
                this.Add(PartID.Si5332_NQFP32, Literals.B1252, Literals.B6685);
                this.Add(PartID.Si5332_NQFP32, Literals.B1253, Literals.B6700);
                this.Add(PartID.Si5332_NQFP32, Literals.B7511, Literals.B6705);
                this.Add(PartID.Si5324, Literals.B1249, Literals.B6655);
                this.Add(PartID.Si5324, Literals.B1250, Literals.B6660);
                this.Add(PartID.Si5324, Literals.B1251, Literals.B6670);
                this.Add(PartID.Si5324, Literals.B1252, Literals.B6685);
                this.Add(PartID.Si5324, Literals.B1253, Literals.B6700);
                this.Add(PartID.Si5324, Literals.B7511, Literals.B6705);
                this.Add(PartID.Si5332H, Literals.B1249, Literals.B6655);
                this.Add(PartID.Si5332H, Literals.B1250, Literals.B6660);
                this.Add(PartID.Si5332H, Literals.B1251, Literals.B6670);
                this.Add(PartID.Si5332H, Literals.B1252, Literals.B6685);
                this.Add(PartID.Si5332H, Literals.B1253, Literals.B6700);
                this.Add(PartID.Si5332H, Literals.B7511, Literals.B6705);
            }
            #endregion
            /// <summary>
            /// Creates the part's map on first use. A repeated name overwrites the earlier base
            /// name instead of throwing.
            /// </summary>
            public void Add(PartID part, string name, string setting_base_name)
            {
                Dictionary<string, string> dictionary;
                // Uses base.TryGetValue; a new part's map is stored with the indexer before the
                // first name is written into it.
                if (!base.TryGetValue(part, out dictionary))
                {
                    dictionary = new Dictionary<string, string>();
                    base[part] = dictionary;
                }
                dictionary[name] = setting_base_name;
            }
        }
        /// <summary>
        /// One thermal resistance figure for a package selection under one airflow condition.
        /// </summary>
        public class ThermalInfo
        {
            /// <summary>
            /// A package selection, not a package type. The rows added below use External_Crystal,
            /// External_Crystal_Automotive and Internal_50M_Crystal, never None.
            /// </summary>
            public Si5332PackageSelection Package
            {
                get;
                set;
            }
            /// <summary>
            /// Three levels appear in the table: None, OneMeterPerSecond and TwoMetersPerSecond.
            /// </summary>
            public EstimatedPowerAirflow Airflow
            {
                get;
                set;
            }
            /// <summary>
            /// Values in this table range from 16.5 to 35.21.
            /// </summary>
            public double Thermal_Resistance
            {
                get;
                set;
            }
        }
        /// <summary>
        /// A baseline register value for one field; Report_To_Customer is false for every entry
        /// added here.
        /// </summary>
        public class BaselineSettingInfo
        {
            /// <summary>
            /// The field itself. The owning dictionary keys the entry by this value's ToString().
            /// </summary>
            public Si5332Field Setting;
            /// <summary>
            /// A byte, so 0 to 255. The table uses 0, 1, 2, 13, 15, 130, 142 and 194.
            /// </summary>
            public byte Value;
            public bool Report_To_Customer;
        }
        /// <summary>
        /// Part to (field name to baseline value). Each part's empty map is registered first
        /// because Add below looks the part up with the indexer and would throw
        /// KeyNotFoundException otherwise.
        /// </summary>
        public class BaselineSettingsInfo : Dictionary<PartID, Dictionary<string, BaselineSettingInfo>>
        {
            #region constructor for BaselineSettingsInfo
            /// <summary>
            /// Thirteen parts get an empty map here. Si5332C and Si5332G_ES have part codes but no
            /// map.
            /// </summary>
            public BaselineSettingsInfo()
            {
                base.Add(PartID.Si5332D, new Dictionary<string, BaselineSettingInfo>());
                base.Add(PartID.Si5332E, new Dictionary<string, BaselineSettingInfo>());
                base.Add(PartID.Si5332F, new Dictionary<string, BaselineSettingInfo>());
                base.Add(PartID.Si5332H, new Dictionary<string, BaselineSettingInfo>());
                base.Add(PartID.Si5321, new Dictionary<string, BaselineSettingInfo>());
                base.Add(PartID.Si5332J, new Dictionary<string, BaselineSettingInfo>());
                base.Add(PartID.Si5332A, new Dictionary<string, BaselineSettingInfo>());
                base.Add(PartID.Si5320, new Dictionary<string, BaselineSettingInfo>());
                base.Add(PartID.Si5332I, new Dictionary<string, BaselineSettingInfo>());
                base.Add(PartID.Si5332_NQFP32, new Dictionary<string, BaselineSettingInfo>());
                base.Add(PartID.Si5332B, new Dictionary<string, BaselineSettingInfo>());
                base.Add(PartID.Si5324, new Dictionary<string, BaselineSettingInfo>());
                base.Add(PartID.Si5322, new Dictionary<string, BaselineSettingInfo>());
                // Si5332D, Si5332E, Si5332F and Si5332H share the same disable pattern and differ
                // in the GPIO_DIN and GPIO_PDWN byte pairs. Within each part, the DIN and PDWN
                // pairs carry the same values.
                this.Add(PartID.Si5332D, Si5332Field.I2C_NC_ENA, 0, false);
                this.Add(PartID.Si5332D, Si5332Field.UFACT_WDIS, 1, false);
                this.Add(PartID.Si5332D, Si5332Field.TRIM_WDIS, 1, false);
                this.Add(PartID.Si5332D, Si5332Field.APP_ID_WDIS, 1, false);
                this.Add(PartID.Si5332D, Si5332Field.IMUX_DIS, 1, false);
                // PDIV_DIV is 0 here. The parts that set PDIV_DIV to 1 are Si5324, Si5322 and
                // Si5320.
                this.Add(PartID.Si5332D, Si5332Field.PDIV_DIV, 0, false);
                this.Add(PartID.Si5332D, Si5332Field.XOSC_DIS, 1, false);
                this.Add(PartID.Si5332D, Si5332Field.IBUF0_DIS, 1, false);
                this.Add(PartID.Si5332D, Si5332Field.IBUF1_DIS, 1, false);
                this.Add(PartID.Si5332D, Si5332Field.PDIV_DIS, 1, false);
                this.Add(PartID.Si5332D, Si5332Field.HSDIV0_DIS, 1, false);
                this.Add(PartID.Si5332D, Si5332Field.HSDIV1_DIS, 1, false);
                this.Add(PartID.Si5332D, Si5332Field.HSDIV2_DIS, 1, false);
                this.Add(PartID.Si5332D, Si5332Field.HSDIV3_DIS, 1, false);
                this.Add(PartID.Si5332D, Si5332Field.HSDIV4_DIS, 1, false);
                this.Add(PartID.Si5332D, Si5332Field.ID0_DIS, 1, false);
                this.Add(PartID.Si5332D, Si5332Field.ID1_DIS, 1, false);
                this.Add(PartID.Si5332D, Si5332Field.PLL_DIS, 1, false);
                this.Add(PartID.Si5332D, Si5332Field.OMUX0_DIS, 1, false);
                this.Add(PartID.Si5332D, Si5332Field.OMUX1_DIS, 1, false);
                this.Add(PartID.Si5332D, Si5332Field.OMUX2_DIS, 1, false);
                this.Add(PartID.Si5332D, Si5332Field.OMUX3_DIS, 1, false);
                this.Add(PartID.Si5332D, Si5332Field.OMUX4_DIS, 1, false);
                this.Add(PartID.Si5332D, Si5332Field.OMUX5_DIS, 1, false);
                this.Add(PartID.Si5332D, Si5332Field.DRV0A_DIS, 1, false);
                this.Add(PartID.Si5332D, Si5332Field.DRV1A_DIS, 1, false);
                this.Add(PartID.Si5332D, Si5332Field.DRV1B_DIS, 1, false);
                this.Add(PartID.Si5332D, Si5332Field.DRV2A_DIS, 1, false);
                this.Add(PartID.Si5332D, Si5332Field.DRV2B_DIS, 1, false);
                this.Add(PartID.Si5332D, Si5332Field.DRV2C_DIS, 1, false);
                this.Add(PartID.Si5332D, Si5332Field.DRV3A_DIS, 1, false);
                this.Add(PartID.Si5332D, Si5332Field.DRV3B_DIS, 1, false);
                this.Add(PartID.Si5332D, Si5332Field.DRV3C_DIS, 1, false);
                this.Add(PartID.Si5332D, Si5332Field.DRV4A_DIS, 1, false);
                this.Add(PartID.Si5332D, Si5332Field.DRV5A_DIS, 1, false);
                this.Add(PartID.Si5332D, Si5332Field.DRV5B_DIS, 1, false);
                this.Add(PartID.Si5332D, Si5332Field.GPIO_DIN_ENAL, 130, false);
                this.Add(PartID.Si5332D, Si5332Field.GPIO_DIN_ENAH, 13, false);
                this.Add(PartID.Si5332D, Si5332Field.GPIO_PDWN_ENAL, 130, false);
                this.Add(PartID.Si5332D, Si5332Field.GPIO_PDWN_ENAH, 13, false);
                // Si5332E's block uses the same fields in the same order as Si5332D.
                this.Add(PartID.Si5332E, Si5332Field.I2C_NC_ENA, 0, false);
                this.Add(PartID.Si5332E, Si5332Field.UFACT_WDIS, 1, false);
                this.Add(PartID.Si5332E, Si5332Field.TRIM_WDIS, 1, false);
                this.Add(PartID.Si5332E, Si5332Field.APP_ID_WDIS, 1, false);
                this.Add(PartID.Si5332E, Si5332Field.IMUX_DIS, 1, false);
                this.Add(PartID.Si5332E, Si5332Field.PDIV_DIV, 0, false);
                this.Add(PartID.Si5332E, Si5332Field.XOSC_DIS, 1, false);
                this.Add(PartID.Si5332E, Si5332Field.IBUF0_DIS, 1, false);
                this.Add(PartID.Si5332E, Si5332Field.IBUF1_DIS, 1, false);
                this.Add(PartID.Si5332E, Si5332Field.PDIV_DIS, 1, false);
                this.Add(PartID.Si5332E, Si5332Field.HSDIV0_DIS, 1, false);
                this.Add(PartID.Si5332E, Si5332Field.HSDIV1_DIS, 1, false);
                this.Add(PartID.Si5332E, Si5332Field.HSDIV2_DIS, 1, false);
                this.Add(PartID.Si5332E, Si5332Field.HSDIV3_DIS, 1, false);
                this.Add(PartID.Si5332E, Si5332Field.HSDIV4_DIS, 1, false);
                this.Add(PartID.Si5332E, Si5332Field.ID0_DIS, 1, false);
                this.Add(PartID.Si5332E, Si5332Field.ID1_DIS, 1, false);
                this.Add(PartID.Si5332E, Si5332Field.PLL_DIS, 1, false);
                this.Add(PartID.Si5332E, Si5332Field.OMUX0_DIS, 1, false);
                this.Add(PartID.Si5332E, Si5332Field.OMUX1_DIS, 1, false);
                this.Add(PartID.Si5332E, Si5332Field.OMUX2_DIS, 1, false);
                this.Add(PartID.Si5332E, Si5332Field.OMUX3_DIS, 1, false);
                this.Add(PartID.Si5332E, Si5332Field.OMUX4_DIS, 1, false);
                this.Add(PartID.Si5332E, Si5332Field.OMUX5_DIS, 1, false);
                this.Add(PartID.Si5332E, Si5332Field.DRV0A_DIS, 1, false);
                this.Add(PartID.Si5332E, Si5332Field.DRV1A_DIS, 1, false);
                this.Add(PartID.Si5332E, Si5332Field.DRV1B_DIS, 1, false);
                this.Add(PartID.Si5332E, Si5332Field.DRV2A_DIS, 1, false);
                this.Add(PartID.Si5332E, Si5332Field.DRV2B_DIS, 1, false);
                this.Add(PartID.Si5332E, Si5332Field.DRV2C_DIS, 1, false);
                this.Add(PartID.Si5332E, Si5332Field.DRV3A_DIS, 1, false);
                this.Add(PartID.Si5332E, Si5332Field.DRV3B_DIS, 1, false);
                this.Add(PartID.Si5332E, Si5332Field.DRV3C_DIS, 1, false);
                this.Add(PartID.Si5332E, Si5332Field.DRV4A_DIS, 1, false);
                this.Add(PartID.Si5332E, Si5332Field.DRV5A_DIS, 1, false);
                this.Add(PartID.Si5332E, Si5332Field.DRV5B_DIS, 1, false);
                // Si5332E's GPIO bytes are 194 and 15, against 130 and 13 for Si5332D.
                this.Add(PartID.Si5332E, Si5332Field.GPIO_DIN_ENAL, 194, false);
                this.Add(PartID.Si5332E, Si5332Field.GPIO_DIN_ENAH, 15, false);
                this.Add(PartID.Si5332E, Si5332Field.GPIO_PDWN_ENAL, 194, false);
                this.Add(PartID.Si5332E, Si5332Field.GPIO_PDWN_ENAH, 15, false);
                this.Add(PartID.Si5332F, Si5332Field.I2C_NC_ENA, 0, false);
                this.Add(PartID.Si5332F, Si5332Field.UFACT_WDIS, 1, false);
                this.Add(PartID.Si5332F, Si5332Field.TRIM_WDIS, 1, false);
                this.Add(PartID.Si5332F, Si5332Field.APP_ID_WDIS, 1, false);
                this.Add(PartID.Si5332F, Si5332Field.IMUX_DIS, 1, false);
                this.Add(PartID.Si5332F, Si5332Field.PDIV_DIV, 0, false);
                this.Add(PartID.Si5332F, Si5332Field.XOSC_DIS, 1, false);
                this.Add(PartID.Si5332F, Si5332Field.IBUF0_DIS, 1, false);
                this.Add(PartID.Si5332F, Si5332Field.IBUF1_DIS, 1, false);
                this.Add(PartID.Si5332F, Si5332Field.PDIV_DIS, 1, false);
                this.Add(PartID.Si5332F, Si5332Field.HSDIV0_DIS, 1, false);
                this.Add(PartID.Si5332F, Si5332Field.HSDIV1_DIS, 1, false);
                this.Add(PartID.Si5332F, Si5332Field.HSDIV2_DIS, 1, false);
                this.Add(PartID.Si5332F, Si5332Field.HSDIV3_DIS, 1, false);
                this.Add(PartID.Si5332F, Si5332Field.HSDIV4_DIS, 1, false);
                this.Add(PartID.Si5332F, Si5332Field.ID0_DIS, 1, false);
                this.Add(PartID.Si5332F, Si5332Field.ID1_DIS, 1, false);
                this.Add(PartID.Si5332F, Si5332Field.PLL_DIS, 1, false);
                this.Add(PartID.Si5332F, Si5332Field.OMUX0_DIS, 1, false);
                this.Add(PartID.Si5332F, Si5332Field.OMUX1_DIS, 1, false);
                this.Add(PartID.Si5332F, Si5332Field.OMUX2_DIS, 1, false);
                this.Add(PartID.Si5332F, Si5332Field.OMUX3_DIS, 1, false);
                this.Add(PartID.Si5332F, Si5332Field.OMUX4_DIS, 1, false);
                this.Add(PartID.Si5332F, Si5332Field.OMUX5_DIS, 1, false);
                this.Add(PartID.Si5332F, Si5332Field.DRV0A_DIS, 1, false);
                this.Add(PartID.Si5332F, Si5332Field.DRV1A_DIS, 1, false);
                this.Add(PartID.Si5332F, Si5332Field.DRV1B_DIS, 1, false);
                this.Add(PartID.Si5332F, Si5332Field.DRV2A_DIS, 1, false);
                this.Add(PartID.Si5332F, Si5332Field.DRV2B_DIS, 1, false);
                this.Add(PartID.Si5332F, Si5332Field.DRV2C_DIS, 1, false);
                this.Add(PartID.Si5332F, Si5332Field.DRV3A_DIS, 1, false);
                this.Add(PartID.Si5332F, Si5332Field.DRV3B_DIS, 1, false);
                this.Add(PartID.Si5332F, Si5332Field.DRV3C_DIS, 1, false);
                this.Add(PartID.Si5332F, Si5332Field.DRV4A_DIS, 1, false);
                this.Add(PartID.Si5332F, Si5332Field.DRV5A_DIS, 1, false);
                this.Add(PartID.Si5332F, Si5332Field.DRV5B_DIS, 1, false);
                // Si5332F's GPIO bytes are 142 and 13.
                this.Add(PartID.Si5332F, Si5332Field.GPIO_DIN_ENAL, 142, false);
                this.Add(PartID.Si5332F, Si5332Field.GPIO_DIN_ENAH, 13, false);
                this.Add(PartID.Si5332F, Si5332Field.GPIO_PDWN_ENAL, 142, false);
                this.Add(PartID.Si5332F, Si5332Field.GPIO_PDWN_ENAH, 13, false);
                // Si5332H has no IMUX_DIS or PDIV_DIV entry. It adds the DIFF_LOCK fields for the
                // six A drivers.
                this.Add(PartID.Si5332H, Si5332Field.I2C_NC_ENA, 0, false);
                this.Add(PartID.Si5332H, Si5332Field.UFACT_WDIS, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.TRIM_WDIS, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.APP_ID_WDIS, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.XOSC_DIS, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.IBUF0_DIS, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.IBUF1_DIS, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.PDIV_DIS, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.HSDIV0_DIS, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.HSDIV1_DIS, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.HSDIV2_DIS, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.HSDIV3_DIS, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.HSDIV4_DIS, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.ID0_DIS, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.ID1_DIS, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.PLL_DIS, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.OMUX0_DIS, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.OMUX1_DIS, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.OMUX2_DIS, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.OMUX3_DIS, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.OMUX4_DIS, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.OMUX5_DIS, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.DRV0A_DIS, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.DRV1A_DIS, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.DRV1B_DIS, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.DRV2A_DIS, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.DRV2B_DIS, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.DRV2C_DIS, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.DRV3A_DIS, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.DRV3B_DIS, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.DRV3C_DIS, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.DRV4A_DIS, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.DRV5A_DIS, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.DRV5B_DIS, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.DRV0A_DIFF_LOCK, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.DRV1A_DIFF_LOCK, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.DRV2A_DIFF_LOCK, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.DRV3A_DIFF_LOCK, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.DRV4A_DIFF_LOCK, 1, false);
                this.Add(PartID.Si5332H, Si5332Field.DRV5A_DIFF_LOCK, 1, false);
                // Si5332H's GPIO values are 130 and 13, matching Si5332D.
                this.Add(PartID.Si5332H, Si5332Field.GPIO_DIN_ENAL, 130, false);
                this.Add(PartID.Si5332H, Si5332Field.GPIO_DIN_ENAH, 13, false);
                this.Add(PartID.Si5332H, Si5332Field.GPIO_PDWN_ENAL, 130, false);
                this.Add(PartID.Si5332H, Si5332Field.GPIO_PDWN_ENAH, 13, false);
                // Si5332I, Si5332_NQFP32, Si5332B, Si5332J and Si5332A get only the four common
                // fields.
                this.Add(PartID.Si5332I, Si5332Field.I2C_NC_ENA, 0, false);
                this.Add(PartID.Si5332I, Si5332Field.UFACT_WDIS, 1, false);
                this.Add(PartID.Si5332I, Si5332Field.TRIM_WDIS, 1, false);
                this.Add(PartID.Si5332I, Si5332Field.APP_ID_WDIS, 1, false);
                this.Add(PartID.Si5332_NQFP32, Si5332Field.I2C_NC_ENA, 0, false);
                this.Add(PartID.Si5332_NQFP32, Si5332Field.UFACT_WDIS, 1, false);
                this.Add(PartID.Si5332_NQFP32, Si5332Field.TRIM_WDIS, 1, false);
                this.Add(PartID.Si5332_NQFP32, Si5332Field.APP_ID_WDIS, 1, false);
                this.Add(PartID.Si5332B, Si5332Field.I2C_NC_ENA, 0, false);
                this.Add(PartID.Si5332B, Si5332Field.UFACT_WDIS, 1, false);
                this.Add(PartID.Si5332B, Si5332Field.TRIM_WDIS, 1, false);
                this.Add(PartID.Si5332B, Si5332Field.APP_ID_WDIS, 1, false);
                // Si5324's four common fields come first, then its own input and disable block.
                this.Add(PartID.Si5324, Si5332Field.I2C_NC_ENA, 0, false);
                this.Add(PartID.Si5324, Si5332Field.UFACT_WDIS, 1, false);
                this.Add(PartID.Si5324, Si5332Field.TRIM_WDIS, 1, false);
                this.Add(PartID.Si5324, Si5332Field.APP_ID_WDIS, 1, false);
                // Unlike the parts above, Si5324 sets IMUX_SEL to 2, enables IMUX (IMUX_DIS 0) and
                // enables PDIV with PDIV_DIV 1.
                this.Add(PartID.Si5324, Si5332Field.IMUX_SEL, 2, false);
                this.Add(PartID.Si5324, Si5332Field.IMUX_DIS, 0, false);
                this.Add(PartID.Si5324, Si5332Field.PDIV_DIV, 1, false);
                this.Add(PartID.Si5324, Si5332Field.XOSC_DIS, 1, false);
                this.Add(PartID.Si5324, Si5332Field.IBUF0_DIS, 1, false);
                this.Add(PartID.Si5324, Si5332Field.IBUF1_DIS, 1, false);
                this.Add(PartID.Si5324, Si5332Field.PDIV_DIS, 0, false);
                this.Add(PartID.Si5324, Si5332Field.HSDIV0_DIS, 1, false);
                this.Add(PartID.Si5324, Si5332Field.HSDIV1_DIS, 1, false);
                this.Add(PartID.Si5324, Si5332Field.HSDIV2_DIS, 1, false);
                this.Add(PartID.Si5324, Si5332Field.HSDIV3_DIS, 1, false);
                this.Add(PartID.Si5324, Si5332Field.HSDIV4_DIS, 1, false);
                this.Add(PartID.Si5324, Si5332Field.ID0_DIS, 1, false);
                this.Add(PartID.Si5324, Si5332Field.ID1_DIS, 1, false);
                this.Add(PartID.Si5324, Si5332Field.PLL_DIS, 1, false);
                this.Add(PartID.Si5324, Si5332Field.OMUX0_DIS, 1, false);
                this.Add(PartID.Si5324, Si5332Field.OMUX1_DIS, 1, false);
                this.Add(PartID.Si5324, Si5332Field.OMUX2_DIS, 1, false);
                this.Add(PartID.Si5324, Si5332Field.OMUX3_DIS, 1, false);
                this.Add(PartID.Si5324, Si5332Field.OMUX4_DIS, 1, false);
                this.Add(PartID.Si5324, Si5332Field.OMUX5_DIS, 1, false);
                this.Add(PartID.Si5324, Si5332Field.DRV0A_DIS, 1, false);
                this.Add(PartID.Si5324, Si5332Field.DRV1A_DIS, 1, false);
                this.Add(PartID.Si5324, Si5332Field.DRV1B_DIS, 1, false);
                this.Add(PartID.Si5324, Si5332Field.DRV2A_DIS, 1, false);
                this.Add(PartID.Si5324, Si5332Field.DRV2B_DIS, 1, false);
                this.Add(PartID.Si5324, Si5332Field.DRV2C_DIS, 1, false);
                this.Add(PartID.Si5324, Si5332Field.DRV3A_DIS, 1, false);
                this.Add(PartID.Si5324, Si5332Field.DRV3B_DIS, 1, false);
                this.Add(PartID.Si5324, Si5332Field.DRV3C_DIS, 1, false);
                this.Add(PartID.Si5324, Si5332Field.DRV4A_DIS, 1, false);
                this.Add(PartID.Si5324, Si5332Field.DRV5A_DIS, 1, false);
                // Si5324's block ends without GPIO enable rows, unlike Si5332D, E, F and H; the
                // same is true of Si5322, Si5321 and Si5320.
                this.Add(PartID.Si5324, Si5332Field.DRV5B_DIS, 1, false);
                this.Add(PartID.Si5322, Si5332Field.I2C_NC_ENA, 0, false);
                this.Add(PartID.Si5322, Si5332Field.UFACT_WDIS, 1, false);
                this.Add(PartID.Si5322, Si5332Field.TRIM_WDIS, 1, false);
                this.Add(PartID.Si5322, Si5332Field.APP_ID_WDIS, 1, false);
                // Si5322 repeats the Si5324 input settings.
                this.Add(PartID.Si5322, Si5332Field.IMUX_SEL, 2, false);
                this.Add(PartID.Si5322, Si5332Field.IMUX_DIS, 0, false);
                this.Add(PartID.Si5322, Si5332Field.PDIV_DIV, 1, false);
                this.Add(PartID.Si5322, Si5332Field.XOSC_DIS, 1, false);
                this.Add(PartID.Si5322, Si5332Field.IBUF0_DIS, 1, false);
                this.Add(PartID.Si5322, Si5332Field.IBUF1_DIS, 1, false);
                this.Add(PartID.Si5322, Si5332Field.PDIV_DIS, 0, false);
                this.Add(PartID.Si5322, Si5332Field.HSDIV0_DIS, 1, false);
                this.Add(PartID.Si5322, Si5332Field.HSDIV1_DIS, 1, false);
                this.Add(PartID.Si5322, Si5332Field.HSDIV2_DIS, 1, false);
                this.Add(PartID.Si5322, Si5332Field.HSDIV3_DIS, 1, false);
                this.Add(PartID.Si5322, Si5332Field.HSDIV4_DIS, 1, false);
                this.Add(PartID.Si5322, Si5332Field.ID0_DIS, 1, false);
                this.Add(PartID.Si5322, Si5332Field.ID1_DIS, 1, false);
                this.Add(PartID.Si5322, Si5332Field.PLL_DIS, 1, false);
                this.Add(PartID.Si5322, Si5332Field.OMUX0_DIS, 1, false);
                this.Add(PartID.Si5322, Si5332Field.OMUX1_DIS, 1, false);
                this.Add(PartID.Si5322, Si5332Field.OMUX2_DIS, 1, false);
                this.Add(PartID.Si5322, Si5332Field.OMUX3_DIS, 1, false);
                this.Add(PartID.Si5322, Si5332Field.OMUX4_DIS, 1, false);
                this.Add(PartID.Si5322, Si5332Field.OMUX5_DIS, 1, false);
                this.Add(PartID.Si5322, Si5332Field.DRV0A_DIS, 1, false);
                this.Add(PartID.Si5322, Si5332Field.DRV1A_DIS, 1, false);
                this.Add(PartID.Si5322, Si5332Field.DRV1B_DIS, 1, false);
                this.Add(PartID.Si5322, Si5332Field.DRV2A_DIS, 1, false);
                this.Add(PartID.Si5322, Si5332Field.DRV2B_DIS, 1, false);
                this.Add(PartID.Si5322, Si5332Field.DRV2C_DIS, 1, false);
                this.Add(PartID.Si5322, Si5332Field.DRV3A_DIS, 1, false);
                this.Add(PartID.Si5322, Si5332Field.DRV3B_DIS, 1, false);
                this.Add(PartID.Si5322, Si5332Field.DRV3C_DIS, 1, false);
                this.Add(PartID.Si5322, Si5332Field.DRV4A_DIS, 1, false);
                this.Add(PartID.Si5322, Si5332Field.DRV5A_DIS, 1, false);
                this.Add(PartID.Si5322, Si5332Field.DRV5B_DIS, 1, false);
                // Si5321 has the full disable block but no IMUX_SEL or GPIO rows. It lists
                // IMUX_DIS after IBUF1_DIS, which does not matter because rows are keyed by field
                // name.
                this.Add(PartID.Si5321, Si5332Field.I2C_NC_ENA, 0, false);
                this.Add(PartID.Si5321, Si5332Field.UFACT_WDIS, 1, false);
                this.Add(PartID.Si5321, Si5332Field.TRIM_WDIS, 1, false);
                this.Add(PartID.Si5321, Si5332Field.APP_ID_WDIS, 1, false);
                this.Add(PartID.Si5321, Si5332Field.PDIV_DIV, 0, false);
                this.Add(PartID.Si5321, Si5332Field.XOSC_DIS, 1, false);
                this.Add(PartID.Si5321, Si5332Field.IBUF0_DIS, 1, false);
                this.Add(PartID.Si5321, Si5332Field.IBUF1_DIS, 1, false);
                this.Add(PartID.Si5321, Si5332Field.IMUX_DIS, 1, false);
                this.Add(PartID.Si5321, Si5332Field.PDIV_DIS, 1, false);
                this.Add(PartID.Si5321, Si5332Field.HSDIV0_DIS, 1, false);
                this.Add(PartID.Si5321, Si5332Field.HSDIV1_DIS, 1, false);
                this.Add(PartID.Si5321, Si5332Field.HSDIV2_DIS, 1, false);
                this.Add(PartID.Si5321, Si5332Field.HSDIV3_DIS, 1, false);
                this.Add(PartID.Si5321, Si5332Field.HSDIV4_DIS, 1, false);
                this.Add(PartID.Si5321, Si5332Field.ID0_DIS, 1, false);
                this.Add(PartID.Si5321, Si5332Field.ID1_DIS, 1, false);
                this.Add(PartID.Si5321, Si5332Field.PLL_DIS, 1, false);
                this.Add(PartID.Si5321, Si5332Field.OMUX0_DIS, 1, false);
                this.Add(PartID.Si5321, Si5332Field.OMUX1_DIS, 1, false);
                this.Add(PartID.Si5321, Si5332Field.OMUX2_DIS, 1, false);
                this.Add(PartID.Si5321, Si5332Field.OMUX3_DIS, 1, false);
                this.Add(PartID.Si5321, Si5332Field.OMUX4_DIS, 1, false);
                this.Add(PartID.Si5321, Si5332Field.OMUX5_DIS, 1, false);
                this.Add(PartID.Si5321, Si5332Field.DRV0A_DIS, 1, false);
                this.Add(PartID.Si5321, Si5332Field.DRV1A_DIS, 1, false);
                this.Add(PartID.Si5321, Si5332Field.DRV1B_DIS, 1, false);
                this.Add(PartID.Si5321, Si5332Field.DRV2A_DIS, 1, false);
                this.Add(PartID.Si5321, Si5332Field.DRV2B_DIS, 1, false);
                this.Add(PartID.Si5321, Si5332Field.DRV2C_DIS, 1, false);
                this.Add(PartID.Si5321, Si5332Field.DRV3A_DIS, 1, false);
                this.Add(PartID.Si5321, Si5332Field.DRV3B_DIS, 1, false);
                this.Add(PartID.Si5321, Si5332Field.DRV3C_DIS, 1, false);
                this.Add(PartID.Si5321, Si5332Field.DRV4A_DIS, 1, false);
                this.Add(PartID.Si5321, Si5332Field.DRV5A_DIS, 1, false);
                this.Add(PartID.Si5321, Si5332Field.DRV5B_DIS, 1, false);
                this.Add(PartID.Si5332J, Si5332Field.I2C_NC_ENA, 0, false);
                this.Add(PartID.Si5332J, Si5332Field.UFACT_WDIS, 1, false);
                this.Add(PartID.Si5332J, Si5332Field.TRIM_WDIS, 1, false);
                this.Add(PartID.Si5332J, Si5332Field.APP_ID_WDIS, 1, false);
                this.Add(PartID.Si5332A, Si5332Field.I2C_NC_ENA, 0, false);
                this.Add(PartID.Si5332A, Si5332Field.UFACT_WDIS, 1, false);
                this.Add(PartID.Si5332A, Si5332Field.TRIM_WDIS, 1, false);
                this.Add(PartID.Si5332A, Si5332Field.APP_ID_WDIS, 1, false);
                // Si5320's four common fields come first, then its own block.
                this.Add(PartID.Si5320, Si5332Field.I2C_NC_ENA, 0, false);
                this.Add(PartID.Si5320, Si5332Field.UFACT_WDIS, 1, false);
                this.Add(PartID.Si5320, Si5332Field.TRIM_WDIS, 1, false);
                this.Add(PartID.Si5320, Si5332Field.APP_ID_WDIS, 1, false);
                // Si5320 sets IMUX_SEL and PDIV_DIV like Si5324, but keeps PDIV_DIS at 1.
                this.Add(PartID.Si5320, Si5332Field.IMUX_SEL, 2, false);
                this.Add(PartID.Si5320, Si5332Field.IMUX_DIS, 0, false);
                this.Add(PartID.Si5320, Si5332Field.PDIV_DIV, 1, false);
                this.Add(PartID.Si5320, Si5332Field.XOSC_DIS, 1, false);
                this.Add(PartID.Si5320, Si5332Field.IBUF0_DIS, 1, false);
                this.Add(PartID.Si5320, Si5332Field.IBUF1_DIS, 1, false);
                this.Add(PartID.Si5320, Si5332Field.PDIV_DIS, 1, false);
                this.Add(PartID.Si5320, Si5332Field.HSDIV0_DIS, 1, false);
                this.Add(PartID.Si5320, Si5332Field.HSDIV1_DIS, 1, false);
                this.Add(PartID.Si5320, Si5332Field.HSDIV2_DIS, 1, false);
                this.Add(PartID.Si5320, Si5332Field.HSDIV3_DIS, 1, false);
                this.Add(PartID.Si5320, Si5332Field.HSDIV4_DIS, 1, false);
                this.Add(PartID.Si5320, Si5332Field.ID0_DIS, 1, false);
                this.Add(PartID.Si5320, Si5332Field.ID1_DIS, 1, false);
                this.Add(PartID.Si5320, Si5332Field.PLL_DIS, 1, false);
                this.Add(PartID.Si5320, Si5332Field.OMUX0_DIS, 1, false);
                this.Add(PartID.Si5320, Si5332Field.OMUX1_DIS, 1, false);
                this.Add(PartID.Si5320, Si5332Field.OMUX2_DIS, 1, false);
                this.Add(PartID.Si5320, Si5332Field.OMUX3_DIS, 1, false);
                this.Add(PartID.Si5320, Si5332Field.OMUX4_DIS, 1, false);
                this.Add(PartID.Si5320, Si5332Field.OMUX5_DIS, 1, false);
                this.Add(PartID.Si5320, Si5332Field.DRV0A_DIS, 1, false);
                this.Add(PartID.Si5320, Si5332Field.DRV1A_DIS, 1, false);
                this.Add(PartID.Si5320, Si5332Field.DRV1B_DIS, 1, false);
                this.Add(PartID.Si5320, Si5332Field.DRV2A_DIS, 1, false);
                this.Add(PartID.Si5320, Si5332Field.DRV2B_DIS, 1, false);
                this.Add(PartID.Si5320, Si5332Field.DRV2C_DIS, 1, false);
                this.Add(PartID.Si5320, Si5332Field.DRV3A_DIS, 1, false);
                this.Add(PartID.Si5320, Si5332Field.DRV3B_DIS, 1, false);
                this.Add(PartID.Si5320, Si5332Field.DRV3C_DIS, 1, false);
                this.Add(PartID.Si5320, Si5332Field.DRV4A_DIS, 1, false);
                this.Add(PartID.Si5320, Si5332Field.DRV5A_DIS, 1, false);
                this.Add(PartID.Si5320, Si5332Field.DRV5B_DIS, 1, false);
            }
            #endregion
            /// <summary>
            /// Keys by setting.ToString(). Adding the same field twice for one part throws
            /// ArgumentException, and a part not registered above throws KeyNotFoundException.
            /// </summary>
            public void Add(PartID part, Si5332Field setting, byte value, bool report_to_customer)
            {
                // The stored key is the field's name as text, so lookups must use
                // setting.ToString() or the same name string, not the enum value.
                this[part].Add(setting.ToString(), new BaselineSettingInfo
                {
                    Setting = setting,
                    Value = value,
                    Report_To_Customer = report_to_customer
                });
            }
        }
        /// <summary>
        /// Part to thermal figures. Lists are registered first because Add indexes the part
        /// directly and throws for any part not listed here.
        /// </summary>
        public class ThermalInfoByPackage : Dictionary<PartID, List<ThermalInfo>>
        {
            /// <summary>
            /// Thirteen parts get an empty list first; Si5332C and Si5332G_ES get none.
            /// </summary>
            public ThermalInfoByPackage()
            {
                base.Add(PartID.Si5332D, new List<ThermalInfo>());
                base.Add(PartID.Si5332E, new List<ThermalInfo>());
                base.Add(PartID.Si5332F, new List<ThermalInfo>());
                base.Add(PartID.Si5321, new List<ThermalInfo>());
                base.Add(PartID.Si5332J, new List<ThermalInfo>());
                base.Add(PartID.Si5332A, new List<ThermalInfo>());
                base.Add(PartID.Si5320, new List<ThermalInfo>());
                base.Add(PartID.Si5332I, new List<ThermalInfo>());
                base.Add(PartID.Si5332_NQFP32, new List<ThermalInfo>());
                base.Add(PartID.Si5332B, new List<ThermalInfo>());
                base.Add(PartID.Si5324, new List<ThermalInfo>());
                base.Add(PartID.Si5322, new List<ThermalInfo>());
                base.Add(PartID.Si5332H, new List<ThermalInfo>());
                // Each part and package selection has three rows: still air, 1 m/s and 2 m/s, with
                // resistance falling as airflow rises. For example, Si5332D External_Crystal goes
                // 28.4, 24.0, 23.0.
                Add(PartID.Si5332D, Si5332PackageSelection.External_Crystal, EstimatedPowerAirflow.None, 28.4);
                Add(PartID.Si5332D, Si5332PackageSelection.External_Crystal, EstimatedPowerAirflow.OneMeterPerSecond, 24.0);
                Add(PartID.Si5332D, Si5332PackageSelection.External_Crystal, EstimatedPowerAirflow.TwoMetersPerSecond, 23.0);
                Add(PartID.Si5332D, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.None, 28.4);
                Add(PartID.Si5332D, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.OneMeterPerSecond, 24.0);
                Add(PartID.Si5332D, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.TwoMetersPerSecond, 23.0);
                // Si5332I, Si5332_NQFP32 and Si5324 reuse the Si5332D figures of 28.4, 24.0 and
                // 23.0, but only for the automotive selection.
                Add(PartID.Si5332I, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.None, 28.4);
                Add(PartID.Si5332I, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.OneMeterPerSecond, 24.0);
                Add(PartID.Si5332I, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.TwoMetersPerSecond, 23.0);
                Add(PartID.Si5332_NQFP32, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.None, 28.4);
                Add(PartID.Si5332_NQFP32, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.OneMeterPerSecond, 24.0);
                Add(PartID.Si5332_NQFP32, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.TwoMetersPerSecond, 23.0);
                Add(PartID.Si5324, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.None, 28.4);
                Add(PartID.Si5324, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.OneMeterPerSecond, 24.0);
                Add(PartID.Si5324, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.TwoMetersPerSecond, 23.0);
                // Si5322 and the next group of parts use the figures 23.1, 17.5 and 16.5.
                Add(PartID.Si5322, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.None, 23.1);
                Add(PartID.Si5322, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.OneMeterPerSecond, 17.5);
                Add(PartID.Si5322, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.TwoMetersPerSecond, 16.5);
                Add(PartID.Si5332E, Si5332PackageSelection.External_Crystal, EstimatedPowerAirflow.None, 23.1);
                Add(PartID.Si5332E, Si5332PackageSelection.External_Crystal, EstimatedPowerAirflow.OneMeterPerSecond, 17.5);
                Add(PartID.Si5332E, Si5332PackageSelection.External_Crystal, EstimatedPowerAirflow.TwoMetersPerSecond, 16.5);
                Add(PartID.Si5332E, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.None, 23.1);
                Add(PartID.Si5332E, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.OneMeterPerSecond, 17.5);
                Add(PartID.Si5332E, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.TwoMetersPerSecond, 16.5);
                // Si5332B has only External_Crystal rows and no automotive rows.
                Add(PartID.Si5332B, Si5332PackageSelection.External_Crystal, EstimatedPowerAirflow.None, 23.1);
                Add(PartID.Si5332B, Si5332PackageSelection.External_Crystal, EstimatedPowerAirflow.OneMeterPerSecond, 17.5);
                Add(PartID.Si5332B, Si5332PackageSelection.External_Crystal, EstimatedPowerAirflow.TwoMetersPerSecond, 16.5);
                Add(PartID.Si5332J, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.None, 23.1);
                Add(PartID.Si5332J, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.OneMeterPerSecond, 17.5);
                Add(PartID.Si5332J, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.TwoMetersPerSecond, 16.5);
                Add(PartID.Si5332A, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.None, 23.1);
                Add(PartID.Si5332A, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.OneMeterPerSecond, 17.5);
                Add(PartID.Si5332A, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.TwoMetersPerSecond, 16.5);
                Add(PartID.Si5320, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.None, 23.1);
                Add(PartID.Si5320, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.OneMeterPerSecond, 17.5);
                Add(PartID.Si5320, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.TwoMetersPerSecond, 16.5);
                // Si5332F uses 27.2, 22.7 and 21.8 for both selections. Si5321 reuses them for the
                // automotive selection only.
                Add(PartID.Si5332F, Si5332PackageSelection.External_Crystal, EstimatedPowerAirflow.None, 27.2);
                Add(PartID.Si5332F, Si5332PackageSelection.External_Crystal, EstimatedPowerAirflow.OneMeterPerSecond, 22.7);
                Add(PartID.Si5332F, Si5332PackageSelection.External_Crystal, EstimatedPowerAirflow.TwoMetersPerSecond, 21.8);
                Add(PartID.Si5332F, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.None, 27.2);
                Add(PartID.Si5332F, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.OneMeterPerSecond, 22.7);
                Add(PartID.Si5332F, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.TwoMetersPerSecond, 21.8);
                Add(PartID.Si5321, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.None, 27.2);
                Add(PartID.Si5321, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.OneMeterPerSecond, 22.7);
                Add(PartID.Si5321, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.TwoMetersPerSecond, 21.8);
                // Si5332H repeats the Si5332D figures for both selections.
                Add(PartID.Si5332H, Si5332PackageSelection.External_Crystal, EstimatedPowerAirflow.None, 28.4);
                Add(PartID.Si5332H, Si5332PackageSelection.External_Crystal, EstimatedPowerAirflow.OneMeterPerSecond, 24.0);
                Add(PartID.Si5332H, Si5332PackageSelection.External_Crystal, EstimatedPowerAirflow.TwoMetersPerSecond, 23.0);
                Add(PartID.Si5332H, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.None, 28.4);
                Add(PartID.Si5332H, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.OneMeterPerSecond, 24.0);
                Add(PartID.Si5332H, Si5332PackageSelection.External_Crystal_Automotive, EstimatedPowerAirflow.TwoMetersPerSecond, 23.0);
                // Only Si5332D, Si5332E and Si5332F have Internal_50M_Crystal figures. Lookups for
                // that selection on other parts find no row.
                Add(PartID.Si5332D, Si5332PackageSelection.Internal_50M_Crystal, EstimatedPowerAirflow.None, 35.21);
                Add(PartID.Si5332D, Si5332PackageSelection.Internal_50M_Crystal, EstimatedPowerAirflow.OneMeterPerSecond, 32.9);
                Add(PartID.Si5332D, Si5332PackageSelection.Internal_50M_Crystal, EstimatedPowerAirflow.TwoMetersPerSecond, 31.7);
                // The internal crystal figures are higher than the same part's external ones, for
                // example 29.9 against 23.1 for Si5332E in still air.
                Add(PartID.Si5332E, Si5332PackageSelection.Internal_50M_Crystal, EstimatedPowerAirflow.None, 29.9);
                Add(PartID.Si5332E, Si5332PackageSelection.Internal_50M_Crystal, EstimatedPowerAirflow.OneMeterPerSecond, 26.5);
                Add(PartID.Si5332E, Si5332PackageSelection.Internal_50M_Crystal, EstimatedPowerAirflow.TwoMetersPerSecond, 25.3);
                Add(PartID.Si5332F, Si5332PackageSelection.Internal_50M_Crystal, EstimatedPowerAirflow.None, 31.5);
                Add(PartID.Si5332F, Si5332PackageSelection.Internal_50M_Crystal, EstimatedPowerAirflow.OneMeterPerSecond, 28.5);
                Add(PartID.Si5332F, Si5332PackageSelection.Internal_50M_Crystal, EstimatedPowerAirflow.TwoMetersPerSecond, 27.4);
            }
            /// <summary>
            /// Appends without checking for an existing row with the same package and airflow.
            /// </summary>
            public void Add(PartID part, Si5332PackageSelection package, EstimatedPowerAirflow airflow, double thermal_resistance)
            {
                // The object initializer sets each of the three properties once. The order they
                // are listed in differs from the parameter order but has no effect.
                base[part].Add(new ThermalInfo
                {
                    Airflow = airflow,
                    Thermal_Resistance = thermal_resistance,
                    Package = package
                });
            }
        }
        /// <summary>
        /// One row of PartOutputRangeInfo, as plain public fields set by its Add.
        /// </summary>
        public class OutputRangeInfo
        {
            public Si5332DeviceRevision Revision;
            public PartID Part;
            public RangeDouble Range;
        }
        /// <summary>
        /// Output frequency range per part and revision. Revision C is listed only for Si5332D,
        /// Si5332E, Si5332F and Si5332H, with an upper limit of 312.5 MHz. Every listed part has a
        /// revision D row up to 334 MHz, and all rows start at 5 MHz.
        /// </summary>
        public class PartOutputRangeInfo : List<OutputRangeInfo>
        {
            #region constructor for PartOutputRangeInfo
            /// <summary>
            /// Seventeen rows: four revision C rows, then thirteen revision D rows. Revisions A and
            /// B have codes in Device_Revision_Table but no rows here.
            /// </summary>
            public PartOutputRangeInfo()
            {
                // Arguments are part, revision and range, with the lower bound first.
                this.Add(PartID.Si5332D, Si5332DeviceRevision.C, new RangeDouble(5000000.0, 312500000.0));
                this.Add(PartID.Si5332E, Si5332DeviceRevision.C, new RangeDouble(5000000.0, 312500000.0));
                this.Add(PartID.Si5332F, Si5332DeviceRevision.C, new RangeDouble(5000000.0, 312500000.0));
                this.Add(PartID.Si5332H, Si5332DeviceRevision.C, new RangeDouble(5000000.0, 312500000.0));
                // The revision D upper bound is 21.5 MHz above revision C's: 334000000 minus
                // 312500000 is 21500000.
                this.Add(PartID.Si5332D, Si5332DeviceRevision.D, new RangeDouble(5000000.0, 334000000.0));
                this.Add(PartID.Si5332E, Si5332DeviceRevision.D, new RangeDouble(5000000.0, 334000000.0));
                this.Add(PartID.Si5332F, Si5332DeviceRevision.D, new RangeDouble(5000000.0, 334000000.0));
                this.Add(PartID.Si5332H, Si5332DeviceRevision.D, new RangeDouble(5000000.0, 334000000.0));
                this.Add(PartID.Si5321, Si5332DeviceRevision.D, new RangeDouble(5000000.0, 334000000.0));
                this.Add(PartID.Si5332J, Si5332DeviceRevision.D, new RangeDouble(5000000.0, 334000000.0));
                this.Add(PartID.Si5332A, Si5332DeviceRevision.D, new RangeDouble(5000000.0, 334000000.0));
                this.Add(PartID.Si5320, Si5332DeviceRevision.D, new RangeDouble(5000000.0, 334000000.0));
                this.Add(PartID.Si5332I, Si5332DeviceRevision.D, new RangeDouble(5000000.0, 334000000.0));
                this.Add(PartID.Si5332_NQFP32, Si5332DeviceRevision.D, new RangeDouble(5000000.0, 334000000.0));
                this.Add(PartID.Si5332B, Si5332DeviceRevision.D, new RangeDouble(5000000.0, 334000000.0));
                this.Add(PartID.Si5324, Si5332DeviceRevision.D, new RangeDouble(5000000.0, 334000000.0));
                this.Add(PartID.Si5322, Si5332DeviceRevision.D, new RangeDouble(5000000.0, 334000000.0));
            }
            #endregion
            /// <summary>
            /// Appends without de-duplication, so a repeated part and revision pair would yield two
            /// matches on lookup.
            /// </summary>
            public void Add(PartID part_id, Si5332DeviceRevision revision, RangeDouble range)
            {
                base.Add(new OutputRangeInfo
                {
                    Part = part_id,
                    Revision = revision,
                    Range = range
                });
            }
        }
        /// <summary>
        /// Marked serializable, like OutputsForPackageType and PinRegisterMapItem; the other nested
        /// types carry no such attribute.
        /// </summary>
        [Serializable]
        public class OutputPackageTypeInfo
        {
            /// <summary>
            /// The bank of Driver_Index, grouped as in Get_Bank_Number.
            /// </summary>
            public int Bank_Index;
            public Si5332PackageType Package_Type;
            /// <summary>
            /// The output's position within its package, starting at 0.
            /// </summary>
            public int Index;
            /// <summary>
            /// The internal driver, 0 to 11.
            /// </summary>
            public int Driver_Index;
        }
        /// <summary>
        /// Per-package output list: Index is the output's position in that package and Driver_Index
        /// is the internal driver it uses. Bank_Index equals Get_Bank_Number(Driver_Index).
        /// </summary>
        [Serializable]
        public class OutputsForPackageType : List<OutputPackageTypeInfo>
        {
            #region constructor for OutputsForPackageType
            public OutputsForPackageType()
            {
                // Arguments are package, bank, output index and driver index. In QFN_48 the output
                // index equals the driver index for all twelve rows.
                this.Add(Si5332PackageType.QFN_48, 0, 0, 0);
                this.Add(Si5332PackageType.QFN_48, 1, 1, 1);
                this.Add(Si5332PackageType.QFN_48, 1, 2, 2);
                this.Add(Si5332PackageType.QFN_48, 2, 3, 3);
                this.Add(Si5332PackageType.QFN_48, 2, 4, 4);
                this.Add(Si5332PackageType.QFN_48, 2, 5, 5);
                this.Add(Si5332PackageType.QFN_48, 3, 6, 6);
                this.Add(Si5332PackageType.QFN_48, 3, 7, 7);
                this.Add(Si5332PackageType.QFN_48, 3, 8, 8);
                this.Add(Si5332PackageType.QFN_48, 4, 9, 9);
                this.Add(Si5332PackageType.QFN_48, 5, 10, 10);
                this.Add(Si5332PackageType.QFN_48, 5, 11, 11);
                // QFN_40 skips drivers 2, 5, 8 and 11. For example, output index 4 uses driver 6,
                // which is in bank 3.
                this.Add(Si5332PackageType.QFN_40, 0, 0, 0);
                this.Add(Si5332PackageType.QFN_40, 1, 1, 1);
                this.Add(Si5332PackageType.QFN_40, 2, 2, 3);
                this.Add(Si5332PackageType.QFN_40, 2, 3, 4);
                this.Add(Si5332PackageType.QFN_40, 3, 4, 6);
                this.Add(Si5332PackageType.QFN_40, 3, 5, 7);
                this.Add(Si5332PackageType.QFN_40, 4, 6, 9);
                this.Add(Si5332PackageType.QFN_40, 5, 7, 10);
                // QFN_32 keeps one driver per bank: 0, 1, 3, 6, 9 and 10.
                this.Add(Si5332PackageType.QFN_32, 0, 0, 0);
                this.Add(Si5332PackageType.QFN_32, 1, 1, 1);
                this.Add(Si5332PackageType.QFN_32, 2, 2, 3);
                this.Add(Si5332PackageType.QFN_32, 3, 3, 6);
                this.Add(Si5332PackageType.QFN_32, 4, 4, 9);
                this.Add(Si5332PackageType.QFN_32, 5, 5, 10);
                // The automotive packages repeat their plain counterparts' rows exactly.
                this.Add(Si5332PackageType.QFN_48_Automotive, 0, 0, 0);
                this.Add(Si5332PackageType.QFN_48_Automotive, 1, 1, 1);
                this.Add(Si5332PackageType.QFN_48_Automotive, 1, 2, 2);
                this.Add(Si5332PackageType.QFN_48_Automotive, 2, 3, 3);
                this.Add(Si5332PackageType.QFN_48_Automotive, 2, 4, 4);
                this.Add(Si5332PackageType.QFN_48_Automotive, 2, 5, 5);
                this.Add(Si5332PackageType.QFN_48_Automotive, 3, 6, 6);
                this.Add(Si5332PackageType.QFN_48_Automotive, 3, 7, 7);
                this.Add(Si5332PackageType.QFN_48_Automotive, 3, 8, 8);
                this.Add(Si5332PackageType.QFN_48_Automotive, 4, 9, 9);
                this.Add(Si5332PackageType.QFN_48_Automotive, 5, 10, 10);
                this.Add(Si5332PackageType.QFN_48_Automotive, 5, 11, 11);
                this.Add(Si5332PackageType.QFN_40_Automotive, 0, 0, 0);
                this.Add(Si5332PackageType.QFN_40_Automotive, 1, 1, 1);
                this.Add(Si5332PackageType.QFN_40_Automotive, 2, 2, 3);
                this.Add(Si5332PackageType.QFN_40_Automotive, 2, 3, 4);
                this.Add(Si5332PackageType.QFN_40_Automotive, 3, 4, 6);
                this.Add(Si5332PackageType.QFN_40_Automotive, 3, 5, 7);
                this.Add(Si5332PackageType.QFN_40_Automotive, 4, 6, 9);
                this.Add(Si5332PackageType.QFN_40_Automotive, 5, 7, 10);
                this.Add(Si5332PackageType.QFN_32_Automotive, 0, 0, 0);
                this.Add(Si5332PackageType.QFN_32_Automotive, 1, 1, 1);
                this.Add(Si5332PackageType.QFN_32_Automotive, 2, 2, 3);
                this.Add(Si5332PackageType.QFN_32_Automotive, 3, 3, 6);
                this.Add(Si5332PackageType.QFN_32_Automotive, 4, 4, 9);
                this.Add(Si5332PackageType.QFN_32_Automotive, 5, 5, 10);
            }
            #endregion
            /// <summary>
            /// Appends in call order; Index is supplied by the caller, not taken from the list
            /// position.
            /// </summary>
            public void Add(Si5332PackageType package_type, int bank_index, int index, int driver_index)
            {
                base.Add(new OutputPackageTypeInfo
                {
                    Index = index,
                    Bank_Index = bank_index,
                    Package_Type = package_type,
                    Driver_Index = driver_index
                });
            }
        }
        /// <summary>
        /// Part to (package selection to part name). Some selections share a name, for example
        /// External_Crystal and Internal_50M_Crystal give the same name for Si5332F, Si5332E and
        /// Si5332D. Si5324, Si5322 and Si5320 only have an automotive name.
        /// </summary>
        public class PartNames : Dictionary<PartID, Dictionary<Si5332PackageSelection, string>>
        {
            /// <summary>
            /// Arguments are part, package selection and name.
            /// </summary>
            public PartNames()
            {
                Add(PartID.Si5332F, Si5332PackageSelection.External_Crystal, Literals.B7608);
                Add(PartID.Si5332F, Si5332PackageSelection.External_Crystal_Automotive, Literals.B7303);
                Add(PartID.Si5332F, Si5332PackageSelection.Internal_50M_Crystal, Literals.B7608);
                // The None selection gives B7812 for Si5332F, Si5332E and Si5332D, while Si5332H
                // uses its own literal.
                Add(PartID.Si5332F, Si5332PackageSelection.None, Literals.B7812);
                Add(PartID.Si5332E, Si5332PackageSelection.External_Crystal, Literals.B7324);
                Add(PartID.Si5332E, Si5332PackageSelection.External_Crystal_Automotive, Literals.B7345);
                Add(PartID.Si5332E, Si5332PackageSelection.Internal_50M_Crystal, Literals.B7324);
                Add(PartID.Si5332E, Si5332PackageSelection.None, Literals.B7812);
                Add(PartID.Si5332D, Si5332PackageSelection.External_Crystal, Literals.B7366);
                Add(PartID.Si5332D, Si5332PackageSelection.External_Crystal_Automotive, Literals.B7387);
                Add(PartID.Si5332D, Si5332PackageSelection.Internal_50M_Crystal, Literals.B7366);
                Add(PartID.Si5332D, Si5332PackageSelection.None, Literals.B7812);
                // Si5332H uses a different literal for each of its four selections.
                Add(PartID.Si5332H, Si5332PackageSelection.External_Crystal, Literals.B7408);
                Add(PartID.Si5332H, Si5332PackageSelection.External_Crystal_Automotive, Literals.B7427);
                Add(PartID.Si5332H, Si5332PackageSelection.Internal_50M_Crystal, Literals.B7491);
                Add(PartID.Si5332H, Si5332PackageSelection.None, Literals.B7470);
                // Indexing this part's map with any selection other than
                // External_Crystal_Automotive throws KeyNotFoundException.
                Add(PartID.Si5324, Si5332PackageSelection.External_Crystal_Automotive, Literals.B7447);
                Add(PartID.Si5322, Si5332PackageSelection.External_Crystal_Automotive, Literals.B7464);
                Add(PartID.Si5320, Si5332PackageSelection.External_Crystal_Automotive, Literals.B7481);
            }
            /// <summary>
            /// Creates the part's map on first use. A repeated package selection overwrites the
            /// earlier name.
            /// </summary>
            public void Add(PartID part_id, Si5332PackageSelection package, string name)
            {
                Dictionary<Si5332PackageSelection, string> dictionary;
                // TryGetValue finds an existing map, so a part's later rows are added to the same
                // dictionary.
                if (!base.TryGetValue(part_id, out dictionary))
                {
                    dictionary = new Dictionary<Si5332PackageSelection, string>();
                    // base.Add cannot meet a duplicate key here, because TryGetValue has just
                    // reported the part absent.
                    base.Add(part_id, dictionary);
                }
                dictionary[package] = name;
            }
        }
    }
}
