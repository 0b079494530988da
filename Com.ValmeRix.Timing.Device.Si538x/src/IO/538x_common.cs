/*
 * Maps Si538x design pins to pin-mux registers and then to physical pads for each part, and adds
 * register NVM address and label helpers, baseline-import settings, GUI pin labels and a
 * bandwidth-coefficient value type. A pad lookup runs in three steps: Design_Pin_Mapping turns a
 * pin into a mux register, Part_To_Pin_Mux_Mapping turns that register into a PadID for the given
 * part, and DesignPin parses the pad name into a type and a number. Part_To_Pin_Mux_Mapping is
 * filled once, by the static constructor, from the 538x_Pin_Mux.txt table, so every lookup sees
 * that loaded table.
 */
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
    public static class Si538xPad
    {
        /// <summary>
        /// DesignPin parses these names, so every name must keep the PIO or CLK prefix, then a
        /// number, then an optional trailing B.
        /// </summary>
        public enum PadID
        {
            PIO0, PIO1, PIO2, PIO3, PIO4, PIO5, PIO6, PIO7, PIO8, PIO9, PIO10, PIO11, PIO12, PIO13, PIO14,
            PIO15, PIO16, PIO17, PIO18, CLK0, CLK1, CLK2, CLK3, CLK4, CLK5, CLK6, CLK7, CLK8, CLK9, CLK10, CLK11,
            CLK0B, CLK1B, CLK2B, CLK3B, CLK4B, CLK5B, CLK6B, CLK7B, CLK8B, CLK9B, CLK10B, CLK11B
        };
        /// <summary>
        /// The first column of each 538x_Pin_Mux.txt row is matched against these names without
        /// regard to case, and rows that match none of them are ignored.
        /// </summary>
        public enum PinMuxRegisterID 
        { 
            I2C_SEL_CONFIG, SDA_SDI_CONFIG, A1_SDO_CONFIG, SCLK_CONFIG, A0_CS_B_CONFIG, SPI_REALLYFAST,
            PDN_B_CONFIG, RSTB_CONFIG, SYNC_B_CONFIG,
            IN_SEL0_CONFIG, IN_SEL1_CONFIG,
            F_INC_CONFIG, F_DEC_CONFIG,
            CH_SEL0_CONFIG, CH_SEL1_CONFIG,
            OE0_B_CONFIG, OE1_B_CONFIG, OE2_B_CONFIG, OE3_B_CONFIG, INTR_B_CONFIG,
            S6_CONFIG, S5_CONFIG, S4_CONFIG, S3_CONFIG, S2_CONFIG, S1_CONFIG, S0_CONFIG,
            S6_ALARM_ADDR, S5_ALARM_ADDR, S4_ALARM_ADDR, S3_ALARM_ADDR, S2_ALARM_ADDR, S1_ALARM_ADDR, S0_ALARM_ADDR,
            DRV0, DRV1, DRV2, DRV3, DRV4, DRV5, DRV6, DRV7, DRV8, DRV9, DRV10, DRV11,
        };

        public class PinIDMapping
        {
            public PinIDMapping()
            { }
            public Si538xPinID Pin_ID;
            public PinMuxRegisterID Mux_ID;
        }
        /// <summary>
        /// This is a list and not a dictionary because two pins can share a register: OE and OE_0
        /// both map to OE0_B_CONFIG. Lookups take the first entry for a pin.
        /// </summary>
        public class PinIDMappingList : List<PinIDMapping>
        { 
            internal PinIDMappingList()
            {
                {
                    var mapping = this;

                    mapping.Add(Si538xPinID.A0_CS, PinMuxRegisterID.A0_CS_B_CONFIG);
                    mapping.Add(Si538xPinID.A1_SDO, PinMuxRegisterID.A1_SDO_CONFIG);
                    mapping.Add(Si538xPinID.DSPLL_SEL0, PinMuxRegisterID.CH_SEL0_CONFIG);
                    mapping.Add(Si538xPinID.DSPLL_SEL1, PinMuxRegisterID.CH_SEL1_CONFIG);
                    mapping.Add(Si538xPinID.FDEC, PinMuxRegisterID.F_DEC_CONFIG);
                    mapping.Add(Si538xPinID.FINC, PinMuxRegisterID.F_INC_CONFIG);
                    mapping.Add(Si538xPinID.I2C_SEL, PinMuxRegisterID.I2C_SEL_CONFIG);
                    mapping.Add(Si538xPinID.IN_SEL0, PinMuxRegisterID.IN_SEL0_CONFIG);
                    mapping.Add(Si538xPinID.IN_SEL1, PinMuxRegisterID.IN_SEL1_CONFIG);
                    mapping.Add(Si538xPinID.INTR, PinMuxRegisterID.INTR_B_CONFIG);
                    mapping.Add(Si538xPinID.OE, PinMuxRegisterID.OE0_B_CONFIG);
                    mapping.Add(Si538xPinID.OE_0, PinMuxRegisterID.OE0_B_CONFIG);
                    mapping.Add(Si538xPinID.OE_1, PinMuxRegisterID.OE1_B_CONFIG);
                    mapping.Add(Si538xPinID.OE_2, PinMuxRegisterID.OE2_B_CONFIG);
                    mapping.Add(Si538xPinID.OE_3, PinMuxRegisterID.OE3_B_CONFIG);
                    mapping.Add(Si538xPinID.PDN, PinMuxRegisterID.PDN_B_CONFIG);
                    mapping.Add(Si538xPinID.RST, PinMuxRegisterID.RSTB_CONFIG);
                    mapping.Add(Si538xPinID.S0, PinMuxRegisterID.S0_CONFIG);
                    mapping.Add(Si538xPinID.S1, PinMuxRegisterID.S1_CONFIG);
                    mapping.Add(Si538xPinID.S2, PinMuxRegisterID.S2_CONFIG);
                    mapping.Add(Si538xPinID.S3, PinMuxRegisterID.S3_CONFIG);
                    mapping.Add(Si538xPinID.S4, PinMuxRegisterID.S4_CONFIG);
                    mapping.Add(Si538xPinID.S5, PinMuxRegisterID.S5_CONFIG);
                    mapping.Add(Si538xPinID.SCLK, PinMuxRegisterID.SCLK_CONFIG);
                    mapping.Add(Si538xPinID.SDA_SDIO, PinMuxRegisterID.SDA_SDI_CONFIG);
                    mapping.Add(Si538xPinID.SYNC, PinMuxRegisterID.SYNC_B_CONFIG);
                }
            }
            /// <summary>
            /// This overload takes the two ids separately, so the inner call resolves to
            /// List.Add(PinIDMapping) and does not recurse.
            /// </summary>
            private void Add(Si538xPinID id, PinMuxRegisterID mux)
            {
                this.Add(new PinIDMapping() { Mux_ID = mux, Pin_ID = id });
            }
        }
        /// <summary>
        /// Holds one part's register-to-pad table. A register is absent when that part's cell in
        /// the table did not parse as a PadID.
        /// </summary>
        public class PinMuxRegisterToPadDictionary : Dictionary<PinMuxRegisterID, PadID>
        {
            public PinMuxRegisterToPadDictionary() { }
        }
        // Dictionary of part to pin dictionary

        public static readonly PinIDMappingList Design_Pin_Mapping = new PinIDMappingList();
        /// <summary>
        /// Gets a key for every header column that parses as a PartID, even if no row later adds a
        /// pad for it.
        /// </summary>
        public static readonly Dictionary<PartID, PinMuxRegisterToPadDictionary> Part_To_Pin_Mux_Mapping = new Dictionary<PartID,PinMuxRegisterToPadDictionary>();
        /// <summary>
        /// Static field initializers run first, so both collections exist before the table is
        /// loaded into Part_To_Pin_Mux_Mapping.
        /// </summary>
        static Si538xPad()
        {
            init_part_to_pin_mux_mapping();
          }
        /// <summary>
        /// Returns null for pins with no mux entry, such as the LOL and LOS pins. Otherwise it
        /// continues through the register, for example OE_1 goes to OE1_B_CONFIG and then to that
        /// part's pad.
        /// </summary>
        public static DesignPin Find_Pad(PartID part_id, Si538xPinID pin_id)
        {

            var found = Design_Pin_Mapping.FirstOrDefault(x => x.Pin_ID == pin_id);
            if (found == null)
                return null;
            return Find_Pad(part_id, found.Mux_ID);
        }
        /// <summary>
        /// An unknown part throws, while a known part without this register returns null. Each call
        /// builds a new DesignPin, so compare results with Equals and not by reference.
        /// </summary>
        public static DesignPin Find_Pad(PartID part_id, PinMuxRegisterID pin_mux_register)
        {
            if (!Part_To_Pin_Mux_Mapping.ContainsKey(part_id))
                throw new NotSupportedException("Part is not supported: " + part_id);
            if (!Part_To_Pin_Mux_Mapping[part_id].ContainsKey(pin_mux_register))
                return null;
            return new DesignPin(Part_To_Pin_Mux_Mapping[part_id][pin_mux_register]);
        }
        public enum PadType { InputOuput, Clock, ClockBar };
        /// <summary>
        /// Describes a pad as its PadID, whether it is an I/O, clock or inverted-clock pad, and the
        /// number taken from its name.
        /// </summary>
        public class DesignPin : IEquatable<DesignPin>
        {
            public readonly PadID ID;
            public readonly PadType Type;
            public readonly int Bit;
            public DesignPin(PadID id)
            {
                ID = id;
                // For example, CLK7B gives type CLK, num 7 and B, so the pad is ClockBar with Bit
                // 7. PIO12 gives InputOuput with Bit 12. The exception is thrown only for a name
                // without PIO or CLK followed by digits.
                var m = Regex.Match(id.ToString(), @"(?<type>(CLK)|(PIO))(?<num>\d+)(?<B>B)?");
                if (!m.Success)
                    throw new InvalidEnumArgumentException("Regex match failed for padid: '" + id + "'");

                // When the optional B group did not match, ${B} yields an empty string, so the pad
                // is treated as Clock.
                if (m.Result("${type}") == "PIO")
                    Type = PadType.InputOuput;
                else
                    Type = m.Result("${B}") == "B" ? PadType.ClockBar : PadType.Clock;
                Bit = int.Parse(m.Result("${num}"));
            }
            /// <summary>
            /// Picks the DIN readback field for the pad's type: PIO pads, true clock pads and B
            /// clock pads each have their own field. Bit holds the pad number within that group.
            /// </summary>
            public Si5380Field PADx_DIN_RD_Setting
            {
                get
                {
                    switch (Type)
                    {
                        case PadType.InputOuput:
                            return Si5380Field.PADPIO_DIN_RD;
                        case PadType.Clock:
                            return Si5380Field.PADCLK_DIN_RD;
                        case PadType.ClockBar:
                            return Si5380Field.PADCLKB_DIN_RD;
                        default:
                            throw new NotImplementedException();
                    }
                }
              }
            public override string ToString()
            {
                return String.Format("ID: {0}\tType: {1}\tBit:{2}\tDIN_RD_SET:{3}", ID, Type, Bit, PADx_DIN_RD_Setting);
            }

            /// <summary>
            /// Bit and Type are both derived from ID, so in practice ID alone decides equality.
            /// </summary>
            public bool Equals(DesignPin other)
            {
                if (other == null)
                    return false;
                if (other.ID != this.ID)
                    return false;
                if (other.Bit != this.Bit)
                    return false;
                if (other.Type != this.Type)
                    return false;
                return true;
            }
        }
        /// <summary>
        /// The header row names one part per column from column 1 onward, and column 0 is skipped.
        /// Each later row gives a register name, then one pad cell per part. Every row must have a
        /// cell at each recorded part column.
        /// </summary>
        static void init_part_to_pin_mux_mapping()
        {
            using (var iter = A.IBL.NL("538x_Pin_Mux.txt"))
            {
                A.CsvReader txt = new A.CsvReader(iter);
                Dictionary<PartID, int> available_columns = new Dictionary<PartID,int>();
                string[] parts = txt.NextLine();
                for (int i = 1; i < parts.Length; i++)
                {
                    var part = parts[i];
                    // A 5337D column is loaded under the 5337 PartID. If a later header resolves
                    // to the same PartID, it replaces the earlier column and its table.
                    if (String.Equals(part, "5337D", StringComparison.InvariantCultureIgnoreCase))
                        part = "5337"; // 5337D uses same pinout as 5337, which matches in the pin mux

                    PartID id;
                    // Header cells that do not parse as a PartID are ignored, so their columns are
                    // never read.
                    if (Enum.TryParse(part, true, out id))
                    {
                        available_columns[id] = i;
                        Part_To_Pin_Mux_Mapping[id] = new PinMuxRegisterToPadDictionary();
                    }
                }
                string[] fields;
                int row = 1;
                // Rows are read until NextLine returns null.
                while ((fields = txt.NextLine()) != null)
                {
                    row++;
                    PinMuxRegisterID mux_id;
                    if (Enum.TryParse(fields[0], true, out mux_id))
                    {
                        foreach (var part_id in available_columns.Keys)
                        {
                            var col = available_columns[part_id];
                            PadID pad_id;
                            // The cell is cleaned before parsing: lowercase "a" is removed and
                            // "_B" becomes "B". For example, "CLK3_B" becomes CLK3B and "PIO4a"
                            // becomes PIO4. Cells that still fail to parse leave the register
                            // unmapped for that part.
                            if (Enum.TryParse(fields[col].Replace("a", "").Replace("_B", "B"), true, out pad_id))
                                Part_To_Pin_Mux_Mapping[part_id][mux_id] = pad_id;
                        }
                    }
                }
            }
        }
    }
    [Serializable]
    public class Si538xRegmapRegister : RegmapRegister
    {
        /// <summary>
        /// Converts Addr_Int into an NVM address for the given bank. For UserFuse, banks 0 to 2 are
        /// allowed: Addr_Int - 32768 + 4005 + bank*3000, so Addr_Int 32768 with bank 1 gives 7005.
        /// For LastCustFuse, banks 0 and 1 are allowed: Addr_Int - 35763 + bank*2000, so Addr_Int
        /// 35768 with bank 0 gives 5. Any other NVM type throws.
        /// </summary>
        public uint NVMC_Addr(byte bank)
        {
            switch (NVM_Type)
            {
                case NVMType.UserFuse:
                    // bank is a byte and cannot be negative, so only the upper limit needs
                    // checking.
                    if (bank > 2)
                       throw new ArgumentOutOfRangeException("bank");

                    return (uint)(Addr_Int - 32768 + 4005 + bank * 3000 );

                case NVMType.LastCustFuse:
                    if (bank > 1)
                        throw new ArgumentOutOfRangeException("bank");
                    return (uint)(Addr_Int - 32768 - 3000 + 5 + bank * 2000);
                default:
                    throw new Exception("No NVM address. Reg is not NVM type.");

            }

        }
        /// <summary>
        /// Serialized as an XML attribute and read as the base for NVMC_Addr.
        /// </summary>
        [XmlAttribute]
        public long Addr_Int { get; set; }
    }
    [Serializable]
    public class Si538xRegmapSetting : RegmapSetting<Si538xRegmapRegister>
    {
        /// <summary>
        /// Without a part, the labels follow Si5380_A's rules.
        /// </summary>
        public override string NVM_Type_Label()
        {
            return NVM_Type_Label(PartID.Si5380_A);
        }
        /// <summary>
        /// Firmware-based parts are labelled only by access, and self-clearing settings count as
        /// RO. All other parts are labelled by NVM type, and a type not listed here throws.
        /// </summary>
        public override string NVM_Type_Label(PartID part_id)
        {
            if (Si538xUtils.Is_Firmware_Based(part_id))
            {
                if (this.Is_Read_Only || Is_Self_Clearing) return "RO";
                return "RW";
            }
            switch (NVM_Type)
            {
                case NVMType.LastCustFuse:
                    return "LCF";
                case NVMType.UserFuse:
                    return "UF";
                case NVMType.NoneVolatile:
                    return "NVM";
                case NVMType.Volatile_HID:
                    return "SEC";
                case NVMType.Volatile_User:
                    return "USR";
                default:
                    throw new Exception("No Label");

            }
        }
        /// <summary>
        /// Joins location, type and NVM labels with spaces. It uses the parameterless NVM label, so
        /// Si5380_A's rules apply whatever part is in use.
        /// </summary>
        public string Loc_Type_NVM_Label
        {
            get
            {
                return Location_Label() + " " + Type_Label(true) + " " + NVM_Type_Label();
            }
        }
    }
    public class Si538xDUTBaselineUtil : DUTBaselineUtil
    {
        public Si538xDUTBaselineUtil(object regmap_version) : base(PartFamilyID.Si538x_4x, regmap_version)
        {
        }
        /// <summary>
        /// Casts the base version object, so the constructor argument must be an
        /// Si538xRegmapRevision.
        /// </summary>
        public Si538xRegmapRevision Regmap_Version{get{return (Si538xRegmapRevision)base.Regmap_Version;}}
        /// <summary>
        /// Both folders sit under the repository top folder, in a subfolder named after the regmap
        /// revision.
        /// </summary>
        public override string Baseline_Source_Folder { get { return Path.Combine(A.IBL.Repo_Top_Dir, "DeviceManagerResources/" + Regmap_Version.ToString()); } }
        public override string Baseline_Dest_Folder { get { return Path.Combine(A.IBL.Repo_Top_Dir, "eclipse_conf/" + Regmap_Version.ToString()); } }
        public override FormatID Source_Format { get { return Regmap_Version < Si538xRegmapRevision.Device_Configuration ? FormatID.XLS : FormatID.XLS; } }

        /// <summary>
        /// Revision A sheets start at row 10 and hold part columns 7 to 21. Other revisions start
        /// at row 1, with part columns allowed up to 1000.
        /// </summary>
        protected override int XLS_Start_Row { get { return Regmap_Version == Si538xRegmapRevision.A ? 10 : 1; } }
        protected override int XLS_Setting_ID_Col { get { return 1; } }
        protected override int XLS_Part_Start_Col { get { return 7; } }
        protected override int XLS_Part_End_Col { get { return Regmap_Version == Si538xRegmapRevision.A ? 21 : 1000; } }
        protected override int Min_Baseline_ID_To_Process { get { return Si538xGlobals.Min_Baseline_ID_For_Project_Write(this.Regmap_Version); } }
        /// <summary>
        /// Device-configuration targets take no part in baseline processing.
        /// </summary>
        protected override bool Skip_Target(BaselineTarget target)
        {
            return target.Part_ID == PartID.Si538x_Device_Configuration;
        }
        /// <summary>
        /// Two target names are recognised without regard to case. Otherwise a string of the form
        /// "&lt;part&gt; SUB", "SIG" or "MAIN" sets both the part and the processor, and any other
        /// string is treated as a part name alone. The processor suffix must be uppercase and
        /// follow a single space.
        /// </summary>
        protected override BaselineTarget Parse_Target(string starget)
        {
            var target = new Si538xBaselineTarget();

            if (starget.ToLower() == "si5382nixe")
                target.Part_ID = PartID.Si5382_A;
            else if (starget.ToLower() == "si5384nixe")
                target.Part_ID = PartID.Si5384_A;
            else
            {
                var m = Regex.Match(starget, @"(?<partid>\w+) (?<proc>(SUB)|(SIG)|(MAIN))");
                if (m.Success)
                {
                    target.Part_ID = A.IBL.EK<PartID>(false, m.Result("${partid}"));
                    switch (m.Result("${proc}"))
                    {
                        case "SUB":
                            target.Processor = Com.ValmeRix.Timing.Misc.ProcessorID.Sub;
                            break;
                        case "SIG":
                            target.Processor = Com.ValmeRix.Timing.Misc.ProcessorID.Sig;
                            break;
                        case "MAIN":
                            target.Processor = Com.ValmeRix.Timing.Misc.ProcessorID.Main;
                            break;
                        default:
                            throw new NotImplementedException();
                    }
                }
                else
                    target.Part_ID = A.IBL.EK<PartID>(false, starget);
            }
            return target;
        }
    }


    public class Si538xDUTSignalDictionary : DUTSignalDictionary<Si538xPinID, Si538xDUTSignal>
    {
        /// <summary>
        /// Most pins show their enum name unchanged. Pins with a dual role get a slash label, and
        /// numbered OE and LOS pins lose the underscore, so OE_2 shows as OE2. A pin not listed
        /// here throws, so new pin IDs need a case added.
        /// </summary>
        protected override string GUI_Label(Si538xPinID id)
        {
            switch (id)
            {
                case Si538xPinID.FDEC:
                case Si538xPinID.FINC:
                case Si538xPinID.I2C_SEL:
                case Si538xPinID.IN_SEL0:
                case Si538xPinID.IN_SEL1:
                case Si538xPinID.INTR:
                case Si538xPinID.LOL:
                case Si538xPinID.LOL_A:
                case Si538xPinID.LOL_B:
                case Si538xPinID.LOL_C:
                case Si538xPinID.LOL_D:
                case Si538xPinID.LOL_T0:
                case Si538xPinID.LOL_T4:
                case Si538xPinID.OE:
                case Si538xPinID.PDN:
                case Si538xPinID.RST:
                case Si538xPinID.S0:
                case Si538xPinID.S1:
                case Si538xPinID.S2:
                case Si538xPinID.S3:
                case Si538xPinID.S4:
                case Si538xPinID.S5:
                case Si538xPinID.SCLK:
                case Si538xPinID.SYNC:
                case Si538xPinID.DSPLL_SEL0:
                case Si538xPinID.DSPLL_SEL1:
                case Si538xPinID.LOS_XAXB:
                    return id.ToString();
                case Si538xPinID.A1_SDO:
                    return "A1/SDO";
                case Si538xPinID.A0_CS:
                    return "A0/CS";
                case Si538xPinID.OE_0:
                    return "OE0";
                case Si538xPinID.OE_1:
                    return "OE1";
                case Si538xPinID.OE_2:
                    return "OE2";
                case Si538xPinID.OE_3:
                    return "OE3";
                case Si538xPinID.SDA_SDIO:
                    return "SDA/SDIO";
                case Si538xPinID.LOS_0:
                    return "LOS0";
                case Si538xPinID.LOS_1:
                    return "LOS1";
                case Si538xPinID.LOS_2:
                    return "LOS2";
                case Si538xPinID.LOS_3:
                    return "LOS3";
                case Si538xPinID.BOOTLOADER:
                    return "BOOTLOADER";
                default:
                    throw new Exception("No label has been assigned for this pin.");
            }
        }
    }

    /// <summary>
    /// Holds six byte coefficients. The indexer reads them in the order NF, NI, NIIR1, NIIR2, NICP,
    /// NIFB for indexes 0 to 5 and throws outside that range.
    /// </summary>
    [Serializable]
    public class Si538xBandwidthCoefficients
    {
        public byte NF;
        public byte NI;
        public byte NIIR1;
        public byte NIIR2;
        public byte NICP;
        public byte NIFB;

        public byte this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0:
                        return NF;
                    case 1:
                        return NI;
                    case 2:
                        return NIIR1;
                    case 3:
                        return NIIR2;
                    case 4:
                        return NICP;
                    case 5:
                        return NIFB;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
        /// <summary>
        /// Hashing and equality both work on the ToString text, so two instances with the same six
        /// values are equal and hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return this.ToString().GetHashCode();
        }
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            // Compares against the other object's ToString text. An object of another type whose
            // text happens to match would also count as equal.
            return obj.ToString() == this.ToString();
        }
        public override string ToString()
        {
            return String.Format("NF:{0},NI:{1},NIIR1:{2},NIIR2:{3},NICP:{4},NIFB:{5}", NF, NI,
                   NIIR1, NIIR2, NICP, NIFB);
        }
        /// <summary>
        /// These are static, so they are shared by every coefficient set rather than stored per
        /// instance.
        /// </summary>
        public static int Num_Settings;
        public static int Num_Bits_Each;
    }
}
