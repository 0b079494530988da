/*
 * Sends log messages to Log.L and also raises the static Message_Logged event, so other code can
 * observe each formatted message and its level.
 */
using System;
using Com.ValmeRix.Timing.Logging;
using Com.ValmeRix.Timing.Misc;

namespace A {
	public static class Log_Writer {
		public class Log_Event_Args : AH {

		}

		public static event EventHandler<Log_Event_Args> Message_Logged;

		#region # VARIANCE NEW #

		#region # public static void WriteLine(string message, params object[] args) #

		/// <summary>
		/// Messages without an explicit level are logged at LogLevel.Info.
		/// </summary>
		public static void WriteLine(string message, params object[] args) {

			Log_Writer.WriteLine(LogLevel.Info, message, args);
		}

		public static void WriteLine(LogLevel level, string message, params object[] args) {
			
			Log.L(level, message, args);

			// Copying the event to a local keeps it from turning null between the check and the
			// call if the last subscriber leaves; the event is raised with a null sender.
			var handler = Log_Writer.Message_Logged;
			if (handler != null) {
				var event_args = new Log_Event_Args();
				event_args.Message = TextFunctions.Format(message, args);
				event_args.Level = level;
				handler(null, event_args);
			}
		}

		#endregion # public static void WriteLine(string message, params object[] args) #

		#endregion # VARIANCE NEW #

	}

}
