/*
 * A static facade over TimingLogger. Each event accessor and both Start overloads and Stop forward
 * straight to it. The facade keeps no state, so subscribing here is the same as subscribing on
 * TimingLogger.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Logging
{
	public class SimpleTimingLogger
	{
		/// <summary>
		/// Adding and removing both go to TimingLogger, so a handler only detaches when it is
		/// removed with an equal delegate.
		/// </summary>
		public static event EventHandler<AllMessagesEventArgs> AllMessages
		{
			add
			{
				TimingLogger.AllMessages += value;
			}
			remove
			{
				TimingLogger.AllMessages -= value;
			}
		}

		public static event EventHandler<RequestStartingEventArgs> RequestStart
		{
			add
			{
				TimingLogger.RequestStart += value;
			}
			remove
			{
				TimingLogger.RequestStart -= value;
			}
		}

		public static event EventHandler<RequestEndEventArgs> RequestEnd
		{
			add
			{
				TimingLogger.RequestEnd += value;
			}
			remove
			{
				TimingLogger.RequestEnd -= value;
			}
		}

		public static event EventHandler<PausingEventArgs> Pausing
		{
			add
			{
				TimingLogger.Pausing += value;
			}
			remove
			{
				TimingLogger.Pausing -= value;
			}
		}

		public static event EventHandler<PausedEventArgs> Paused
		{
			add
			{
				TimingLogger.Paused += value;
			}
			remove
			{
				TimingLogger.Paused -= value;
			}
		}

		public SimpleTimingLogger()
		{
		}

		/// <summary>
		/// Unlike the overload below, this one takes a LogTo value rather than a log file path with
		/// append and flush options.
		/// </summary>
		public static void Start(LogSource log_what, LogTo log_to, bool verbose)
		{
			TimingLogger.Start(log_what, log_to, verbose);
		}

		public static void Start(LogSource log_what, bool verbose, string logfile, bool append, bool flush_after_each_write)
		{
			TimingLogger.Start(log_what, verbose, logfile, append, flush_after_each_write);
		}

		public static void Stop()
		{
			TimingLogger.Stop();
		}
	}
}
