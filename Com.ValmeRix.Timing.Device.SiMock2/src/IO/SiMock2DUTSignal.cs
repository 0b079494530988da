/*
 * Specializes a device signal keyed by SiMock2PinID so it can report whether its pin carries
 * serial communication.
 */
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Common1.IO;

namespace Com.ValmeRix.Timing.Device.SiMock2.IO
{
    public class SiMock2DUTSignal : DUTSignal<SiMock2PinID>
	{
        public SiMock2DUTSignal() : base()
		{
		}

		public override bool Is_Comm_Pin
		{
			get 
			{
				// True for exactly five pins: SCLK, A1_SDO, SDA_SDIO, A0_CS and I2C_SEL; every OE
				// pin and any other ID gives false.
				return 
					 ( ID == SiMock2PinID.SCLK )
						|| ID == SiMock2PinID.A1_SDO
						|| ID == SiMock2PinID.SDA_SDIO
						|| ID == SiMock2PinID.A0_CS
						|| ID == SiMock2PinID.I2C_SEL
				;
			}
		}
	}
}
