using System;
using System.Collections.Generic;

using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.SiMock2.IO;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.SiMock2.Misc
{
    /// <summary>
    /// Device API of the simulated SiMock2 family: an EEVB with a SiMock2 DUT board.
    /// </summary>
    public class SiMock2API : CommonEEVBAP1<CommonMCU1, ICommonEVB1, SiMock2EEVB, SiMock2DUT, SiMock2RegisterMap>, IDUTEVBDeviceAPI
    {
        private PartID _Part_ID;

        public SiMock2API()
        {
            Construct(false, SiMock2Utils.Is_EVB);
            Init_Board();
        }

        public SiMock2API(PartID part_id, BoardTypeID board_type = BoardTypeID.Engineering)
        {
            Construct(true, SiMock2Utils.Is_EVB);
            _Part_ID = part_id;
            Init_Board();
        }

        internal SiMock2API(USBXpressDevice usb)
        {
            Construct(usb);
            Init_Board();
        }

        public static SiMock2APIFactory Factory
        {
            get { return SiMock2APIFactory.Instance; }
        }

        public static IList<SiMock2API> APIs
        {
            get { return Factory.APIs; }
        }

        public static int Discover()
        {
            return Factory.Discover();
        }

        IEVB IDUTEVBDeviceAPI.EVB
        {
            get { return Board; }
        }

        public override string Family_Label
        {
            get { return "SiMock2"; }
        }

        public override PartFamilyID Part_Family_ID
        {
            get { return PartFamilyID.SiMock2; }
        }

        public override string Board_Label_Short
        {
            get { return "SiMock2 EEVB " + Part_ID.ToString(); }
        }

        public override string Board_Label_Long
        {
            get { return Board_Label_Short + " (" + EEVB.MCU_Board_Serial_Number + ")"; }
        }

        public override bool Supports_Write_CLI
        {
            get { return true; }
        }

        private void Init_Board()
        {
            MCU = Is_Offline ? new CommonMCU1(true) : new CommonMCU1(USB);
            Board_Type = BoardTypeID.Engineering;
            EEVB = new SiMock2EEVB(MCU);
            EVB = EEVB;
            DUT = new SiMock2DUT(EVB);
        }
    }
}
