using System;

namespace Com.ValmeRix.Timing.Device.Logging
{
	/// <summary>
	/// A logged event: where it came from, and whether polling raised it.
	/// </summary>
	public interface ILogEventArgs
	{
		LogSource Source { get; }
		bool Is_Polling_Related { get; }
	}

	/// <summary>
	/// An event stamped with the time it was made.
	/// </summary>
	public interface ITimestampedEventArgs
	{
		DateTime Timestamp { get; }
	}

	/// <summary>
	/// The end of a request to a board: it succeeded unless it carries an exception.
	/// </summary>
	public interface IRequestEndEventArgs
	{
		bool Is_Success { get; }
		bool Has_Result_Details { get; }
	}

	public interface IExceptionEventArgs
	{
		Exception Exception { get; }
	}
}

namespace Com.ValmeRix.Timing.Device.Logging
{
	/// <summary>The result of a board request as the log records it.</summary>
	public interface ICS_TimingBase_Results
	{
		bool Is_Success { get; }
		bool Has_Result_Details { get; }
		string Message { get; }
	}
}
