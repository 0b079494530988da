using Com.ValmeRix.Timing.Device.Common1.IO;

namespace Com.ValmeRix.Timing.Device.SiMock1.IO
{
    /// <summary>
    /// SiMock1 DUT signal.
    /// </summary>
    public class SiMock1DUTSignal : DUTSignal<SiMock1PinID>
    {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public SiMock1DUTSignal()
            : base()
        {
        }

        /// <summary>
        /// Indicates whether this signal is necessary for communications.
        /// </summary>
        public override bool Is_Comm_Pin
        {
            get
            {
                // I2C_SEL still counts as a comm pin here, although the EVB reports that its DUT
                // boards have no I2C_SEL pin.
                return ID == SiMock1PinID.SCLK
                    || ID == SiMock1PinID.A1_SDO
                    || ID == SiMock1PinID.SDA_SDIO
                    || ID == SiMock1PinID.A0_CS
                    || ID == SiMock1PinID.I2C_SEL;
            }
        }
    }
}
