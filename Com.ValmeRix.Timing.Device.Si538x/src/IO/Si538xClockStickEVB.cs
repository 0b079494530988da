/*
 * Adapts a clock stick EVB driven by a CommonMCU1 to Si538x designs, talking to the DUT over SPI
 * with two-byte register addresses.
 */
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Si538x.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
    public class Si538xClockStickEVB : ClockStickViaRegisterCommandsEVB <Si538xDesign>
    {
        public Si538xClockStickEVB(CommonMCU1 mcu) : base(mcu, PartID.MX_DB_05)
        {
			// Pin (3, 0) is made a push-pull output and driven low when the object is built.
			MCU.Configure_GPIO (3, 0, F32xGPIOMode.PushPullOutput);
			MCU.Set_GPO ((byte)(3), (byte)(0), SignalState.Logic0);
        }
		protected override int Num_Address_Bytes
		{
			get { return 2; }
		}
		protected override DUTCommunicationMode DUT_Communication_Mode
		{
			get { return DUTCommunicationMode.SPI; }
		}
	}
}
