/*
 * Reports the end of a request, and success depends only on whether an Exception was recorded.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Logging
{
	public class RequestEndEventArgs : RequestEventArgs, IRequestEndEventArgs, ILogEventArgs, IExceptionEventArgs, ICS_TimingBase_Results
	{
		public Exception Exception
		{
			get;
			internal set;
		}

		/// <summary>
		/// A request with no exception set reads as successful.
		/// </summary>
		public bool Is_Success
		{
			get
			{
				return this.Exception == null;
			}
		}

		public bool Has_Result_Details
		{
			get;
			internal set;
		}

		public RequestEndEventArgs() : base()
		{
		}
	}
}
