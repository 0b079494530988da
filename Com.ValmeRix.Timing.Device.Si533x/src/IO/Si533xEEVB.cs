/*
 * Binds the common evaluation-board base class to the Si533x design, pin, signal and
 * signal-dictionary types, and lists this board's power regulators. Regulator IDs pass between
 * this board's enum and the common board enum by plain numeric casts in both directions, so the
 * two enums are matched by position and not by name. The board reports that its DUT board has no
 * I2C_SEL line, and the constructor hands the MCU straight to the base.
 */
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.Si533x.IO;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using System.Numerics;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Si533x.IO
{
    using T = Si533xEEVB;
    using DUTBoardInfo = CommonEEVB1 .DUTBoardInfo;
    using DUTBoardList = CommonEEVB1.DUTBoardList;
    using DUTBoardActualInfo = CommonEEVB1.DUTBoardActualInfo;

    public class Si533xEEVB : CommonEEVB1<Si533xDesign, Si533xEEVB.RegulatorID, Si533xPinID, Si533xDUTSignal, Si533xDUTSignalDictionary , DUTBoardInfo, DUTBoardList, DUTBoardActualInfo>
    {
        /// <summary>
        /// Member order is significant: each value maps to whichever common regulator has the same
        /// underlying integer, so inserting or reordering members changes which regulator is meant.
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
        };

        public Si533xEEVB(CommonMCU1 mcu)
            : base(mcu)
        {
        }

        public override bool DUT_Board_Has_I2C_SEL
        {
            get
            {
                return false;
            }
        }

        protected override int Num_Address_Bytes
        {
            get { throw new NotImplementedException(); }
        }

        public override PartID Board_ID
        {
            get { throw new NotImplementedException(); }
        }

        public override RegulatorID? Map_Regulator_ID(global::Com.ValmeRix.Timing.Device.Common1.IO.CommonEEVB1.RegulatorID regulator_id)
        {
            // An enum cast never fails, so an integer with no named member on the other side
            // passes through unchecked, and this method never returns null despite the nullable
            // type.
            return (RegulatorID)regulator_id;
        }

        public override global::Com.ValmeRix.Timing.Device.Common1.IO.CommonEEVB1.RegulatorID? Map_Regulator_ID(RegulatorID regulator_id)
        {
            return (global::Com.ValmeRix.Timing.Device.Common1.IO.CommonEEVB1.RegulatorID)regulator_id;
        }

        protected override void Define_DUT_Boards()
        {
            throw new NotImplementedException();
        }

        protected override void Detect_DUT_And_Configure_Comms()
        {
            throw new NotImplementedException();
        }

        protected override void Do_Define_DUT_Signals(Si533xDUTSignalDictionary table)
        {
            throw new NotImplementedException();
        }
    }
}
