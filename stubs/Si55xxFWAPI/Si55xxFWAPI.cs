// Stand-in for the Si55xx firmware API (Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxFWAPI): the host-side framing
// of the device firmware's commands (Si55xxFWAPICmd) over the EVB's SPI or I2C driver - host image loads, NVM read,
// boot, metadata, part info, version, fixed frequency steps, the JESD SYSREF pulser and the phase readout. The code holds only the command bytes, not the framing or the replies, so every command refuses.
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

		/// <summary>The GET_PART_INFO and VERSION replies, kept as the bytes the firmware sends.</summary>
		public class Reply
		{
			public byte[] Data = new byte[0];

			/// <summary>The reply's bytes in hex, sixteen to a line.</summary>
			public string ToMultilineString()
			{
				var sb = new System.Text.StringBuilder();
				for (int i = 0; i < Data.Length; i++)
				{
					sb.Append(Data[i].ToString("X2"));
					sb.Append(i % 16 == 15 || i == Data.Length - 1 ? Environment.NewLine : " ");
				}
				return sb.ToString();
			}
		}

		/// <summary>The JESD_SYSREF_PULSER reply: whether the pulser is still busy with the last pulse.</summary>
		public class PulserStatus
		{
			public bool Pulser_Busy;
		}

		/// <summary>The PHASE_READOUT reply for one input pair: the error flags, the phase difference in ps and its valid flag.</summary>
		public class PhaseReadoutResult
		{
			public bool ERR_CYC;
			public bool ERR_TSP;
			public bool ERR_LOS;
			public double PHASE_DIFFERENCE;
			public bool PHRDG_VALID;
		}

		public Reply GET_PART_INFO() { throw Refuse(); }
		public Reply VERSION() { throw Refuse(); }
		public void FIXED_STEP_FINC() { throw Refuse(); }
		public void FIXED_STEP_FDEC() { throw Refuse(); }
		public PulserStatus JESD_SYSREF_PULSER() { throw Refuse(); }
		public PhaseReadoutResult PHASE_READOUT(int pair) { throw Refuse(); }
	}
}
