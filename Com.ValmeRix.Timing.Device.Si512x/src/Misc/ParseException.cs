using System;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si512x.Misc
{
	/// <summary>
	/// A register read back from the device that doesn't hold the value written (Si512xDesign's
	/// write check): a formatted message.
	/// </summary>
	[Serializable]
	public class ParseException : FormattedException
	{
		public ParseException(string format, params object[] args) : base(format, args) { }
	}
}
