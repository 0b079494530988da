/*
 * Wraps one Si55xx evaluation board, either found over USB or built from a part ID. Each
 * constructor first calls Construct and then Init_As_EVB_or_CEVB. That method settles the board
 * type, builds the MCU and board object for that type, reads the unique ID and creates the DUT on
 * top of the board. The static constructor registers the family's part service before any instance
 * exists. Board_Type, set during init, later decides both the short label and how
 * Ready_For_Programming powers the board.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.Si55xx.Misc
{
    /// <summary>
    /// Device API for Si55xx evaluation boards
    /// </summary>
    public class Si55xxAPI : CommonEEVBAP1<CommonMCU1, ICommonEVB1, Si55xxEEVB, Si55xxDUT, Si55xxRegisterMap>
    {
        /// <summary>
        /// Shared singleton factory; APIs exposes the factory's list of instances.
        /// </summary>
        public static Si55xxAPIFactory Factory { get { return Si55xxAPIFactory.Instance; } }
        public static IList<Si55xxAPI> APIs { get { return Factory.APIs; } }

        private PartID m_part_id;

        /// <summary>
        /// Runs once per process before the first use of the class, so the Si55xx part family
        /// service is registered before any board is built.
        /// </summary>
        static Si55xxAPI()
        {
            PartFamilyServices.Register<Si55xxPartFamilyService>();
        }

        public Si55xxAPI()
        {
            Construct(false, Si55xxUtils.Is_EVB);
            Init_As_EVB_or_CEVB(null);
        }

        public Si55xxAPI(PartID part_id, BoardTypeID board_type = BoardTypeID.Engineering) : base()
        {
            // The two simulate IDs are rejected with an ArgumentException whose message ends with
            // the offending ID.
            if (part_id == PartID.SIMULATE_ME || part_id == PartID.SIMULATE_ME_2)
                throw new ArgumentException(A.FNF._2017_08_15_1554 + part_id);

            Construct(true, Si55xxUtils.Is_EVB);

            // Stored before Init_As_EVB_or_CEVB runs, with the board type passed explicitly so no
            // USB strings are parsed.
            m_part_id = part_id;
            Init_As_EVB_or_CEVB(board_type);
        }

        internal Si55xxAPI(USBXpressDevice usb)
        {
            Construct(usb);
            Init_As_EVB_or_CEVB(null);
        }

        #region public Si55xxCEVB CEVB

        /// <summary>
        /// Assigned only for Customer boards in Init_As_EVB_or_CEVB, so it stays null on
        /// Engineering boards.
        /// </summary>
        public Si55xxCEVB CEVB { get { return m_cevb; } private set { m_cevb = value; } }
        private Si55xxCEVB m_cevb;

        #endregion

        #region public ISi55xxEVB EVB

        /// <summary>
        /// Returns base.EVB viewed as ISi55xxEVB, or null if that object does not implement the
        /// interface.
        /// </summary>
        public new ISi55xxEVB EVB { get { return base.EVB as ISi55xxEVB; } }

        #endregion

        #region public override string Family_Label { get; }
        public override string Family_Label { get { return A.FNF._2017_09_12_1231; } }
        #endregion

        #region public override string Board_Label_Short { get; }

        public override string Board_Label_Short
        {
            get
            {
                // Customer labels use the DUT's part ID, Engineering labels use this API's
                // Part_ID, and any other board type throws.
                switch (Board_Type)
                {
                    case BoardTypeID.Customer: return DUT.Part_ID + A.FNF._2017_09_12_1247;
                    case BoardTypeID.Engineering: return A.FNF._2017_09_12_1246 + Part_ID;
                    default: throw new Exception(A.FNF._2017_09_12_1245);
                }
            }
        }

        #endregion

        #region public override PartFamilyID Part_Family_ID { get; }
        public override PartFamilyID Part_Family_ID { get { return PartFamilyID.Si55xx; } }
        #endregion

        #region public override bool Supports_Write_CLI { get; }
        public override bool Supports_Write_CLI { get { return true; } }
        #endregion

        #region static discover

        /// <summary>
        /// Delegates discovery entirely to the shared factory and returns its result.
        /// </summary>
        public static int Discover()
        {
            return Factory.Discover();
        }

        #endregion

        #region public override void Ready_For_Programming(ReadyForProgrammingScan scan)

        public override void Ready_For_Programming(ReadyForProgrammingScan scan)
        {
            base.Ready_For_Programming(scan);

            // Customer boards switch on three CEVB regulators. Engineering boards either re-enable
            // VDD18 and VDDHV at their present voltage or set them to 1.8 and 3.3, depending on
            // the EEVB flag. Any other board type throws.
            switch (Board_Type)
            {
                case BoardTypeID.Customer:
                    this.CEVB.Set_Voltage_Regulator_Enable(Si55xxCEVB.RegulatorID.VDD18, true, false);
                    this.CEVB.Set_Voltage_Regulator_Enable(Si55xxCEVB.RegulatorID.VDDHV, true, false);
                    this.CEVB.Set_Voltage_Regulator_Enable(Si55xxCEVB.RegulatorID.VDDREF_ADP, true, false);
                    break;
                case BoardTypeID.Engineering:
                    if (EEVB.Maintain_Current_Voltage_When_Powering_On_DUT_During_Programming)
                    {
                        EEVB.Set_Voltage_Regulator_Enable(Si55xxEEVB.RegulatorID.VDD18, true, true);
                        EEVB.Set_Voltage_Regulator_Enable(Si55xxEEVB.RegulatorID.VDDHV, true, true);
                    }
                    else
                    {
                        this.EEVB.Set_Voltage_Regulator_Level(Si55xxEEVB.RegulatorID.VDD18, 1.8, true, false);
                        this.EEVB.Set_Voltage_Regulator_Level(Si55xxEEVB.RegulatorID.VDDHV, 3.3, true, false);
                    }
                    break;
                default:
                    throw new NotSupportedException();
            }
        }

        #endregion

        /// <summary>
        /// A null argument means the board type is inferred from the lowercased USB strings. The
        /// Customer marker is tested first, so strings containing both markers are treated as
        /// Customer. If neither marker matches and the device is not a universal EEVB, an assert
        /// exception carrying the strings is raised.
        /// </summary>
        private void Init_As_EVB_or_CEVB(BoardTypeID? board_type_to_reinterpret_usb_as)
        {
            if (board_type_to_reinterpret_usb_as == null)
            {
                var transcribed_USB_strings = USB.Strings.ToString().ToLowerInvariant();
                if (transcribed_USB_strings.Contains(A.FNF._2017_08_21_1222))
                    board_type_to_reinterpret_usb_as = BoardTypeID.Customer;
                else if (transcribed_USB_strings.Contains(A.FNF._2017_08_21_1227) || CommonEEVB1.Is_Universal_EEVB(USB))
                    board_type_to_reinterpret_usb_as = BoardTypeID.Engineering;
                else
                    throw new A.AssertException(A.FNF._2017_08_28_1621, USB.Strings);
            }

            // Set before the board objects are built; Board_Label_Short and Ready_For_Programming
            // later switch on this value.
            Board_Type = board_type_to_reinterpret_usb_as.Value;
            switch (board_type_to_reinterpret_usb_as)
            {
                case BoardTypeID.Engineering:
                    {
                        // Engineering boards use the common MCU, and the unique ID is the
                        // motherboard serial in compact hex.
                        var mcu = new CommonMCU1(USB);
                        MCU = mcu;
                        _Unique_ID = MCU.Read_Motherboard_Serial_Number(HexFormat.Compact);
                        // Both base.EVB and the typed EEVB field point to the same board object.
                        base.EVB = EEVB = new Si55xxEEVB(mcu);
                        break;
                    }
                case BoardTypeID.Customer:
                    {
                        // Customer boards use their own MCU class and fill CEVB instead of EEVB.
                        var mcu = new Si55xxCEVBMCU(USB);
                        MCU = mcu;
                        _Unique_ID = MCU.Read_Motherboard_Serial_Number(HexFormat.Compact);
                        base.EVB = CEVB = new Si55xxCEVB(mcu);
                        break;
                    }
                default:
                    throw new Exception(A.FNF._2016_08_29);
            }
            // Has to follow the switch, because the EVB getter reads base.EVB, which only the
            // switch sets.
            DUT = new Si55xxDUT(EVB);

            // Only on Customer boards, and after the DUT exists, register 0xEE1 is written with
            // 0x01.
            if (board_type_to_reinterpret_usb_as == BoardTypeID.Customer)
                DUT.Write_Register(0xEE1u, 0x01);
        }

        
    }
}
