/*
 * Shows messages to the operator and provides the helpers a lab script calls: changing the process
 * working directory, opening data logs, writing design, register and settings files to a device,
 * sending mail, and running measurements. The measurement helpers drive instruments that are
 * already open, pause with Thread.Sleep and write results through a log object from OpenDataLog.
 * RunTemperatureSweep and RecordFrequencyAndVoltage check that their instruments are open before
 * measuring, and MeasurePhaseNoise throws when the analyzer input is not valid. The directory
 * helpers end by assigning WorkingDirectory, which moves Environment.CurrentDirectory for the
 * whole process, so later relative paths resolve there.
 */
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Windows;
using System;
using System.Linq;
using System.Threading;

namespace A
{
	public static   class LabMessages
	{
		


		[NCK]
		public static void ShowMessage(MessageSeverity severity, string caption, string format = "", [UCK] params object[] args)
		{
			LabMessages.Show(MessageChannel.Dialog, severity, caption, format, args);
		}


		/// <summary>
		/// Formats once and hands the same text to UMK.SZ and to the dialog; the modal OK dialog is
		/// shown whichever channel is passed.
		/// </summary>
		internal static void Show(MessageChannel channel, MessageSeverity severity, string caption, string format, params object[] args)
		{
			string message = HYL.GZ(format, args);
			UMK.SZ(channel, severity, DUK.ZZ(9004), caption, message);
			DialogPictureID  picture;
			switch (severity)
			{
				case MessageSeverity.Information:
				case MessageSeverity.Warning:
				{
					picture = DialogPictureID.Warning;
					break;
				}
				case MessageSeverity.Error:
				{
					picture = DialogPictureID.Critical;
					break;
				}
				// Reached only by severity values cast from outside the enum.
				default:
				{
					throw new System.ArgumentOutOfRangeException("severity");
				}
			}
			MessageWindow.Do_Show_Dialog(MessageWindow.MessageButtons.OK, picture, message, caption, EMK.BZ);
		}
	}



	public static   class LabUtils
	{



		public static string  WorkingDirectory
		{
			get
			{
				return Environment.CurrentDirectory;
			}
			// Setting this changes the current directory of the whole process, not just of this
			// class.
			set
			{
				Environment.CurrentDirectory = value;
				UMK.DZ(DUK.ZZ(9055), value);
			}
		}


		public static void CreateTimestampedWorkingDirectory(string basePath)
		{
			// Passes allowExisting false, so an existing directory with the same base and BAL.BZ()
			// suffix throws instead of being reused.
			A.LabUtils.CreateWorkingDirectory(basePath + BAL.BZ(), false);
		}


		public static void CreateWorkingDirectory(string path, bool allowExisting = false)
		{
			// An existing directory throws unless allowExisting is true, and a missing one is
			// created; in both accepted cases the working directory then moves to path.
			if (System.IO.Directory.Exists(path))
			{
				if (!allowExisting)
				{
					throw new AGL(DUK.ZZ(9104), path);
				}
			}
			else
			{
				System.IO.Directory.CreateDirectory(path);
				UMK.DZ(DUK.ZZ(9159), path);
			}
			A.LabUtils.WorkingDirectory = path;
		}


		[NCK]
		public static void Wait(int milliseconds)
		{
			// Zero is accepted and sleeps for no time; only negative values throw.
			if (milliseconds < 0)
			{
				throw new System.ArgumentOutOfRangeException(DUK.ZZ(9200), DUK.ZZ(9215));
			}
			Thread.Sleep(milliseconds);
		}


		public static A.ELL OpenDataLog(string path, bool echo = true)
		{
			A.ELL log = A.ELL.AA(path);
			log.KZ = echo;
			return log;
		}


		public static A.QLL CreateLineOutput(string path)
		{
			return new A.QLL((Com.ValmeRix.Timing.Misc.LineOutputFormat)1, path);
		}


		public static void SetWorkingDirectory(string path, bool appendTimestamp = false)
		{
			string timestamp = BAL.BZ(System.DateTime.Now);
			if (appendTimestamp)
			{
				path = path + DUK.ZZ(5246) + timestamp;
			}
			// Unlike CreateWorkingDirectory, an existing directory is reused without error.
			if (!System.IO.Directory.Exists(path))
			{
				UMK.DZ(DUK.ZZ(9264) + path);
				System.IO.Directory.CreateDirectory(path);
			}
			A.LabUtils.WorkingDirectory = path;
			UMK.RZ(System.IO.Path.Combine(path, DUK.ZZ(9303)), A.MessageSeverity.Warning);
		}


