// Stand-in for the Si5332 DUT helper (Com.ValmeRix.Timing.Device.Si5332.IO.Si5332DUTHelper): the chip-side
// protocol that unlocks and locks the part and its NVM, reads the NVM through I2EAR and burns NVM frames, over
// the EVB, field programmer or SMBus. The code does not hold that protocol (the register sequences and timing
// live in the device), so every call that would talk to the chip refuses; the events, the address and the
// manual-burn section exist so that the EVB, the DUT and the field programmer's burner are joined as the code
// has them. No board is attached on this machine, so none of these calls is reached by a job.
// The burner hands the same progress handlers to the helper's events and to the MCU bootloader's,
// so the helper's progress arguments are the bootloader's.
global using Si5332DUTHelperBeginProgressBarEventArgs = Com.ValmeRix.Timing.Device.EC.MCU.FirmwareStartProgressEventArgs;
global using Si5332DUTHelperProgressBarUpdateArgs = Com.ValmeRix.Timing.Device.EC.MCU.FirmwareProgressEventArgs;
global using Si5332DUTHelperProgressBarTypeEventArgs = Com.ValmeRix.Timing.Device.EC.MCU.FirmwareEndProgressEventArgs;
using System;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si5332.Misc;

namespace Com.ValmeRix.Timing.Device.Si5332.IO
{
	public class Si5332DUTHelperMessageEventArgs : EventArgs
	{
		public string Message { get; private set; }
		public Si5332DUTHelperMessageEventArgs(string message) { Message = message; }
	}

	public class Si5332DUTHelper
	{
		/// <summary>One frame set of a manual NVM burn file: its name, data words and protection bytes.</summary>
		public class ManualBurnSection
		{
			public string Name;
			public List<uint> frame_data;
			public uint PROT0_CTRL;
			public uint PROT1_CTRL;
		}

		public event EventHandler<Si5332DUTHelperMessageEventArgs> Message;
		public event EventHandler<Si5332DUTHelperBeginProgressBarEventArgs> ProgressBarStart;
		public event EventHandler<Si5332DUTHelperProgressBarTypeEventArgs> ProgressBarEnd;
		public event EventHandler<Si5332DUTHelperProgressBarUpdateArgs> ProgressBarUpdate;

		public object EVB { get; set; }
		public byte I2C_Address { get; set; }
		public I2CBus Bus { get; private set; }

		public Si5332DUTHelper(object evb, byte i2c_address, I2CBus bus)
		{
			EVB = evb;
			I2C_Address = i2c_address;
			Bus = bus;
		}

		public Si5332DUTHelper(object evb, I2CBus bus) : this(evb, 0, bus) { }

		static Exception Refuse()
		{
			return new NotSupportedException("The Si5332 DUT protocol (NVM unlock, I2EAR, burn) is not part of this build.");
		}

		public void DUT_Communication_Mode_Changed(DUTCommunicationMode old_mode, DUTCommunicationMode new_mode) { }

		public void Unlock_NVM() { throw Refuse(); }
		public void Unlock_NVM_with_Address() { throw Refuse(); }
		public void Unlock_Part() { throw Refuse(); }
		public void Lock_Part() { throw Refuse(); }
		public void Set_Run_Mode() { throw Refuse(); }
		public void Change_DUT_State(Si5332DUTState state) { throw Refuse(); }
		public byte[] I2EAR_Read_DUT_Bytes(int address, int count) { throw Refuse(); }
		public void Burn_NVM(Si5332PTENVMFile file, bool verify) { throw Refuse(); }
		// The manufacturing export records a burn sequence in a log instead of burning: the
		// sequence is the protocol above, so it refuses too.
		public void Start_Export_Log() { throw Refuse(); }
		public void Do_Burn_Export(List<ManualBurnSection> sections) { throw Refuse(); }
		public string Export_Log_To_String() { throw Refuse(); }
		public void Do_Burn_NVM_Manual(List<ManualBurnSection> sections, bool verify) { throw Refuse(); }
		public void Run_Debugging(string directory) { throw Refuse(); }
	}
}
