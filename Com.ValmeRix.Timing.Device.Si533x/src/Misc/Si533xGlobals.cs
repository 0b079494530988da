/*
 * Builds static lookup tables for the Si533x parts: the inputs and outputs each part has and the
 * modes they accept, frequency ranges per part and mode, the functions each multiplexed pin can
 * take, display and file names for those functions, and grade letters that fix pin functions and a
 * plan grade. Each table is a Dictionary subclass whose constructor fills it through its own Add
 * overload, which creates a part's inner collection the first time that part appears. Field
 * initializers build the tables when the class is first touched, and the static constructor then
 * fills the bundled project list and the sample expression lists. The enum values stored in
 * PinInfo.Functions and GradeInfo are the keys that ControlFunctionInfoMap names.
 */
using RangeDoubleList = A.FrequencyRangeList;
using System;
using System.Collections.Generic;
using System.Linq;

using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.Si533x.IO;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si533x.Misc
{
    public static partial class Si533xGlobals
    {
        /// <summary>
        /// Built by its own constructor while the type is initialized, before the static
        /// constructor body runs.
        /// </summary>
        public static readonly Si533xPartDictionary Parts = new Si533xPartDictionary();
        /// <summary>
        /// Stays null until Reg_Map is first read.
        /// </summary>
        static Si533xRegisterMap reg_map;

        public static Si533xRegisterMap Reg_Map
        {
            // The null-coalescing assignment creates the register map on the first read and
            // returns that same instance on every later read.
            get { return reg_map ?? (reg_map = new Si533xRegisterMap()); }
        }

        /// <summary>
        /// Backing field for Bundled_Projects; the static constructor assigns it through
        /// Load_Static_Data.
        /// </summary>
        static BundledProjectList bundled_projects;

        public static BundledProjectList Bundled_Projects
        {
            get { return bundled_projects; }
            // Private setter: only code inside this class can swap in a different list.
            private set { bundled_projects = value; }
        }

        /// <summary>
        /// No initializer, so it reads as 0 until something assigns it.
        /// </summary>
        public static int Min_Baseline_ID_For_Project_Write;

        /// <summary>
        /// Returns 1 for every part and revision; neither argument is read.
        /// </summary>
        public static int Latest_Production_Baseline_ID(PartID part_id, Si533xDeviceRevision revision)
        {
            return 1;
        }

        /// <summary>
        /// The static constructor adds exactly three keys (Input, Output and Internal), so looking
        /// up any other ClockType with the indexer throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<ClockType, StringList> Sample_Expressions = new Dictionary<ClockType, StringList>();

        /// <summary>
        /// This list holds a single mode, CMOS_2_5V. Si53334 and Si53336 outputs use it, so those
        /// outputs offer only that mode.
        /// </summary>
        // The modes the output frequency table (OutputFrequencyMap) gives Si53332 and Si53334, and,
        // with CMOS 1.5 V, Si53335 and Si53330.
        private static OutputModeID[] Si533x_Standard_Output_Modes()
        {
            // Nine modes. Each call builds a new array, so outputs that receive it never share one
            // instance.
            return new OutputModeID[] { OutputModeID.LVPECL, OutputModeID.LVDS, OutputModeID.HCSL, OutputModeID.SSTL_2_5V, OutputModeID.SSTL_1_8V,
                OutputModeID.LVCMOS, OutputModeID.CMOS_1_8V, OutputModeID.CMOS_3_3V, OutputModeID.CMOS_2_5V };
        }

        /// <summary>
        /// Appends CMOS_1_5V to the nine standard modes, giving ten. Concat produces a new sequence
        /// and ToArray copies it, so the standard array is left unchanged.
        /// </summary>
        private static OutputModeID[] Si533x_Extended_Output_Modes()
        {
            return Si533x_Standard_Output_Modes().Concat(new OutputModeID[] { OutputModeID.CMOS_1_5V }).ToArray();
        }

        /// <summary>
        /// A one-element array. OutputInfoMap hands it to each Si53334 and Si53336 output.
        /// </summary>
        private static OutputModeID[] Si533x_Supported_Output_Modes()
        {
            return new OutputModeID[] { OutputModeID.CMOS_2_5V };
        }

        /// <summary>
        /// Runs once, after every static field initializer in this class, so Sample_Expressions and
        /// the info maps already exist when this body starts. Load_Static_Data runs before the
        /// sample lists are filled.
        /// </summary>
        static Si533xGlobals()
        {
            Load_Static_Data();
            // The Input and Internal lists hold six entries and the Output list holds seven.
            // Indexer assignment replaces any entry already stored under that key.
            Sample_Expressions[ClockType.Input] = new StringList("", "", "", "", "", "");
            Sample_Expressions[ClockType.Output] = new StringList("", "", "", "", "", "", "");
            Sample_Expressions[ClockType.Internal] = new StringList("", "", "", "", "", "");
        }

        /// <summary>
        /// Fills Bundled_Projects. It creates a new list first, so calling it again would drop the
        /// projects added earlier; the static constructor is its only caller.
        /// </summary>
        private static void Load_Static_Data()
        {
            // Assigning through the property lets the private setter run.
            Bundled_Projects = new BundledProjectList();
            // One variable is reused, but each object initializer creates a new project, so the
            // list ends up holding two distinct objects.
            Si533xBundledProject p;

            p = new Si533xBundledProject
            {
                Board_Targets = BoardTypeID.Si5332,
                Part_ID = PartID.Si53335,
                Basename = "Si53302_RevB1_0p5ps_12Input_12Output_V1",
                Short_Descr = "Multi-Out HF / MF Jitter",
                Long_Descr = "3x amplification of XO input with <1.0ps rms phase jitter",
                Typical_Applications = new StringList("Input: 25MHz (CMOS)", "Output: 3x 25MHz (LVPECL) "),
                Sample_Frequencies = new StringList("25MHz", "25MHz", "25MHz", "0.1MHz - 1Mhz")
            };
            // List order follows Add order: this Si53335 project comes first and the Si53336
            // project second.
            Bundled_Projects.Add(p);

            p = new Si533xBundledProject
            {
                Board_Targets = BoardTypeID.Si5332,
                Part_ID = PartID.Si53336,
                Basename = "Si53303_RevB1_0.5ps_2Input_8Output_V1",
                Short_Descr = "Multi-Out MF Jitter",
                Long_Descr = "3x amplification of Input with <1.0ps rms phase jitter",
                Typical_Applications = new StringList("Output: 3x 25MHz (LVPECL) "),
                Sample_Frequencies = new StringList("25MHz", "25MHz", "0.1MHz - 100Mhz"),
            };
            Bundled_Projects.Add(p);
        }

        /// <summary>
        /// Maps each part to a list of its inputs in the order the constructor adds them.
        /// </summary>
        public static readonly Si533xGlobals.InputInfoMap Input_Info = new Si533xGlobals.InputInfoMap();
        /// <summary>
        /// Maps part, then input mode, to the frequency ranges allowed for that pairing.
        /// </summary>
        public static readonly Si533xGlobals.InputFrequencyMap Input_Frequency_Info = new Si533xGlobals.InputFrequencyMap();

        /// <summary>
        /// Maps each part to its outputs CLK0 to CLK3, each with its list of allowed modes.
        /// </summary>
        public static readonly Si533xGlobals.OutputInfoMap Output_Info = new Si533xGlobals.OutputInfoMap();
        /// <summary>
        /// Maps part, then output mode, to the frequency ranges allowed for that pairing.
        /// </summary>
        public static readonly Si533xGlobals.OutputFrequencyMap Output_Frequency_Info = new Si533xGlobals.OutputFrequencyMap();

        /// <summary>
        /// Maps each part to its multiplexed pins and the functions each pin can be set to.
        /// </summary>
        public static readonly Si533xGlobals.PinInfoMap Pin_Info = new Si533xGlobals.PinInfoMap();
        /// <summary>
        /// Maps each pin-controlled function to a UI name and an NVM file name.
        /// </summary>
        public static readonly Si533xGlobals.ControlFunctionInfoMap Control_Function_Info = new Si533xGlobals.ControlFunctionInfoMap();
        /// <summary>
        /// Maps a part to its grade letters. Only Si53335 and Si53330 get entries, so the indexer
        /// throws KeyNotFoundException for any other part.
        /// </summary>
        public static readonly Si533xGlobals.PartGradeInfoMap Part_Grade_Info_Map = new Si533xGlobals.PartGradeInfoMap();

        /// <summary>
        /// Declared readonly rather than const, so the value is read at run time and is not baked
        /// into callers that reference it.
        /// </summary>
        public static readonly int SS_Number_Of_Steps = 793;
        /// <summary>
        /// Spans 30 * 1000 = 30,000 Hz to 63 * 1000 = 63,000 Hz. The field is not readonly, so any
        /// code can replace the range.
        /// </summary>
        public static HertzRangeDouble Modulation_Rate_Limits = new HertzRangeDouble(30 * 1000, 63 * 1000);
        /// <summary>
        /// This field and the two below have no initializer, so they start at 0 or 0.0 until
        /// assigned.
        /// </summary>
        public static int Frac_Divider_Scaler;
        public static double Acceptable_Frquency_Error;
        public static int Frac_Divider_Min;

        /// <summary>
        /// Describes one multiplexed pin of one part: its logical index, its package pin number,
        /// the functions it may take and the field that selects among them.
        /// </summary>
        public class PinInfo
        {
            public int Index;
            /// <summary>
            /// Built on every read from Index. For example, Index 3 gives "Pin3".
            /// </summary>
            public string Name { get { return "Pin" + Index; } }
            public int Package_Index;
            /// <summary>
            /// Built on every read from Package_Index. For example, 12 gives "Package Pin 12".
            /// </summary>
            public string Package_Name { get { return "Package Pin " + Package_Index; } }
            /// <summary>
            /// Holds the functions in the order the mux helper yielded them. It can be empty, as
            /// for Si53336, but the constructor never leaves it null.
            /// </summary>
            public Si533xPinControlledFunction[] Functions;
            //the NVM setting that controls what function the "Pin" has.
            public Si533xField Setting;
        }

        /// <summary>
        /// Each part maps to a HashSet of PinInfo. PinInfo does not override Equals or GetHashCode,
        /// so the set compares by reference and never merges two entries with equal values.
        /// </summary>
        public class PinInfoMap : Dictionary<PartID, HashSet<PinInfo>>
        {
            /// <summary>
            /// The arguments are part, logical index, package pin, selecting field and function
            /// list. The helper chosen for each part decides which functions its pins offer.
            /// </summary>
            public PinInfoMap()
            {
                // Si53332 uses the feedback mux. Package pins 12, 19 and 3 get eight functions
                // including Reset, while pins 5 and 6 get seven because the helper leaves Reset
                // out for them.
                Add(PartID.Si53332, 1, 12, Si533xField.SCL_MUX, Si533x_Feedback_MUX(12).ToArray<Si533xPinControlledFunction>());
                Add(PartID.Si53332, 2, 19, Si533xField.SDA_MUX, Si533x_Feedback_MUX(19).ToArray<Si533xPinControlledFunction>());
                Add(PartID.Si53332, 3, 3, Si533xField.CMOS_MUX, Si533x_Feedback_MUX(3).ToArray<Si533xPinControlledFunction>());
                Add(PartID.Si53332, 5, 5, Si533xField.FDBK_MUX, Si533x_Feedback_MUX(5).ToArray<Si533xPinControlledFunction>());
                Add(PartID.Si53332, 6, 6, Si533xField.FDBKB_MUX, Si533x_Feedback_MUX(6).ToArray<Si533xPinControlledFunction>());

                // Si53334 uses the OEB mux: seven functions per pin, except package pin 12, which
                // gets six without Reset.
                Add(PartID.Si53334, 1, 3, Si533xField.SCL_MUX, Si533x_OEB_MUX(3).ToArray<Si533xPinControlledFunction>());
                Add(PartID.Si53334, 2, 12, Si533xField.SDA_MUX, Si533x_OEB_MUX(12).ToArray<Si533xPinControlledFunction>());
                Add(PartID.Si53334, 3, 19, Si533xField.CMOS_MUX, Si533x_OEB_MUX(19).ToArray<Si533xPinControlledFunction>());
                Add(PartID.Si53334, 4, 5, Si533xField.FDBK_MUX, Si533x_OEB_MUX(5).ToArray<Si533xPinControlledFunction>());
                Add(PartID.Si53334, 5, 6, Si533xField.FDBKB_MUX, Si533x_OEB_MUX(6).ToArray<Si533xPinControlledFunction>());

                // For Si53335, package pin 3 gets the CLKIN, Phase_Increment, Frequency_Increase
                // and OEB_All set, and pin 4 gets the I2C_Lsb, Phase_Decrement, Frequency_Decrease
                // and FDBK set. These match the Pin3 and Pin4 columns of the Si53335 grades.
                Add(PartID.Si53335, 3, 3, Si533xField.SCL_MUX, Si533x_CLK3(3).ToArray<Si533xPinControlledFunction>());
                Add(PartID.Si53335, 4, 4, Si533xField.SDA_MUX, Si533x_CLK3(4).ToArray<Si533xPinControlledFunction>());

                // Si53336 pin 3 is given a zero-length array, so it offers no function choices
                // while still having a non-null Functions.
                Add(PartID.Si53336, 3, 3, Si533xField.SCL_MUX, new Si533xPinControlledFunction[]{});

                // Si53330 has three pins. Package 3 gets the increment set, 4 gets the decrement
                // set, and 12 gets GND or Spread_Spectrum_Enabled.
                Add(PartID.Si53330, 3, 3, Si533xField.SCL_MUX, Si533x_SDApair(3).ToArray<Si533xPinControlledFunction>());
                Add(PartID.Si53330, 4, 4, Si533xField.SDA_MUX, Si533x_SDApair(4).ToArray<Si533xPinControlledFunction>());
                Add(PartID.Si53330, 12, 12, Si533xField.SDA_MUX, Si533x_SDApair(12).ToArray<Si533xPinControlledFunction>());
            }

            /// <summary>
            /// The params array is stored as given, so a caller passing an existing array shares it
            /// with the new PinInfo.
            /// </summary>
            public void Add(PartID part, Int32 index, Int32 package_index, Si533xField setting, params Si533xPinControlledFunction[] control_functions)
            {
                HashSet<PinInfo> temp;
                // The first pin added for a part finds no set, so one is created and registered
                // before the pin is added.
                if (!TryGetValue(part, out temp))
                {
                    temp = new HashSet<PinInfo>();
                    // base.Add reaches Dictionary.Add, since this class's own Add takes different
                    // arguments. It would throw on a duplicate key, but the TryGetValue check lets
                    // only new parts reach it.
                    base.Add(part, temp);
                }



                // A new PinInfo is built on every call, so adding the same pin twice leaves two
                // entries in the set.
                temp.Add(new PinInfo
                {
                    Index = index,
                    Package_Index = package_index,
                    Setting = setting,
                    Functions = control_functions,
                });
            }

            /// <summary>
            /// Yields None, OEB_All, OEB0 to OEB3 and Spread_Spectrum_Enabled, which is seven
            /// functions, and then Reset for every package pin other than 5 and 6. Callers turn the
            /// result into an array at once, so the iterator runs only once per pin.
            /// </summary>
            IEnumerable<Si533xPinControlledFunction> Si533x_Feedback_MUX(Int32 package_index)
            {
                yield return Si533xPinControlledFunction.None;
                yield return Si533xPinControlledFunction.OEB_All;
                yield return Si533xPinControlledFunction.OEB0;
                yield return Si533xPinControlledFunction.OEB1;
                yield return Si533xPinControlledFunction.OEB2;
                yield return Si533xPinControlledFunction.OEB3;
                yield return Si533xPinControlledFunction.Spread_Spectrum_Enabled;
                // For example, package pin 12 gets eight functions ending in Reset, while pin 5
                // stops at Spread_Spectrum_Enabled with seven.
                if (package_index != 5 && package_index != 6)
                    yield return Si533xPinControlledFunction.Reset;
            }

            /// <summary>
            /// Yields the same first six functions as the feedback mux, without
            /// Spread_Spectrum_Enabled, and then Reset unless the package pin is 12.
            /// </summary>
            IEnumerable<Si533xPinControlledFunction> Si533x_OEB_MUX(Int32 package_index)
            {
                yield return Si533xPinControlledFunction.None;
                yield return Si533xPinControlledFunction.OEB_All;
                yield return Si533xPinControlledFunction.OEB0;
                yield return Si533xPinControlledFunction.OEB1;
                yield return Si533xPinControlledFunction.OEB2;
                yield return Si533xPinControlledFunction.OEB3;
                if (package_index != 12)
                    yield return Si533xPinControlledFunction.Reset;
            }

            /// <summary>
            /// Only package pin 3 takes the first branch. Every other value, not just 4, yields the
            /// second set.
            /// </summary>
            IEnumerable<Si533xPinControlledFunction> Si533x_CLK3(Int32 package_index)
            {
                if (package_index == 3)
                {
                    yield return Si533xPinControlledFunction.CLKIN;
                    yield return Si533xPinControlledFunction.Phase_Increment;
                    yield return Si533xPinControlledFunction.Frequency_Increase;
                    yield return Si533xPinControlledFunction.OEB_All;
                }
                else
                {
                    yield return Si533xPinControlledFunction.I2C_Lsb;
                    yield return Si533xPinControlledFunction.Phase_Decrement;
                    yield return Si533xPinControlledFunction.Frequency_Decrease;
                    yield return Si533xPinControlledFunction.FDBK;
                }
            }

            /// <summary>
            /// Three branches. Pin 3 yields the increment trio headed by REFCLKSE, pin 12 yields
            /// GND and Spread_Spectrum_Enabled, and any other pin yields the decrement trio headed
            /// by FDBKSE.
            /// </summary>
            IEnumerable<Si533xPinControlledFunction> Si533x_SDApair(Int32 package_index)
            {
                if (package_index == 3)
                {
                    yield return Si533xPinControlledFunction.REFCLKSE;
                    yield return Si533xPinControlledFunction.Phase_Increment;
                    yield return Si533xPinControlledFunction.Frequency_Increase;
                }
                else if (package_index == 12)
                {
                    yield return Si533xPinControlledFunction.GND;
                    yield return Si533xPinControlledFunction.Spread_Spectrum_Enabled;
                }
                else
                {
                    yield return Si533xPinControlledFunction.FDBKSE;
                    yield return Si533xPinControlledFunction.Phase_Decrement;
                    yield return Si533xPinControlledFunction.Frequency_Decrease;
                }
            }
        }

        /// <summary>
        /// Repeats the part and mode it is stored under, so an entry still says what it describes
        /// once taken out of the map.
        /// </summary>
        public class InputFrequencyInfo
        {
            public PartID Part;
            public Si533xClockInputModeID Mode;
            public RangeDoubleList Frequency_Ranges;
        }

        /// <summary>
        /// Two-level map from part to input mode to ranges. A part has only the modes added for it:
        /// Si53336 has Xtal and DifferentialClock but no single-ended entries.
        /// </summary>
        public class InputFrequencyMap : Dictionary<PartID, Dictionary<Si533xClockInputModeID, InputFrequencyInfo>>
        {
            public InputFrequencyMap()
            {
                // Each range starts and ends on the same value, so Xtal on Si53332 accepts exactly
                // 25,000,000 Hz or 27,000,000 Hz and nothing in between.
                Add(PartID.Si53332, Si533xClockInputModeID.Xtal, new RangeDoubleList { new HertzRangeDouble(25 * 1e6, 25 * 1e6), new HertzRangeDouble(27 * 1e6, 27 * 1e6) });
                Add(PartID.Si53332, Si533xClockInputModeID.DifferentialClock, new RangeDoubleList { new HertzRangeDouble(10 * 1e6, 200 * 1e6) });
                Add(PartID.Si53332, Si533xClockInputModeID.SingleEndedClock_SSTL_HSTL, new RangeDoubleList { new HertzRangeDouble(10 * 1e6, 350 * 1e6) });
                Add(PartID.Si53332, Si533xClockInputModeID.SingleEndedClock_CMOS, new RangeDoubleList { new HertzRangeDouble(10 * 1e6, 350 * 1e6) });

                // Si53330 accepts a continuous crystal span of 8 MHz to 30 MHz, and single-ended
                // CMOS reaches up to 710 MHz.
                Add(PartID.Si53330, Si533xClockInputModeID.Xtal, new RangeDoubleList { new HertzRangeDouble(8 * 1e6, 30 * 1e6) });
                Add(PartID.Si53330, Si533xClockInputModeID.DifferentialClock, new RangeDoubleList { new HertzRangeDouble(5 * 1e6, 200 * 1e6) });
                Add(PartID.Si53330, Si533xClockInputModeID.SingleEndedClock_SSTL_HSTL, new RangeDoubleList { new HertzRangeDouble(5 * 1e6, 350 * 1e6) });
                Add(PartID.Si53330, Si533xClockInputModeID.SingleEndedClock_CMOS, new RangeDoubleList { new HertzRangeDouble(5 * 1e6, 710 * 1e6) });

                // Unlike Si53332 and Si53334, the Si53336 crystal entry is one continuous 25 MHz
                // to 27 MHz range.
                Add(PartID.Si53336, Si533xClockInputModeID.Xtal, new RangeDoubleList { new HertzRangeDouble(25 * 1e6, 27 * 1e6) });
                Add(PartID.Si53336, Si533xClockInputModeID.DifferentialClock, new RangeDoubleList { new HertzRangeDouble(5 * 1e6, 200 * 1e6) });

                Add(PartID.Si53335, Si533xClockInputModeID.Xtal, new RangeDoubleList { new HertzRangeDouble(8 * 1e6, 30 * 1e6) });
                Add(PartID.Si53335, Si533xClockInputModeID.DifferentialClock, new RangeDoubleList { new HertzRangeDouble(5 * 1e6, 200 * 1e6) });
                Add(PartID.Si53335, Si533xClockInputModeID.SingleEndedClock_SSTL_HSTL, new RangeDoubleList { new HertzRangeDouble(5 * 1e6, 350 * 1e6) });
                Add(PartID.Si53335, Si533xClockInputModeID.SingleEndedClock_CMOS, new RangeDoubleList { new HertzRangeDouble(5 * 1e6, 710 * 1e6) });

                Add(PartID.Si53334, Si533xClockInputModeID.Xtal, new RangeDoubleList { new HertzRangeDouble(25 * 1e6, 25 * 1e6), new HertzRangeDouble(27 * 1e6, 27 * 1e6) });
                Add(PartID.Si53334, Si533xClockInputModeID.DifferentialClock, new RangeDoubleList { new HertzRangeDouble(10 * 1e6, 200 * 1e6) });
                Add(PartID.Si53334, Si533xClockInputModeID.SingleEndedClock_SSTL_HSTL, new RangeDoubleList { new HertzRangeDouble(10 * 1e6, 350 * 1e6) });
                Add(PartID.Si53334, Si533xClockInputModeID.SingleEndedClock_CMOS, new RangeDoubleList { new HertzRangeDouble(10 * 1e6, 350 * 1e6) });
            }

            /// <summary>
            /// The inner dictionary is created for the part on first use, in the same way as in
            /// PinInfoMap.Add.
            /// </summary>
            public void Add(PartID part, Si533xClockInputModeID mode, RangeDoubleList ranges)
            {

                Dictionary<Si533xClockInputModeID, InputFrequencyInfo> temp;
                if (!TryGetValue(part, out temp))
                {
                    temp = new Dictionary<Si533xClockInputModeID, InputFrequencyInfo>();
                    base.Add(part, temp);
                }

                // Indexer assignment overwrites, so a second Add for the same part and mode
                // replaces the earlier ranges instead of throwing.
                temp[mode] = new InputFrequencyInfo
                {
                    Part = part,
                    Mode = mode,
                    Frequency_Ranges = ranges
                };
            }
        }

        /// <summary>
        /// One physical input of a part, with its name, its user-facing name and the input modes it
        /// accepts.
        /// </summary>
        public class InputInfo
        {
            public String Name;
            public String User_Name;
            public PartID Part;
            public Si533xClockInputModeID[] Modes;
        }

        /// <summary>
        /// Lists keep insertion order, so a part's inputs come back in the order the constructor
        /// adds them.
        /// </summary>
        public class InputInfoMap : Dictionary<PartID, List<InputInfo>>
        {
            public InputInfoMap()
            {
                // Si53335 has two inputs. The first offers Xtal, differential and CMOS; the second
                // swaps Xtal for SSTL/HSTL.
                Add(PartID.Si53335, "XO / MXO", "Differential Input",
                    Si533xClockInputModeID.Xtal,
                    Si533xClockInputModeID.DifferentialClock,
                    Si533xClockInputModeID.SingleEndedClock_CMOS);

                Add(PartID.Si53335, "OSC +", "Single-Ended Inputs",
                    Si533xClockInputModeID.DifferentialClock,
                    Si533xClockInputModeID.SingleEndedClock_CMOS,
                    Si533xClockInputModeID.SingleEndedClock_SSTL_HSTL);

                Add(PartID.Si53330, "XO / MXO", "Differential Input",
                    Si533xClockInputModeID.Xtal,
                    Si533xClockInputModeID.DifferentialClock,
                    Si533xClockInputModeID.SingleEndedClock_CMOS);

                Add(PartID.Si53330, "OSC +", "Single-Ended Inputs",
                    Si533xClockInputModeID.DifferentialClock,
                    Si533xClockInputModeID.SingleEndedClock_CMOS,
                    Si533xClockInputModeID.SingleEndedClock_SSTL_HSTL);

                // This Si53336 input offers Xtal and differential modes, but no single-ended
                // mode.
                Add(PartID.Si53336, "XO / MXO", "Differential Input",
                    Si533xClockInputModeID.Xtal,
                    Si533xClockInputModeID.DifferentialClock);

                // Si53332 gets three inputs, each accepting all four modes. The second and third
                // are added with empty name strings.
                Add(PartID.Si53332, "XO / MXO", "",
                    Si533xClockInputModeID.Xtal,
                    Si533xClockInputModeID.DifferentialClock,
                    Si533xClockInputModeID.SingleEndedClock_CMOS,
                    Si533xClockInputModeID.SingleEndedClock_SSTL_HSTL);

                Add(PartID.Si53332, "", "",
                    Si533xClockInputModeID.Xtal,
                    Si533xClockInputModeID.DifferentialClock,
                    Si533xClockInputModeID.SingleEndedClock_CMOS,
                    Si533xClockInputModeID.SingleEndedClock_SSTL_HSTL);

                Add(PartID.Si53332, "", "",
                    Si533xClockInputModeID.Xtal,
                    Si533xClockInputModeID.DifferentialClock,
                    Si533xClockInputModeID.SingleEndedClock_CMOS,
                    Si533xClockInputModeID.SingleEndedClock_SSTL_HSTL);

                // Si53334 inputs list Xtal, CMOS and SSTL/HSTL but not DifferentialClock, although
                // InputFrequencyMap still holds a DifferentialClock range for Si53334.
                Add(PartID.Si53334, "XO / MXO", "",
                    Si533xClockInputModeID.Xtal,
                    Si533xClockInputModeID.SingleEndedClock_CMOS,
                    Si533xClockInputModeID.SingleEndedClock_SSTL_HSTL);

                Add(PartID.Si53334, "", "",
                    Si533xClockInputModeID.Xtal,
                    Si533xClockInputModeID.SingleEndedClock_CMOS,
                    Si533xClockInputModeID.SingleEndedClock_SSTL_HSTL);

                Add(PartID.Si53334, "", "",
                    Si533xClockInputModeID.Xtal,
                    Si533xClockInputModeID.SingleEndedClock_CMOS,
                    Si533xClockInputModeID.SingleEndedClock_SSTL_HSTL);
            }

            /// <summary>
            /// The params array becomes the input's Modes directly, and a new InputInfo is appended
            /// on every call, so duplicates are kept.
            /// </summary>
            public void Add(PartID part, String name, String user_name, params Si533xClockInputModeID[] modes)
            {
                List<InputInfo> temp;
                if (!TryGetValue(part, out temp))
                {
                    temp = new List<InputInfo>();
                    base.Add(part, temp);
                }

                temp.Add(new InputInfo
                {
                    Name = name,
                    Part = part,
                    User_Name = user_name,
                    Modes = modes
                });
            }
        }

        /// <summary>
        /// Repeats the part and mode it is stored under, as InputFrequencyInfo does.
        /// </summary>
        public class OutputFrequencyInfo
        {
            public PartID Part;
            public OutputModeID Mode;
            public RangeDoubleList Frequency_Ranges;
        }

        /// <summary>
        /// Two-level map from part to output mode to ranges. Its mode sets match the arrays
        /// OutputInfoMap assigns for Si53332, Si53335 and Si53330, while Si53334 and Si53336
        /// entries cover more modes than their outputs list.
        /// </summary>
        public class OutputFrequencyMap : Dictionary<PartID, Dictionary<OutputModeID, OutputFrequencyInfo>>
        {
            public OutputFrequencyMap()
            {
                // Si53332 outputs run from 1 MHz to 350 MHz in most modes, but the three CMOS
                // modes stop at 200 MHz.
                Add(PartID.Si53332, OutputModeID.LVPECL, new RangeDoubleList { new HertzRangeDouble(1 * 1e6, 350 * 1e6) });
                Add(PartID.Si53332, OutputModeID.LVDS, new RangeDoubleList { new HertzRangeDouble(1 * 1e6, 350 * 1e6) });
                Add(PartID.Si53332, OutputModeID.HCSL, new RangeDoubleList { new HertzRangeDouble(1 * 1e6, 350 * 1e6) });
                Add(PartID.Si53332, OutputModeID.SSTL_2_5V, new RangeDoubleList { new HertzRangeDouble(1 * 1e6, 350 * 1e6) });
                Add(PartID.Si53332, OutputModeID.SSTL_1_8V, new RangeDoubleList { new HertzRangeDouble(1 * 1e6, 350 * 1e6) });
                Add(PartID.Si53332, OutputModeID.LVCMOS, new RangeDoubleList { new HertzRangeDouble(1 * 1e6, 350 * 1e6) });
                Add(PartID.Si53332, OutputModeID.CMOS_1_8V, new RangeDoubleList { new HertzRangeDouble(1 * 1e6, 200 * 1e6) });
                Add(PartID.Si53332, OutputModeID.CMOS_3_3V, new RangeDoubleList { new HertzRangeDouble(1 * 1e6, 200 * 1e6) });
                Add(PartID.Si53332, OutputModeID.CMOS_2_5V, new RangeDoubleList { new HertzRangeDouble(1 * 1e6, 200 * 1e6) });

                Add(PartID.Si53334, OutputModeID.LVPECL, new RangeDoubleList { new HertzRangeDouble(1 * 1e6, 350 * 1e6) });
                Add(PartID.Si53334, OutputModeID.LVDS, new RangeDoubleList { new HertzRangeDouble(1 * 1e6, 350 * 1e6) });
                Add(PartID.Si53334, OutputModeID.HCSL, new RangeDoubleList { new HertzRangeDouble(1 * 1e6, 350 * 1e6) });
                Add(PartID.Si53334, OutputModeID.SSTL_2_5V, new RangeDoubleList { new HertzRangeDouble(1 * 1e6, 350 * 1e6) });
                Add(PartID.Si53334, OutputModeID.SSTL_1_8V, new RangeDoubleList { new HertzRangeDouble(1 * 1e6, 350 * 1e6) });
                Add(PartID.Si53334, OutputModeID.LVCMOS, new RangeDoubleList { new HertzRangeDouble(1 * 1e6, 350 * 1e6) });
                Add(PartID.Si53334, OutputModeID.CMOS_1_8V, new RangeDoubleList { new HertzRangeDouble(1 * 1e6, 200 * 1e6) });
                Add(PartID.Si53334, OutputModeID.CMOS_3_3V, new RangeDoubleList { new HertzRangeDouble(1 * 1e6, 200 * 1e6) });
                Add(PartID.Si53334, OutputModeID.CMOS_2_5V, new RangeDoubleList { new HertzRangeDouble(1 * 1e6, 200 * 1e6) });

                // Si53335 starts at 160 * 1e3 = 160,000 Hz. LVPECL and LVDS reach 710 MHz, HCSL
                // and SSTL reach 350 MHz, LVCMOS 250 MHz, and the CMOS modes, CMOS_1_5V included,
                // 200 MHz.
                Add(PartID.Si53335, OutputModeID.LVPECL, new RangeDoubleList { new HertzRangeDouble(160 * 1e3, 710 * 1e6) });
                Add(PartID.Si53335, OutputModeID.LVDS, new RangeDoubleList { new HertzRangeDouble(160 * 1e3, 710 * 1e6) });
                Add(PartID.Si53335, OutputModeID.HCSL, new RangeDoubleList { new HertzRangeDouble(160 * 1e3, 350 * 1e6) });
                Add(PartID.Si53335, OutputModeID.SSTL_2_5V, new RangeDoubleList { new HertzRangeDouble(160 * 1e3, 350 * 1e6) });
                Add(PartID.Si53335, OutputModeID.SSTL_1_8V, new RangeDoubleList { new HertzRangeDouble(160 * 1e3, 350 * 1e6) });
                Add(PartID.Si53335, OutputModeID.LVCMOS, new RangeDoubleList { new HertzRangeDouble(160 * 1e3, 250 * 1e6) });
                Add(PartID.Si53335, OutputModeID.CMOS_1_8V, new RangeDoubleList { new HertzRangeDouble(160 * 1e3, 200 * 1e6) });
                Add(PartID.Si53335, OutputModeID.CMOS_1_5V, new RangeDoubleList { new HertzRangeDouble(160 * 1e3, 200 * 1e6) });
                Add(PartID.Si53335, OutputModeID.CMOS_3_3V, new RangeDoubleList { new HertzRangeDouble(160 * 1e3, 200 * 1e6) });
                Add(PartID.Si53335, OutputModeID.CMOS_2_5V, new RangeDoubleList { new HertzRangeDouble(160 * 1e3, 200 * 1e6) });

                Add(PartID.Si53330, OutputModeID.LVPECL, new RangeDoubleList { new HertzRangeDouble(160 * 1e3, 710 * 1e6) });
                Add(PartID.Si53330, OutputModeID.LVDS, new RangeDoubleList { new HertzRangeDouble(160 * 1e3, 710 * 1e6) });
                Add(PartID.Si53330, OutputModeID.HCSL, new RangeDoubleList { new HertzRangeDouble(160 * 1e3, 350 * 1e6) });
                Add(PartID.Si53330, OutputModeID.SSTL_2_5V, new RangeDoubleList { new HertzRangeDouble(160 * 1e3, 350 * 1e6) });
                Add(PartID.Si53330, OutputModeID.SSTL_1_8V, new RangeDoubleList { new HertzRangeDouble(160 * 1e3, 350 * 1e6) });
                Add(PartID.Si53330, OutputModeID.LVCMOS, new RangeDoubleList { new HertzRangeDouble(160 * 1e3, 250 * 1e6) });
                Add(PartID.Si53330, OutputModeID.CMOS_1_8V, new RangeDoubleList { new HertzRangeDouble(160 * 1e3, 200 * 1e6) });
                Add(PartID.Si53330, OutputModeID.CMOS_1_5V, new RangeDoubleList { new HertzRangeDouble(160 * 1e3, 200 * 1e6) });
                Add(PartID.Si53330, OutputModeID.CMOS_3_3V, new RangeDoubleList { new HertzRangeDouble(160 * 1e3, 200 * 1e6) });
                Add(PartID.Si53330, OutputModeID.CMOS_2_5V, new RangeDoubleList { new HertzRangeDouble(160 * 1e3, 200 * 1e6) });

                // Si53336 has entries only for the three CMOS modes, each from 1 MHz to 200 MHz.
                Add(PartID.Si53336, OutputModeID.CMOS_1_8V, new RangeDoubleList { new HertzRangeDouble(1 * 1e6, 200 * 1e6) });
                Add(PartID.Si53336, OutputModeID.CMOS_3_3V, new RangeDoubleList { new HertzRangeDouble(1 * 1e6, 200 * 1e6) });
                Add(PartID.Si53336, OutputModeID.CMOS_2_5V, new RangeDoubleList { new HertzRangeDouble(1 * 1e6, 200 * 1e6) });
            }

            /// <summary>
            /// Same create-on-first-use pattern; the indexer assignment makes a repeated part and
            /// mode replace the earlier entry.
            /// </summary>
            public void Add(PartID part, OutputModeID mode, RangeDoubleList ranges)
            {
                Dictionary<OutputModeID, OutputFrequencyInfo> temp;
                if (!TryGetValue(part, out temp))
                {
                    temp = new Dictionary<OutputModeID, OutputFrequencyInfo>();
                    base.Add(part, temp);
                }

                temp[mode] = new OutputFrequencyInfo
                {
                    Part = part,
                    Mode = mode,
                    Frequency_Ranges = ranges
                };
            }
        }

        /// <summary>
        /// One output of a part. Index is the output number (0 to 3 for every part here) and Modes
        /// lists the modes it can take.
        /// </summary>
        public class OutputInfo
        {
            public String Name;
            public String User_Name;
            public PartID Part;
            public OutputModeID[] Modes;
            public Int32 Index;
        }

        /// <summary>
        /// Each of the five parts gets four outputs named CLK0 to CLK3 with indexes 0 to 3, and
        /// every one passes "LVPECL" as its user name.
        /// </summary>
        public class OutputInfoMap : Dictionary<PartID, List<OutputInfo>>
        {
            public OutputInfoMap()
            {
                // Each call to the mode helper returns a new array, so changing one output's Modes
                // does not affect any other output.
                Add(PartID.Si53335, "CLK0", "LVPECL", 0, Si533x_Extended_Output_Modes());
                Add(PartID.Si53335, "CLK1", "LVPECL", 1, Si533x_Extended_Output_Modes());
                Add(PartID.Si53335, "CLK2", "LVPECL", 2, Si533x_Extended_Output_Modes());
                Add(PartID.Si53335, "CLK3", "LVPECL", 3, Si533x_Extended_Output_Modes());

                Add(PartID.Si53330, "CLK0", "LVPECL", 0, Si533x_Extended_Output_Modes());
                Add(PartID.Si53330, "CLK1", "LVPECL", 1, Si533x_Extended_Output_Modes());
                Add(PartID.Si53330, "CLK2", "LVPECL", 2, Si533x_Extended_Output_Modes());
                Add(PartID.Si53330, "CLK3", "LVPECL", 3, Si533x_Extended_Output_Modes());

                // Si53332 outputs take the nine standard modes, without CMOS_1_5V.
                Add(PartID.Si53332, "CLK0", "LVPECL", 0, Si533x_Standard_Output_Modes());
                Add(PartID.Si53332, "CLK1", "LVPECL", 1, Si533x_Standard_Output_Modes());
                Add(PartID.Si53332, "CLK2", "LVPECL", 2, Si533x_Standard_Output_Modes());
                Add(PartID.Si53332, "CLK3", "LVPECL", 3, Si533x_Standard_Output_Modes());

                // Si53334 and Si53336 outputs take a single mode, CMOS_2_5V.
                Add(PartID.Si53334, "CLK0", "LVPECL", 0, Si533x_Supported_Output_Modes());
                Add(PartID.Si53334, "CLK1", "LVPECL", 1, Si533x_Supported_Output_Modes());
                Add(PartID.Si53334, "CLK2", "LVPECL", 2, Si533x_Supported_Output_Modes());
                Add(PartID.Si53334, "CLK3", "LVPECL", 3, Si533x_Supported_Output_Modes());

                Add(PartID.Si53336, "CLK0", "LVPECL", 0, Si533x_Supported_Output_Modes());
                Add(PartID.Si53336, "CLK1", "LVPECL", 1, Si533x_Supported_Output_Modes());
                Add(PartID.Si53336, "CLK2", "LVPECL", 2, Si533x_Supported_Output_Modes());
                Add(PartID.Si53336, "CLK3", "LVPECL", 3, Si533x_Supported_Output_Modes());
            }

            /// <summary>
            /// The params array is stored as the output's Modes without copying, and a new
            /// OutputInfo is appended on every call.
            /// </summary>
            public void Add(PartID part, String name, String user_name, Int32 index, params OutputModeID[] modes)
            {
                List<OutputInfo> temp;
                if (!TryGetValue(part, out temp))
                {
                    temp = new List<OutputInfo>();
                    base.Add(part, temp);
                }

                temp.Add(new OutputInfo
                {
                    Name = name,
                    Part = part,
                    User_Name = user_name,
                    Index = index,
                    Modes = modes,
                });
            }
        }

        /// <summary>
        /// Pairs a pin-controlled function with the text shown in the UI and the text used in the
        /// NVM file.
        /// </summary>
        public class ControlFunctionInfo
        {
            public Si533xPinControlledFunction Function;
            public String UI_Name;
            public String NVM_File_Name;
        }

        /// <summary>
        /// Flat map keyed by function. A function with no Add call here has no entry, and the
        /// indexer throws KeyNotFoundException for it.
        /// </summary>
        public class ControlFunctionInfoMap : Dictionary<Si533xPinControlledFunction, Si533xGlobals.ControlFunctionInfo>
        {
            public ControlFunctionInfoMap()
            {
                // Most functions use the same string for both names. The OEB0 to OEB3 entries are
                // the exception, with separate UI and file names.
                Add(Si533xPinControlledFunction.None, "Not Used", "Not Used");
                Add(Si533xPinControlledFunction.GND, "GND", "GND");
                Add(Si533xPinControlledFunction.CLKIN, "CLKIN", "CLKIN");
                Add(Si533xPinControlledFunction.FDBK, "FDBK", "FDBK");
                Add(Si533xPinControlledFunction.Frequency_Increase, "Pull: Positive", "Pull: Positive");
                Add(Si533xPinControlledFunction.Frequency_Decrease, "Pull: Negative", "Pull: Negative");
                Add(Si533xPinControlledFunction.Phase_Increment, "Phase Adj: Positive", "Phase Adj: Positive");
                Add(Si533xPinControlledFunction.Phase_Decrement, "Phase Adj: Negative", "Phase Adj: Negative");
                Add(Si533xPinControlledFunction.I2C_Lsb, "I2C_LSB Address", "I2C_LSB Address");
                // The @ prefix makes these verbatim strings, so the backslash is kept as a literal
                // character and starts no escape.
                Add(Si533xPinControlledFunction.OEB0, @"Config {db.v3\sym}OEB0", "OEB_0");
                // Add assigns through the indexer, so this repeated OEB0 call replaces the
                // previous entry with the same values and the map keeps a single OEB0 key.
                Add(Si533xPinControlledFunction.OEB0, @"Config {db.v3\sym}OEB0", "OEB_0");
                Add(Si533xPinControlledFunction.OEB1, @"Config {db.v3\sym}OEB1", "OEB_1");
                Add(Si533xPinControlledFunction.OEB2, @"Config {db.v3\sym}OEB2", "OEB_2");
                Add(Si533xPinControlledFunction.OEB3, @"Config {db.v3\sym}OEB3", "OEB_3");
                Add(Si533xPinControlledFunction.OEB_All, "OEB_All", "OEB_All");
                Add(Si533xPinControlledFunction.Spread_Spectrum_Enabled, @"Spread Spectrum Control", "Spread Spectrum Control");
                Add(Si533xPinControlledFunction.Frequency_Select0, @"Frequency_Select0", @"Frequency_Select0");
                Add(Si533xPinControlledFunction.Frequency_Select1, @"Frequency_Select1", @"Frequency_Select1");
                Add(Si533xPinControlledFunction.Reset, "Reset", "Reset");
            }

            /// <summary>
            /// Uses the indexer rather than Dictionary.Add, so a repeated function overwrites
            /// instead of throwing ArgumentException.
            /// </summary>
            public void Add(Si533xPinControlledFunction control_function, String ui_name, String nvm_name)
            {
                this[control_function] = new ControlFunctionInfo()
                {
                    Function = control_function,
                    UI_Name = ui_name,
                    NVM_File_Name = nvm_name,
                };
            }
        }

        /// <summary>
        /// One orderable grade of a part: its letter, the fixed function of package pins 3, 4 and
        /// 12, and the plan grade it belongs to.
        /// </summary>
        public class GradeInfo
        {
            public String Grade;
            public Si533xPinControlledFunction Pin3_Function;
            public Si533xPinControlledFunction Pin4_Function;
            public Si533xPinControlledFunction Pin12_Function;
            public Si533xPlanGrade Speed_Grade;
        }

        /// <summary>
        /// Lists keep the grades in the order they are added. Nothing here indexes them by letter,
        /// so finding a grade means scanning for a matching Grade.
        /// </summary>
        public class PartGradeInfoMap : Dictionary<PartID, List<GradeInfo>>
        {
            public PartGradeInfoMap()
            {
                // Si53335 grades come in triples that share pin functions and step through
                // HighFreq, MidFreq and LowFreq. For example, "E" gives pin 3 Phase_Increment, pin
                // 4 Phase_Decrement, pin 12 GND and MidFreq. There are 15 letters, A to P with no
                // I.
                Add(PartID.Si53335, "A", Si533xPinControlledFunction.CLKIN, Si533xPinControlledFunction.I2C_Lsb, Si533xPinControlledFunction.GND, Si533xPlanGrade.HighFreq);
                Add(PartID.Si53335, "B", Si533xPinControlledFunction.CLKIN, Si533xPinControlledFunction.I2C_Lsb, Si533xPinControlledFunction.GND, Si533xPlanGrade.MidFreq);
                Add(PartID.Si53335, "C", Si533xPinControlledFunction.CLKIN, Si533xPinControlledFunction.I2C_Lsb, Si533xPinControlledFunction.GND, Si533xPlanGrade.LowFreq);
                Add(PartID.Si53335, "D", Si533xPinControlledFunction.Phase_Increment, Si533xPinControlledFunction.Phase_Decrement, Si533xPinControlledFunction.GND, Si533xPlanGrade.HighFreq);
                Add(PartID.Si53335, "E", Si533xPinControlledFunction.Phase_Increment, Si533xPinControlledFunction.Phase_Decrement, Si533xPinControlledFunction.GND, Si533xPlanGrade.MidFreq);
                Add(PartID.Si53335, "F", Si533xPinControlledFunction.Phase_Increment, Si533xPinControlledFunction.Phase_Decrement, Si533xPinControlledFunction.GND, Si533xPlanGrade.LowFreq);
                Add(PartID.Si53335, "G", Si533xPinControlledFunction.Frequency_Increase, Si533xPinControlledFunction.Frequency_Decrease, Si533xPinControlledFunction.GND, Si533xPlanGrade.HighFreq);
                Add(PartID.Si53335, "H", Si533xPinControlledFunction.Frequency_Increase, Si533xPinControlledFunction.Frequency_Decrease, Si533xPinControlledFunction.GND, Si533xPlanGrade.MidFreq);
                Add(PartID.Si53335, "J", Si533xPinControlledFunction.Frequency_Increase, Si533xPinControlledFunction.Frequency_Decrease, Si533xPinControlledFunction.GND, Si533xPlanGrade.LowFreq);
                // Grades K to M put OEB_All on pin 3 and keep I2C_Lsb on pin 4.
                Add(PartID.Si53335, "K", Si533xPinControlledFunction.OEB_All, Si533xPinControlledFunction.I2C_Lsb, Si533xPinControlledFunction.GND, Si533xPlanGrade.HighFreq);
                Add(PartID.Si53335, "L", Si533xPinControlledFunction.OEB_All, Si533xPinControlledFunction.I2C_Lsb, Si533xPinControlledFunction.GND, Si533xPlanGrade.MidFreq);
                Add(PartID.Si53335, "M", Si533xPinControlledFunction.OEB_All, Si533xPinControlledFunction.I2C_Lsb, Si533xPinControlledFunction.GND, Si533xPlanGrade.LowFreq);
                Add(PartID.Si53335, "N", Si533xPinControlledFunction.CLKIN, Si533xPinControlledFunction.FDBK, Si533xPinControlledFunction.GND, Si533xPlanGrade.HighFreq);
                Add(PartID.Si53335, "O", Si533xPinControlledFunction.CLKIN, Si533xPinControlledFunction.FDBK, Si533xPinControlledFunction.GND, Si533xPlanGrade.MidFreq);
                Add(PartID.Si53335, "P", Si533xPinControlledFunction.CLKIN, Si533xPinControlledFunction.FDBK, Si533xPinControlledFunction.GND, Si533xPlanGrade.LowFreq);

                // Si53330 has 12 grades, A to M with no I, built from the same triples. Pin 12 is
                // GND for A to J.
                Add(PartID.Si53330, "A", Si533xPinControlledFunction.CLKIN, Si533xPinControlledFunction.FDBK, Si533xPinControlledFunction.GND, Si533xPlanGrade.HighFreq);
                Add(PartID.Si53330, "B", Si533xPinControlledFunction.CLKIN, Si533xPinControlledFunction.FDBK, Si533xPinControlledFunction.GND, Si533xPlanGrade.MidFreq);
                Add(PartID.Si53330, "C", Si533xPinControlledFunction.CLKIN, Si533xPinControlledFunction.FDBK, Si533xPinControlledFunction.GND, Si533xPlanGrade.LowFreq);
                Add(PartID.Si53330, "D", Si533xPinControlledFunction.Phase_Increment, Si533xPinControlledFunction.Phase_Decrement, Si533xPinControlledFunction.GND, Si533xPlanGrade.HighFreq);
                Add(PartID.Si53330, "E", Si533xPinControlledFunction.Phase_Increment, Si533xPinControlledFunction.Phase_Decrement, Si533xPinControlledFunction.GND, Si533xPlanGrade.MidFreq);
                Add(PartID.Si53330, "F", Si533xPinControlledFunction.Phase_Increment, Si533xPinControlledFunction.Phase_Decrement, Si533xPinControlledFunction.GND, Si533xPlanGrade.LowFreq);
                Add(PartID.Si53330, "G", Si533xPinControlledFunction.Frequency_Increase, Si533xPinControlledFunction.Frequency_Decrease, Si533xPinControlledFunction.GND, Si533xPlanGrade.HighFreq);
                Add(PartID.Si53330, "H", Si533xPinControlledFunction.Frequency_Increase, Si533xPinControlledFunction.Frequency_Decrease, Si533xPinControlledFunction.GND, Si533xPlanGrade.MidFreq);
                Add(PartID.Si53330, "J", Si533xPinControlledFunction.Frequency_Increase, Si533xPinControlledFunction.Frequency_Decrease, Si533xPinControlledFunction.GND, Si533xPlanGrade.LowFreq);
                // In grades K to M, pin 12 is Spread_Spectrum_Enabled instead of GND.
                Add(PartID.Si53330, "K", Si533xPinControlledFunction.CLKIN, Si533xPinControlledFunction.FDBK, Si533xPinControlledFunction.Spread_Spectrum_Enabled, Si533xPlanGrade.HighFreq);
                Add(PartID.Si53330, "L", Si533xPinControlledFunction.CLKIN, Si533xPinControlledFunction.FDBK, Si533xPinControlledFunction.Spread_Spectrum_Enabled, Si533xPlanGrade.MidFreq);
                Add(PartID.Si53330, "M", Si533xPinControlledFunction.CLKIN, Si533xPinControlledFunction.FDBK, Si533xPinControlledFunction.Spread_Spectrum_Enabled, Si533xPlanGrade.LowFreq);
            }

            /// <summary>
            /// The part's list is created on first use, and each call appends one GradeInfo without
            /// checking whether the letter is already present.
            /// </summary>
            public void Add(PartID part, String grade, Si533xPinControlledFunction pin3_function, Si533xPinControlledFunction pin4_function, Si533xPinControlledFunction pin12_function, Si533xPlanGrade speed_grade)
            {

                List<GradeInfo> temp;
                if (!TryGetValue(part, out temp))
                {
                    temp = new List<GradeInfo>();
                    base.Add(part, temp);
                }

                GradeInfo tt = new GradeInfo
                {
                    Grade = grade,
                    Pin3_Function = pin3_function,
                    Pin4_Function = pin4_function,
                    Pin12_Function = pin12_function,
                    Speed_Grade = speed_grade,
                };
                // Appending to the list that is already stored in the dictionary updates the map
                // in place; the list is never stored again.
                temp.Add(tt);

            }
        }
    }
}