		public static System.IO.StreamWriter CreateTextFile(string path)
		{
			return System.IO.File.CreateText(path);
		}
		[NCK]
		public static void SetVoltageRegulators(Com.ValmeRix.Timing.Device.API.IDUTEVBDeviceAPI device, bool enable, bool option = false)
		{
			// Regulator control is reached only through ICommonDeviceAPI1; a device without that
			// interface gets NotSupportedException.
			Com.ValmeRix.Timing.Device.Common1.API.ICommonDeviceAPI1 commonDevice = device as Com.ValmeRix.Timing.Device.Common1.API.ICommonDeviceAPI1;
			if (commonDevice == null)
			{
				throw new System.NotSupportedException();
			}
			commonDevice.EVB.Set_Voltage_Regulators_Enable(enable, option);
		}


		[NCK]
		public static void WriteDesignFile(Com.ValmeRix.Timing.Device.API.IDUTEVBDeviceAPI device, [VCK(FileDirection.Input)] string designPath)
		{
			UMK.DZ(DUK.ZZ(9318), designPath, device);
			// The design is restored from file and written to the EVB target with
			// FailWithInvalidWrite validation.
			Com.ValmeRix.Timing.Device.Data.ISingleDeviceDesign design = Com.ValmeRix.Timing.Device.Misc.TimingUtils.Restore_Design(designPath);
			design.Write(device, Com.ValmeRix.Timing.Device.IO.DUTWriteValidationMode.FailWithInvalidWrite, Com.ValmeRix.Timing.Device.IO.DeviceTarget.EVB);
			UMK.DZ(DUK.ZZ(9375));
		}


		[NCK]
		public static void WriteRegistersFile(Com.ValmeRix.Timing.Device.API.IDUTEVBDeviceAPI device, [XCK(FileDirection.Input)] string registersPath)
		{
			UMK.DZ(DUK.ZZ(9422), registersPath, device);
			device.DUT.Write_Registers_File(registersPath, false, false);
			UMK.DZ(DUK.ZZ(9491));
		}


		[NCK]
		public static void SaveSettingsDump(Com.ValmeRix.Timing.Device.API.IDUTEVBDeviceAPI device, Com.ValmeRix.Timing.Misc.LineOutputFormat format, [MCK(FileDirection.Output)] string outputPath, bool includeDetails, [UCK] System.Collections.Generic.IEnumerable<string> settingNames = null)
		{
			UMK.DZ(DUK.ZZ(9538), device);
			// settingNames passes through as given, null included; the dump text then overwrites
			// any existing file at outputPath.
			string dump = Com.ValmeRix.Timing.Device.Misc.TimingUtils.Read_And_Create_Settings_Dump(device, format, includeDetails, settingNames);
			System.IO.File.WriteAllText(outputPath, dump);
			UMK.DZ(DUK.ZZ(9655), outputPath);
		}


		[NCK]
		public static void SendEmail(string recipient, string subject, string body = "", string sender = "noreply@mailer.example")
		{
			// An empty recipient throws ArgumentNullException too, not only a null one.
			if (System.String.IsNullOrEmpty(recipient))
			{
				throw new ArgumentNullException(DUK.ZZ(9678));
			}
			System.Net.Mail.SmtpClient client = new System.Net.Mail.SmtpClient(DUK.ZZ(9731));
			System.Net.Mail.MailMessage message = new System.Net.Mail.MailMessage(sender, recipient, subject, body);
			client.Send(message);
		}


		public static void WaitForEnter(bool onlyWhenInteractive = true)
		{
			// With onlyWhenInteractive false the prompt always appears; otherwise it appears only
			// when IBL.PZ() returns true. ReadLine blocks until a line is entered.
			if (IBL.PZ() || !onlyWhenInteractive)
			{
				System.Console.Error.WriteLine(DUK.ZZ(9762));
				System.Console.ReadLine();
			}
		}


		public static double[] MeasureJitter(Com.ValmeRix.Timing.Instrument.EAgilentE5052B analyzer, int count)
		{
			// Always reports a warning through the log channel and then throws, so callers never
			// get a result.
			A.LabUtils.ReportMessage(A.MessageSeverity.Warning, DUK.ZZ(9811));
			throw new System.NotSupportedException(DUK.ZZ(9928));
		}


