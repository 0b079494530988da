using System;
using System.Threading;
using Com.ValmeRix.Timing.ProgOsc;
using Com.ValmeRix.Timing.ProgOsc.MCUInterface;

namespace App.Crystal
{
	/// <summary>The outcome of looking for the programmer board.</summary>
	public class ConnectionResult
	{
		public bool Failed;
		public string ErrorMessage = "";
	}

	public static class Constants
	{
		public const string SOFTWARE_VERSION = "6.2.0";
	}

	/// <summary>
	/// The board picked at start (I2C address and controller serial number, kept once and read
	/// under the names the panels use), and the checks of the frequencies typed in.
	/// </summary>
	public static class FrequencyValidator
	{
		private static byte i2cAddress;
		private static string serialNumber = "";

		public static byte I2cAddress { get { return i2cAddress; } set { i2cAddress = value; } }
		public static string SerialNumber { get { return serialNumber; } set { serialNumber = value ?? ""; } }
		public static byte H { get { return i2cAddress; } }
		public static string E { get { return serialNumber; } }
		public static byte ProductFamily { get { return i2cAddress; } }
		public static string DeviceNum { get { return serialNumber; } }

		/// <summary>Si59x outputs, in Hz.</summary>
		public const long Si59xMinHz = 10000000L, Si59xMaxHz = 810000000L;
		/// <summary>Si514 outputs, in Hz.</summary>
		public const double Si514MinHz = 100000.0, Si514MaxHz = 250000000.0;
		/// <summary>How far the crystal frequency found on the part may be from the one set, in ppm.</summary>
		public const double CrystalTolerancePpm = 2000.0;

		/// <summary>Opens and closes the board with the serial number picked; a failure carries its message.</summary>
		public static ConnectionResult FindProgrammer()
		{
			var result = new ConnectionResult();
			var mcu = new F32xMCUCommunication();
			try
			{
				mcu.Open(serialNumber, F32xMCUCommunication.ConnectedControllerStringOption.SerialNumber);
			}
			catch (Exception ex)
			{
				result.Failed = true;
				result.ErrorMessage = ex.Message;
			}
			finally
			{
				mcu.Close();
			}
			return result;
		}

		/// <summary>The serial number of the picked board as the connected controllers report it.</summary>
		public static string ReadSerialNumber()
		{
			string[] serials = F32xMCUCommunication.GetConnectedUSBXpressControllers();
			if (serials == null)
				throw new CommunicationException("Unable to find a connected USBXpress device");
			foreach (string serial in serials)
				if (serial == serialNumber)
					return serial;
			throw new CommunicationException("Could not find a device with the specified identifier: " + serialNumber);
		}

		static string OutOfRange(double hz, bool start, double minHz, double maxHz)
		{
			if (hz >= minHz && hz <= maxHz)
				return "";
			return "The " + (start ? "start" : "new") + " frequency " + (hz / 1000000.0).ToString("0.000000") + " MHz is out of range. Please enter a frequency between " + (minHz / 1000000.0).ToString("0.000000") + " MHz and " + (maxHz / 1000000.0).ToString("0.000000") + " MHz.";
		}

		/// <summary>Si57x: the outputs the DCO range reaches (HS_DIV 4 to 11, N1 1 to 128); empty when valid.</summary>
		public static string AX(long frequencyHz, bool start, long foscMinHz, long foscMaxHz)
		{
			FreqRange range = FreqRange.CalculateRangeWith4(foscMinHz, foscMaxHz);
			return OutOfRange(frequencyHz, start, range.FreqMin * 1000000.0, range.FreqMax * 1000000.0);
		}

		/// <summary>Si59x outputs; empty when valid.</summary>
		public static string HX(long frequencyHz, bool start)
		{
			return OutOfRange(frequencyHz, start, Si59xMinHz, Si59xMaxHz);
		}

		/// <summary>Si514 outputs; empty when valid.</summary>
		public static string CalculateFVCO_Fo(double frequencyHz)
		{
			return OutOfRange(frequencyHz, true, Si514MinHz, Si514MaxHz);
		}

		/// <summary>True when the crystal frequency found on the part is within tolerance of the one set.</summary>
		public static bool XX(long crystalHz, long fxtalHz)
		{
			return Math.Abs(fxtalHz - crystalHz) <= crystalHz * CrystalTolerancePpm / 1000000.0;
		}

		/// <summary>
		/// Ends a large frequency change on the board: unfreezes the DCO and starts the new
		/// frequency, then waits the 10 ms the part takes to settle.
		/// </summary>
		public static void LX(I2cAddressDialog.DeviceSeries series)
		{
			var control = new LowLevelControl();
			try
			{
				control.Open(serialNumber, i2cAddress);
				control.UnfreezeAndIcal();
			}
			finally
			{
				control.Close();
			}
			Thread.Sleep(10);
		}
	}
}
