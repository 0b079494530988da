/*
 * Describes one evaluation board's hardware as static data and small helpers: daughterboard
 * identification, regulator voltage presets, mux and expander wiring, EEPROM layout and a
 * regulator table that links them. Daughterboards are told apart either by an ID voltage window or
 * by a code. DUTBoardList checks the voltage windows for overlap, and the static V4 table is
 * matched against the code read from a connected board's EEPROM once its USB serial passes a
 * check. RegulatorInfoDictionary ties each regulator to its expander enable pin, its voltage and
 * current mux channels and its digipot. It also turns the regulator's RegulatorID ordinal and a
 * preset's position into an EEPROM calibration address. The mux tables record which board
 * revisions carry each channel, and the limit fields and the V4 table are static and shared by
 * every caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device.Common1.IO
{
    /// <summary>
    /// Holds only nested types, enums, constants and static members, with no instance state.
    /// Despite the shared name, the generic CommonEEVB1&lt;...&gt; partial is a separate type
    /// because its arity differs.
    /// </summary>
    public class CommonEEVB1
    {
        #region Properties

        /// <summary>
        /// These limits are mutable statics with no initializer, so they read 0 (0.0 for the
        /// doubles) until something assigns them, and every user of the class sees the same values.
        /// </summary>
        public static int NUM_DIGIPOTS;
        /// <summary>
        /// Both offset limits are sbyte, the same type as the R1 and R2 fields of DigipotOffsets.
        /// </summary>
        public static sbyte MIN_DIGIPOT_OFFSET;
        public static sbyte MAX_DIGIPOT_OFFSET;
        public static double MIN_REGULATOR_VOLTAGE;
        public static double MAX_REGULATOR_VOLTAGE;

        #endregion

        #region DUT Boards

        /// <summary>
        /// Pairs a board description with what was read off a fitted board: the board's own ID and
        /// the measured ID voltage.
        /// </summary>
        public class DUTBoardActualInfo : DUTBoardInfo
        {
            /// <summary>
            /// Stays 0 for unknown boards, because only the known-board branch of the constructor
            /// sets it.
            /// </summary>
            double actual_id_voltage_ = 0;

            public DUTBoardActualInfo(CommonEEVB1.DUTBoardInfo info, double id_voltage_nominal, int board_id)
            {
                // With no matching table entry, the record gets placeholder part 0x01 and
                // "(unknown)" names, and the passed voltage is stored as the nominal value.
                if (info == null)
                {
                    Part_ID = (PartID)0x01;
                    Package = "(unknown)";
                    Board = "(unknown)";
                    ID_Voltage_Nominal = id_voltage_nominal;
                    ID = board_id;
                }
                else
                {
                    // Family_ID and ID_Voltage_Margin are not copied from info. They keep the base
                    // defaults of 0 and 0.015, so ID_Voltage_Min and ID_Voltage_Max here use a 15
                    // mV window even when the table entry had 20 mV.
                    Part_ID = info.Part_ID;
                    Package = info.Package;
                    Board = info.Board;
                    ID_Voltage_Nominal = info.ID_Voltage_Nominal;
                    // For a known board, the nominal value comes from the table and the passed
                    // voltage is kept as the actual reading.
                    Actual_ID_Voltage = id_voltage_nominal;
                    // In both branches ID is taken from board_id, never from info.ID.
                    ID = board_id;
                }
            }

            public double Actual_ID_Voltage
            {
                get { return actual_id_voltage_; }
                // The setter is internal, so code outside the assembly can only read the measured
                // voltage.
                internal set { actual_id_voltage_ = value; }
            }

            /// <summary>
            /// Example: an unknown board read at 0.5 V with board ID 3 prints
            /// "(01,(unknown),(unknown)) - Nominal: 0.5, Actual: 0 (Board ID: 3))", because the
            /// unknown branch stores the reading as nominal and leaves Actual at 0.
            /// </summary>
            public override string ToString()
            {
                // Part_ID is formatted as two-digit hex.
                return string.Format("({0:X02},{1},{2}) - Nominal: {3}, Actual: {4} (Board ID: {5}))", (int)Part_ID, Package, Board, ID_Voltage_Nominal, Actual_ID_Voltage, ID);
            }
        }

        /// <summary>
        /// Describes one daughterboard type, identified either by an ID voltage window (nominal
        /// plus or minus margin) or by an integer code in ID. Add_Voltage fills the first kind, and
        /// Add_Code and the V4 table fill the second.
        /// </summary>
        public class DUTBoardInfo
        {
            //
            // V3 and V4 (ID Voltage)
            //
            PartFamilyID family_id_ = 0;
            /// <summary>
            /// Null until set. Validate and Report print it as the board name.
            /// </summary>
            string board_ = null;
            double id_voltage_nominal_ = 0;
            /// <summary>
            /// Starts at 0, but the constructor replaces it with 0.015 before any initializer runs.
            /// </summary>
            double id_voltage_margin_ = 0;
            /// <summary>
            /// Part_ID and Package are plain fields. DUTBoardActualInfo copies both from a matching
            /// table entry.
            /// </summary>
            public PartID Part_ID;
            public string Package;

            /// <summary>
            /// Object initializers run after this constructor, so a margin given in an initializer,
            /// as Add_Voltage does, replaces the 0.015.
            /// </summary>
            public DUTBoardInfo()
            {
                // Boards built directly get a 15 mV margin. Add_Voltage defaults to 20 mV instead.
                ID_Voltage_Margin = 0.015; // 15 mV by default
            }

            public PartFamilyID Family_ID { get { return family_id_; } set { family_id_ = value; } }
            public string Board { get { return board_; } set { board_ = value; } }
            public double ID_Voltage_Nominal { get { return id_voltage_nominal_; } set { id_voltage_nominal_ = value; } }
            public double ID_Voltage_Margin { get { return id_voltage_margin_; } set { id_voltage_margin_ = value; } }
            /// <summary>
            /// The result is rounded to 3 decimals. For example, nominal 1.200 with the default
            /// margin 0.015 gives the window 1.185 to 1.215 V.
            /// </summary>
            public double ID_Voltage_Min { get { return (ID_Voltage_Nominal - ID_Voltage_Margin).ToRounded(3); } }
            /// <summary>
            /// Rounding lets exactly touching windows compare equal. Example: 1.200 + 0.015 gives
            /// Max 1.215, and 1.235 - 0.020 gives Min 1.215, so Validate sees them as touching
            /// rather than overlapping.
            /// </summary>
            public double ID_Voltage_Max { get { return (ID_Voltage_Nominal + ID_Voltage_Margin).ToRounded(3); } }

            int id_ = 0;
            /// <summary>
            /// The board code. It is set by Add_Code, by the V4 table and by DUTBoardActualInfo,
            /// and stays 0 for entries added with Add_Voltage.
            /// </summary>
            public int ID { get { return id_; } set { id_ = value; } }
        }

        /// <summary>
        /// A list of board descriptions that can check its voltage windows for overlap and render
        /// them as a table. The constraint lets it read the DUTBoardInfo members of any derived
        /// entry type.
        /// </summary>
        public class DUTBoardList<TDUTBoardInfo> : List<TDUTBoardInfo> where TDUTBoardInfo : DUTBoardInfo
        {
            /// <summary>
            /// Throws one Exception that lists every overlapping pair, and returns normally
            /// otherwise. It ignores ID, so code-identified entries are compared by their unset
            /// windows too. With nominal 0 and margin 0.015 each, any two such entries share the
            /// window -0.015 to 0.015 and are reported.
            /// </summary>
            public void Validate()
            {
                // Collects every conflict before throwing, so one call reports all overlapping
                // pairs, not only the first.
                List<string> errors = new List<string>();

                // Boards are sorted by lower bound so each pair is compared once, as (lower,
                // higher).
                List<TDUTBoardInfo> board_infos = this.OrderBy(i => i.ID_Voltage_Min).ToList();

                //
                // Check that the boards don't have overlapping voltages
                //

                for (int i = 0; i < board_infos.Count; i++)
                {
                    // Starting j at i + 1 compares each unordered pair once. For n entries that is
                    // n(n-1)/2 checks, for example 6 for 4 boards.
                    for (int j = i + 1; j < board_infos.Count; j++)
                    {
                        // Because the list is sorted by minimum, info2's minimum is never below
                        // info1's, so an overlap exists exactly when info1's maximum exceeds
                        // info2's minimum. Example: 1.200 ± 0.015 (1.185–1.215) and 1.230 ± 0.020
                        // (1.210–1.250) overlap because 1.215 > 1.210.
                        TDUTBoardInfo info1 = board_infos[i];
                        TDUTBoardInfo info2 = board_infos[j];

                        // Ranges that only touch, where one maximum equals the next minimum, are
                        // not reported. Any real overlap is.
                        if (info1.ID_Voltage_Max > info2.ID_Voltage_Min && info2.ID_Voltage_Min < info1.ID_Voltage_Max)
                        {
                            // The message shows nominal and margin rather than the rounded bounds
                            // that were compared.
                            errors.Add(
                                $"Board '{info1.Board}' {info1.ID_Voltage_Nominal.ToStringTrimNull()} +/- {info1.ID_Voltage_Margin.ToStringTrimNull()} V and board '{info2.Board}' {info2.ID_Voltage_Nominal.ToStringTrimNull()} +/- {info2.ID_Voltage_Margin.ToStringTrimNull()} V are not unique.");
                        }
                    }
                }

                //
                // Spit it out
                //

                if (errors.Any())
                {
                    // All conflicts are gathered first and then thrown together as one exception,
                    // one line per pair. An empty or conflict-free list returns without error.
                    throw new Exception(errors.Join(Environment.NewLine));
                }
            }

            /// <summary>
            /// Builds a text table from the current entries without changing the list. The format
            /// argument is passed straight to the formatter.
            /// </summary>
            public string Report(LineOutputFormat format)
            {
                LineOutputFormatter output = new LineOutputFormatter(LineOutputFormatter.OutputType.None, format);

                // The Code column is filled from ID, so boards identified by voltage show 0 there.
                output.Append_Header("Board", "Code", "Nominal", "Margin", "Minimum", "Maximum");

                // The report is ordered by nominal ID voltage, unlike Validate, which orders by
                // lower bound.
                foreach (TDUTBoardInfo info in this.OrderBy(i => i.ID_Voltage_Nominal))
                {
                    // Each row holds name, code, nominal, margin and the rounded minimum and
                    // maximum. For example, a board at 1.2 V with margin 0.015 shows 1.185 and
                    // 1.215 as its bounds.
                    output.Append(info.Board, info.ID, info.ID_Voltage_Nominal.ToStringTrimNull(), info.ID_Voltage_Margin.ToStringTrimNull(), info.ID_Voltage_Min.ToStringTrimNull(), info.ID_Voltage_Max.ToStringTrimNull());
                }

                output.Close();

                // The returned text reflects the list at call time. Later additions need a new
                // call.
                return output.ToString();
            }
        }

        /// <summary>
        /// A concrete list over DUTBoardInfo itself, with shortcuts that build entries for either
        /// identification scheme.
        /// </summary>
        public class DUTBoardList : DUTBoardList<DUTBoardInfo>
        {
            /// <summary>
            /// Adds a board told apart by its ID voltage. ID stays 0 and Family_ID keeps its
            /// default. With the default margin, nominal 0.60 gives the window 0.58 to 0.62 V.
            /// </summary>
            public void Add_Voltage(PartID part_id, string package, string board, double id_voltage_nominal, double id_voltage_margin = 0.02)
            {
                // List.Add accepts duplicates and overlapping windows. Only Validate reports
                // overlaps.
                Add(
                    new DUTBoardInfo
                    {
                        Part_ID = part_id,
                        Package = package,
                        Board = board,
                        ID_Voltage_Nominal = id_voltage_nominal,
                        ID_Voltage_Margin = id_voltage_margin,
                    }
                );
            }

            /// <summary>
            /// Adds a board told apart by a code. The voltage fields keep nominal 0 and the 0.015
            /// margin from the DUTBoardInfo constructor.
            /// </summary>
            public void Add_Code(PartID part_id, string package, string board, int board_id)
            {
                Add(
                    new DUTBoardInfo
                    {
                        Part_ID = part_id,
                        Package = package,
                        Board = board,
                        ID = board_id,
                    }
                );
            }

            // A board told by the code read from its EEPROM.
            public void Add_Code(PartID part_id, int board_code, string board, int board_id)
            {
                // Package is an empty string here, not null, and the stored ID is board_code.
                Add(new DUTBoardInfo { Part_ID = part_id, Package = "", Board = board, ID = board_code });
            }

            /// <summary>
            /// Calling this twice for the same family appends the same references a second time.
            /// </summary>
            public void Add_V4_Family(PartFamilyID family_id)
            {
                // Only V4 boards whose Family_ID matches are copied. The entries are shared
                // references to the static table, not clones.
                AddRange(DUT_Boards_V4.Where(i => i.Family_ID == family_id));
            }
        }

        /// <summary>
        /// Board ID codes must be unique within this table, because detection matches on ID alone.
        /// </summary>
        public static readonly DUTBoardInfo[] DUT_Boards_V4 = new[]
        {
            new DUTBoardInfo { Family_ID = PartFamilyID.W, Part_ID = (PartID)0x4B, Package = RS.WK4 , Board = RS.Wx4_WK4_V4_WDA, ID = 2 },
            new DUTBoardInfo { Family_ID = PartFamilyID.W, Part_ID = (PartID)0x4B, Package = RS.W2 , Board = RS.Wx4_W2_V4_WDK, ID = 1 },
        };

        /// <summary>
        /// Both board-probe methods below call this first, so neither of them opens a device whose
        /// serial lacks the marker.
        /// </summary>
        public static bool Is_Universal_EEVB(USBXpressDevice usb)
        {
            // The check is a case-insensitive substring test on the USB serial number string.
            return usb.Strings.SerialNumber.ToLowerInvariant().Contains("uem");
        }

        /// <summary>
        /// Returns true only when the device passes the serial check, its daughterboard ID can be
        /// read, and some V4 entry has both that ID and the requested family. With the table above,
        /// ID 2 and family W give true, while ID 2 with another family, or ID 3, give false.
        /// </summary>
        public static bool Has_DUT_Board(USBXpressDevice usb, PartFamilyID family_id)
        {
            if (!Is_Universal_EEVB(usb))
            {
                return false;
            }

            // Any failure, whether opening the MCU or reading the ID, is logged and reported as
            // "no board" rather than thrown.
            try
            {
                // A new CommonMCU1 is built on every call. Nothing is cached between calls.
                CommonMCU1 mcu = new CommonMCU1(usb, true);

                // The ID comes from the daughterboard EEPROM, not from an ID voltage window.
                int board_id = mcu.Read_Board_ID(EEPROMTarget.Daughterboard);

                return DUT_Boards_V4.Any(i => i.ID == board_id && i.Family_ID == family_id);
            }
            catch (Exception ex)
            {
                // The log message names the family that was asked for.
                ex.DebugLog($"Failed to read board ID for {family_id}");
                return false;
            }
        }

        /// <summary>
        /// This method and Has_DUT_Board are not complements. An ID that is in the V4 table under
        /// another family makes both return false, and so does any read failure.
        /// </summary>
        public static bool Is_Universal_EEVB_With_Unknown_DUT_Board(USBXpressDevice usb)
        {
            if (!Is_Universal_EEVB(usb))
            {
                return false;
            }

            // As in Has_DUT_Board, read errors are logged and swallowed.
            try
            {
                CommonMCU1 mcu = new CommonMCU1(usb, true);

                int board_id = mcu.Read_Board_ID(EEPROMTarget.Daughterboard);

                // Returns true only if the ID read back matches no V4 table entry. A failed read
                // counts as false, not as unknown.
                return !DUT_Boards_V4.Any(i => i.ID == board_id);
            }
            catch (Exception ex)
            {
                ex.DebugLog("Failed to read board ID");
                return false;
            }
        }

        #endregion

        #region Regulators

        /// <summary>
        /// One preset output voltage with its description and the two digipot wiper bytes that
        /// produce it. The setters are internal, so outside the assembly the entries are read-only.
        /// </summary>
        public class RegulatorVoltageInfo
        {
            public RegulatorVoltageID ID { get; internal set; }
            public double Voltage { get; internal set; }
            public string Description { get; internal set; }
            public byte R1 { get; internal set; }
            public byte R2 { get; internal set; }
        }

        /// <summary>
        /// Maps each preset ID to its RegulatorVoltageInfo. A new instance builds the full table,
        /// and RegulatorInfo creates one only to read its sorted keys.
        /// </summary>
        public class RegulatorVoltageDictionary : Dictionary<RegulatorVoltageID, RegulatorVoltageInfo>
        {
            /// <summary>
            /// Each preset pairs a voltage with the digipot R1/R2 bytes for that output. Only 15 of
            /// the RegulatorVoltageID values have entries.
            /// </summary>
            public RegulatorVoltageDictionary()
            {
                // R1 stays between 0xE4 and 0xE6 across the table, while R2 falls steadily from
                // 0xE0 to 0x41 as the voltage rises. The voltage is therefore set mostly by R2.
                Add(RegulatorVoltageID.V1P62, 1.62, "MM3 XO, Si534x/8x Wireless, and Si5350 Crystal Velocity DPLL NA Buildout", 0xE6, 0xE0);
                Add(RegulatorVoltageID.V1P71, 1.71, "MM3 ST, Si534x/8x Moderate SNR and Normal Si5350 Performance Mode", 0xE6, 0xCA);
                Add(RegulatorVoltageID.V1P80, 1.80, "MM3 RM, N533x/534x/8x High Performance and Si5350 Low SNR Performance Mode", 0xE6, 0xB8);
                // One of three presets with R1 0xE5. The others are 2.75 V and 3.46 V.
                Add(RegulatorVoltageID.V1P89, 1.89, "Si5345/44 Default", 0xE5, 0xA8);
                Add(RegulatorVoltageID.V1P98, 1.98, "Si548x/87x", 0xE6, 0x9C);
                Add(RegulatorVoltageID.V2P25, 2.25, "Si54xx Wireless Base", 0xE6, 0x7F);
                Add(RegulatorVoltageID.V2P37, 2.37, "Si53x", 0xE6, 0x75);
                Add(RegulatorVoltageID.V2P50, 2.50, "Si538x and Si548x H", 0xE6, 0x6C);
                Add(RegulatorVoltageID.V2P62, 2.62, "Si53x Schottky and Si53x R01/R02", 0xE6, 0x65);
                Add(RegulatorVoltageID.V2P75, 2.75, "Si548x Buildout", 0xE5, 0x5E);
                // Trace with ToVoltage: 0xE4 = 228 gives 2280000 / 256 = 8906, and 0x54 = 84 gives
                // 840000 / 256 = 3281. Then 0.8 × (1 + 8906 / 3281) ≈ 2.972 V.
                Add(RegulatorVoltageID.V2P97, 2.97, "Default", 0xE4, 0x54);
                Add(RegulatorVoltageID.V3P14, 3.14, "Si548x Alt, Low Impedance", 0xE4, 0x4E);
                // Trace with ToVoltage: 0xE4 gives 8906, and 0x49 = 73 gives 730000 / 256 = 2851.
                // Then 0.8 × (1 + 8906 / 2851) ≈ 3.299 V.
                Add(RegulatorVoltageID.V3P30, 3.30, "Si538x and Si548x R", 0xE4, 0x49);
                Add(RegulatorVoltageID.V3P46, 3.46, "Si548x ALT, Medium Impedance", 0xE5, 0x45);
                Add(RegulatorVoltageID.V3P63, 3.63, "Different Si5338x Supply", 0xE6, 0x41);
            }

            void Add(RegulatorVoltageID id, double voltage, string description, byte r1, byte r2)
            {
                // Assigning through the indexer overwrites an earlier entry with the same ID
                // instead of throwing.
                this[id] = new RegulatorVoltageInfo { ID = id, Voltage = voltage, Description = description, R1 = r1, R2 = r2 };
            }

            public RegulatorVoltageInfo Find(double voltage)
            {
                // Exact double equality is used, so only voltages equal to the table literals,
                // such as 1.62, will match. Computed values may miss. Returns null when nothing
                // matches.
                return Values.FirstOrDefault(i => i.Voltage == voltage);
            }
        }

        /// <summary>
        /// Implicit values run from 0 to 24 in ascending voltage, and VOUT300_6MHz_2300MHz is set
        /// to 25. Sorting the preset keys by value therefore puts them in ascending voltage, which
        /// is the order of the 15 slots in each EEPROM regulator block. V0P90 to V1P57 and V1P65
        /// have no preset.
        /// </summary>
        [Serializable]
        public enum RegulatorVoltageID
        {
            V0P90,
            V0P95,
            V1P00,
            V1P05,
            V1P10,
            V1P35,
            V1P42,
            V1P50,
            V1P57,
            V1P62,
            V1P65,
            V1P71,
            V1P80,
            V1P89,
            V1P98,
            V2P25,
            V2P37,
            V2P50,
            V2P62,
            V2P75,
            V2P97,
            V3P14,
            V3P30,
            V3P46,
            V3P63,
            // Members that callers name, with values of their own.
            VOUT300_6MHz_2300MHz = 25
        }

        /// <summary>
        /// Raw wiper bytes for the two digipot resistors of one regulator, in the same form as the
        /// preset table stores them.
        /// </summary>
        public class DigipotResistors
        {
            public byte R1;
            public byte R2;

            /// <summary>
            /// Leaves both bytes at 0. ToVoltage on such an instance computes 0 / 0, so it returns
            /// NaN.
            /// </summary>
            public DigipotResistors()
            {
            }

            public DigipotResistors(byte r1, byte r2)
            {
                R1 = r1;
                R2 = r2;
            }

            public override string ToString()
            {
                // The bytes print in decimal, so (0xE6,0xE0) shows as (230,224).
                return string.Format("({0},{1})", R1, R2); ;
            }

            public double ToVoltage()
            {
                // Both products use integer division and are truncated before they become doubles.
                // For example, R1 = 0xE6 = 230 gives 2300000 / 256 = 8984, and R2 = 0xE0 = 224
                // gives 2240000 / 256 = 8750.
                double r1 = R1 * 10000 / 256;
                double r2 = R2 * 10000 / 256;

                // Vout = 0.8 * (1 + r1 / r2). With the 1.62 V preset bytes (0xE6, 0xE0) this gives
                // 0.8 * (1 + 8984 / 8750) ≈ 1.621 V. R2 = 0 makes r2 zero, and the double division
                // then yields infinity instead of throwing.
                return 0.8 * (1 + r1 / r2);
            }
        }

        /// <summary>
        /// Signed adjustments for R1 and R2. The sbyte type limits each to -128 through 127.
        /// </summary>
        public class DigipotOffsets
        {
            public sbyte R1;
            public sbyte R2;

            public DigipotOffsets()
            {
            }

            public DigipotOffsets(sbyte r1, sbyte r2)
            {
                R1 = r1;
                R2 = r2;
            }

            public override string ToString()
            {
                // Signed values print with their sign, for example (-3,2).
                return string.Format("({0},{1})", R1, R2); ;
            }
        }

        /// <summary>
        /// A candidate wiper pair scored against a requested output voltage. It inherits ToVoltage
        /// and ToString from DigipotResistors.
        /// </summary>
        public class DigipotSolution : DigipotResistors
        {
            public double Requested_Vout;
            public double Actual_Vout;
            public double Error;
            public int R_Offset;

            /// <summary>
            /// actual_vout is stored as given and is not recomputed from r1 and r2. Example:
            /// requested 1.62 and actual 1.621 with (0xE6,0xE0) give Error 0.001, R_Offset 6 and
            /// Normalized_Dif 6/255 ≈ 0.024.
            /// </summary>
            public DigipotSolution(double requested_vout, double actual_vout, byte r1, byte r2) : base(r1, r2)
            {
                Requested_Vout = requested_vout;
                Actual_Vout = actual_vout;
                // The error is an absolute value, so overshoot and undershoot rank the same.
                Error = Math.Abs(requested_vout - actual_vout);
                // This is the spread between the two wiper codes, and it is always non-negative.
                R_Offset = Math.Abs(R1 - R2);
            }

            /// <summary>
            /// The spread between the two wiper codes as a fraction of the code range.
            /// </summary>
            public double Normalized_Dif { get { return R_Offset / 255d; } }
        }

        #endregion

        #region Muxes

        /// <summary>
        /// Records where one measured signal enters the analog muxes: the I2C mux device, its
        /// number, the input on it, and the board revisions that carry the signal there.
        /// </summary>
        public class MuxInfo<TMuxChannel>
        {
            public I2CDevice Device { get; internal set; }
            public TMuxChannel ID { get; internal set; }
            /// <summary>
            /// In every shown entry this repeats the digit in the device name, for example 2 for
            /// AnalogMux8To1_2.
            /// </summary>
            public byte Mux_Number { get; internal set; }
            /// <summary>
            /// Inputs are numbered 1 to 8 on the 8-to-1 muxes and 1 to 4 on the 2x4-to-1 muxes in
            /// the shown tables.
            /// </summary>
            public byte Channel_Number { get; internal set; }
            /// <summary>
            /// Every shown table fills this set, so Supported does not meet a null set for those
            /// entries.
            /// </summary>
            internal HashSet<int> Revisions { get; set; }

            /// <summary>
            /// Any revision other than 0, 0xFF or a listed one gives false. The shown tables list
            /// only 1 to 4, so revision 5 finds no channel at all.
            /// </summary>
            public bool Supported(int board_revision)
            {
                // A revision of 0 or 0xFF is treated as revision 1. Such boards therefore get the
                // channels of the first revision.
                if (board_revision == 0 || board_revision == 0xFF)
                {
                    //
                    // Default to version 1
                    //

                    board_revision = 1;
                }

                // Each entry lists the revisions it exists on. Channels that share a mux input,
                // such as AUX and PUPD on mux 2 input 4, are told apart only by this set.
                return Revisions.Contains(board_revision);
            }
        }

        /// <summary>
        /// Adds the EEPROM divider calibration that applies to readings taken through this channel.
        /// </summary>
        public class VoltageMuxInfo : MuxInfo<VoltageMuxChannel>
        {
            public ADCVoltageDividerEepromLoc Divider_Eeprom_Loc { get; internal set; }
        }

        /// <summary>
        /// Keyed by channel, so two channels can share one mux input without a key clash, and the
        /// board revision decides which one is live. It holds 28 entries: 8 on mux 1, 9 on mux 2
        /// and 11 on mux 3.
        /// </summary>
        public class VoltageMuxInfoDictionary : Dictionary<VoltageMuxChannel, VoltageMuxInfo>
        {
            public VoltageMuxInfoDictionary()
            {
                // Mux 1 carries the VDD_0 to VDD_7 senses on inputs 1 to 8. All of them use the
                // mux 1 divide-by-two calibration.
                Add(VoltageMuxChannel.VDD_0_SENSE, I2CDevice.AnalogMux8To1_1, 1, 1, CommonEEVB1.ADCVoltageDividerEepromLoc.InternalVoltageDivideByTwoMux1, new[] { 1, 2, 3, 4 });
                Add(VoltageMuxChannel.VDD_1_SENSE, I2CDevice.AnalogMux8To1_1, 1, 2, ADCVoltageDividerEepromLoc.InternalVoltageDivideByTwoMux1, new[] { 1, 2, 3, 4 });
                Add(VoltageMuxChannel.VDD_2_SENSE, I2CDevice.AnalogMux8To1_1, 1, 3, ADCVoltageDividerEepromLoc.InternalVoltageDivideByTwoMux1, new[] { 1, 2, 3, 4 });
                Add(VoltageMuxChannel.VDD_3_SENSE, I2CDevice.AnalogMux8To1_1, 1, 4, ADCVoltageDividerEepromLoc.InternalVoltageDivideByTwoMux1, new[] { 1, 2, 3, 4 });
                Add(VoltageMuxChannel.VDD_4_SENSE, I2CDevice.AnalogMux8To1_1, 1, 5, ADCVoltageDividerEepromLoc.InternalVoltageDivideByTwoMux1, new[] { 1, 2, 3, 4 });
                Add(VoltageMuxChannel.VDD_5_SENSE, I2CDevice.AnalogMux8To1_1, 1, 6, ADCVoltageDividerEepromLoc.InternalVoltageDivideByTwoMux1, new[] { 1, 2, 3, 4 });
                Add(VoltageMuxChannel.VDD_6_SENSE, I2CDevice.AnalogMux8To1_1, 1, 7, ADCVoltageDividerEepromLoc.InternalVoltageDivideByTwoMux1, new[] { 1, 2, 3, 4 });
                Add(VoltageMuxChannel.VDD_7_SENSE, I2CDevice.AnalogMux8To1_1, 1, 8, ADCVoltageDividerEepromLoc.InternalVoltageDivideByTwoMux1, new[] { 1, 2, 3, 4 });

                // Mux 2 carries VDD_8, VDD_9 and the DUT-side senses, all using the mux 2
                // divide-by-two calibration. At input 4, Supported(3) is false for VDD_AUX_SENSE
                // and true for VDD_PUPD_SENSE.
                Add(VoltageMuxChannel.VDD_8_SENSE, I2CDevice.AnalogMux8To1_2, 2, 1, ADCVoltageDividerEepromLoc.InternalVoltageDivideByTwoMux2, new[] { 1, 2, 3, 4 });
                Add(VoltageMuxChannel.VDD_9_SENSE, I2CDevice.AnalogMux8To1_2, 2, 2, ADCVoltageDividerEepromLoc.InternalVoltageDivideByTwoMux2, new[] { 1, 2, 3, 4 });
                Add(VoltageMuxChannel.VDD_DUT_SENSE, I2CDevice.AnalogMux8To1_2, 2, 3, ADCVoltageDividerEepromLoc.InternalVoltageDivideByTwoMux2, new[] { 1, 2, 3, 4 });
                Add(VoltageMuxChannel.VDD_AUX_SENSE, I2CDevice.AnalogMux8To1_2, 2, 4, ADCVoltageDividerEepromLoc.InternalVoltageDivideByTwoMux2, new[] { 1, 2 });
                Add(VoltageMuxChannel.VDD_PUPD_SENSE, I2CDevice.AnalogMux8To1_2, 2, 4, ADCVoltageDividerEepromLoc.InternalVoltageDivideByTwoMux2, new[] { 3, 4 });
                Add(VoltageMuxChannel.VDD_3P3V_DUT_SENSE, I2CDevice.AnalogMux8To1_2, 2, 5, ADCVoltageDividerEepromLoc.InternalVoltageDivideByTwoMux2, new[] { 1, 2, 3, 4 });
                Add(VoltageMuxChannel.DUT_ID_SENSE, I2CDevice.AnalogMux8To1_2, 2, 6, ADCVoltageDividerEepromLoc.InternalVoltageDivideByTwoMux2, new[] { 1, 2, 3, 4 });
                Add(VoltageMuxChannel.DC_BUS_SENSE, I2CDevice.AnalogMux8To1_2, 2, 7, ADCVoltageDividerEepromLoc.InternalVoltageDivideByTwoMux2, new[] { 1, 2, 3, 4 });
                Add(VoltageMuxChannel.VDD_REFCLK_SENSE, I2CDevice.AnalogMux8To1_2, 2, 8, ADCVoltageDividerEepromLoc.InternalVoltageDivideByTwoMux2, new[] { 1, 2, 3, 4 });

                // Mux 3 inputs 1 and 2 measure different rails depending on board revision: 1–2
                // versus 3–4.
                Add(VoltageMuxChannel.RAIL_5V, I2CDevice.AnalogMux8To1_3, 3, 1, ADCVoltageDividerEepromLoc.InternalVoltageDivideByThree, new[] { 1, 2 });
                Add(VoltageMuxChannel.USB_VOLTAGE, I2CDevice.AnalogMux8To1_3, 3, 1, ADCVoltageDividerEepromLoc.InternalVoltageDivideByThree, new[] { 3, 4 });
                Add(VoltageMuxChannel.RAIL_5V_AUX, I2CDevice.AnalogMux8To1_3, 3, 2, ADCVoltageDividerEepromLoc.InternalVoltageDivideByThree, new[] { 1, 2 });
                Add(VoltageMuxChannel.TRANSFORMER_VOLTAGE, I2CDevice.AnalogMux8To1_3, 3, 2, ADCVoltageDividerEepromLoc.InternalVoltageDivideByThree, new[] { 3, 4 });
                // From input 3 on, mux 3 uses its own divide-by-two calibration. Only inputs 1 and
                // 2 use divide-by-three.
                Add(VoltageMuxChannel.RAIL_3P3V, I2CDevice.AnalogMux8To1_3, 3, 3, ADCVoltageDividerEepromLoc.InternalVoltageDivideByTwoMux3, new[] { 1, 2, 3, 4 });
                Add(VoltageMuxChannel.RAIL_3P3V_DUT, I2CDevice.AnalogMux8To1_3, 3, 4, ADCVoltageDividerEepromLoc.InternalVoltageDivideByTwoMux3, new[] { 1, 2, 3, 4 });
                Add(VoltageMuxChannel.VDD_DUT, I2CDevice.AnalogMux8To1_3, 3, 5, ADCVoltageDividerEepromLoc.InternalVoltageDivideByTwoMux3, new[] { 1, 2, 3, 4 });
                // Input 6 is split by revision like inputs 1 and 2: VDD_AUX on revisions 1–2 and
                // VDD_PUPD on 3–4.
                Add(VoltageMuxChannel.VDD_AUX, I2CDevice.AnalogMux8To1_3, 3, 6, ADCVoltageDividerEepromLoc.InternalVoltageDivideByTwoMux3, new[] { 1, 2 });
                Add(VoltageMuxChannel.VDD_PUPD, I2CDevice.AnalogMux8To1_3, 3, 6, ADCVoltageDividerEepromLoc.InternalVoltageDivideByTwoMux3, new[] { 3, 4 });
                Add(VoltageMuxChannel.VDD_REFCLK, I2CDevice.AnalogMux8To1_3, 3, 7, ADCVoltageDividerEepromLoc.InternalVoltageDivideByTwoMux3, new[] { 1, 2, 3, 4 });
                Add(VoltageMuxChannel.RAIL_1P8V, I2CDevice.AnalogMux8To1_3, 3, 8, ADCVoltageDividerEepromLoc.InternalVoltageDivideByTwoMux3, new[] { 1, 2, 3, 4 });
            }

            void Add(VoltageMuxChannel id, I2CDevice device, byte mux_number, byte channel_number, ADCVoltageDividerEepromLoc divider_loc, int[] board_revisions)
            {
                // The revision list is copied into a set, so duplicates collapse and order is
                // lost.
                VoltageMuxInfo info = new VoltageMuxInfo { ID = id, Device = device, Mux_Number = mux_number, Channel_Number = channel_number, Divider_Eeprom_Loc = divider_loc, Revisions = new HashSet<int>(board_revisions) };

                // Indexer assignment, so a repeated channel replaces the earlier entry instead of
                // throwing.
                this[id] = info;
            }

            /// <summary>
            /// Builds a fresh LineOutput on each call and leaves the dictionary unchanged.
            /// </summary>
            public LineOutput Make_Table()
            {
                LineOutput table = new LineOutput();

                // Channel# appears twice. The first column holds the channel enum ID and the
                // fourth holds the mux input number.
                table.Append_Header("Channel#", "Device", "Mux#", "Channel#", "Revisions");

                // Rows follow dictionary enumeration order, not channel order.
                foreach (VoltageMuxInfo i in this.Values)
                {
                    table.Append
                    (
                        i.ID,
                        i.Device,
                        i.Mux_Number,
                        i.Channel_Number,
                        i.Revisions.Join(",")
                    );
                }

                return table;
            }
        }

        /// <summary>
        /// Adds the regulator whose current this channel measures. In the shown tables it matches
        /// that regulator's Current_Sense_Channel_ID in RegulatorInfoDictionary.
        /// </summary>
        public class CurrentMuxInfo : MuxInfo<CurrentMuxChannel>
        {
            public RegulatorID Regulator_ID { get; internal set; }
        }

        /// <summary>
        /// Holds 13 entries over three 2x4-to-1 muxes with inputs 1 to 4. Mux 1 has five entries
        /// because its input 2 is shared.
        /// </summary>
        public class CurrentMuxInfoDictionary : Dictionary<CurrentMuxChannel, CurrentMuxInfo>
        {
            public CurrentMuxInfoDictionary()
            {
                Add(CurrentMuxChannel.VDD_DUT_CORE, I2CDevice.AnalogMux2x4To1_1, 1, 1, RegulatorID.VDD_DUT_CORE, new[] { 1, 2, 3, 4 });
                Add(CurrentMuxChannel.VDD_DUT_3P3V, I2CDevice.AnalogMux2x4To1_1, 1, 2, RegulatorID.VDD_DUT_3P3V, new[] { 1, 2, 3, 4 });
                // This entry shares mux 1 input 2 with VDD_DUT_3P3V. It exists only on revisions 1
                // and 2.
                Add(CurrentMuxChannel.VDD_AUX, I2CDevice.AnalogMux2x4To1_1, 1, 2, RegulatorID.VDD_AUX, new[] { 1, 2 });
                Add(CurrentMuxChannel.VDD_0, I2CDevice.AnalogMux2x4To1_1, 1, 3, RegulatorID.VDD_0, new[] { 1, 2, 3, 4 });
                Add(CurrentMuxChannel.VDD_1, I2CDevice.AnalogMux2x4To1_1, 1, 4, RegulatorID.VDD_1, new[] { 1, 2, 3, 4 });
                Add(CurrentMuxChannel.VDD_2, I2CDevice.AnalogMux2x4To1_2, 2, 1, RegulatorID.VDD_2, new[] { 1, 2, 3, 4 });
                Add(CurrentMuxChannel.VDD_3, I2CDevice.AnalogMux2x4To1_2, 2, 2, RegulatorID.VDD_3, new[] { 1, 2, 3, 4 });
                Add(CurrentMuxChannel.VDD_4, I2CDevice.AnalogMux2x4To1_2, 2, 3, RegulatorID.VDD_4, new[] { 1, 2, 3, 4 });
                Add(CurrentMuxChannel.VDD_5, I2CDevice.AnalogMux2x4To1_2, 2, 4, RegulatorID.VDD_5, new[] { 1, 2, 3, 4 });
                Add(CurrentMuxChannel.VDD_6, I2CDevice.AnalogMux2x4To1_3, 3, 1, RegulatorID.VDD_6, new[] { 1, 2, 3, 4 });
                Add(CurrentMuxChannel.VDD_7, I2CDevice.AnalogMux2x4To1_3, 3, 2, RegulatorID.VDD_7, new[] { 1, 2, 3, 4 });
                Add(CurrentMuxChannel.VDD_8, I2CDevice.AnalogMux2x4To1_3, 3, 3, RegulatorID.VDD_8, new[] { 1, 2, 3, 4 });
                Add(CurrentMuxChannel.VDD_9, I2CDevice.AnalogMux2x4To1_3, 3, 4, RegulatorID.VDD_9, new[] { 1, 2, 3, 4 });
            }

            /// <summary>
            /// Follows the voltage table's pattern: a repeated channel replaces the earlier entry,
            /// and the revision list becomes a set.
            /// </summary>
            void Add(CurrentMuxChannel id, I2CDevice device, byte mux_number, byte channel_number, RegulatorID regulator, int[] board_revisions)
            {
                this[id] = new CurrentMuxInfo { ID = id, Device = device, Mux_Number = mux_number, Channel_Number = channel_number, Regulator_ID = regulator, Revisions = new HashSet<int>(board_revisions) };
            }

            /// <summary>
            /// Same layout as the voltage table plus a Regulator column, in dictionary enumeration
            /// order.
            /// </summary>
            public LineOutput Make_Table()
            {
                LineOutput table = new LineOutput();

                table.Append_Header("Channel#", "Device", "Mux#", "Channel#", "Regulator", "Revisions");

                foreach (CurrentMuxInfo i in this.Values)
                {
                    table.Append
                    (
                        i.ID,
                        i.Device,
                        i.Mux_Number,
                        i.Channel_Number,
                        i.Regulator_ID,
                        i.Revisions.Join(",")
                    );
                }

                return table;
            }
        }

        #endregion

        #region Expanders

        /// <summary>
        /// Implicit values from 0. The 14 regulator enables come first, then the control lines from
        /// PUPD_SENSE_CTRL to DCTB_VI_CTRL, then SPARE_IO_0 to SPARE_IO_7.
        /// </summary>
        [Serializable]
        public enum ExpanderSignalID
        {
            VDD_AUX_EN,
            VDD_DUT_EN,
            VDD_0_EN,
            VDD_1_EN,
            VDD_2_EN,
            VDD_3_EN,
            VDD_4_EN,
            VDD_5_EN,
            VDD_6_EN,
            VDD_7_EN,
            VDD_8_EN,
            VDD_9_EN,
            VDD_REFCLK_EN,
            VDD_DUT_3P3V_EN,
            PUPD_SENSE_CTRL,
            PUPD_CTRL,
            V_TRANS_SEL_0,
            V_TRANS_SEL_1,
            PUPD_GAIN_SEL_0,
            PUPD_GAIN_SEL_1,
            DCTB_VI_CTRL,
            SPARE_IO_0,
            SPARE_IO_1,
            SPARE_IO_2,
            SPARE_IO_3,
            SPARE_IO_4,
            SPARE_IO_5,
            SPARE_IO_6,
            SPARE_IO_7
        }

        /// <summary>
        /// Describes one I/O expander pin: which expander it is on, its port and pin, and which
        /// regulator it enables, if any.
        /// </summary>
        public class ExpanderSignalConnection
        {
            public ExpanderSignalID ID { get; internal set; }
            public RegulatorID Regulator { get; internal set; }
            public I2CDevice Device { get; internal set; }
            public byte Pin { get; internal set; }
            /// <summary>
            /// Port is 0 or 1 in the shown table. Mask encodes only the pin within the port, so
            /// writing a pin needs Port as well.
            /// </summary>
            public byte Port { get; internal set; }
            /// <summary>
            /// The mask is one bit for the pin within its 8-bit port. Pin 0 gives 0x01 and pin 7
            /// gives 0x80. Pins above 7 would not fit the byte.
            /// </summary>
            public byte Mask { get { return (byte)Math.Pow(2, Pin); } }
        }

        public class ExpanderSignalConnectionDictionary : Dictionary<ExpanderSignalID, ExpanderSignalConnection>
        {
            /// <summary>
            /// Each signal is keyed once. Expander port 0 and port 1 each carry 8 pins, 0 to 7.
            /// </summary>
            internal ExpanderSignalConnectionDictionary()
            {
                // Expander port 0, pins 0 to 7, enables VDD_AUX, VDD_DUT_CORE and VDD_0 to VDD_5.
                // For example, VDD_4_EN at port 0 pin 6 has Mask 0x40.
                Add(ExpanderSignalID.VDD_AUX_EN, RegulatorID.VDD_AUX, 0, 0, I2CDevice.Expander);
                Add(ExpanderSignalID.VDD_DUT_EN, RegulatorID.VDD_DUT_CORE, 0, 1, I2CDevice.Expander);
                Add(ExpanderSignalID.VDD_0_EN, RegulatorID.VDD_0, 0, 2, I2CDevice.Expander);
                Add(ExpanderSignalID.VDD_1_EN, RegulatorID.VDD_1, 0, 3, I2CDevice.Expander);
                Add(ExpanderSignalID.VDD_2_EN, RegulatorID.VDD_2, 0, 4, I2CDevice.Expander);
                Add(ExpanderSignalID.VDD_3_EN, RegulatorID.VDD_3, 0, 5, I2CDevice.Expander);
                Add(ExpanderSignalID.VDD_4_EN, RegulatorID.VDD_4, 0, 6, I2CDevice.Expander);
                Add(ExpanderSignalID.VDD_5_EN, RegulatorID.VDD_5, 0, 7, I2CDevice.Expander);
                // Port 1, pins 0 to 5, enables VDD_6 to VDD_9, VDD_REFCLK and VDD_DUT_3P3V. The
                // two PUPD controls take pins 6 and 7.
                Add(ExpanderSignalID.VDD_6_EN, RegulatorID.VDD_6, 1, 0, I2CDevice.Expander);
                Add(ExpanderSignalID.VDD_7_EN, RegulatorID.VDD_7, 1, 1, I2CDevice.Expander);
                Add(ExpanderSignalID.VDD_8_EN, RegulatorID.VDD_8, 1, 2, I2CDevice.Expander);
                Add(ExpanderSignalID.VDD_9_EN, RegulatorID.VDD_9, 1, 3, I2CDevice.Expander);
                Add(ExpanderSignalID.VDD_REFCLK_EN, RegulatorID.VDD_REFCLK, 1, 4, I2CDevice.Expander);
                Add(ExpanderSignalID.VDD_DUT_3P3V_EN, RegulatorID.VDD_DUT_3P3V, 1, 5, I2CDevice.Expander);
                Add(ExpanderSignalID.PUPD_SENSE_CTRL, 1, 6, I2CDevice.Expander);
                Add(ExpanderSignalID.PUPD_CTRL, 1, 7, I2CDevice.Expander);

                // Expander2 carries no regulator enables. Port 0 pins 0 to 4 are selection and
                // control lines, and port 1 is all spare I/O.
                Add(ExpanderSignalID.V_TRANS_SEL_0, 0, 0, I2CDevice.Expander2);
                Add(ExpanderSignalID.V_TRANS_SEL_1, 0, 1, I2CDevice.Expander2);
                Add(ExpanderSignalID.PUPD_GAIN_SEL_0, 0, 2, I2CDevice.Expander2);
                Add(ExpanderSignalID.PUPD_GAIN_SEL_1, 0, 3, I2CDevice.Expander2);
                Add(ExpanderSignalID.DCTB_VI_CTRL, 0, 4, I2CDevice.Expander2);
                Add(ExpanderSignalID.SPARE_IO_0, 1, 0, I2CDevice.Expander2);
                Add(ExpanderSignalID.SPARE_IO_1, 1, 1, I2CDevice.Expander2);
                Add(ExpanderSignalID.SPARE_IO_2, 1, 2, I2CDevice.Expander2);
                Add(ExpanderSignalID.SPARE_IO_3, 1, 3, I2CDevice.Expander2);
                Add(ExpanderSignalID.SPARE_IO_4, 1, 4, I2CDevice.Expander2);
                Add(ExpanderSignalID.SPARE_IO_5, 1, 5, I2CDevice.Expander2);
                Add(ExpanderSignalID.SPARE_IO_6, 1, 6, I2CDevice.Expander2);
                Add(ExpanderSignalID.SPARE_IO_7, 1, 7, I2CDevice.Expander2);
            }

            /// <summary>
            /// Arguments go port first, then pin, with the device last, unlike the mux Add methods,
            /// which take the device second.
            /// </summary>
            void Add(ExpanderSignalID expander, RegulatorID regulator, byte port, byte pin, I2CDevice device)
            {
                this[expander] = new ExpanderSignalConnection { ID = expander, Regulator = regulator, Port = port, Pin = pin, Device = device };
            }

            void Add(ExpanderSignalID expander, byte port, byte pin, I2CDevice device)
            {
                // Control and spare pins drive no regulator, so they are tagged with
                // RegulatorID.None.
                this[expander] = new ExpanderSignalConnection { ID = expander, Regulator = RegulatorID.None, Port = port, Pin = pin, Device = device };
            }
        }

        #endregion

        #region EEPROM

        /// <summary>
        /// Byte addresses in the board EEPROM. The regulator blocks follow RegulatorID 0 to 13, and
        /// the slot within a block follows the preset order. So VDD_DUT_Core at 2.97 V, preset
        /// index 10, sits at 0x01 + 10 = 0x0B.
        /// </summary>
        public enum EepromLoc
        {
            /// <summary>
            /// Channel block layout: 15 voltage slots per regulator, starting at 0x01 and running
            /// contiguously through 0xD2.
            /// </summary>
            EEPROM_Defaults_Were_Written                              = 0x00,  // Address of EEPROM default read value (for dependence checking)
            VDD_DUT_Core_1P62V_R1_R2_Offset                           = 0x01,  // Address of 1.62V R1 and R2 offset
            VDD_DUT_Core_1P71V_R1_R2_Offset                           = 0x02,
            VDD_DUT_Core_1P80V_R1_R2_Offset                           = 0x03,
            VDD_DUT_Core_1P89V_R1_R2_Offset					          = 0x04,
            VDD_DUT_Core_1P98V_R1_R2_Offset					          = 0x05,
            VDD_DUT_Core_2P25V_R1_R2_Offset					          = 0x06,
            VDD_DUT_Core_2P37V_R1_R2_Offset					          = 0x07,
            VDD_DUT_Core_2P50V_R1_R2_Offset					          = 0x08,
            VDD_DUT_Core_2P62V_R1_R2_Offset					          = 0x09,
            VDD_DUT_Core_2P75V_R1_R2_Offset                           = 0x0A,
            VDD_DUT_Core_2P97V_R1_R2_Offset                           = 0x0B,
            VDD_DUT_Core_3P14V_R1_R2_Offset                           = 0x0C,
            VDD_DUT_Core_3P30V_R1_R2_Offset                           = 0x0D,
            VDD_DUT_Core_3P46V_R1_R2_Offset                           = 0x0E,
            VDD_DUT_Core_3P63V_R1_R2_Offset                           = 0x0F,

            /// <summary>
            /// VDD_AUX block: 0x01 + 1 × 15 = 0x10, matching VDD_AUX's ordinal 1.
            /// </summary>
            VDD_AUX_1P62V_R1_R2_Offset                                = 0x10,
            VDD_AUX_1P71V_R1_R2_Offset                                = 0x11,
            VDD_AUX_1P80V_R1_R2_Offset                                = 0x12,
            VDD_AUX_1P89V_R1_R2_Offset                                = 0x13,
            VDD_AUX_1P98V_R1_R2_Offset                                = 0x14,
            VDD_AUX_2P25V_R1_R2_Offset                                = 0x15,
            VDD_AUX_2P37V_R1_R2_Offset                                = 0x16,
            VDD_AUX_2P50V_R1_R2_Offset                                = 0x17,
            VDD_AUX_2P62V_R1_R2_Offset                                = 0x18,
            VDD_AUX_2P75V_R1_R2_Offset                                = 0x19,
            VDD_AUX_2P97V_R1_R2_Offset                                = 0x1A,
            VDD_AUX_3P14V_R1_R2_Offset                                = 0x1B,
            VDD_AUX_3P30V_R1_R2_Offset                                = 0x1C,
            VDD_AUX_3P46V_R1_R2_Offset                                = 0x1D,
            VDD_AUX_3P63V_R1_R2_Offset                                = 0x1E,

            /// <summary>
            /// Each VDDO_n block belongs to RegulatorID.VDD_n. VDDO_0 starts at 0x01 + 2 × 15 =
            /// 0x1F.
            /// </summary>
            VDDO_0_1P62V_R1_R2_Offset                                 = 0x1F,
            VDDO_0_1P71V_R1_R2_Offset                                 = 0x20,
            VDDO_0_1P80V_R1_R2_Offset                                 = 0x21,
            VDDO_0_1P89V_R1_R2_Offset                                 = 0x22,
            VDDO_0_1P98V_R1_R2_Offset                                 = 0x23,
            VDDO_0_2P25V_R1_R2_Offset                                 = 0x24,
            VDDO_0_2P37V_R1_R2_Offset                                 = 0x25,
            VDDO_0_2P50V_R1_R2_Offset                                 = 0x26,
            VDDO_0_2P62V_R1_R2_Offset                                 = 0x27,
            VDDO_0_2P75V_R1_R2_Offset                                 = 0x28,
            VDDO_0_2P97V_R1_R2_Offset                                 = 0x29,
            VDDO_0_3P14V_R1_R2_Offset                                 = 0x2A,
            VDDO_0_3P30V_R1_R2_Offset                                 = 0x2B,
            VDDO_0_3P46V_R1_R2_Offset                                 = 0x2C,
            VDDO_0_3P63V_R1_R2_Offset                                 = 0x2D,

            VDDO_1_1P62V_R1_R2_Offset                                 = 0x2E,
            VDDO_1_1P71V_R1_R2_Offset                                 = 0x2F,
            VDDO_1_1P80V_R1_R2_Offset                                 = 0x30,
            VDDO_1_1P89V_R1_R2_Offset                                 = 0x31,
            VDDO_1_1P98V_R1_R2_Offset                                 = 0x32,
            VDDO_1_2P25V_R1_R2_Offset                                 = 0x33,
            VDDO_1_2P37V_R1_R2_Offset                                 = 0x34,
            VDDO_1_2P50V_R1_R2_Offset                                 = 0x35,
            VDDO_1_2P62V_R1_R2_Offset                                 = 0x36,
            VDDO_1_2P75V_R1_R2_Offset                                 = 0x37,
            VDDO_1_2P97V_R1_R2_Offset                                 = 0x38,
            VDDO_1_3P14V_R1_R2_Offset                                 = 0x39,
            VDDO_1_3P30V_R1_R2_Offset                                 = 0x3A,
            VDDO_1_3P46V_R1_R2_Offset                                 = 0x3B,
            VDDO_1_3P63V_R1_R2_Offset                                 = 0x3C,

            VDDO_2_1P62V_R1_R2_Offset                                 = 0x3D,
            VDDO_2_1P71V_R1_R2_Offset                                 = 0x3E,
            VDDO_2_1P80V_R1_R2_Offset                                 = 0x3F,
            VDDO_2_1P89V_R1_R2_Offset                                 = 0x40,
            VDDO_2_1P98V_R1_R2_Offset                                 = 0x41,
            VDDO_2_2P25V_R1_R2_Offset                                 = 0x42,
            VDDO_2_2P37V_R1_R2_Offset                                 = 0x43,
            VDDO_2_2P50V_R1_R2_Offset                                 = 0x44,
            VDDO_2_2P62V_R1_R2_Offset                                 = 0x45,
            VDDO_2_2P75V_R1_R2_Offset                                 = 0x46,
            VDDO_2_2P97V_R1_R2_Offset                                 = 0x47,
            VDDO_2_3P14V_R1_R2_Offset                                 = 0x48,
            VDDO_2_3P30V_R1_R2_Offset                                 = 0x49,
            VDDO_2_3P46V_R1_R2_Offset                                 = 0x4A,
            VDDO_2_3P63V_R1_R2_Offset                                 = 0x4B,

            VDDO_3_1P62V_R1_R2_Offset                                 = 0x4C,
            VDDO_3_1P71V_R1_R2_Offset                                 = 0x4D,
            VDDO_3_1P80V_R1_R2_Offset                                 = 0x4E,
            VDDO_3_1P89V_R1_R2_Offset                                 = 0x4F,
            VDDO_3_1P98V_R1_R2_Offset                                 = 0x50,
            VDDO_3_2P25V_R1_R2_Offset                                 = 0x51,
            VDDO_3_2P37V_R1_R2_Offset                                 = 0x52,
            VDDO_3_2P50V_R1_R2_Offset                                 = 0x53,
            VDDO_3_2P62V_R1_R2_Offset                                 = 0x54,
            VDDO_3_2P75V_R1_R2_Offset                                 = 0x55,
            VDDO_3_2P97V_R1_R2_Offset                                 = 0x56,
            VDDO_3_3P14V_R1_R2_Offset                                 = 0x57,
            VDDO_3_3P30V_R1_R2_Offset                                 = 0x58,
            VDDO_3_3P46V_R1_R2_Offset                                 = 0x59,
            VDDO_3_3P63V_R1_R2_Offset                                 = 0x5A,

            VDDO_4_1P62V_R1_R2_Offset                                 = 0x5B,
            VDDO_4_1P71V_R1_R2_Offset                                 = 0x5C,
            VDDO_4_1P80V_R1_R2_Offset                                 = 0x5D,
            VDDO_4_1P89V_R1_R2_Offset                                 = 0x5E,
            VDDO_4_1P98V_R1_R2_Offset                                 = 0x5F,
            VDDO_4_2P25V_R1_R2_Offset                                 = 0x60,
            VDDO_4_2P37V_R1_R2_Offset                                 = 0x61,
            VDDO_4_2P50V_R1_R2_Offset                                 = 0x62,
            VDDO_4_2P62V_R1_R2_Offset                                 = 0x63,
            VDDO_4_2P75V_R1_R2_Offset                                 = 0x64,
            VDDO_4_2P97V_R1_R2_Offset                                 = 0x65,
            VDDO_4_3P14V_R1_R2_Offset                                 = 0x66,
            VDDO_4_3P30V_R1_R2_Offset                                 = 0x67,
            VDDO_4_3P46V_R1_R2_Offset                                 = 0x68,
            VDDO_4_3P63V_R1_R2_Offset                                 = 0x69,

            VDDO_5_1P62V_R1_R2_Offset                                 = 0x6A,
            VDDO_5_1P71V_R1_R2_Offset                                 = 0x6B,
            VDDO_5_1P80V_R1_R2_Offset                                 = 0x6C,
            VDDO_5_1P89V_R1_R2_Offset                                 = 0x6D,
            VDDO_5_1P98V_R1_R2_Offset                                 = 0x6E,
            VDDO_5_2P25V_R1_R2_Offset                                 = 0x6F,
            VDDO_5_2P37V_R1_R2_Offset                                 = 0x70,
            VDDO_5_2P50V_R1_R2_Offset                                 = 0x71,
            VDDO_5_2P62V_R1_R2_Offset                                 = 0x72,
            VDDO_5_2P75V_R1_R2_Offset                                 = 0x73,
            VDDO_5_2P97V_R1_R2_Offset                                 = 0x74,
            VDDO_5_3P14V_R1_R2_Offset                                 = 0x75,
            VDDO_5_3P30V_R1_R2_Offset                                 = 0x76,
            VDDO_5_3P46V_R1_R2_Offset                                 = 0x77,
            VDDO_5_3P63V_R1_R2_Offset                                 = 0x78,

            VDDO_6_1P62V_R1_R2_Offset                                 = 0x79,
            VDDO_6_1P71V_R1_R2_Offset                                 = 0x7A,
            VDDO_6_1P80V_R1_R2_Offset                                 = 0x7B,
            VDDO_6_1P89V_R1_R2_Offset                                 = 0x7C,
            VDDO_6_1P98V_R1_R2_Offset                                 = 0x7D,
            VDDO_6_2P25V_R1_R2_Offset                                 = 0x7E,
            VDDO_6_2P37V_R1_R2_Offset                                 = 0x7F,
            VDDO_6_2P50V_R1_R2_Offset                                 = 0x80,
            VDDO_6_2P62V_R1_R2_Offset                                 = 0x81,
            VDDO_6_2P75V_R1_R2_Offset                                 = 0x82,
            VDDO_6_2P97V_R1_R2_Offset                                 = 0x83,
            VDDO_6_3P14V_R1_R2_Offset                                 = 0x84,
            VDDO_6_3P30V_R1_R2_Offset                                 = 0x85,
            VDDO_6_3P46V_R1_R2_Offset                                 = 0x86,
            VDDO_6_3P63V_R1_R2_Offset                                 = 0x87,

            VDDO_7_1P62V_R1_R2_Offset                                 = 0x88,
            VDDO_7_1P71V_R1_R2_Offset                                 = 0x89,
            VDDO_7_1P80V_R1_R2_Offset                                 = 0x8A,
            VDDO_7_1P89V_R1_R2_Offset                                 = 0x8B,
            VDDO_7_1P98V_R1_R2_Offset                                 = 0x8C,
            VDDO_7_2P25V_R1_R2_Offset                                 = 0x8D,
            VDDO_7_2P37V_R1_R2_Offset                                 = 0x8E,
            VDDO_7_2P50V_R1_R2_Offset                                 = 0x8F,
            VDDO_7_2P62V_R1_R2_Offset                                 = 0x90,
            VDDO_7_2P75V_R1_R2_Offset                                 = 0x91,
            VDDO_7_2P97V_R1_R2_Offset                                 = 0x92,
            VDDO_7_3P14V_R1_R2_Offset                                 = 0x93,
            VDDO_7_3P30V_R1_R2_Offset                                 = 0x94,
            VDDO_7_3P46V_R1_R2_Offset                                 = 0x95,
            VDDO_7_3P63V_R1_R2_Offset                                 = 0x96,

            VDDO_8_1P62V_R1_R2_Offset                                 = 0x97,
            VDDO_8_1P71V_R1_R2_Offset                                 = 0x98,
            VDDO_8_1P80V_R1_R2_Offset                                 = 0x99,
            VDDO_8_1P89V_R1_R2_Offset                                 = 0x9A,
            VDDO_8_1P98V_R1_R2_Offset                                 = 0x9B,
            VDDO_8_2P25V_R1_R2_Offset                                 = 0x9C,
            VDDO_8_2P37V_R1_R2_Offset                                 = 0x9D,
            VDDO_8_2P50V_R1_R2_Offset                                 = 0x9E,
            VDDO_8_2P62V_R1_R2_Offset                                 = 0x9F,
            VDDO_8_2P75V_R1_R2_Offset                                 = 0xA0,
            VDDO_8_2P97V_R1_R2_Offset                                 = 0xA1,
            VDDO_8_3P14V_R1_R2_Offset                                 = 0xA2,
            VDDO_8_3P30V_R1_R2_Offset                                 = 0xA3,
            VDDO_8_3P46V_R1_R2_Offset                                 = 0xA4,
            VDDO_8_3P63V_R1_R2_Offset                                 = 0xA5,

            VDDO_9_1P62V_R1_R2_Offset                                 = 0xA6,
            VDDO_9_1P71V_R1_R2_Offset                                 = 0xA7,
            VDDO_9_1P80V_R1_R2_Offset                                 = 0xA8,
            VDDO_9_1P89V_R1_R2_Offset                                 = 0xA9,
            VDDO_9_1P98V_R1_R2_Offset                                 = 0xAA,
            VDDO_9_2P25V_R1_R2_Offset                                 = 0xAB,
            VDDO_9_2P37V_R1_R2_Offset                                 = 0xAC,
            VDDO_9_2P50V_R1_R2_Offset                                 = 0xAD,
            VDDO_9_2P62V_R1_R2_Offset                                 = 0xAE,
            VDDO_9_2P75V_R1_R2_Offset                                 = 0xAF,
            VDDO_9_2P97V_R1_R2_Offset                                 = 0xB0,
            VDDO_9_3P14V_R1_R2_Offset                                 = 0xB1,
            VDDO_9_3P30V_R1_R2_Offset                                 = 0xB2,
            VDDO_9_3P46V_R1_R2_Offset                                 = 0xB3,
            VDDO_9_3P63V_R1_R2_Offset                                 = 0xB4,

            /// <summary>
            /// VDD_DUT_3P3V block, ordinal 12: 0x01 + 12 × 15 = 0xB5.
            /// </summary>
            VDD_DUT_3P3V_1P62V_R1_R2_Offset                           = 0xB5,
            VDD_DUT_3P3V_1P71V_R1_R2_Offset                           = 0xB6,
            VDD_DUT_3P3V_1P80V_R1_R2_Offset                           = 0xB7,
            VDD_DUT_3P3V_1P89V_R1_R2_Offset                           = 0xB8,
            VDD_DUT_3P3V_1P98V_R1_R2_Offset                           = 0xB9,
            VDD_DUT_3P3V_2P25V_R1_R2_Offset                           = 0xBA,
            VDD_DUT_3P3V_2P37V_R1_R2_Offset                           = 0xBB,
            VDD_DUT_3P3V_2P50V_R1_R2_Offset                           = 0xBC,
            VDD_DUT_3P3V_2P62V_R1_R2_Offset                           = 0xBD,
            VDD_DUT_3P3V_2P75V_R1_R2_Offset                           = 0xBE,
            VDD_DUT_3P3V_2P97V_R1_R2_Offset                           = 0xBF,
            VDD_DUT_3P3V_3P14V_R1_R2_Offset                           = 0xC0,
            VDD_DUT_3P3V_3P30V_R1_R2_Offset                           = 0xC1,
            VDD_DUT_3P3V_3P46V_R1_R2_Offset                           = 0xC2,
            VDD_DUT_3P3V_3P63V_R1_R2_Offset                           = 0xC3,

            /// <summary>
            /// VDD_REFCLK block, ordinal 13: 0x01 + 13 × 15 = 0xC4.
            /// </summary>
            VDD_REFCLK_1P62V_R1_R2_Offset                             = 0xC4,
            VDD_REFCLK_1P71V_R1_R2_Offset                             = 0xC5,
            VDD_REFCLK_1P80V_R1_R2_Offset                             = 0xC6,
            VDD_REFCLK_1P89V_R1_R2_Offset                             = 0xC7,
            VDD_REFCLK_1P98V_R1_R2_Offset                             = 0xC8,
            VDD_REFCLK_2P25V_R1_R2_Offset                             = 0xC9,
            VDD_REFCLK_2P37V_R1_R2_Offset                             = 0xCA,
            VDD_REFCLK_2P50V_R1_R2_Offset                             = 0xCB,
            VDD_REFCLK_2P62V_R1_R2_Offset                             = 0xCC,
            VDD_REFCLK_2P75V_R1_R2_Offset                             = 0xCD,
            VDD_REFCLK_2P97V_R1_R2_Offset                             = 0xCE,
            VDD_REFCLK_3P14V_R1_R2_Offset                             = 0xCF,
            VDD_REFCLK_3P30V_R1_R2_Offset                             = 0xD0,
            VDD_REFCLK_3P46V_R1_R2_Offset                             = 0xD1,
            VDD_REFCLK_3P63V_R1_R2_Offset                             = 0xD2,

            /// <summary>
            /// Each ADC correction value occupies 2 bytes, hence the step of 2 between locations.
            /// The gain value follows its offset.
            /// </summary>
            ADC_Voltage_Measurement_Offset_Correction_Internal        = 0xD3,  // Location of ADC offset for 8-bit internal voltage measurement
            ADC_Voltage_Measurement_Gain_Correction_Internal          = 0xD5,  // Location of the ADC gain correction for 8-bit internal voltage measurement
            ADC_Voltage_Measurement_Offset_Correction_External        = 0xD7,  // Location of ADC offset for 8-bit external voltage measurement
            ADC_Voltage_Measurement_Gain_Correction_External          = 0xD9,  // Location of the ADC gain correction for 8-bit external voltage measurement
            ADC_Current_Measurement_Offset_Correction_Internal        = 0xDB,  // Location of ADC offset for 8-bit internal current measurement
            ADC_Current_Measurement_Gain_Correction_Internal          = 0xDD,  // Location of the ADC gain correction for 8-bit internal current measurement
            ADC_Current_Measurement_Offset_Correction_External        = 0xDF,  // Location of ADC offset for 8-bit external current measurement
            /// <summary>
            /// The last correction value ends at 0xE2, so the divider values start at 0xE3.
            /// </summary>
            ADC_Current_Measurement_Gain_Correction_External          = 0xE1,  // Location of the ADC gain correction for 8-bit external current measurement

            /// <summary>
            /// Each divider value spans 4 consecutive bytes, from byte 0 to byte 3.
            /// </summary>
            Internal_Voltage_Measurement_Analog_Mux_Divider_Mux_1_2Px_V_Byte_0
                                                                      = 0xE3,  // Location of Internal voltage measurement divider for mux 1, 2Px byte 0
            Internal_Voltage_Measurement_Analog_Mux_Divider_Mux_1_2Px_V_Byte_1
                                                                      = 0xE4,  // Location of Internal voltage measurement divider for mux 1, 2Px byte 1
            Internal_Voltage_Measurement_Analog_Mux_Divider_Mux_1_2Px_V_Byte_2
                                                                      = 0xE5,  // Location of Internal voltage measurement divider for mux 1, 2Px byte 2
            Internal_Voltage_Measurement_Analog_Mux_Divider_Mux_1_2Px_V_Byte_3
                                                                      = 0xE6,  // Location of Internal voltage measurement divider for mux 1, 2Px byte 3
            Internal_Voltage_Measurement_Analog_Mux_Divider_Mux_2_2Px_V_Byte_0
                                                                      = 0xE7,  // Location of Internal voltage measurement divider for mux 2, 2Px byte 0
            Internal_Voltage_Measurement_Analog_Mux_Divider_Mux_2_2Px_V_Byte_1
                                                                      = 0xE8,  // Location of Internal voltage measurement divider for mux 2, 2Px byte 1
            Internal_Voltage_Measurement_Analog_Mux_Divider_Mux_2_2Px_V_Byte_2
                                                                      = 0xE9,  // Location of Internal voltage measurement divider for mux 2, 2Px byte 2
            Internal_Voltage_Measurement_Analog_Mux_Divider_Mux_2_2Px_V_Byte_3
                                                                      = 0xEA,  // Location of Internal voltage measurement divider for mux 2, 2Px byte 3
            /// <summary>
            /// This group is the divider that
            /// ADCVoltageDividerEepromLoc.InternalVoltageDivideByTwoMux3 points at, used by mux 3
            /// inputs 3 to 8.
            /// </summary>
            Internal_Voltage_Measurement_Analog_Mux_Divider_Mux_3_2Px_V_Byte_0
                                                                      = 0xEB,  // Location of Internal voltage measurement divider for mux 3, 2Px byte 0
            Internal_Voltage_Measurement_Analog_Mux_Divider_Mux_3_2Px_V_Byte_1
                                                                      = 0xEC,  // Location of Internal voltage measurement divider for mux 3, 2Px byte 1
            Internal_Voltage_Measurement_Analog_Mux_Divider_Mux_3_2Px_V_Byte_2
                                                                      = 0xED,  // Location of Internal voltage measurement divider for mux 3, 2Px byte 2
            Internal_Voltage_Measurement_Analog_Mux_Divider_Mux_3_2Px_V_Byte_3
                                                                      = 0xEE,  // Location of Internal voltage measurement divider for mux 3, 2Px byte 3
            /// <summary>
            /// This group is the divide-by-three divider used by mux 3 inputs 1 and 2.
            /// </summary>
            Internal_Voltage_Measurement_Analog_Mux_Divider_3Px_V_Byte_0
                                                                      = 0xEF,  // Location of Internal voltage divider for 5V measurement byte 0
            Internal_Voltage_Measurement_Analog_Mux_Divider_3Px_V_Byte_1
                                                                      = 0xF0,  // Location of Internal voltage divider for 5V measurement byte 1
            Internal_Voltage_Measurement_Analog_Mux_Divider_3Px_V_Byte_2
                                                                      = 0xF1,  // Location of Internal voltage divider for 5V measurement byte 2
            Internal_Voltage_Measurement_Analog_Mux_Divider_3Px_V_Byte_3
                                                                      = 0xF2,  // Location of Internal voltage divider for 5V measurement byte 3
            External_Voltage_Measurement_Analog_Mux_Divider_5Px_V_Byte_0
                                                                      = 0xF3,  // Location of External voltage divider for 5V measurement byte 0
            External_Voltage_Measurement_Analog_Mux_Divider_5Px_V_Byte_1
                                                                      = 0xF4,  // Location of External voltage divider for 5V measurement byte 1
            External_Voltage_Measurement_Analog_Mux_Divider_5Px_V_Byte_2
                                                                      = 0xF5,  // Location of External voltage divider for 5V measurement byte 2
            External_Voltage_Measurement_Analog_Mux_Divider_5Px_V_Byte_3
                                                                      = 0xF6,  // Location of External voltage divider for 5V measurement byte 3

            /// <summary>
            /// 0xF7 to 0xF9, between the last divider byte and this location, have no named
            /// location.
            /// </summary>
            Board_Revision                                            = 0xFA
        }

        /// <summary>
        /// Binds the generic EepromMap base to 16-bit addresses and EepromLoc keys, and adds no
        /// members.
        /// </summary>
        public class EepromMap : EepromMap<UInt16, EepromLoc>
        {
        }

        #endregion

        #region EEVB1

        /// <summary>
        /// Values step by 0x20 from 0x18 to 0x78. The declared order differs from
        /// ADCGainOffsetEepromLoc, which lists ExternalVoltage second, so match these enums by name
        /// rather than by position.
        /// </summary>
        public enum ADCChannel
        {
            InternalVoltage = 0x18, // AI3
            InternalCurrent = 0x38, // AI7
            ExternalCurrent = 0x58, // AI11
            ExternalVoltage = 0x78  // AI15
        }

        public enum ADCVoltageDividerEepromLoc
        {
            /// <summary>
            /// These values equal the byte-0 addresses of the matching 4-byte divider entries in
            /// EepromLoc and must stay in step with them.
            /// </summary>
            InternalVoltageDivideByTwoMux1 = 0xE3, // 0.25X and 2.000X
            InternalVoltageDivideByTwoMux2 = 0xE7, // 0.25X and 2.000X
            InternalVoltageDivideByTwoMux3 = 0xEB, // 0.25X and 2.000X
            InternalVoltageDivideByThree = 0xEF,
            ExternalVoltageDivideByFive = 0xF3
        }

        public enum ADCGainOffsetEepromLoc
        {
            /// <summary>
            /// These are the offset addresses from EepromLoc. The gain correction sits 2 bytes
            /// higher.
            /// </summary>
            InternalVoltage = 0xD3,
            ExternalVoltage = 0xD7,
            InternalCurrent = 0xDB,
            ExternalCurrent = 0xDF
        };

        /// <summary>
        /// Implicit values: Current is 0 and Voltage is 1.
        /// </summary>
        [Serializable]
        public enum MeasureMode
        {
            Current,
            Voltage
        }

        /// <summary>
        /// Each value equals its amplification factor, so casting to int gives the multiplier, for
        /// example 50 for Gain50.
        /// </summary>
        public enum InstrumentAmplifierGain
        {
            Gain2 = 2,
            Gain5 = 5,
            Gain10 = 10,
            Gain50 = 50
        }

        /// <summary>
        /// Each setting is a single bit and Off sets none, so no two settings share a bit. The
        /// names match InstrumentAmplifierGain but the numbers differ, for example Gain10 is 0x04
        /// here and 10 there.
        /// </summary>
        public enum InstrumentAmplifierMuxChannel
        {
            // Values are mapped directly to amp_gain_ptr_position
            Off = 0x00,
            Gain2 = 0x01,
            Gain5 = 0x02,
            Gain10 = 0x04,
            Gain50 = 0x08,
            ShortPlusMinus = 0x10
        }

        /// <summary>
        /// Implicit values from 0, so inserting a member shifts every later number. The digipots
        /// and each mux family sit in consecutive runs.
        /// </summary>
        [Serializable]
        public enum I2CDevice
        {
            DUT,
            FGTM_5338,
            FGTM_Hysteresis_DAC,
            FGTM_Threshold_DAC,
            FGTMT_FPGA,
            FGTM_Counter,
            Si5338,
            Si5346,
            AnalogMux_MAX14661,
            Expander,
            Expander2,
            MCUBoardEEPROM,
            Digipot1,
            Digipot2,
            Digipot3,
            Digipot4,
            Digipot5,
            Digipot6,
            Digipot7,
            AnalogMux8To1_1,
            AnalogMux8To1_2,
            AnalogMux8To1_3,
            AnalogMux2x4To1_1,
            AnalogMux2x4To1_2,
            AnalogMux2x4To1_3,
            AnalogMux2x4To1_4,
            ADC,
            DUTBoardTemperatureSensor
        }

        /// <summary>
        /// Implicit values: Si5346 is 0 and Si5338 is 1.
        /// </summary>
        public enum EmbeddedDUT
        {
            Si5346,
            Si5338
        }

        /// <summary>
        /// Implicit numbering gives VDD_PUPD 28, MUX_CHAN_EXT 29 and MUX_CHAN_ADC4 30. Those last
        /// two have no entry in VoltageMuxInfoDictionary, so its indexer throws
        /// KeyNotFoundException for them.
        /// </summary>
        [Serializable]
        public enum VoltageMuxChannel
        {
            /// <summary>
            /// Off is 0, so the first real channel starts at 1.
            /// </summary>
            Off = 0,
            VDD_0_SENSE,
            VDD_1_SENSE,
            VDD_2_SENSE,
            VDD_3_SENSE,
            VDD_4_SENSE,
            VDD_5_SENSE,
            VDD_6_SENSE,
            VDD_7_SENSE,
            VDD_8_SENSE,
            VDD_9_SENSE,
            VDD_DUT_SENSE,
            VDD_AUX_SENSE,
            VDD_PUPD_SENSE,
            VDD_3P3V_DUT_SENSE,
            DUT_ID_SENSE,
            DC_BUS_SENSE,
            VDD_REFCLK_SENSE,
            RAIL_5V,
            RAIL_5V_AUX,
            RAIL_3P3V,
            RAIL_3P3V_DUT,
            VDD_DUT,
            VDD_AUX,
            VDD_REFCLK,
            RAIL_1P8V,
            USB_VOLTAGE,
            TRANSFORMER_VOLTAGE,
            VDD_PUPD,
            // Members that callers name, with values of their own.
            MUX_CHAN_EXT,
            MUX_CHAN_ADC4
        }

        /// <summary>
        /// VDD_9 falls on 13, so OUT1 = 14 continues the run, with VDDA 15, VDDS 16, MUX_CHAN_EXT
        /// 17, MUX_CHAN_IO_VIO 18 and OCXO_Power_Current 19. Only VDD_DUT_CORE to VDD_9 have
        /// entries in CurrentMuxInfoDictionary.
        /// </summary>
        [Serializable]
        public enum CurrentMuxChannel
        {
            /// <summary>
            /// Off is 0, so the first real current channel starts at 1.
            /// </summary>
            Off = 0,

            // 4 RevD, All RevC
            VDD_DUT_CORE,
            VDD_DUT_3P3V,
            VDD_AUX,
            VDD_0,

            // 4 RevD
            VDD_1,
            VDD_2,
            VDD_3,
            VDD_4,
            VDD_5,
            VDD_6,
            VDD_7,
            VDD_8,
            VDD_9,
            // Members that callers name, with values of their own.
            OUT1 = 14,
            VDDA,
            VDDS,
            MUX_CHAN_EXT,
            MUX_CHAN_IO_VIO,
            OCXO_Power_Current = MUX_CHAN_IO_VIO + 1
        }

        /// <summary>
        /// The first 14 members, VDD_DUT_CORE to VDD_REFCLK, are ordinals 0 to 13.
        /// R1R2_Offset_Eeprom_Address multiplies them by the block size, so their order must match
        /// the EepromLoc blocks. None is 14, VDD continues at 15, and REG_3_3 ends at 49.
        /// </summary>
        [Serializable]
        public enum RegulatorID
        {
            VDD_DUT_CORE,
            VDD_AUX,
            VDD_0,
            VDD_1,
            VDD_2,
            VDD_3,
            VDD_4,
            VDD_5,
            VDD_6,
            VDD_7,
            VDD_8,
            VDD_9,
            VDD_DUT_3P3V,
            VDD_REFCLK,
            /// <summary>
            /// None must stay last. It marks expander signals that drive no regulator.
            /// </summary>
            None,
            // Members that callers name, with values of their own.
            VDD = 15,
            VDDR,
            VDDX,
            DUTSignals,
            VDDA,
            VDDIO,
            REG_9_6,
            REG_1_8,
            REFERENCE,
            REF_CLK,
            VDDS,
            VDDO2,
            VDDO3,
            VDDO4,
            VDDO5,
            VDDO6,
            VDDO7,
            VDDO8,
            VDDO9,
            VDDO10,
            VDD12,
            // The common regulators of the Si5302 board's regulator map.
            VDD_DVDD = 36,
            VDD_SVDD,
            VDD_SVDD2,
            VDD_SVDD3,
            VDD_P3DVDD,
            VDD_P3SVDD,
            VDD_VCOPWR,
            VDD_P3VCOPWR,
            VDD_VCOPWR2,
            NC,
            VDD_P1V8,
            VDD_AUX1,
            VDD_AUX2,
            // The EEVB's fixed 3.3 V regulator (CommonEEVB1RegulatorsControl).
            REG_3_3
        }

        /// <summary>
        /// The output supplies' programmable regulators run from VDD_0 to VDD_9 in RegulatorID's
        /// order (VDDO_Regulators).
        /// </summary>
        public const RegulatorID DDO_VDD_PROGRAMMABLE_REGULATOR_MIN = RegulatorID.VDD_0;
        /// <summary>
        /// Both bounds are inclusive: ordinals 2 to 11, ten regulators. Their Output_Supply_Index
        /// in RegulatorInfoDictionary is the ordinal minus 2.
        /// </summary>
        public const RegulatorID DDO_VDD_PROGRAMMABLE_REGULATOR_MAX = RegulatorID.VDD_9;

        /// <summary>
        /// Wiring record for one regulator: its enable pin, sense channels and digipot, plus a
        /// helper that finds its EEPROM calibration slot for a preset.
        /// </summary>
        public class RegulatorInfo
        {
            public RegulatorID ID { get; internal set; }
            /// <summary>
            /// Set to 0–9 for VDD_0 to VDD_9 and null for the other four regulators.
            /// </summary>
            public int? Output_Supply_Index { get; internal set; }
            public ExpanderSignalID Expander_ID { get; internal set; }
            public VoltageMuxChannel Voltage_Sense_Channel_ID { get; internal set; }
            /// <summary>
            /// Nullable because VDD_REFCLK has no current channel.
            /// </summary>
            public CurrentMuxChannel? Current_Sense_Channel_ID { get; internal set; }
            /// <summary>
            /// True only when a current mux channel was assigned.
            /// </summary>
            public bool Has_Current_Sense { get { return Current_Sense_Channel_ID.HasValue; } }
            public I2CDevice Digipot_I2C_Device { get; internal set; }
            /// <summary>
            /// Repeats the digit of Digipot_I2C_Device, for example 3 for Digipot3.
            /// </summary>
            public int Digipot_Num { get; internal set; }
            public int Digipot_Bank { get; internal set; }

            /// <summary>
            /// Built once when the class is first used, by constructing a full
            /// RegulatorVoltageDictionary and sorting its 15 keys by enum value, from V1P62 first
            /// to V3P63 last.
            /// </summary>
            private static readonly List<RegulatorVoltageID> preset_voltage_ids_ = new RegulatorVoltageDictionary().Keys.OrderBy(k => k).ToList();

            /// <summary>
            /// Example, assuming the 1.62 V slot's StartAddress is 0x01 and Regulator_Voltages
            /// holds 15 entries: VDD_0 (ordinal 2) at V1P80 (index 2) gives 1 + 30 + 2 = 0x21,
            /// which is VDDO_0_1P80V_R1_R2_Offset. A voltage with no preset, such as V0P90, has
            /// IndexOf -1 and yields the address one below the block's first slot.
            /// </summary>
            public UInt16 R1R2_Offset_Eeprom_Address(ICommonEEVB1 eevb, RegulatorVoltageID voltage)
            {
                // The address is the 1.62 V offset slot plus one block of Regulator_Voltages.Count
                // entries per regulator, chosen by the RegulatorID ordinal, plus the voltage's
                // position among the presets. Reordering RegulatorID or RegulatorVoltageID changes
                // the computed EEPROM addresses.
                return (UInt16)(eevb.Tables.Eeprom[EepromLoc.VDD_DUT_Core_1P62V_R1_R2_Offset].StartAddress + eevb.Tables.Regulator_Voltages.Count * (int)ID + preset_voltage_ids_.IndexOf(voltage));
            }
        }

        /// <summary>
        /// Keyed by RegulatorID. It holds the 14 regulators VDD_DUT_CORE to VDD_REFCLK, while None
        /// and the later members have no entry.
        /// </summary>
        public class RegulatorInfoDictionary : Dictionary<RegulatorID, RegulatorInfo>
        {
            public RegulatorInfoDictionary()
            {
                // Each digipot drives two regulators, one per bank, 0 and 1. Output_Supply_Index
                // is null for the supplies that are not numbered outputs.
                Add(RegulatorID.VDD_DUT_CORE, null, ExpanderSignalID.VDD_DUT_EN, VoltageMuxChannel.VDD_DUT_SENSE, CurrentMuxChannel.VDD_DUT_CORE, I2CDevice.Digipot1, 1, 0);
                Add(RegulatorID.VDD_AUX, null, ExpanderSignalID.VDD_AUX_EN, VoltageMuxChannel.VDD_AUX_SENSE, CurrentMuxChannel.VDD_AUX, I2CDevice.Digipot1, 1, 1);
                // On Digipot2 to Digipot6 the even-numbered supply uses bank 1 and the odd one
                // bank 0, for example VDD_0 on bank 1 and VDD_1 on bank 0 of Digipot2.
                Add(RegulatorID.VDD_0, 0, ExpanderSignalID.VDD_0_EN, VoltageMuxChannel.VDD_0_SENSE, CurrentMuxChannel.VDD_0, I2CDevice.Digipot2, 2, 1);
                Add(RegulatorID.VDD_1, 1, ExpanderSignalID.VDD_1_EN, VoltageMuxChannel.VDD_1_SENSE, CurrentMuxChannel.VDD_1, I2CDevice.Digipot2, 2, 0);
                Add(RegulatorID.VDD_2, 2, ExpanderSignalID.VDD_2_EN, VoltageMuxChannel.VDD_2_SENSE, CurrentMuxChannel.VDD_2, I2CDevice.Digipot3, 3, 1);
                Add(RegulatorID.VDD_3, 3, ExpanderSignalID.VDD_3_EN, VoltageMuxChannel.VDD_3_SENSE, CurrentMuxChannel.VDD_3, I2CDevice.Digipot3, 3, 0);
                Add(RegulatorID.VDD_4, 4, ExpanderSignalID.VDD_4_EN, VoltageMuxChannel.VDD_4_SENSE, CurrentMuxChannel.VDD_4, I2CDevice.Digipot4, 4, 1);
                Add(RegulatorID.VDD_5, 5, ExpanderSignalID.VDD_5_EN, VoltageMuxChannel.VDD_5_SENSE, CurrentMuxChannel.VDD_5, I2CDevice.Digipot4, 4, 0);
                Add(RegulatorID.VDD_6, 6, ExpanderSignalID.VDD_6_EN, VoltageMuxChannel.VDD_6_SENSE, CurrentMuxChannel.VDD_6, I2CDevice.Digipot5, 5, 1);
                Add(RegulatorID.VDD_7, 7, ExpanderSignalID.VDD_7_EN, VoltageMuxChannel.VDD_7_SENSE, CurrentMuxChannel.VDD_7, I2CDevice.Digipot5, 5, 0);
                Add(RegulatorID.VDD_8, 8, ExpanderSignalID.VDD_8_EN, VoltageMuxChannel.VDD_8_SENSE, CurrentMuxChannel.VDD_8, I2CDevice.Digipot6, 6, 1);
                Add(RegulatorID.VDD_9, 9, ExpanderSignalID.VDD_9_EN, VoltageMuxChannel.VDD_9_SENSE, CurrentMuxChannel.VDD_9, I2CDevice.Digipot6, 6, 0);
                // VDD_REFCLK has no current sense channel, so Has_Current_Sense is false for it.
                Add(RegulatorID.VDD_REFCLK, null, ExpanderSignalID.VDD_REFCLK_EN, VoltageMuxChannel.VDD_REFCLK_SENSE, null, I2CDevice.Digipot7, 7, 1);
                // Shares Digipot7 with VDD_REFCLK and takes bank 0.
                Add(RegulatorID.VDD_DUT_3P3V, null, ExpanderSignalID.VDD_DUT_3P3V_EN, VoltageMuxChannel.VDD_3P3V_DUT_SENSE, CurrentMuxChannel.VDD_DUT_3P3V, I2CDevice.Digipot7, 7, 0);
            }

            /// <summary>
            /// Parameter order differs from the other tables: the output index comes second, and
            /// the digipot number and bank come last.
            /// </summary>
            void Add(RegulatorID regulator, int? out_supply_id, ExpanderSignalID expander, VoltageMuxChannel voltage_channel, CurrentMuxChannel? current_channel, I2CDevice digipot_device, int digipot_num, int digipot_bank)
            {
                // Indexer assignment, so a repeated regulator replaces the earlier entry instead
                // of throwing.
                this[regulator] = new RegulatorInfo { ID = regulator, Output_Supply_Index = out_supply_id, Expander_ID = expander, Voltage_Sense_Channel_ID = voltage_channel, Current_Sense_Channel_ID = current_channel, Digipot_I2C_Device = digipot_device, Digipot_Num = digipot_num, Digipot_Bank = digipot_bank };
            }
        }

        #endregion
    }
}
