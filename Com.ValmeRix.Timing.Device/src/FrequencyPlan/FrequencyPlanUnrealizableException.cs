/*
 * Signals that a frequency plan cannot be realized. It carries the individual reasons as a
 * MessageList alongside a combined message.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.FrequencyPlan
{
	public class FrequencyPlanUnrealizableException : SiException
	{
		MessageList		errors;

		public FrequencyPlanUnrealizableException(string fmt, params object[] args) : base(fmt, args)
		{
			// A single formatted message becomes the only entry of Errors.
			Errors = new MessageList(new string[] { Message });
		}

		public FrequencyPlanUnrealizableException(string explain, IEnumerable<string> errors) : base(explain + ": " + Environment.NewLine + Environment.NewLine + Create_Message(errors))
		{
			Errors = new MessageList(errors);
		}

		public MessageList Errors
		{
			get => errors;
			protected set { errors = value; }
		}

		protected static string Create_Message(IEnumerable<string> errors)
		{
			// A single error is used as is; several errors are joined by Fmt_Join with the
			// "{0}{1}{1}" pattern and a newline.
			if (errors.Count() == 1)
				return errors.First();

			return "{0}{1}{1}".Fmt_Join(Environment.NewLine, "", errors);
		}
	}
}
