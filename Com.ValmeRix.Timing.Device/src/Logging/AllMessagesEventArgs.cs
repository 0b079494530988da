/*
 * Carries one log message raised through the AllMessages event; ToString returns Verbose_Message,
 * so it yields null until that property is set.
 */
using System;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.Logging
{
	public class AllMessagesEventArgs : EventArgsBase, ITimestampedEventArgs, ILogEventArgs
	{
		public DateTime Timestamp
		{
			get;
			protected set;
		}

		public LogSource Source
		{
			get;
			internal set;
		}

		public USBXpressDevice USB
		{
			get;
			internal set;
		}

		public bool Is_Polling_Related
		{
			get;
			internal set;
		}

		public bool Is_Error
		{
			get;
			internal set;
		}

		public MessageType Message_Type
		{
			get;
			internal set;
		}

		public bool Skippable
		{
			get;
			internal set;
		}

		public string Verbose_Message
		{
			get;
			internal set;
		}

		/// <summary>
		/// Timestamp is taken in local time when these arguments are built, not later when a
		/// handler reads them.
		/// </summary>
		public AllMessagesEventArgs() : base()
		{
			this.Timestamp = DateTime.Now;
		}

		public override string ToString()
		{
			return this.Verbose_Message;
		}
	}
}
