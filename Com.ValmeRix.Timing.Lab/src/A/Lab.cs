/*
 * Holds the enums and settings objects that the static helpers in OscillatorControl, LabUtils and
 * LabMessages take as input. The settings classes are plain property bags with no checks of their
 * own; RunTemperatureSweep and RecordFrequencyAndVoltage read them, verify that the instruments
 * are open and do any range checks themselves.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Instrument;

namespace A
{
	/// <summary>
	/// Chooses the dialog picture in LabMessages.Show: Information and Warning both get the warning
	/// picture, Error the critical one.
	/// </summary>
	public enum MessageSeverity
	{
		Information,
		Warning,
		Error
	}


	public static class TemperatureSweep
	{

		/// <summary>
		/// Setpoints for RunTemperatureSweep, which rejects a starting or ending temperature
		/// outside -40 to 130 °C.
		/// </summary>
		public class OvenSettings
		{
			private Com.ValmeRix.Timing.Instrument.ETestEquity oven;
			private int comPort;
			private double startingTemperature;
			private double endingTemperature;
			private int rampPerMinute;
			private int soakTimeSeconds;

			public Com.ValmeRix.Timing.Instrument.ETestEquity Test_Equity_Oven
			{
				get
				{
					return oven;
				}
				set
				{
					oven = value;
				}
			}

			public int Com_Port
			{
				get
				{
					return comPort;
				}
				set
				{
					comPort = value;
				}
			}

			public double Starting_Temp_Celsius
			{
				get
				{
					return startingTemperature;
				}
				set
				{
					startingTemperature = value;
				}
			}

			public double Ending_Temp_Celsius
			{
				get
				{
					return endingTemperature;
				}
				set
				{
					endingTemperature = value;
				}
			}

			/// <summary>
			/// Used as the temperature step between setpoints, not as a timed rate;
			/// RunTemperatureSweep needs it positive for its loop to reach the ending temperature.
			/// </summary>
			public int Ramp_Celsius_Per_Minute
			{
				get
				{
					return rampPerMinute;
				}
				set
				{
					rampPerMinute = value;
				}
			}

			/// <summary>
			/// Passed to the oven's SetTemperature at each setpoint.
			/// </summary>
			public int Soak_Time_Seconds
			{
				get
				{
					return soakTimeSeconds;
				}
				set
				{
					soakTimeSeconds = value;
				}
			}
		}

		public class CounterSettings
		{
			private Com.ValmeRix.Timing.Instrument.AgilentFrequencyCounter counter;
			private int gpibAddress;
			/// <summary>
			/// CHANNEL_2 and -99 are the same channel and values that SweepFrequency passes to
			/// ReadFrequency when it has no settings object.
			/// </summary>
			private Com.ValmeRix.Timing.Instrument.FrequencyCounterChannelType channel = Com.ValmeRix.Timing.Instrument.FrequencyCounterChannelType.CHANNEL_2;
			private double expectedFrequency = -99;
			private double resolution = -99;

			public Com.ValmeRix.Timing.Instrument.AgilentFrequencyCounter Freq_Counter
			{
				get
				{
					return counter;
				}
				set
				{
					counter = value;
				}
			}

			public int GPIB_Addr
			{
				get
				{
					return gpibAddress;
				}
				set
				{
					gpibAddress = value;
				}
			}

			public Com.ValmeRix.Timing.Instrument.FrequencyCounterChannelType Freq_Counter_Channel
			{
				get
				{
					return channel;
				}
				set
				{
					channel = value;
				}
			}

			public double Expected_Frequency
			{
				get
				{
					return expectedFrequency;
				}
				set
				{
					expectedFrequency = value;
				}
			}

			public double Resolution
			{
				get
				{
					return resolution;
				}
				set
				{
					resolution = value;
				}
			}
		}
	}


	public enum LabLevel
	{
		Low,
		Medium,
		High
	}


	/// <summary>
	/// Argument to the attributes on LabUtils file path parameters: Input for the design and
	/// registers files, Output for the settings dump.
	/// </summary>
	public enum FileDirection
	{
		Input,
		Output
	}


	/// <summary>
	/// ShowMessage uses Dialog and ReportMessage uses Log; Show opens the dialog whichever channel
	/// it is given.
	/// </summary>
	public enum MessageChannel
	{
		Dialog,
		Log
	}


	public enum LabMode
	{
		Normal,
		Alternate
	}


	public static class VoltageRecording
	{
		public class MultimeterSettings
		{
			private Com.ValmeRix.Timing.Instrument.AgilentMultimeter multimeter;
			private double voltage;
			private Com.ValmeRix.Timing.Instrument.AgilentMultimeter.VoltageType voltageType;
			/// <summary>
			/// Null makes RecordFrequencyAndVoltage use a resolution of 0.000001.
			/// </summary>
			private double? voltageResolution;

			public Com.ValmeRix.Timing.Instrument.AgilentMultimeter DMM
			{
				get
				{
					return multimeter;
				}
				set
				{
					multimeter = value;
				}
			}

			public double Voltage
			{
				get
				{
					return voltage;
				}
				set
				{
					voltage = value;
				}
			}

			public Com.ValmeRix.Timing.Instrument.AgilentMultimeter.VoltageType Voltage_Type
			{
				get
				{
					return voltageType;
				}
				set
				{
					voltageType = value;
				}
			}

			public double? Voltage_Resolution
			{
				get
				{
					return voltageResolution;
				}
				set
				{
					voltageResolution = value;
				}
			}
		}
	}
}
