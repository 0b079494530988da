// Stand-in for the Si55xx firmware API (Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxFWAPI): the host-side framing
// of the device firmware's commands (Si55xxFWAPICmd) over the EVB's SPI or I2C driver - host image loads, NVM read,
// boot, metadata. The code holds only the command bytes, not the framing or the replies, so every command refuses.
// No board is attached on this machine, so none of these calls is reached by a job.
using System;
using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device.Si55xx.IO
{
	public class Si55xxFWAPI
	{
		/// <summary>The firmware's metadata reply: whether the outputs are steered by the PTP stack.</summary>
		public class Metadata
		{
			public bool PTP_STEERED_RF;
		}

		public IBasicFirmwareAPI Driver { get; private set; }

		public Si55xxFWAPI(IBasicFirmwareAPI driver)
		{
			Driver = driver;
		}

		static Exception Refuse()
		{
			return new NotSupportedException("The Si55xx firmware command framing is not part of this build.");
		}

		public void HOST_LOAD(byte[] image) { throw Refuse(); }
		public void NVM_READ() { throw Refuse(); }
		public void BOOT() { throw Refuse(); }
		public Metadata METADATA() { throw Refuse(); }
	}
}
