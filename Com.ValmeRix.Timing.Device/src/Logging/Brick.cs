using System;
using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Device.Logging
{
	/// <summary>
	/// The progress bar's events, independent of any board: start (range and title), position
	/// with caption, bare position, caption alone, and end. TimingLogger's own event data adds the
	/// board that reports them.
	/// </summary>
	public static class Brick
	{
		public class ProgressBarStartEventArgs : EventArgs
		{
			public int Minimum { get; set; }
			public int Maximum { get; set; }
			public string Title { get; set; }
			// The Si538x DUT analyzer's name.
			public string Description => Title;
		}

		public class ProgressBarUpdateEventArgs : EventArgs
		{
			public int Position { get; set; }
			public string Caption { get; set; }
			// The progress window's names.
			public int Value => Position;
			public string Message => Caption;
		}

		public class ProgressBarValueUpdateEventArgs : EventArgs
		{
			public int Value { get; set; }
			// The Si538x DUT analyzer's name.
			public int Progress_Now => Value;
		}

		public class ProgressBarMessageUpdateEventArgs : EventArgs
		{
			public string Caption { get; set; }
			public string Message => Caption;
		}

		public class ProgressBarEndEventArgs : EventArgs
		{
			public int Maximum { get; set; }
			public string Caption { get; set; }
			public int Value => Maximum;
			public string Message => Caption;
		}
	}

	/// <summary>
	/// The set of active log targets, each a key (its value is unused).
	/// </summary>
	public class DictionarySet<TKey, TValue> : Dictionary<TKey, TValue>
	{
	}
}
