using System;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si533x.IO;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.Si533x.Misc
{
    /// <summary>
    /// Device API of an Si533x customer evaluation board: its MCU, the CEVB built on it, and the
    /// DUT reached through the CEVB.
    /// </summary>
    public class Si533xAPI : CommonDeviceAPI1<Si533xCEVBMCU, Common1.IO.ICommonEVB1, Si533xDUT, Si533xRegisterMap>
    {
        public Si533xAPI()
        {
            Construct(false, Si533xUtils.Is_EVB);
            Initialize_Board();
        }

        public Si533xAPI(PartID part_id)
        {
            if ((part_id == PartID.DEFAULT) || (part_id == PartID.Unknown))
                throw new ArgumentException("Not a part: " + part_id);
            Construct(true, Si533xUtils.Is_EVB);
            _part_id = part_id;
            Initialize_Board();
        }

        internal Si533xAPI(USBXpressDevice usb)
        {
            Construct(usb);
            Initialize_Board();
        }

        public static Si533xAPIFactory Factory
        {
            get { return Si533xAPIFactory.Instance; }
        }

        public static IList<Si533xAPI> APIs
        {
            get { return Factory.APIs; }
        }

        public Si533xCEVB CEVB { get; private set; }

        public override string Board_Label_Short
        {
            get { return "Si533x-EVB"; }
        }

        public override bool Supports_Write_CLI
        {
            get { return true; }
        }

        public override string Board_Label_Long
        {
            get { return Board_Label_Short + " " + EVB.MCU_Board_Serial_Number; }
        }

        public override string Family_Label
        {
            get { return "Si533x"; }
        }

        public override PartFamilyID Part_Family_ID
        {
            get { return PartFamilyID.Si533x; }
        }

        public static int Discover()
        {
            return Factory.Discover();
        }

        /// <summary>
        /// The MCU comes first, the CEVB is built on it, and the DUT talks through the CEVB. The
        /// CEVB needs a board, so an offline API has the MCU only.
        /// </summary>
        private void Initialize_Board()
        {
            Board_Type = BoardTypeID.Customer;
            MCU = Is_Offline ? new Si533xCEVBMCU(true) : new Si533xCEVBMCU(USB);
            if (Is_Offline)
                return;
            CEVB = new Si533xCEVB(MCU);
            EVB = CEVB;
            DUT = new Si533xDUT(EVB);
        }

        PartID _part_id;
    }
}