		/// <summary>
		/// Results come back in a fixed order: the integral jitter value times 1e15, one amplitude
		/// per marker from 1 to markerCount, worst spur level, worst spur offset, then carrier
		/// power; markerCount 10 gives 14 values. Phase-noise trace points are logged but not
		/// returned.
		/// </summary>
		public static double[] MeasurePhaseNoise(Com.ValmeRix.Timing.Instrument.EAgilentE5052B analyzer, A.ELL log, double carrierFrequency, int markerCount = 10, bool restartAveraging = true, int averagingTimeMs = 10000, string setupFile = "", bool initialRestart = false)
		{
			System.Collections.Generic.List<double> results = new System.Collections.Generic.List<double>();
			if (!System.String.IsNullOrEmpty(setupFile))
			{
				analyzer.LoadSetup(setupFile);
			}
			// Picks the analyzer band from the expected carrier: 156.25 MHz falls in the 99 MHz to
			// 1.5 GHz branch. Any carrier outside the three ranges, including one below 10 MHz,
			// takes the last band.
			if (carrierFrequency >= 10000000 & carrierFrequency < 39000000)
			{
				analyzer.PNSetFreqBand(Com.ValmeRix.Timing.Instrument.EAgilentE5052B.PNFreqBandsType.FREQ_BAND_10M_390M);
			}
			else if (carrierFrequency >= 39000000 & carrierFrequency < 99000000)
			{
				analyzer.PNSetFreqBand(Com.ValmeRix.Timing.Instrument.EAgilentE5052B.PNFreqBandsType.FREQ_BAND_39M_990M);
			}
			else if (carrierFrequency >= 99000000 & carrierFrequency < 1500000000)
			{
				analyzer.PNSetFreqBand(Com.ValmeRix.Timing.Instrument.EAgilentE5052B.PNFreqBandsType.FREQ_BAND_99M_1_5G);
			}
			else
			{
				analyzer.PNSetFreqBand(Com.ValmeRix.Timing.Instrument.EAgilentE5052B.PNFreqBandsType.FREQ_BAND_1_5G_3_6G);
			}
			// Fixed 3 s pause after the band change, before any averaging or reading.
			A.LabUtils.Wait(3000);
			if (initialRestart)
			{
				analyzer.PNAvgRestart();
				UMK.DZ(DUK.ZZ(9951));
				A.LabUtils.Wait(3000);
			}
			if (restartAveraging)
			{
				analyzer.PNAvgRestart();
				// Integer division applies to the message only: 2500 ms is reported as 2 while the
				// full 2500 ms is waited.
				UMK.DZ(DUK.ZZ(10064), (averagingTimeMs / 1000). ToString());
				A.LabUtils.Wait(averagingTimeMs);
			}
			bool inputValid = analyzer.Stat_InputValid();
			double measuredCarrier = analyzer.PNGetCarrier_Hz();
			// && binds looser than &, so this reads inputValid && (both bounds hold). For a 100
			// MHz carrier the measured value must lie strictly between 98 and 102 MHz; otherwise
			// InstrumentException is thrown and nothing is returned.
			if (inputValid && measuredCarrier > carrierFrequency * 0.98 & measuredCarrier < carrierFrequency * 1.02)
			{
				double jitter = analyzer.PNGetIntegralJitter() * 1000000000000000.0;
				results.Add(jitter);
				UMK.DZ(DUK.ZZ(10196));
				UMK.DZ(DUK.ZZ(10249), jitter.ToString());
				log.XZ(DUK.ZZ(10310));
				log.XZ(DUK.ZZ(10369), jitter.ToString());
				UMK.DZ(DUK.ZZ(10418));
				log.XZ(DUK.ZZ(10497));
				int marker;
				for (marker = 1; marker <= markerCount; marker++)
				{
					double amplitude = analyzer.PNGetMarkerAmp(marker, 1);
					results.Add(amplitude);
					UMK.DZ(DUK.ZZ(10582), marker.ToString(), amplitude.ToString());
					log.XZ(DUK.ZZ(10655) + marker.ToString() + DUK.ZZ(10670), amplitude.ToString());
				}
				UMK.DZ(DUK.ZZ(10713));
				UMK.DZ(DUK.ZZ(10748));
				log.XZ(DUK.ZZ(10865));
				log.XZ(DUK.ZZ(10904), DUK.ZZ(10929));
				double[,] spurs = analyzer.PNGetSpurData();
				// Starting at -200 means that with no spur rows, or none above -200, the results
				// hold -200 and offset 0.
				double worstSpurLevel = -200;
				double worstSpurOffset = 0;
				int spur;
				// The spur array holds three values per row; only the first two are read, and with
				// strict > the first of several equal maxima wins.
				for (spur = 0; spur < (spurs.Length / 3d); spur++)
				{
					UMK.DZ(DUK.ZZ(10966), spurs[spur, 0].ToString(), spurs[spur, 1].ToString());
					log.XZ(spurs[spur, 0].ToString(), spurs[spur, 1].ToString());
					if (spurs[spur, 1] > worstSpurLevel)
					{
						worstSpurLevel = spurs[spur, 1];
						worstSpurOffset = spurs[spur, 0];
					}
				}
				UMK.DZ(DUK.ZZ(11031));
				UMK.DZ(DUK.ZZ(11096), worstSpurLevel.ToString(), worstSpurOffset.ToString());
				results.Add(worstSpurLevel);
				results.Add(worstSpurOffset);
				log.XZ(DUK.ZZ(11169));
				log.XZ(DUK.ZZ(11240), worstSpurLevel.ToString());
				log.XZ(DUK.ZZ(11305), worstSpurOffset.ToString());
				UMK.DZ(DUK.ZZ(11362));
				UMK.DZ(DUK.ZZ(11411));
				log.XZ(DUK.ZZ(11532));
				log.XZ(DUK.ZZ(10904), DUK.ZZ(11595));
				double[,] phaseNoise = analyzer.PNGetPNData();
				int point = 0;
				// Two values per row, so Length/2 is the row count.
				while (point < (phaseNoise.Length / 2d))
				{
					UMK.DZ(DUK.ZZ(10966), phaseNoise[point, 0].ToString(), phaseNoise[point, 1].ToString());
					log.XZ(phaseNoise[point, 0].ToString(), phaseNoise[point, 1].ToString());
					point += 1;
				}
			}
			else
			{
				throw new Com.ValmeRix.Timing.Instrument.InstrumentException(DUK.ZZ(11636));
			}
			// Power is read only after the validity check passes and is always the last result.
			double power = analyzer.PNGetPower_dBm();
			results.Add(power);
			return results.ToArray();
		}


