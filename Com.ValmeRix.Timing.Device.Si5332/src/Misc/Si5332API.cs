/*
 * Wraps one board for the device API. Each constructor first calls a base Construct overload, and
 * then Init_Board decides the board type and builds the matching board objects. Offline boards
 * need an explicit type and, for an EVB, a part ID stored beforehand. Online boards take their
 * type from the USB device. After Init_Board has run, MCU, EVB and DUT are set, and so is CEVB or
 * EEVB, according to the type.
 */
using System;
using System.Collections.Generic;

using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.Si5332.Misc
{
    /// <summary>
    /// Device API for one Si5332 board: an EVB (CEVB) or a timing EEVB with a Si5332 DUT board.
    /// </summary>
    public class Si5332API : CommonEEVBAP1<Si5332CEVBMCU, ICommonEVB1, Si5332EEVB, Si5332DUT, Si5332RegisterMap>, IDUTEVBDeviceAPI
    {
        private PartID _Part_ID;

        public Si5332API()
        {
            // Passes no board type, so Init_Board must find the type itself. If Is_Offline is true
            // after Construct, Init_Board throws.
            Construct(false, Si5332Utils.Is_EVB);
            Init_Board(null);
        }

        /// <summary>
        /// An offline board of the given type carrying the given part.
        /// </summary>
        public Si5332API(PartID part_id, BoardTypeID board_type = BoardTypeID.Si5332_EVB)
        {
            Construct(true, Si5332Utils.Is_EVB);
            // _Part_ID is set before Init_Board because the offline EVB branch passes it to the
            // Si5332CEVB constructor.
            _Part_ID = part_id;
            Init_Board(board_type);
        }

        internal Si5332API(USBXpressDevice usb)
        {
            Construct(usb);
            Init_Board(null);
        }

        public static Si5332APIFactory Factory
        {
            // Returns Si5332APIFactory.KZ; APIs and Discover below both go through this property.
            get { return Si5332APIFactory.KZ; }
        }

        public static IList<Si5332API> APIs
        {
            get { return Factory.APIs; }
        }

        public static int Discover()
        {
            return Factory.Discover();
        }

        /// <summary>
        /// Assigned only in the EVB branch of Init_Board, so this class never sets it for an EEVB
        /// board.
        /// </summary>
        public Si5332CEVB CEVB { get; private set; }

        IEVB IDUTEVBDeviceAPI.EVB
        {
            get { return Board; }
        }

        public override string Family_Label
        {
            get { return "Si5332"; }
        }

        public override PartFamilyID Part_Family_ID
        {
            get { return PartFamilyID.Si5332; }
        }

        public override string Board_Label_Short
        {
            get
            {
                // For example, an EEVB whose Part_ID prints as Si5332A gives "Si5332 EEVB
                // Si5332A", and an EVB with the same part gives "Si5332A EVB".
                if (Board_Type == BoardTypeID.Si5332_EEVB)
                    return "Si5332 EEVB " + Part_ID.ToString();
                return Part_ID.ToString() + " EVB";
            }
        }

        public override string Board_Label_Long
        {
            get
            {
                // The EEVB form names both the MCU board serial and the DUT board serial. The EVB
                // form names only the MCU serial.
                if (Board_Type == BoardTypeID.Si5332_EEVB)
                    return Board_Label_Short + " (" + EEVB.MCU_Board_Serial_Number + ") with " + EEVB.DUT_Board_Serial_Number;
                return Board_Label_Short + " (" + EVB.MCU_Board_Serial_Number + ")";
            }
        }

        public override bool Supports_Write_CLI
        {
            get { return true; }
        }

        /// <summary>
        /// Online the board type follows the attached board: a board with the EVB serial pattern is an
        /// EVB, any other (an EEVB with a Si5332 DUT board) an EEVB. Offline the type must be given.
        /// </summary>
        private void Init_Board(BoardTypeID? board_type)
        {
            if (Is_Offline)
            {
                // Offline there is no USB device to ask, so a missing type raises
                // ArgumentNullException before MCU is created.
                if (!board_type.HasValue)
                    throw new ArgumentNullException("board_type", "An offline Si5332 board needs a board type.");
                MCU = new Si5332CEVBMCU(true);
            }
            else
            {
                // Online, a null type is filled in from the USB device: Is_EVB returning true
                // gives Si5332_EVB, and anything else gives Si5332_EEVB.
                if (!board_type.HasValue)
                    board_type = Si5332Utils.Is_EVB(USB) ? BoardTypeID.Si5332_EVB : BoardTypeID.Si5332_EEVB;
                MCU = new Si5332CEVBMCU(USB);
            }

            Board_Type = board_type.Value;

            switch (Board_Type)
            {
                case BoardTypeID.Si5332_EVB:
                    // An offline EVB is given the stored part ID. Online, the constructor that
                    // takes no part is used.
                    CEVB = Is_Offline ? new Si5332CEVB(MCU, _Part_ID) : new Si5332CEVB(MCU);
                    EVB = CEVB;
                    break;

                case BoardTypeID.Si5332_EEVB:
                    EEVB = new Si5332EEVB(MCU);
                    EVB = EEVB;
                    break;

                default:
                    // Reached only when an offline caller passes a type other than the two listed
                    // above, since the online inference yields only those. MCU is already set when
                    // this throws.
                    throw new NotSupportedException("Board type " + Board_Type + " is not a Si5332 board.");
            }

            // DUT is built last because it needs the EVB chosen by the switch.
            DUT = new Si5332DUT(EVB);
        }
    }
}
