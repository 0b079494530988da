/*
 * Models a clock-chip evaluation board as seen through its MCU: it finds which board variant is
 * attached, builds the tables for that variant, powers the rails, and then handles DUT register
 * traffic and voltage and current measurements. The constructors fill Tables and call
 * Determine_Board_Info_And_Configure_Properties, which fixes the order of setup. Most
 * board-dependent choices branch on Board.Package_Type (automotive against the rest) or on
 * Board.Board_Type, both taken from the board's ID code. Register reads and writes reach the DUT
 * through the I2CDevice.DUT entry, whose address DUT_Communication_Mode_Changed swaps.
 * Non-automotive voltage readings go through Read_ADC and keep the last selected mux channel so
 * the mux is switched only on a change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Misc;
using Si5332PartID = Com.ValmeRix.Timing.Device.Misc.PartID;

namespace Com.ValmeRix.Timing.Device.Si5332.IO
{
    public partial class Si5332CEVB : CommonCEVB1WithTablesAndFourStateRegulators<Si5332CEVB, Si5332Design, Si5332CEVB.InfoTables, Si5332CEVB.BoardInfo, Si5332CEVB.I2CDevice, Si5332CEVB.RegulatorID, Si5332CEVB.RegulatorVoltageID, Si5332CEVB.RegulatorInfo, Si5332CEVB.RegulatorInfoDictionary, Si5332CEVB.VoltageMuxChannel, Si5332CEVB.VoltageMuxInfo, Si5332CEVB.MCUSignalID, Si5332PinID, Si5332DUTSignal, Si5332DUTSignalDictionary>, ISi5332EVB, ISi5332Programmer
    {
        /// <summary>
        /// Board generation derived from the board type by Board_Version;
        /// RegulatorInfo.Compatible_Boards uses it to mark which regulator entries belong to which
        /// generation.
        /// </summary>
        public enum BoardVersion
        {
            Version1,
            Version2,
        }

        /// <summary>
        /// Board variants, one per case of BoardInfo.Board_Type; ID codes 0 and 1 both resolve to
        /// Si5332_QFN_48, so there are twelve ID codes for eleven members.
        /// </summary>
        public enum BoardType
        {
            Si5332_QFN_48,
            Si5332_QFN_40,
            Si5332_QFN_32,
            Si5331_QFN_40,
            Si5332_Encapsulated_QFN_48,
            Si5332_Encapsulated_QFN_40,
            Si5332_Encapsulated_QFN_32,
            Si5357_QFN_32,
            Si5332_Automotive_QFN_48,
            Si5332_Automotive_QFN_40,
            Si5332_Automotive_QFN_32,
        }

        /// <summary>
        /// Holds the mux channel that the non-automotive Measure_Voltage path selected last, so
        /// that repeated readings of one channel skip the switch and the 75 ms settle pause.
        /// </summary>
        private class VoltageMuxState
        {
            /// <summary>
            /// Null until the first non-automotive measurement, so that first call always switches
            /// the mux.
            /// </summary>
            public VoltageMuxChannel? Last_Channel;
        }

        public static int MUX_SETTLE_TIME;

        /// <summary>
        /// One instance per board object; only Measure_Voltage reads and writes it.
        /// </summary>
        private VoltageMuxState _voltage_mux_state = new VoltageMuxState();
        /// <summary>
        /// Created in Determine_Board_Info_And_Configure_Properties, so the NVM, lock and state
        /// methods depend on construction having finished.
        /// </summary>
        private Si5332DUTHelper _dut_helper;

        /// <summary>
        /// True only for the Internal_50M_Crystal package, which BoardInfoList gives to ID codes 5,
        /// 6 and 7.
        /// </summary>
        public bool Is_Encapsulated
        {
            get { return base.Board.Package_Type == Si5332PackageSelection.Internal_50M_Crystal; }
        }

        public Si5332DUTHelper DUT_Helper
        {
            get { return _dut_helper; }
            protected set { _dut_helper = value; }
        }

        /// <summary>
        /// Casts the base MCU each time it is read; every constructor here passes an Si5332CEVBMCU,
        /// so the cast holds for boards built through them.
        /// </summary>
        public Si5332CEVBMCU MCU2
        {
            get { return (Si5332CEVBMCU)MCU; }
        }

        /// <summary>
        /// Maps the board type to its generation: the seven external-crystal and encapsulated types
        /// are Version1, while Si5357_QFN_32 and the three automotive types (ID codes 8 to 11) are
        /// Version2. The default branch only fires for a value outside the listed members.
        /// </summary>
        public BoardVersion Board_Version
        {
            get 
            {
                switch (base.Board.Board_Type)
                {
                    case BoardType.Si5332_QFN_48:
                    case BoardType.Si5332_QFN_40:
                    case BoardType.Si5332_QFN_32:
                    case BoardType.Si5331_QFN_40:
                    case BoardType.Si5332_Encapsulated_QFN_48:
                    case BoardType.Si5332_Encapsulated_QFN_40:
                    case BoardType.Si5332_Encapsulated_QFN_32:
                        return BoardVersion.Version1;
                    case BoardType.Si5357_QFN_32:
                    case BoardType.Si5332_Automotive_QFN_48:
                    case BoardType.Si5332_Automotive_QFN_40:
                    case BoardType.Si5332_Automotive_QFN_32:
                        return BoardVersion.Version2;
                    default:
                        throw new Exception(string.Format("Unknown Si5332 board type: '{0}'.", base.Board.Board_Type));
                }
            }
        }

        /// <summary>
        /// A fresh array on each read, naming the three core supplies; the power-off order below
        /// lists the same three in the same order.
        /// </summary>
        public override RegulatorID[] Regulator_Power_On_Order
        {
            get { return new RegulatorID[] { RegulatorID.VDD_A, RegulatorID.VDD_DIG, RegulatorID.VDD_XTAL, }; }
        }

        public override RegulatorID[] Regulator_Power_Off_Order
        {
            get { return new RegulatorID[] { RegulatorID.VDD_A, RegulatorID.VDD_DIG, RegulatorID.VDD_XTAL, }; }
        }

        /// <summary>
        /// The rails a caller can work with: seven on automotive boards (VDD_CORE and VDDO_0 to
        /// VDDO_5), eight on the others (the three core rails and VDDO_A to VDDO_E). A new array is
        /// built on each read.
        /// </summary>
        public RegulatorID[] Regulators
        {
            get
            {
                if (base.Board.Package_Type == Si5332PackageSelection.External_Crystal_Automotive)
                    return new RegulatorID[] { RegulatorID.VDD_CORE, RegulatorID.VDDO_0, RegulatorID.VDDO_1, RegulatorID.VDDO_2, RegulatorID.VDDO_3, RegulatorID.VDDO_4, RegulatorID.VDDO_5, };
                else
                    return new RegulatorID[] { RegulatorID.VDD_A, RegulatorID.VDD_DIG, RegulatorID.VDD_XTAL, RegulatorID.VDDO_A, RegulatorID.VDDO_B, RegulatorID.VDDO_C, RegulatorID.VDDO_D, RegulatorID.VDDO_E, };
            }
        }

        /// <summary>
        /// The mux channel the base class uses to deselect all inputs.
        /// </summary>
        protected override VoltageMuxChannel Voltage_Mux_Off_Channel_ID
        {
            get { return VoltageMuxChannel.Off; }
        }

        /// <summary>
        /// The MCU signal sampled for voltage readings; Read_ADC looks up the same ADC_IN entry to
        /// get its port and pin.
        /// </summary>
        protected override MCUSignalID Measure_Voltage_ADC_Channel
        {
            get { return MCUSignalID.ADC_IN; }
        }

        /// <summary>
        /// No I2C select line on the DUT board, in line with Supports_DUT_SPI being set false
        /// during setup.
        /// </summary>
        public override bool DUT_Board_Has_I2C_SEL
        {
            get { return false; }
        }

        /// <summary>
        /// Two address bytes only in one-byte-page I2C mode; plain I2C sends a single register
        /// byte, which is why Set_DUT_Page_And_Address and Format_Address reduce addresses to their
        /// low byte there.
        /// </summary>
        protected override int Num_Address_Bytes
        {
            get
            {
                if (DUT_Communication_Mode == DUTCommunicationMode.I2CWithOneBytePage)
                    return 2;
                else
                    return 1;
            }
        }

        /// <summary>
        /// Always throws, so any caller asking for SPI gets NotSupportedException regardless of the
        /// mode passed.
        /// </summary>
        public override void Set_DUT_To_SPI_Mode(SPIMode mode)
        {
            throw new NotSupportedException("SPI mode is not supported by this board.");
        }

        /// <summary>
        /// Bus addresses for every I2C device; the constructor is internal, so outside code cannot
        /// build one, and Determine_Board_Info_And_Configure_Properties replaces Tables.Devices
        /// with a fresh copy, which resets the DUT address to 0x6A.
        /// </summary>
        public class I2CDeviceDictionary : I2CDeviceDictionaryBase
        {
            internal I2CDeviceDictionary()
                : base()
            {
                // The DUT sits on the SMBus; the expanders and voltage muxes below sit on the I2C
                // bus.
                this.Add(I2CBus.SMBus, I2CDevice.DUT, 0x6A);
                this.Add(I2CBus.I2C, I2CDevice.Expander1, 0x21);
                this.Add(I2CBus.I2C, I2CDevice.Expander2, 0x22);
                this.Add(I2CBus.I2C, I2CDevice.VoltageMux0, 0x4C);
                this.Add(I2CBus.I2C, I2CDevice.VoltageMux1, 0x4D);
                // Same bus and address as the DUT entry, so both enum names reach the same device.
                this.Add(I2CBus.SMBus, I2CDevice.C2WI2CMux_Reg_1Byte, 0x6A);
            }
        }

        public class VoltageMuxInfo : VoltageMuxInfoBase
        {
            public VoltageMuxInfo()
                : base()
            { }
        }

        /// <summary>
        /// Regulator description adding the board generations the regulator belongs to; enable and
        /// level pins come from the expander-based base class.
        /// </summary>
        public class RegulatorInfo : Expander3PinBasedRegulatorInfoBase
        {
            /// <summary>
            /// Set for every entry right after it is added in RegulatorInfoDictionary; nothing in
            /// this class reads it.
            /// </summary>
            public IEnumerable<BoardVersion> Compatible_Boards;

            public RegulatorInfo()
                : base()
            { }

            /// <summary>
            /// Yields the selectable voltages: the three core rails (VDD_XTAL, VDD_DIG, VDD_A) stop
            /// after V1P80, while every other regulator, including VDD_CORE, falls past the switch
            /// and yields V1P80, V2P50 and V3P30 in that order.
            /// </summary>
            public override IEnumerable<RegulatorVoltageID> Levels()
            {
                switch (this.ID)
                {
                    case RegulatorID.VDD_XTAL:
                    case RegulatorID.VDD_DIG:
                    case RegulatorID.VDD_A:
                        yield return RegulatorVoltageID.V1P80;
                        yield break;
                }
                // Reached only by regulators not matched above, because yield break ends the
                // sequence for the core rails.
                yield return RegulatorVoltageID.V1P80;
                yield return RegulatorVoltageID.V2P50;
                yield return RegulatorVoltageID.V3P30;
            }
        }

        /// <summary>
        /// Adds all fifteen regulators whatever board is attached; the Version1 group (VDD_* and
        /// VDDO_A to VDDO_E) and the Version2 group (VDDO_0 to VDDO_5 and VDD_CORE) reuse the same
        /// expander lines, so only the group matching Board_Version describes the wiring of a given
        /// board.
        /// </summary>
        public class RegulatorInfoDictionary : Expander3PinBasedRegulatorInfoDictionaryBase
        {
            /// <summary>
            /// Each Add takes the regulator, its pin-side and regulator-side mux channels, the
            /// expander line that enables it, and the expander lines that select 3.3 V, 2.5 V and
            /// 1.8 V; Measure_Regulator reads the two mux channels back.
            /// </summary>
            public RegulatorInfoDictionary(Si5332CEVB cevb)
                : base(cevb)
            {
                this.Add(RegulatorID.VDD_DIG, VoltageMuxChannel.VDD_DIG_PIN, VoltageMuxChannel.VDD_DIG_REG, new RegulatorEnableExpanderInfo() { Number = 1, Port = 0, Pin = 2, }, new RegulatorVoltageLevelMultiExpanderInfo() { Number_3p3 = 1, Port_3p3 = 0, Pin_3p3 = 1, Number_2p5 = 1, Port_2p5 = 0, Pin_2p5 = 0, Number_1p8 = 2, Port_1p8 = 1, Pin_1p8 = 2, }, null);
                this[RegulatorID.VDD_DIG].Compatible_Boards = new BoardVersion[]
                {
                    BoardVersion.Version1,
                };

                this.Add(RegulatorID.VDD_A, VoltageMuxChannel.VDD_A_PIN, VoltageMuxChannel.VDD_A_REG, new RegulatorEnableExpanderInfo() { Number = 1, Port = 0, Pin = 5, }, new RegulatorVoltageLevelMultiExpanderInfo() { Number_3p3 = 1, Port_3p3 = 0, Pin_3p3 = 4, Number_2p5 = 1, Port_2p5 = 0, Pin_2p5 = 3, Number_1p8 = 2, Port_1p8 = 1, Pin_1p8 = 1, }, null);
                this[RegulatorID.VDD_A].Compatible_Boards = new BoardVersion[]
                {
                    BoardVersion.Version1,
                };

                this.Add(RegulatorID.VDD_XTAL, VoltageMuxChannel.VDD_XTAL_PIN, VoltageMuxChannel.VDD_XTAL_REG, new RegulatorEnableExpanderInfo() { Number = 1, Port = 1, Pin = 7, }, new RegulatorVoltageLevelMultiExpanderInfo() { Number_3p3 = 1, Port_3p3 = 0, Pin_3p3 = 7, Number_2p5 = 1, Port_2p5 = 0, Pin_2p5 = 6, Number_1p8 = 2, Port_1p8 = 1, Pin_1p8 = 0, }, null);
                this[RegulatorID.VDD_XTAL].Compatible_Boards = new BoardVersion[]
                {
                    BoardVersion.Version1,
                };

                this.Add(RegulatorID.VDDO_A, VoltageMuxChannel.VDDO_A_PIN, VoltageMuxChannel.VDDO_A_REG, new RegulatorEnableExpanderInfo() { Number = 1, Port = 1, Pin = 4, }, new RegulatorVoltageLevelMultiExpanderInfo() { Number_3p3 = 1, Port_3p3 = 1, Pin_3p3 = 5, Number_2p5 = 1, Port_2p5 = 1, Pin_2p5 = 6, Number_1p8 = 2, Port_1p8 = 1, Pin_1p8 = 7, }, null);
                this[RegulatorID.VDDO_A].Compatible_Boards = new BoardVersion[]
                {
                    BoardVersion.Version1,
                };

                this.Add(RegulatorID.VDDO_B, VoltageMuxChannel.VDDO_B_PIN, VoltageMuxChannel.VDDO_B_REG, new RegulatorEnableExpanderInfo() { Number = 1, Port = 1, Pin = 1, }, new RegulatorVoltageLevelMultiExpanderInfo() { Number_3p3 = 1, Port_3p3 = 1, Pin_3p3 = 2, Number_2p5 = 1, Port_2p5 = 1, Pin_2p5 = 3, Number_1p8 = 2, Port_1p8 = 1, Pin_1p8 = 6, }, null);
                this[RegulatorID.VDDO_B].Compatible_Boards = new BoardVersion[]
                {
                    BoardVersion.Version1,
                };

                this.Add(RegulatorID.VDDO_C, VoltageMuxChannel.VDDO_C_PIN, VoltageMuxChannel.VDDO_C_REG, new RegulatorEnableExpanderInfo() { Number = 2, Port = 0, Pin = 1, }, new RegulatorVoltageLevelMultiExpanderInfo() { Number_3p3 = 2, Port_3p3 = 0, Pin_3p3 = 0, Number_2p5 = 1, Port_2p5 = 1, Pin_2p5 = 0, Number_1p8 = 2, Port_1p8 = 1, Pin_1p8 = 5, }, null);
                this[RegulatorID.VDDO_C].Compatible_Boards = new BoardVersion[]
                {
                    BoardVersion.Version1,
                };

                this.Add(RegulatorID.VDDO_D, VoltageMuxChannel.VDDO_D_PIN, VoltageMuxChannel.VDDO_D_REG, new RegulatorEnableExpanderInfo() { Number = 2, Port = 0, Pin = 4, }, new RegulatorVoltageLevelMultiExpanderInfo() { Number_3p3 = 2, Port_3p3 = 0, Pin_3p3 = 3, Number_2p5 = 2, Port_2p5 = 0, Pin_2p5 = 2, Number_1p8 = 2, Port_1p8 = 1, Pin_1p8 = 4, }, null);
                this[RegulatorID.VDDO_D].Compatible_Boards = new BoardVersion[]
                {
                    BoardVersion.Version1,
                };

                this.Add(RegulatorID.VDDO_E, VoltageMuxChannel.VDDO_E_PIN, VoltageMuxChannel.VDDO_E_REG, new RegulatorEnableExpanderInfo() { Number = 2, Port = 0, Pin = 7, }, new RegulatorVoltageLevelMultiExpanderInfo() { Number_3p3 = 2, Port_3p3 = 0, Pin_3p3 = 6, Number_2p5 = 2, Port_2p5 = 0, Pin_2p5 = 5, Number_1p8 = 2, Port_1p8 = 1, Pin_1p8 = 3, }, null);
                this[RegulatorID.VDDO_E].Compatible_Boards = new BoardVersion[]
                {
                    BoardVersion.Version1,
                };

                // VDDO_0 uses exactly the enable and level lines of VDDO_A; VDDO_1 to VDDO_4
                // likewise repeat VDDO_B to VDDO_E.
                this.Add(RegulatorID.VDDO_0, VoltageMuxChannel.VDDO_0_PIN, VoltageMuxChannel.VDDO_0_REG, new RegulatorEnableExpanderInfo() { Number = 1, Port = 1, Pin = 4, }, new RegulatorVoltageLevelMultiExpanderInfo() { Number_3p3 = 1, Port_3p3 = 1, Pin_3p3 = 5, Number_2p5 = 1, Port_2p5 = 1, Pin_2p5 = 6, Number_1p8 = 2, Port_1p8 = 1, Pin_1p8 = 7, }, null);
                this[RegulatorID.VDDO_0].Compatible_Boards = new BoardVersion[]
                {
                    BoardVersion.Version2,
                };

                this.Add(RegulatorID.VDDO_1, VoltageMuxChannel.VDDO_1_PIN, VoltageMuxChannel.VDDO_1_REG, new RegulatorEnableExpanderInfo() { Number = 1, Port = 1, Pin = 1, }, new RegulatorVoltageLevelMultiExpanderInfo() { Number_3p3 = 1, Port_3p3 = 1, Pin_3p3 = 2, Number_2p5 = 1, Port_2p5 = 1, Pin_2p5 = 3, Number_1p8 = 2, Port_1p8 = 1, Pin_1p8 = 6, }, null);
                this[RegulatorID.VDDO_1].Compatible_Boards = new BoardVersion[]
                {
                    BoardVersion.Version2,
                };

                this.Add(RegulatorID.VDDO_2, VoltageMuxChannel.VDDO_2_PIN, VoltageMuxChannel.VDDO_2_REG, new RegulatorEnableExpanderInfo() { Number = 2, Port = 0, Pin = 1, }, new RegulatorVoltageLevelMultiExpanderInfo() { Number_3p3 = 2, Port_3p3 = 0, Pin_3p3 = 0, Number_2p5 = 1, Port_2p5 = 1, Pin_2p5 = 0, Number_1p8 = 2, Port_1p8 = 1, Pin_1p8 = 5, }, null);
                this[RegulatorID.VDDO_2].Compatible_Boards = new BoardVersion[]
                {
                    BoardVersion.Version2,
                };

                this.Add(RegulatorID.VDDO_3, VoltageMuxChannel.VDDO_3_PIN, VoltageMuxChannel.VDDO_3_REG, new RegulatorEnableExpanderInfo() { Number = 2, Port = 0, Pin = 4, }, new RegulatorVoltageLevelMultiExpanderInfo() { Number_3p3 = 2, Port_3p3 = 0, Pin_3p3 = 3, Number_2p5 = 2, Port_2p5 = 0, Pin_2p5 = 2, Number_1p8 = 2, Port_1p8 = 1, Pin_1p8 = 4, }, null);
                this[RegulatorID.VDDO_3].Compatible_Boards = new BoardVersion[]
                {
                    BoardVersion.Version2,
                };

                this.Add(RegulatorID.VDDO_4, VoltageMuxChannel.VDDO_4_PIN, VoltageMuxChannel.VDDO_4_REG, new RegulatorEnableExpanderInfo() { Number = 2, Port = 0, Pin = 7, }, new RegulatorVoltageLevelMultiExpanderInfo() { Number_3p3 = 2, Port_3p3 = 0, Pin_3p3 = 6, Number_2p5 = 2, Port_2p5 = 0, Pin_2p5 = 5, Number_1p8 = 2, Port_1p8 = 1, Pin_1p8 = 3, }, null);
                this[RegulatorID.VDDO_4].Compatible_Boards = new BoardVersion[]
                {
                    BoardVersion.Version2,
                };

                // VDDO_5 shares the enable, 3.3 V and 2.5 V lines of VDD_XTAL and the 1.8 V line
                // of VDD_DIG.
                this.Add(RegulatorID.VDDO_5, VoltageMuxChannel.VDDO_5_PIN, VoltageMuxChannel.VDDO_5_REG, new RegulatorEnableExpanderInfo() { Number = 1, Port = 1, Pin = 7, }, new RegulatorVoltageLevelMultiExpanderInfo() { Number_3p3 = 1, Port_3p3 = 0, Pin_3p3 = 7, Number_2p5 = 1, Port_2p5 = 0, Pin_2p5 = 6, Number_1p8 = 2, Port_1p8 = 1, Pin_1p8 = 2, }, null);
                this[RegulatorID.VDDO_5].Compatible_Boards = new BoardVersion[]
                {
                    BoardVersion.Version2,
                };

                // VDD_CORE repeats every expander line of VDD_A.
                this.Add(RegulatorID.VDD_CORE, VoltageMuxChannel.VDD_CORE_PIN, VoltageMuxChannel.VDD_CORE_REG, new RegulatorEnableExpanderInfo() { Number = 1, Port = 0, Pin = 5, }, new RegulatorVoltageLevelMultiExpanderInfo() { Number_3p3 = 1, Port_3p3 = 0, Pin_3p3 = 4, Number_2p5 = 1, Port_2p5 = 0, Pin_2p5 = 3, Number_1p8 = 2, Port_1p8 = 1, Pin_1p8 = 1, }, null);
                this[RegulatorID.VDD_CORE].Compatible_Boards = new BoardVersion[]
                {
                    BoardVersion.Version2,
                };
            }

            /// <summary>
            /// The analog supply ID for the base class: VDD_A on non-automotive boards, null on
            /// automotive ones, which have no separate analog rail in Regulators.
            /// </summary>
            public override RegulatorID? ID_VDDA
            {
                get
                {
                    if (CEVB.Board.Package_Type != Si5332PackageSelection.External_Crystal_Automotive)
                        return RegulatorID.VDD_A;
                    else
                        return null;
                }
            }

            /// <summary>
            /// The digital supply ID: VDD_CORE on automotive boards, VDD_DIG otherwise; both this
            /// getter and ID_VDDA read CEVB.Board, so they need the board to be determined first.
            /// </summary>
            public override RegulatorID? ID_VDD
            {
                get
                {
                    if (CEVB.Board.Package_Type == Si5332PackageSelection.External_Crystal_Automotive)
                        return RegulatorID.VDD_CORE;
                    else
                        return RegulatorID.VDD_DIG;
                }
            }
        }

        /// <summary>
        /// Adds the package type to the base board record and derives the board type from the ID
        /// code.
        /// </summary>
        public class BoardInfo : BoardInfoBase
        {
            Si5332PackageSelection _package_type;

            public BoardInfo()
                : base()
            { }

            /// <summary>
            /// Set by BoardInfoList.Add; the Is_Encapsulated, Regulators, mux, power-on and
            /// measurement branches all key off this value.
            /// </summary>
            public Si5332PackageSelection Package_Type
            {
                get { return this._package_type; }
                set { this._package_type = value; }
            }

            /// <summary>
            /// Decodes ID_Code into a board type. ID codes 0 and 1 both give Si5332_QFN_48, and any
            /// code above 11 throws, so a board reporting such a code fails on the first read of
            /// this property.
            /// </summary>
            public BoardType Board_Type
            {
                get
                {
                    switch (ID_Code)
                    {
                        case 0:
                        case 1:
                            return BoardType.Si5332_QFN_48;
                        case 2:
                            return BoardType.Si5332_QFN_40;
                        case 3:
                            return BoardType.Si5332_QFN_32;
                        case 4:
                            return BoardType.Si5331_QFN_40;
                        case 5:
                            return BoardType.Si5332_Encapsulated_QFN_48;
                        case 6:
                            return BoardType.Si5332_Encapsulated_QFN_40;
                        case 7:
                            return BoardType.Si5332_Encapsulated_QFN_32;
                        case 8:
                            return BoardType.Si5357_QFN_32;
                        case 9:
                            return BoardType.Si5332_Automotive_QFN_48;
                        case 10:
                            return BoardType.Si5332_Automotive_QFN_40;
                        case 11:
                            return BoardType.Si5332_Automotive_QFN_32;
                        default:
                            throw new Exception(string.Format("Unknown Si5332 board type."));
                    }
                }
            }
        }

        /// <summary>
        /// The table of known boards, one entry per ID code 0 to 11, in ascending code order; the
        /// offline constructor depends on that order when it takes the first code for a part.
        /// </summary>
        public class BoardInfoList : BoardInfoListBase
        {
            public BoardInfoList()
                : base()
            {
                // Codes 0 and 1 describe the same part, package and package type.
                Add(Si5332PartID.SI5332A, "QFN-48", (byte)0, Si5332PackageSelection.External_Crystal);
                Add(Si5332PartID.SI5332A, "QFN-48", (byte)1, Si5332PackageSelection.External_Crystal);
                Add(Si5332PartID.SI5332B, "QFN-40", (byte)2, Si5332PackageSelection.External_Crystal);
                Add(Si5332PartID.SI5332C, "QFN-32", (byte)3, Si5332PackageSelection.External_Crystal);
                Add(Si5332PartID.SI5331A, "QFN-40", (byte)4, Si5332PackageSelection.External_Crystal);

                // Codes 5 to 7 repeat the part and package of codes 1 to 3 with the
                // internal-crystal package type, which makes Is_Encapsulated true.
                Add(Si5332PartID.SI5332A, "QFN-48", (byte)5, Si5332PackageSelection.Internal_50M_Crystal);
                Add(Si5332PartID.SI5332B, "QFN-40", (byte)6, Si5332PackageSelection.Internal_50M_Crystal);
                Add(Si5332PartID.SI5332C, "QFN-32", (byte)7, Si5332PackageSelection.Internal_50M_Crystal);

                // Code 8 is the only entry for its part, so the offline constructor resolves that
                // part to code 8.
                Add(Si5332PartID.SI5357A, "QFN-32", (byte)8, Si5332PackageSelection.External_Crystal);

                // Codes 9 to 11 are the automotive variants; their package type switches the board
                // to the VDD_CORE and VDDO_0 to VDDO_5 rail set and to the automotive mux table.
                Add(Si5332PartID.SI5332A, "QFN-48", (byte)9, Si5332PackageSelection.External_Crystal_Automotive);
                Add(Si5332PartID.SI5332B, "QFN-40", (byte)10, Si5332PackageSelection.External_Crystal_Automotive);
                Add(Si5332PartID.SI5332C, "QFN-32", (byte)11, Si5332PackageSelection.External_Crystal_Automotive);
            }
            private void Add(Si5332PartID part_id, string package, byte id_code, Si5332PackageSelection package_type)
            {
                // The Board name joins the part ID's ToString() text, a hyphen, and the package
                // string.
                Do_Add(new BoardInfo()
                {
                    Part_ID = part_id,
                    Package = package,
                    Board = part_id.ToString() + "-" + package,
                    ID_Code = (byte)id_code,
                    Package_Type = package_type,
                });
            }
        }

        /// <summary>
        /// Keys of I2CDeviceDictionary; the DUT entry is the one whose address
        /// DUT_Communication_Mode_Changed rewrites.
        /// </summary>
        [Serializable]
        public enum I2CDevice
        {
            DUT,
            VoltageMux0,
            VoltageMux1,
            Expander1,
            Expander2,
            // The DUT's one-byte register entry over the C2-wire I2C mux (the NVM lock button points it at 0x6A).
            C2WI2CMux_Reg_1Byte,
        }

        /// <summary>
        /// Keys for regulators; the first eight belong to Version1 boards and VDD_CORE through
        /// VDDO_5 to Version2 boards, matching Compatible_Boards.
        /// </summary>
        [Serializable]
        public enum RegulatorID
        {
            VDD_XTAL,
            VDD_DIG,
            VDD_A,
            VDDO_A,
            VDDO_B,
            VDDO_C,
            VDDO_D,
            VDDO_E,
            VDD_CORE,
            VDDO_0,
            VDDO_1,
            VDDO_2,
            VDDO_3,
            VDDO_4,
            VDDO_5,
        }

        /// <summary>
        /// Selectable regulator voltages, read by RegulatorInfo.Levels and by the current
        /// correction in Measure_Regulator.
        /// </summary>
        [Serializable]
        public enum RegulatorVoltageID
        {
            V1P80,
            V2P50,
            V3P30,
        }

        /// <summary>
        /// Each supply has a _REG and a _PIN channel; Configure_Voltage_Muxes places _REG channels
        /// on VoltageMux0 and _PIN channels on VoltageMux1.
        /// </summary>
        [Serializable]
        public enum VoltageMuxChannel
        {
            Off,
            VDD_XTAL_REG,
            VDD_DIG_REG,
            VDD_A_REG,
            VDDO_A_REG,
            VDDO_B_REG,
            VDDO_C_REG,
            VDDO_D_REG,
            VDDO_E_REG,
            VDD_XTAL_PIN,
            VDD_DIG_PIN,
            VDD_A_PIN,
            VDDO_A_PIN,
            VDDO_B_PIN,
            VDDO_C_PIN,
            VDDO_D_PIN,
            VDDO_E_PIN,
            VDD_CORE_REG,
            VDDO_0_REG,
            VDDO_1_REG,
            VDDO_2_REG,
            VDDO_3_REG,
            VDDO_4_REG,
            VDDO_5_REG,
            VDD_CORE_PIN,
            VDDO_0_PIN,
            VDDO_1_PIN,
            VDDO_2_PIN,
            VDDO_3_PIN,
            VDDO_4_PIN,
            VDDO_5_PIN,
        }
        /// <summary>
        /// MCU signal names; MCUSignalDictionary assigns each one an MCU port and pin.
        /// </summary>
        [Serializable]
        public enum MCUSignalID
        {
            ID0,
            ID1,
            ID2,
            ID3,
            ID4,
            ID5,
            I2C_DUT_ENB,
            IN1_ENB,
            IN2_ENB,
            IN1,
            IN2,
            SCLK,
            SDA,
            ADC_IN,
        }
        /// <summary>
        /// Maps each MCU signal to a port and pin pair, for example ADC_IN to port 4, pin 3, which
        /// Read_ADC passes to the MCU when sampling.
        /// </summary>
        public class MCUSignalDictionary : MCUSignalDictionaryBase
        {
            public MCUSignalDictionary()
            {
                this.Add(MCUSignalID.ID0, 1, 6);
                this.Add(MCUSignalID.ID1, 1, 7);
                this.Add(MCUSignalID.ID2, 4, 0);
                this.Add(MCUSignalID.ID3, 4, 1);
                this.Add(MCUSignalID.ID4, 4, 2);
                this.Add(MCUSignalID.ADC_IN, 4, 3);
                this.Add(MCUSignalID.ID5, 4, 4);

                this.Add(MCUSignalID.I2C_DUT_ENB, 2, 1);
                this.Add(MCUSignalID.IN1_ENB, 2, 2);
                this.Add(MCUSignalID.IN2_ENB, 2, 0);

                this.Add(MCUSignalID.IN1, 3, 0);
                this.Add(MCUSignalID.IN2, 3, 2);

                this.Add(MCUSignalID.SCLK, 1, 2);
                this.Add(MCUSignalID.SDA, 1, 3);
            }
        }

        /// <summary>
        /// Builds the static tables at construction; Voltage_Muxes and Regulators are filled later
        /// because they depend on the detected board, and Devices is replaced then as well.
        /// </summary>
        public class InfoTables : CEVBInfoTables
        {
            public InfoTables()
                : base()
            {
                DUT_Signals = new Si5332DUTSignalDictionary();
                MCU_Signals = new MCUSignalDictionary();
                Regulator_Voltages = new RegulatorVoltageDictionary();
                Boards = new BoardInfoList();
                Devices = new I2CDeviceDictionary();
            }
        }

        /// <summary>
        /// Performs board setup in an order each step depends on: communication settings first,
        /// then Determine_Board so Board is known, then DUT signals, tables and muxes that branch
        /// on the board type, then expanders, regulator polarity, power-on and a first voltage
        /// reading. board_id is null from the MCU-only constructor and the part's first ID code
        /// from the offline constructor.
        /// </summary>
        private void Determine_Board_Info_And_Configure_Properties(byte? board_id)
        {
            EventLogger.Log_Debug("Configuring evaluation board '{0}'.", MCU_Board_Serial_Number);

            // The DUT address is fixed at 0x6A, matching the DUT entry in I2CDeviceDictionary and
            // the helper created below.
            Forced_DUT_I2C_Address = 0x6A;

            DUT_Helper = new Si5332DUTHelper(this, 0x6A, I2CBus.SMBus);
            // The backing fields are assigned directly rather than through the property, so
            // DUT_Communication_Mode_Changed does not run during setup and the saved address stays
            // at its constructor value.
            _DUT_Communication_Mode = DUTCommunicationMode.I2C;
            _DUT_Command_Mode = DUTCommandMode.NeedsHighBytePriorToLowByte;

            Supports_DUT_Mode_Config = false;

            Supports_DUT_SPI = false;

            Supports_DUT_C1 = false;

            Supports_DUT_C2OverI2C = true;

            Set_I2C_Speed(I2CSpeed.Highest);

            // Everything after this call reads Board, so it has to run before any of the
            // board-dependent steps.
            Determine_Board(board_id);
            Part_ID = Part_ID_Or_Fallback = Board.Part_ID;
            // Adds the per-package input signals to the dictionary created in InfoTables before
            // the base class configures DUT signals two steps later.
            Configure_DUT_Signals(Tables.DUT_Signals);
            // Fresh mux and device tables; Configure_Voltage_Muxes fills this empty mux table, and
            // the new device table puts the DUT address back to 0x6A.
            Tables.Voltage_Muxes = new VoltageMuxInfoDictionary();
            Tables.Devices = new I2CDeviceDictionary();
            // The regulator dictionary receives this board so its ID_VDDA and ID_VDD getters can
            // read the package type.
            Tables.Regulators = new RegulatorInfoDictionary(this);
            Configure_Voltage_Muxes();
            base.Configure_DUT_Signals();
            Configure_Expanders();
            // Runs after Configure_Expanders and before power-on, so the changed enable polarity
            // is in place when the regulators are first switched on.
            Configure_Voltage_Regulators(Tables.Regulators);
            Power_On_Voltage_Regulators();
            // Takes one reading of the core regulator channel for the detected rail family; on
            // non-automotive boards this also primes the ADC and records the selected mux channel.
            if (Board.Package_Type == Si5332PackageSelection.External_Crystal_Automotive)
                Measure_Voltage(VoltageMuxChannel.VDD_CORE_REG);
            else
                Measure_Voltage(VoltageMuxChannel.VDD_A_REG);
        }

        /// <summary>
        /// Sets every rail of the detected family to 3.3 V and enables it, without a pause per
        /// rail, then waits once for the settle time. Rails of the other family are left untouched.
        /// </summary>
        private void Power_On_Voltage_Regulators()
        {
            if (Board.Package_Type == Si5332PackageSelection.External_Crystal_Automotive)
            {
                Set_Voltage_Regulator_Level(RegulatorID.VDD_CORE, RegulatorVoltageID.V3P30, true, false);
                Set_Voltage_Regulator_Level(RegulatorID.VDDO_0, RegulatorVoltageID.V3P30, true, false);
                Set_Voltage_Regulator_Level(RegulatorID.VDDO_1, RegulatorVoltageID.V3P30, true, false);
                Set_Voltage_Regulator_Level(RegulatorID.VDDO_2, RegulatorVoltageID.V3P30, true, false);
                Set_Voltage_Regulator_Level(RegulatorID.VDDO_3, RegulatorVoltageID.V3P30, true, false);
                Set_Voltage_Regulator_Level(RegulatorID.VDDO_4, RegulatorVoltageID.V3P30, true, false);
                Set_Voltage_Regulator_Level(RegulatorID.VDDO_5, RegulatorVoltageID.V3P30, true, false);
            }
            else
            {
                Set_Voltage_Regulator_Level(RegulatorID.VDD_A, RegulatorVoltageID.V3P30, true, false);
                Set_Voltage_Regulator_Level(RegulatorID.VDD_DIG, RegulatorVoltageID.V3P30, true, false);
                Set_Voltage_Regulator_Level(RegulatorID.VDD_XTAL, RegulatorVoltageID.V3P30, true, false);
                Set_Voltage_Regulator_Level(RegulatorID.VDDO_A, RegulatorVoltageID.V3P30, true, false);
                Set_Voltage_Regulator_Level(RegulatorID.VDDO_B, RegulatorVoltageID.V3P30, true, false);
                Set_Voltage_Regulator_Level(RegulatorID.VDDO_C, RegulatorVoltageID.V3P30, true, false);
                Set_Voltage_Regulator_Level(RegulatorID.VDDO_D, RegulatorVoltageID.V3P30, true, false);
                Set_Voltage_Regulator_Level(RegulatorID.VDDO_E, RegulatorVoltageID.V3P30, true, false);
            }
            // Only the wait sits in the try, so an exception from setting a regulator still
            // reaches the caller, while an exception from the sleep is logged and setup continues.
            try
            {
                System.Threading.Thread.Sleep(Regulator_Settle_Time(true));
            }
            catch (Exception ex)
            {
                //  the message is useful for us, but not the end user
                EventLogger.Log("Exception while trying to power on voltage regulators: '{0}'.", ex.Message);
            }
        }

        /// <summary>
        /// Fills Tables.Voltage_Muxes with one of two channel sets; channels of the other rail
        /// family get no mux entry.
        /// </summary>
        private void Configure_Voltage_Muxes()
        {
            if (Board.Package_Type == Si5332PackageSelection.External_Crystal_Automotive)
                Configure_Voltage_Muxes1();
            else
                Configure_Voltage_Muxes2();
        }

        /// <summary>
        /// Automotive table: channels 1 to 7 on each mux, with the regulator side on VoltageMux0
        /// and the pin side on VoltageMux1, in the order VDDO_0 to VDDO_5 and then VDD_CORE.
        /// </summary>
        private void Configure_Voltage_Muxes1()
        {
            Tables.Voltage_Muxes.Add(VoltageMuxChannel.VDDO_0_REG, I2CDevice.VoltageMux0, 1);
            Tables.Voltage_Muxes.Add(VoltageMuxChannel.VDDO_1_REG, I2CDevice.VoltageMux0, 2);
            Tables.Voltage_Muxes.Add(VoltageMuxChannel.VDDO_2_REG, I2CDevice.VoltageMux0, 3);
            Tables.Voltage_Muxes.Add(VoltageMuxChannel.VDDO_3_REG, I2CDevice.VoltageMux0, 4);
            Tables.Voltage_Muxes.Add(VoltageMuxChannel.VDDO_4_REG, I2CDevice.VoltageMux0, 5);
            Tables.Voltage_Muxes.Add(VoltageMuxChannel.VDDO_5_REG, I2CDevice.VoltageMux0, 6);
            Tables.Voltage_Muxes.Add(VoltageMuxChannel.VDD_CORE_REG, I2CDevice.VoltageMux0, 7);

            Tables.Voltage_Muxes.Add(VoltageMuxChannel.VDDO_0_PIN, I2CDevice.VoltageMux1, 1);
            Tables.Voltage_Muxes.Add(VoltageMuxChannel.VDDO_1_PIN, I2CDevice.VoltageMux1, 2);
            Tables.Voltage_Muxes.Add(VoltageMuxChannel.VDDO_2_PIN, I2CDevice.VoltageMux1, 3);
            Tables.Voltage_Muxes.Add(VoltageMuxChannel.VDDO_3_PIN, I2CDevice.VoltageMux1, 4);
            Tables.Voltage_Muxes.Add(VoltageMuxChannel.VDDO_4_PIN, I2CDevice.VoltageMux1, 5);
            Tables.Voltage_Muxes.Add(VoltageMuxChannel.VDDO_5_PIN, I2CDevice.VoltageMux1, 6);
            Tables.Voltage_Muxes.Add(VoltageMuxChannel.VDD_CORE_PIN, I2CDevice.VoltageMux1, 7);
        }

        /// <summary>
        /// Non-automotive table: channels 1 to 8 on each mux, with VDDO_A to VDDO_E, then VDD_XTAL,
        /// VDD_A and VDD_DIG, again regulator side on VoltageMux0 and pin side on VoltageMux1.
        /// </summary>
        private void Configure_Voltage_Muxes2()
        {
            Tables.Voltage_Muxes.Add(VoltageMuxChannel.VDDO_A_REG, I2CDevice.VoltageMux0, 1);
            Tables.Voltage_Muxes.Add(VoltageMuxChannel.VDDO_B_REG, I2CDevice.VoltageMux0, 2);
            Tables.Voltage_Muxes.Add(VoltageMuxChannel.VDDO_C_REG, I2CDevice.VoltageMux0, 3);
            Tables.Voltage_Muxes.Add(VoltageMuxChannel.VDDO_D_REG, I2CDevice.VoltageMux0, 4);
            Tables.Voltage_Muxes.Add(VoltageMuxChannel.VDDO_E_REG, I2CDevice.VoltageMux0, 5);
            Tables.Voltage_Muxes.Add(VoltageMuxChannel.VDD_XTAL_REG, I2CDevice.VoltageMux0, 6);
            Tables.Voltage_Muxes.Add(VoltageMuxChannel.VDD_A_REG, I2CDevice.VoltageMux0, 7);
            Tables.Voltage_Muxes.Add(VoltageMuxChannel.VDD_DIG_REG, I2CDevice.VoltageMux0, 8);

            Tables.Voltage_Muxes.Add(VoltageMuxChannel.VDDO_A_PIN, I2CDevice.VoltageMux1, 1);
            Tables.Voltage_Muxes.Add(VoltageMuxChannel.VDDO_B_PIN, I2CDevice.VoltageMux1, 2);
            Tables.Voltage_Muxes.Add(VoltageMuxChannel.VDDO_C_PIN, I2CDevice.VoltageMux1, 3);
            Tables.Voltage_Muxes.Add(VoltageMuxChannel.VDDO_D_PIN, I2CDevice.VoltageMux1, 4);
            Tables.Voltage_Muxes.Add(VoltageMuxChannel.VDDO_E_PIN, I2CDevice.VoltageMux1, 5);
            Tables.Voltage_Muxes.Add(VoltageMuxChannel.VDD_XTAL_PIN, I2CDevice.VoltageMux1, 6);
            Tables.Voltage_Muxes.Add(VoltageMuxChannel.VDD_A_PIN, I2CDevice.VoltageMux1, 7);
            Tables.Voltage_Muxes.Add(VoltageMuxChannel.VDD_DIG_PIN, I2CDevice.VoltageMux1, 8);
        }

        /// <summary>
        /// Only the two 48-pin non-automotive board types change anything: VDDO_A, VDDO_B and
        /// VDDO_C get Active_High set to true; every other board keeps whatever polarity the base
        /// class configured.
        /// </summary>
        private void Configure_Voltage_Regulators(RegulatorInfoDictionary regulators)
        {
            if (Board.Board_Type == BoardType.Si5332_QFN_48 || Board.Board_Type == BoardType.Si5332_Encapsulated_QFN_48)
            {
                // Invert the polarity of the enable bit for VDDO A, B, C
                regulators[RegulatorID.VDDO_A].Enable_Expander.Active_High = true;
                regulators[RegulatorID.VDDO_B].Enable_Expander.Active_High = true;
                regulators[RegulatorID.VDDO_C].Enable_Expander.Active_High = true;
            }
        }

        /// <summary>
        /// Adds the DUT input signals wired for the package size: seven inputs on 48-pin and 40-pin
        /// boards and five on 32-pin boards. Every BoardType member has a case, so each listed
        /// board gets its inputs.
        /// </summary>
        private void Configure_DUT_Signals(Si5332DUTSignalDictionary signals)
        {
            switch (base.Board.Board_Type)
            {
                case BoardType.Si5332_QFN_48:
                case BoardType.Si5332_Encapsulated_QFN_48:
                case BoardType.Si5332_Automotive_QFN_48:
                    // INPUT1 is added with the same arguments on all three package sizes; the
                    // 48-pin set then uses consecutive entries on MCU port 2 and a last one on
                    // port 3.
                    signals.Add(Si5332PinID.INPUT1, "Input1", "", 2, 2, 36, 0, SignalDirection.Input, LogicMode.Active_High, GPOMode.PushPull);
                    signals.Add(Si5332PinID.INPUT2, "Input2", "", 2, 3, 35, 0, SignalDirection.Input, LogicMode.Active_High, GPOMode.PushPull);
                    signals.Add(Si5332PinID.INPUT3, "Input3", "", 2, 4, 34, 0, SignalDirection.Input, LogicMode.Active_High, GPOMode.PushPull);
                    signals.Add(Si5332PinID.INPUT4, "Input4", "", 2, 5, 33, 0, SignalDirection.Input, LogicMode.Active_High, GPOMode.PushPull);
                    signals.Add(Si5332PinID.INPUT5, "Input5", "", 2, 6, 32, 0, SignalDirection.Input, LogicMode.Active_High, GPOMode.PushPull);
                    signals.Add(Si5332PinID.INPUT6, "Input6", "", 2, 7, 31, 0, SignalDirection.Input, LogicMode.Active_High, GPOMode.PushPull);
                    signals.Add(Si5332PinID.INPUT7, "Input7", "", 3, 0, 30, 0, SignalDirection.Input, LogicMode.Active_High, GPOMode.PushPull);
                    break;

                case BoardType.Si5332_QFN_40:
                case BoardType.Si5331_QFN_40:
                case BoardType.Si5332_Encapsulated_QFN_40:
                case BoardType.Si5332_Automotive_QFN_40:
                    // The 40-pin set keeps INPUT1, INPUT6 and INPUT7 as on the 48-pin board and
                    // moves INPUT2 and INPUT5 onto port 3.
                    signals.Add(Si5332PinID.INPUT1, "Input1", "", 2, 2, 36, 0, SignalDirection.Input, LogicMode.Active_High, GPOMode.PushPull);
                    signals.Add(Si5332PinID.INPUT2, "Input2", "", 3, 1, 29, 0, SignalDirection.Input, LogicMode.Active_High, GPOMode.PushPull);
                    signals.Add(Si5332PinID.INPUT3, "Input3", "", 2, 5, 33, 0, SignalDirection.Input, LogicMode.Active_High, GPOMode.PushPull);
                    signals.Add(Si5332PinID.INPUT4, "Input4", "", 2, 6, 32, 0, SignalDirection.Input, LogicMode.Active_High, GPOMode.PushPull);
                    signals.Add(Si5332PinID.INPUT5, "Input5", "", 3, 2, 28, 0, SignalDirection.Input, LogicMode.Active_High, GPOMode.PushPull);
                    signals.Add(Si5332PinID.INPUT6, "Input6", "", 2, 7, 31, 0, SignalDirection.Input, LogicMode.Active_High, GPOMode.PushPull);
                    signals.Add(Si5332PinID.INPUT7, "Input7", "", 3, 0, 30, 0, SignalDirection.Input, LogicMode.Active_High, GPOMode.PushPull);
                    break;

                case BoardType.Si5332_QFN_32:
                case BoardType.Si5332_Encapsulated_QFN_32:
                case BoardType.Si5357_QFN_32:
                case BoardType.Si5332_Automotive_QFN_32:
                    // The 32-pin set reuses the 48-pin INPUT1, INPUT4, INPUT5, INPUT6 and INPUT7
                    // wiring as INPUT1 to INPUT5.
                    signals.Add(Si5332PinID.INPUT1, "Input1", "", 2, 2, 36, 0, SignalDirection.Input, LogicMode.Active_High, GPOMode.PushPull);
                    signals.Add(Si5332PinID.INPUT2, "Input2", "", 2, 5, 33, 0, SignalDirection.Input, LogicMode.Active_High, GPOMode.PushPull);
                    signals.Add(Si5332PinID.INPUT3, "Input3", "", 2, 6, 32, 0, SignalDirection.Input, LogicMode.Active_High, GPOMode.PushPull);
                    signals.Add(Si5332PinID.INPUT4, "Input4", "", 2, 7, 31, 0, SignalDirection.Input, LogicMode.Active_High, GPOMode.PushPull);
                    signals.Add(Si5332PinID.INPUT5, "Input5", "", 3, 0, 30, 0, SignalDirection.Input, LogicMode.Active_High, GPOMode.PushPull);
                    break;
            }
        }

        /// <summary>
        /// Entering one-byte-page I2C mode saves the current DUT address and sets 0x6A; switching
        /// to any other mode writes the saved value back. Because the constructors start the saved
        /// value at 0x6A, a restore without an earlier save also yields 0x6A.
        /// </summary>
        protected override void DUT_Communication_Mode_Changed(DUTCommunicationMode old_mode)
        {
            if (DUT_Communication_Mode == DUTCommunicationMode.I2CWithOneBytePage)
            {
                // Saved before it is overwritten so the next change to another mode can put it
                // back.
                _prev_dut_address = Tables.Devices[I2CDevice.DUT].Address;
                Tables.Devices[I2CDevice.DUT].Address = 0x6A;
            }
            else
            {
                Tables.Devices[I2CDevice.DUT].Address = _prev_dut_address;
            }
            // Runs after the address is updated, so the helper sees the new mode with the matching
            // address in place.
            DUT_Helper.DUT_Communication_Mode_Changed(old_mode, DUT_Communication_Mode);
        }

        /// <summary>
        /// In plain I2C mode, addresses 0x4000 to 0x40FF are reduced to their low byte and sent as
        /// a single register byte. For example, 0x4012 becomes 0x12, written when write_reg_byte is
        /// true and returned either way. Other addresses and other modes use the base paging.
        /// </summary>
        protected override byte Set_DUT_Page_And_Address(uint address, bool write_reg_byte)
        {
            if (DUT_Communication_Mode == DUTCommunicationMode.I2C)
            {
                if (address >= 0x4000 && address <= 0x40FF)
                {
                    address -= 0x4000;
                    if (write_reg_byte)
                        DUT_I2C_Write((byte)address);
                    return (byte)address;
                }
            }
            return base.Set_DUT_Page_And_Address(address, write_reg_byte);
        }

        /// <summary>
        /// Outside one-byte-page mode only the low byte is shown, so 0x4012 is formatted as 0x12,
        /// which matches the byte that Set_DUT_Page_And_Address sends.
        /// </summary>
        protected override string Format_Address(uint address)
        {
            if (DUT_Communication_Mode != DUTCommunicationMode.I2CWithOneBytePage)
                address &= 0xFF;
            return base.Format_Address(address);
        }

        /// <summary>
        /// All DUT traffic goes to the I2CDevice.DUT entry, so it follows the address that
        /// DUT_Communication_Mode_Changed sets.
        /// </summary>
        protected override void DUT_I2C_Write(params byte[] data)
        {
            base.I2C_Write(I2CDevice.DUT, data);
        }
        protected override byte[] DUT_I2C_Read(byte num_bytes)
        {
            return base.I2C_Read(I2CDevice.DUT, num_bytes);
        }

        /// <summary>
        /// The NVM, lock and state operations below all pass straight through to DUT_Helper.
        /// </summary>
        public void Unlock_NVM()
        {
            DUT_Helper.Unlock_NVM();
        }

        public void Unlock_Part()
        {
            DUT_Helper.Unlock_Part();
        }

        public void Lock_Part()
        {
            DUT_Helper.Lock_Part();
        }

        public void Change_DUT_State(Si5332DUTState state)
        {
            DUT_Helper.Change_DUT_State(state);
        }


        /// <summary>
        /// Cycles only VDD_A and then VDD_DIG, each off and straight back on; the other rails, and
        /// on automotive boards VDD_CORE, are not touched.
        /// </summary>
        public void DUT_Power_Cycle()
        {
            Set_Voltage_Regulator_Enable(RegulatorID.VDD_A, false, true);
            Set_Voltage_Regulator_Enable(RegulatorID.VDD_A, true, true);
            Set_Voltage_Regulator_Enable(RegulatorID.VDD_DIG, false, true);
            Set_Voltage_Regulator_Enable(RegulatorID.VDD_DIG, true, true);
        }

        /// <summary>
        /// Sets a regulator's level, then enables or disables it according to enable_after_set, and
        /// optionally waits the settle time. Fixed-voltage regulators throw ArgumentException
        /// before any hardware change. The body runs inside Run_And_Log_Void, which receives an
        /// empty message when Fast_Mode is above zero.
        /// </summary>
        public override void Set_Voltage_Regulator_Level(RegulatorID regulator_id, RegulatorVoltageID voltage, bool enable_after_set = true, bool pause_for_settle_time = false)
        {
            // With Fast_Mode above zero the string is never formatted; the same pattern recurs in
            // the measurement methods below.
            string log_message = Fast_Mode > 0 ? "" : string.Format("Set Voltage Regulator|{0}|{1}", regulator_id, voltage);
            Run_And_Log_Void(log_message, () =>
            {
                RegulatorInfo regulator = Tables.Regulators[regulator_id];
                if (regulator.Is_Fixed_Voltage)
                    throw new ArgumentException(regulator_id.ToString() + " is a fixed voltage regulator.");
                Do_Set_Voltage_Regulator_Level(regulator, voltage);
                // The enable call passes false as its last argument, so the only pause this method
                // takes is the optional one below.
                if (enable_after_set)
                    Set_Voltage_Regulator_Enable(regulator_id, true, false);
                else
                    Set_Voltage_Regulator_Enable(regulator_id, false, false);
                if (pause_for_settle_time)
                    Pause(Regulator_Settle_Time(true), "Power-On Settle Time");
            });
        }

        /// <summary>
        /// Returns one of two fixed factors chosen by package type; channel_id does not affect the
        /// result.
        /// </summary>
        protected override double Measure_Voltage_Scaler(VoltageMuxChannel channel_id)
        {
            if (base.Board.Package_Type != Si5332PackageSelection.External_Crystal_Automotive)
                return 0.005064418377321603;
            else
                return 0.004731182795698925;
        }

        /// <summary>
        /// Automotive boards hand the whole reading to the base class and return at once. Other
        /// boards select the mux channel only if it changed, average five ADC results, and convert
        /// the average to volts rounded to three decimals.
        /// </summary>
        public override double Measure_Voltage(VoltageMuxChannel channel)
        {
            if (base.Board.Package_Type == Si5332PackageSelection.External_Crystal_Automotive)
                return base.Measure_Voltage(channel);
            string log_message = Fast_Mode > 0 ? "" : string.Format("Measure Voltage|{0}", channel);
            return Run_And_Log_And_Return<double>(log_message, () =>
            {
                // A change of channel, including the first call while Last_Channel is null,
                // switches the mux and pauses 75 ms; repeated readings on the same channel skip
                // both.
                if (channel != _voltage_mux_state.Last_Channel)
                {
                    Set_Voltage_Mux(channel);
                    Pause(75, "Voltage Mux Settle Time");
                }
                double adc_value = 0;
                // Five calls to Read_ADC, each asking for 80 samples, are summed and then divided
                // by five.
                int num_samples = 5;
                for (int i = 0; i < num_samples; ++i)
                    adc_value += Read_ADC(80);
                adc_value /= num_samples;

                // Recorded only after the samples are taken, so an exception during sampling
                // leaves the earlier channel as the last one.
                _voltage_mux_state.Last_Channel = channel;

                double adjusted_scaler = 1d;
                if (base.Board.Package_Type == Si5332PackageSelection.External_Crystal_Automotive)
                    adjusted_scaler = 4.84;
                else
                    adjusted_scaler = 5.1809;
                // Converts the averaged count to volts. Example on a non-automotive board: an
                // average of 600 gives 600 × 5.1809 / 1023 = 3.0387, returned as 3.039.
                return Math.Round((adc_value * adjusted_scaler) / 1023d, 3);
            });
        }

        /// <summary>
        /// Returns the midpoint of the smallest and largest of num_samples ADC readings. The first
        /// call on a board first takes and discards a 50-sample read and pauses 250 ms; later calls
        /// skip that.
        /// </summary>
        public double Read_ADC(byte num_samples)
        {
            string log_message = Fast_Mode > 0 ? "" : string.Format("Read ADC|{0}", num_samples);
            return Run_And_Log_And_Return<uint>(log_message, () =>
            {
                MCUSignal adc_signal = Tables.MCU_Signals[MCUSignalID.ADC_IN];
                // The flag is set before the pause, so the priming read happens once per board
                // object even if the pause is interrupted.
                if (!_adc_settled)
                {
                    MCU2.Read_ADC_Values(adc_signal.Port, adc_signal.Pin, 50);
                    _adc_settled = true;
                    Pause(250, "ADC Settle Time");
                }
                uint[] values = MCU2.Read_ADC_Values(adc_signal.Port, adc_signal.Pin, num_samples);
                uint min = values.Min();
                uint max = values.Max();
                // Integer division truncates: readings with minimum 511 and maximum 514 give 1025
                // / 2 = 512.
                return ((uint)min + (uint)max) / 2;
            });
        }
        /// <summary>
        /// False until Read_ADC has done its priming read.
        /// </summary>
        private bool _adc_settled;


        /// <summary>
        /// Measures a regulator's regulator-side and pin-side voltages and derives current and
        /// power from them. Current is the absolute difference divided by a sense resistance, less
        /// a correction chosen by regulator and set level; power is the regulator voltage times
        /// that rounded current.
        /// </summary>
        public override RegulatorMeasurement Measure_Regulator(RegulatorID regulator_id)
        {
            string log_message = Fast_Mode > 0 ? "" : string.Format("Measure Regulator|{0}", regulator_id);
            return Run_And_Log_And_Return<RegulatorMeasurement>(log_message, () =>
            {
                RegulatorInfo regulator = Tables.Regulators[regulator_id];
                // Two Measure_Voltage calls on different channels, so on non-automotive boards
                // each Measure_Regulator call switches the mux and waits twice.
                double v_reg = Measure_Voltage(regulator.Voltage_Reg_Channel_ID);
                double v_reg_pin = Measure_Voltage(regulator.Voltage_Pin_Channel_ID);
                double r_mux_power_up = 0d;
                double r_imon = 0d;
                // When no level can be read, the null checks below skip the switch and the
                // correction stays 0.
                RegulatorVoltageID? level = Read_Voltage_Level(regulator_id);
                // The divisor depends only on the package: 4.99 on automotive boards, 30.1 on all
                // others.
                if (Board.Package_Type == Si5332PackageSelection.External_Crystal_Automotive)
                {
                    r_imon = 4.99d;
                }
                else
                {
                    r_imon = 30.1d;
                }
                // Three correction tables: VDDO_D, VDDO_E, VDDO_3 and VDDO_4 share one, the core
                // rails plus VDD_CORE and VDDO_5 share a second, and every remaining regulator
                // uses the default table.
                switch (regulator_id)
                {
                    case RegulatorID.VDDO_D:
                    case RegulatorID.VDDO_E:
                    case RegulatorID.VDDO_3:
                    case RegulatorID.VDDO_4:
                        if (level != null) switch (level)
                            {
                                case RegulatorVoltageID.V1P80:
                                    r_mux_power_up = 0.0001135;
                                    break;
                                case RegulatorVoltageID.V2P50:
                                    r_mux_power_up = 0.0001832;
                                    break;
                                case RegulatorVoltageID.V3P30:
                                    r_mux_power_up = 0.0002629;
                                    break;
                            }
                        break;
                    case RegulatorID.VDD_XTAL:
                    case RegulatorID.VDD_DIG:
                    case RegulatorID.VDD_A:
                    case RegulatorID.VDD_CORE:
                    case RegulatorID.VDDO_5:
                        if (level != null)
                            switch (level)
                            {
                                case RegulatorVoltageID.V1P80:
                                    r_mux_power_up = 0.00005861;
                                    break;
                                case RegulatorVoltageID.V2P50:
                                    r_mux_power_up = 0.0001135;
                                    break;
                                case RegulatorVoltageID.V3P30:
                                    r_mux_power_up = 0.0001832;
                                    break;
                            }
                        break;
                    default:
                        if (level != null)
                            switch (level)
                            {
                                case RegulatorVoltageID.V1P80:
                                    r_mux_power_up = 0.00005861;
                                    break;
                                case RegulatorVoltageID.V2P50:
                                    r_mux_power_up = 0.0001293;
                                    break;
                                case RegulatorVoltageID.V3P30:
                                    r_mux_power_up = 0.0002109;
                                    break;
                            }
                        break;
                }
                // Despite its name this holds the voltage difference between the two channels,
                // made positive below, so the current does not depend on which side reads higher.
                double r_mux_power_down = v_reg_pin - v_reg;
                if (r_mux_power_down < 0)
                    r_mux_power_down *= -1;
                RegulatorMeasurement measurement = new RegulatorMeasurement();
                measurement.Voltage_Reg = v_reg;
                measurement.Voltage_Pin = v_reg_pin;
                // Example, non-automotive VDDO_A at V3P30: with 3.300 V and 3.330 V read, 0.030 /
                // 30.1 = 0.000997, minus 0.0002109 gives 0.000786, rounded to 0.001.
                measurement.Current = Math.Round(((r_mux_power_down) / r_imon) - r_mux_power_up, 3);
                // Uses the already rounded current, so in the example above 3.300 × 0.001 = 0.0033
                // is returned as 0.003.
                measurement.Power = Math.Round(measurement.Voltage_Reg * measurement.Current, 3);
                // Listeners are notified before the measurement is returned to the caller.
                OnMeasuredRegulator(regulator_id, measurement);
                return measurement;
            });
        }

        /// <summary>
        /// Reads the board ID from the MCU's non-volatile EEPROM, with two cases returning 1, which
        /// BoardInfo.Board_Type decodes as Si5332_QFN_48.
        /// </summary>
        public override byte Read_Board_ID()
        {
            return Run_And_Log_And_Return<byte>("Reading Board ID", () =>
            {
                // MCU firmware 1.8 returns 1 without reading the EEPROM.
                if (MCU.Firmware_Version.Major == 1 && MCU.Firmware_Version.Minor == 8)
                    return 1;
                var board_id = MCU2.Read_Board_ID(EEPROMTarget.NonVolatile);
                // A stored ID of 0 is also reported as 1; codes 0 and 1 describe the same board in
                // BoardInfoList.
                if (board_id == 0)
                    return 1;
                return board_id;
            });
        }

        /// <summary>
        /// Maps an output-supply index to a regulator. Automotive boards build the name from the
        /// index, so 0 to 5 give VDDO_0 to VDDO_5 and any other index makes Enum.Parse throw
        /// ArgumentException. Other boards map 0 and 1 to VDDO_A and 2 to 5 to VDDO_B to VDDO_E,
        /// and pass other indices to the base class.
        /// </summary>
        public override RegulatorID Supply_Regulator(int supply_index)
        {
            if (base.Board.Package_Type == Si5332PackageSelection.External_Crystal_Automotive)
                return (RegulatorID)Enum.Parse(typeof(RegulatorID), "VDDO_" + supply_index.ToString());
            switch (supply_index)
            {
                case 0:
                case 1:
                    return RegulatorID.VDDO_A;
                case 2:
                    return RegulatorID.VDDO_B;
                case 3:
                    return RegulatorID.VDDO_C;
                case 4:
                    return RegulatorID.VDDO_D;
                case 5:
                    return RegulatorID.VDDO_E;
                default:
                    return base.Supply_Regulator(supply_index);
            }
        }

        /// <summary>
        /// Starts at 0x6A in both constructors and changes only in DUT_Communication_Mode_Changed.
        /// </summary>
        private byte _prev_dut_address;

        /// <summary>
        /// Online constructor: the board ID is not passed in, so board_id stays null for setup.
        /// </summary>
        public Si5332CEVB(Si5332CEVBMCU mcu)
            : base(mcu)
        {
            _prev_dut_address = 0x6A;
            // Tables must exist before setup, which adds to Tables.DUT_Signals and replaces three
            // of its other tables.
            Tables = new InfoTables();
            Determine_Board_Info_And_Configure_Properties(null);
        }

        /// <summary>
        /// Creates a fresh MCU object and chains to the part-based constructor below.
        /// </summary>
        public Si5332CEVB(PartID part_id)
            : this(new Si5332CEVBMCU(true), part_id)
        { }

        /// <summary>
        /// An offline board: the board ID code is the first one listed for the part.
        /// </summary>
        public Si5332CEVB(Si5332CEVBMCU mcu, PartID part_id)
            : base(mcu)
        {
            // Same order as the MCU-only constructor: address default, tables, then setup.
            _prev_dut_address = 0x6A;
            Tables = new InfoTables();
            byte? board_id = null;
            // Walks BoardInfoList in code order and takes the first match, so a part listed under
            // several codes resolves to its lowest. If no entry matches, board_id stays null, the
            // value the MCU-only constructor passes.
            foreach (BoardInfo board in new BoardInfoList())
                if (board.Part_ID == part_id) { board_id = board.ID_Code; break; }
            Determine_Board_Info_And_Configure_Properties(board_id);
        }
    }
}
