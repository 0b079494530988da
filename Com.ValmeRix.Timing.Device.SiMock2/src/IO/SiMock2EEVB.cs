/*
 * Defines the SiMock2 evaluation board on top of CommonEEVB1, naming its voltage regulators and
 * reporting no I2C_SEL line on the DUT board. The board identity, address width, board definition,
 * detection and signal definition members all throw NotSupportedException, so any path that
 * reaches them fails at that call.
 */
using System;

using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.SiMock2.Misc;
using Com.ValmeRix.Timing.Device.API;

using A;
using Com.ValmeRix.Timing.Device.SiMock2.Data;

using Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device.SiMock2.IO
{
    public class SiMock2EEVB : CommonEEVB1<SiMock2Design, SiMock2EEVB.RegulatorID, SiMock2PinID, SiMock2DUTSignal, SiMock2DUTSignalDictionary,
        CommonEEVB1.DUTBoardInfo,
        CommonEEVB1.DUTBoardList,
        CommonEEVB1.DUTBoardActualInfo >
    {
        /// <summary>
        /// Members carry no explicit values, so VDD_DUT_CORE is 0 and VDD_REFCLK is 13; inserting
        /// or reordering names shifts the numbers stored by serialization.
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
            VDD_REFCLK
        }


        /// <summary>
        /// Hands the MCU straight to the base board class.
        /// </summary>
        public SiMock2EEVB( CommonMCU1 mcu ) : base( mcu )
        {
        }

        public override bool DUT_Board_Has_I2C_SEL
        {
            get { return false; }
        }

		protected override int Num_Address_Bytes 
		{ 
			get { throw new NotSupportedException(); } 
		}

		public override PartID Board_ID 
		{ 
			get { throw new NotSupportedException(); } 
		}

		protected override void Define_DUT_Boards() 
		{ 
			throw new NotSupportedException(); 
		}

		protected override void Detect_DUT_And_Configure_Comms() 
		{ 
			throw new NotSupportedException(); 
		}

        protected override void Do_Define_DUT_Signals(SiMock2DUTSignalDictionary table)
        { 
			throw new NotSupportedException(); 
		}
    }

}
