/*
 * Extends LoggerControlUserPrefs with a Log_Sources flag set stored under Log_Sources_Key,
 * defaulting to DAI and MCU combined.
 */
using System;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
	/// <summary>
	/// Container of user preferences
	/// </summary>
	public class TimingLoggerControlUserPrefs : LoggerControlUserPrefs
	{
		public TimingLoggerControlUserPrefs() : base()
		{
			Log_Sources = LogSource.DAI | LogSource.MCU;
		}

		/// <summary>
		/// TimingLoggerControlButtons binds its source selector to this key.
		/// </summary>
		public static readonly String Log_Sources_Key = "Log_Sources";

		public LogSource Log_Sources
		{
			get => GetValue<LogSource>(Log_Sources_Key);
			set => SetValue(Log_Sources_Key, value);
		}
	}
}
