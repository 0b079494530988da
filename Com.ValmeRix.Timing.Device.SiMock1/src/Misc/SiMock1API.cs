/*
 * Device API for the SiMock1 family. Each of the three constructors first calls its Construct
 * overload, then Init_Board. Init_Board creates the MCU (offline or over USB, per Is_Offline),
 * picks the board object for the board type, and builds the DUT on that board. MCU, EVB and DUT
 * are therefore all set when a constructor returns. The static members reach the factory singleton
 * for discovery and the API list.
 */
using System;
using System.Collections.Generic;

using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.SiMock1.IO;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.SiMock1.Misc
{
    /// <summary>
    /// Device API of the simulated SiMock1 family: a CEVB or an EEVB, as for Si538x.
    /// </summary>
    public class SiMock1API : CommonEEVBAP1<SiMock1CEVBMCU, ICommonEVB1, SiMock1EEVB, SiMock1DUT, SiMock1RegisterMap>, IDUTEVBDeviceAPI
    {
        private PartID _Part_ID;

        public SiMock1API()
        {
            // No board type is passed here or in the USB constructor, so both end up with a
            // Customer board.
            Construct(false, SiMock1Utils.Is_EVB);
            Init_Board(null);
        }

        public SiMock1API(PartID part_id, BoardTypeID board_type = BoardTypeID.Customer)
        {
            Construct(true, SiMock1Utils.Is_EVB);
            _Part_ID = part_id;
            Init_Board(board_type);
        }

        internal SiMock1API(USBXpressDevice usb)
        {
            Construct(usb);
            Init_Board(null);
        }

        public static SiMock1APIFactory Factory
        {
            get { return SiMock1APIFactory.Instance; }
        }

        public static IList<SiMock1API> APIs
        {
            get { return Factory.APIs; }
        }

        public static int Discover()
        {
            return Factory.Discover();
        }

        public SiMock1CEVB CEVB { get; private set; }

        IEVB IDUTEVBDeviceAPI.EVB
        {
            get { return Board; }
        }

        public override string Family_Label
        {
            get { return "SiMock1"; }
        }

        public override PartFamilyID Part_Family_ID
        {
            get { return PartFamilyID.SiMock1; }
        }

        public override string Board_Label_Short
        {
            // For example, an Engineering board reads "SiMock1 EEVB " followed by the part id's
            // text. Any other type, Customer included, reads "SiMock1 EVB ".
            get { return (Board_Type == BoardTypeID.Engineering ? "SiMock1 EEVB " : "SiMock1 EVB ") + Part_ID.ToString(); }
        }

        public override string Board_Label_Long
        {
            get { return Board_Label_Short + " (" + EVB.MCU_Board_Serial_Number + ")"; }
        }

        public override bool Supports_Write_CLI
        {
            get { return true; }
        }

        private void Init_Board(BoardTypeID? board_type)
        {
            MCU = Is_Offline ? new SiMock1CEVBMCU(true) : new SiMock1CEVBMCU(USB);
            // A null type becomes Customer. Only Customer and Engineering are handled; any other
            // value throws NotSupportedException before a DUT exists.
            Board_Type = board_type ?? BoardTypeID.Customer;

            switch (Board_Type)
            {
                case BoardTypeID.Customer:
                    CEVB = new SiMock1CEVB(MCU);
                    EVB = CEVB;
                    break;

                case BoardTypeID.Engineering:
                    EEVB = new SiMock1EEVB(MCU);
                    EVB = EEVB;
                    break;

                default:
                    throw new NotSupportedException("Board type " + Board_Type + " is not a SiMock1 board.");
            }

            // This must come after the switch, because the DUT is built on whichever board object
            // EVB now holds.
            DUT = new SiMock1DUT(EVB);
        }
    }
}
