/*
 * Each status message is written to the logger and also raised through the static StatusLogged
 * event, so subscribers get the formatted message and its level.
 */
namespace A {
	using System;
	using Com.ValmeRix.Timing.Logging;

public static class StatusLog {
	public class StatusEventArgs : SPK {
	}
	public static event EventHandler<StatusEventArgs> StatusLogged;
		public static void Log (string format, params object[] args) {
			// Messages logged without a level default to Info.
			Log (LogLevel.Info, format, args);
		}
		public static void Log (LogLevel level, string format, params object[] args) {
			EPK.LZ (level, format, args);
			// Copying the event into a local means the null check and the call use the same
			// delegate even if subscribers change in between.
			EventHandler<StatusEventArgs> handler = StatusLogged;
			if (handler != null) {
				var e = new StatusEventArgs ();
				e.Message = HYL.GZ (format, args);
				e.Level = level;
				// The sender is null because the event is static.
				handler (null, e);
			}
		}
	}
}