		/// <summary>
		/// The log is opened before the instruments are checked, and oven and counter are closed at
		/// the end, so callers must reopen them for further use.
		/// </summary>
		public static void RunTemperatureSweep(TemperatureSweep.OvenSettings ovenSettings, TemperatureSweep.CounterSettings counterSettings, string logPath)
		{
			Com.ValmeRix.Timing.Instrument.ETestEquity oven = ovenSettings.Test_Equity_Oven;
			Com.ValmeRix.Timing.Instrument.AgilentFrequencyCounter counter = counterSettings.Freq_Counter;
			A.ELL log = A.LabUtils.OpenDataLog(logPath, true);
			log.MZ(DUK.ZZ(11804), DUK.ZZ(11837));
			if (!(oven.Opened))
			{
				throw new Com.ValmeRix.Timing.Instrument.InstrumentException(DUK.ZZ(11856));
			}
			if (!(counter.Opened))
			{
				throw new Com.ValmeRix.Timing.Instrument.InstrumentException(DUK.ZZ(11983));
			}
			// Limits are inclusive: -40 and 130 pass, -40.5 throws.
			if ((ovenSettings.Starting_Temp_Celsius < -40) || (ovenSettings.Starting_Temp_Celsius > 130))
			{
				throw new Com.ValmeRix.Timing.Instrument.InstrumentException(DUK.ZZ(12137));
			}
			if ((ovenSettings.Ending_Temp_Celsius < -40) || (ovenSettings.Ending_Temp_Celsius > 130))
			{
				throw new Com.ValmeRix.Timing.Instrument.InstrumentException(DUK.ZZ(12311));
			}
			// Setpoints run from start to end inclusive in steps of Ramp_Celsius_Per_Minute: 25 to
			// 85 with 20 gives 25, 45, 65 and 85; with 15 it gives 25, 40, 55, 70 and 85. An end
			// below the start gives no setpoints.
			for (var temperature = ovenSettings.Starting_Temp_Celsius; temperature <= ovenSettings.Ending_Temp_Celsius; temperature += ovenSettings.Ramp_Celsius_Per_Minute)
			{
				UMK.DZ(DUK.ZZ(12483), temperature, ovenSettings.Soak_Time_Seconds);
				oven.SetTemperature(temperature, ovenSettings.Soak_Time_Seconds, false, 1.0);
				double measuredTemperature = oven.ReadTemperature();
				UMK.DZ(string.Format(DUK.ZZ(12639), measuredTemperature));
				UMK.DZ(DUK.ZZ(12730));
				double frequency = counter.ReadFrequency(counterSettings.Freq_Counter_Channel, counterSettings.Expected_Frequency, counterSettings.Resolution, DUK.ZZ(8999));
				UMK.DZ(string.Format(DUK.ZZ(12771), frequency));
				string line = string.Format(DUK.ZZ(12816), measuredTemperature, frequency);
				log.BA(line);
			}
			oven.Close();
			counter.Close();
			log.NZ();
		}


