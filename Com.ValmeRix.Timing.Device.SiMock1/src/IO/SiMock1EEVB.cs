using System;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.SiMock1.Data;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.SiMock1.IO
{
    /// <summary>
    /// SiMock1-specific EEVB class.
    /// </summary>
    public class SiMock1EEVB : CommonEEVB1<SiMock1Design, SiMock1EEVB.RegulatorID, SiMock1PinID, SiMock1DUTSignal, SiMock1DUTSignalDictionary, CommonEEVB1.DUTBoardInfo, CommonEEVB1.DUTBoardList, CommonEEVB1.DUTBoardActualInfo>
    {
        /// <summary>
        /// Creates a new emulator EVB class tied to the given MCU class.
        /// </summary>
        /// <param name="mcu">Class to associate with.</param>
        public SiMock1EEVB(CommonMCU1 mcu)
            : base(mcu)
        {
        }

        /// <summary>
        /// Indicates whether the DUT boards have an I2C_SEL control pin.
        /// </summary>
        public override bool DUT_Board_Has_I2C_SEL { get { return false; } }

        /// <summary>
        /// As SiMock2's: the simulated board has no board communication; these throw.
        /// </summary>
        protected override int Num_Address_Bytes { get { throw new NotSupportedException(); } }

        public override PartID Board_ID { get { throw new NotSupportedException(); } }

        protected override void Define_DUT_Boards() { throw new NotSupportedException(); }

        protected override void Detect_DUT_And_Configure_Comms() { throw new NotSupportedException(); }

        protected override void Do_Define_DUT_Signals(SiMock1DUTSignalDictionary table) { throw new NotSupportedException(); }

        /// <summary>
        /// Available Exar regulators.
        /// </summary>
        [Serializable]
        public enum RegulatorID
        {
            /// <summary>
            /// DUT analog vcc.
            /// </summary>
            VDD_DUT_CORE,

            /// <summary>
            /// DUT aux and XTAL and clock buffer.
            /// </summary>
            VDD_AUX,

            /// <summary>
            /// DUT OUT0.
            /// </summary>
            VDD_0,

            /// <summary>
            /// DUT OUT1.
            /// </summary>
            VDD_1,

            /// <summary>
            /// DUT OUT2.
            /// </summary>
            VDD_2,

            /// <summary>
            /// DUT OUT3.
            /// </summary>
            VDD_3,

            /// <summary>
            /// DUT OUTA.
            /// </summary>
            VDD_4,

            /// <summary>
            /// DUT OUTB.
            /// </summary>
            VDD_5,

            /// <summary>
            /// DUT OUTC.
            /// </summary>
            VDD_6,

            /// <summary>
            /// DUT OUTD.
            /// </summary>
            VDD_7,

            /// <summary>
            /// DUT OUT4.
            /// </summary>
            VDD_8,

            /// <summary>
            /// DUT OUT5.
            /// </summary>
            VDD_9,

            /// <summary>
            /// Internal 3.3 for DUT IOs and clock buffer.
            /// </summary>
            VDD_DUT_3P3V,

            /// <summary>
            /// Input for the clock buffer.
            /// </summary>
            VDD_REFCLK
        }
    }
}
