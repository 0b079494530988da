/*
 * Specializes the common DUT signal for Si538x pins: a signal counts as a communication pin when
 * its ID is one of the five serial-interface pins listed in Is_Comm_Pin.
 */
using Com.ValmeRix.Timing.Device.Common1.IO;

namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
    public class Si538xDUTSignal : DUTSignal<Si538xPinID>
    {
        public Si538xDUTSignal()
        {

        }

        public override bool Is_Comm_Pin
        {
            get
            {
                return (ID == Si538xPinID.SCLK || ID == Si538xPinID.CCLK || ID == Si538xPinID.SDA_SDIO || ID == Si538xPinID.A0_CS || ID == Si538xPinID.I2C_SEL);
            }
        }
    }
}