		public static void RecordFrequencyAndVoltage(Com.ValmeRix.Timing.Instrument.AgilentFrequencyCounter counter, VoltageRecording.MultimeterSettings multimeterSettings, int sampleCount, double sampleInterval, string logPath)
		{
			Com.ValmeRix.Timing.Instrument.AgilentMultimeter multimeter = multimeterSettings.DMM;
			if (!(multimeter.Opened))
			{
				throw new Com.ValmeRix.Timing.Instrument.InstrumentException(DUK.ZZ(12831));
			}
			if (!(counter.Opened))
			{
				throw new Com.ValmeRix.Timing.Instrument.InstrumentException(DUK.ZZ(11983));
			}
			// Counter and multimeter get the same interval and count, so their sample lists line
			// up index by index.
			counter.Set_Recording_Parameters(sampleInterval, sampleCount);
			if (multimeterSettings.Voltage_Resolution.HasValue)
			{
				multimeter.Set_Measurement_Parameters(multimeterSettings.Voltage_Type, multimeterSettings.Voltage, multimeterSettings.Voltage_Resolution.Value);
			}
			else
			{
				multimeter.Set_Measurement_Parameters(multimeterSettings.Voltage_Type, multimeterSettings.Voltage, 0.000001);
			}
			multimeter.Set_Sampling_Parameters(sampleCount, sampleInterval);
			multimeter.Trigger();
			counter.Trigger();
			// Waits the nominal record length: 100 samples at 0.5 s sleep 100 × 500 = 50000 ms.
			// The interval is truncated to whole milliseconds first, so 0.0005 s waits 0.
			Thread.Sleep(sampleCount * (int)(sampleInterval * 1000));
			string voltageData = multimeter.Fetch_Data();
			string frequencyData = counter.Fetch_Data();
			string[] voltageFields = voltageData.Split(new Char[] {','});
			double[] voltages = voltageFields.Select(field => Convert.ToDouble(field)).ToArray();
			double[] frequencies = frequencyData.Split(new Char[] {','}).Select(field => Convert.ToDouble(field)).ToArray();
			A.ELL log = A.LabUtils.OpenDataLog(logPath + DUK.ZZ(12971), true);
			log.MZ(DUK.ZZ(12980), DUK.ZZ(12989), DUK.ZZ(13014));
			// The loop follows the voltage count, so the frequency list needs at least as many
			// values.
			for (int sample = 0; sample <= (voltages.Length - 1); sample++)
			{
				// The time column is sample*interval. For interval 0.5, sample 2 is logged at
				// its sampling time of 1.0 s.
				log.BA(DUK.ZZ(13023), (sample * sampleInterval), frequencies[sample], voltages[sample]);
			}
			log.NZ();
		}


		/// <summary>
		/// FailIf and LogIf format the message only when condition is true; FailIf then throws a
		/// plain Exception.
		/// </summary>
		public static void FailIf(bool condition, string format, params object[] args)
		{
			if (condition)
			{
				throw new Exception(HYL.GZ(format, args));
			}
		}


		public static void LogIf(bool condition, string format, params object[] args)
		{
			if (condition)
			{
				UMK.QZ(HYL.GZ(format, args));
			}
		}


		private static void ReportMessage(MessageSeverity severity, string format, params object[] args)
		{
			// Unlike Show, the format and arguments are passed on unformatted and no dialog is
			// shown.
			UMK.SZ(MessageChannel.Log, severity, format, args);
		}
	}
}
