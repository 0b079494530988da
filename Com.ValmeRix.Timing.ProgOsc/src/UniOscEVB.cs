using System;
using Com.ValmeRix.Timing.ProgOsc.MCUInterface;

namespace Com.ValmeRix.Timing.ProgOsc
{
	/// <summary>
	/// The oscillator evaluation board itself (not the part on it): its model, and the supply
	/// (VDD) it gives the part, switched through the MCU's digital port 1 and measured through its
	/// analog multiplexer.
	/// </summary>
	public class UniOscEVB
	{
		public enum VDDOptions
		{
			EVB_OFF = 0,
			EVB_1p8 = 1,
			EVB_2p5 = 2,
			EVB_3p3 = 3
		}

		/// <summary>Analog input that carries the part's supply.</summary>
		private const byte VDD_MUX = 0x00;
		/// <summary>Negative input tied to ground.</summary>
		private const byte GND_MUX = 0x11;

		private readonly string _serialNumber;
		private double _firmwareVersion = -1;

		public UniOscEVB(string serialNumber)
		{
			_serialNumber = serialNumber;
		}

		private T WithBoard<T>(Func<F32xMCUCommunication, T> action)
		{
			var mcu = new F32xMCUCommunication();
			try
			{
				mcu.Open(_serialNumber, F32xMCUCommunication.ConnectedControllerStringOption.SerialNumber);
				return action(mcu);
			}
			finally
			{
				mcu.Close();
			}
		}

		/// <summary>Reads the board's firmware version, which tells the board model apart.</summary>
		public void DetectEVBModel()
		{
			_firmwareVersion = WithBoard(mcu => mcu.QueryMicrocodeVersion());
		}

		public string EVBModelName()
		{
			if (_firmwareVersion < 0)
				return "EVB";
			return "EVB (firmware " + _firmwareVersion.ToString("0.00") + ")";
		}

		/// <summary>The part's supply in volts (the board reports millivolts).</summary>
		public double ReadVDD()
		{
			return WithBoard(mcu =>
			{
				mcu.SetAnalogMUX(VDD_MUX, GND_MUX);
				byte[] reply = mcu.QueryAnalogVoltage();
				return ((reply[1] << 8) + reply[2]) / 1000.0;
			});
		}

		public void SetVDD(VDDOptions option)
		{
			WithBoard(mcu => mcu.WriteDigitalIOPort(F32xMCUCommunication.PortNumberType.Port1, (byte)option));
		}
	}
}
