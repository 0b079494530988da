/*
 * Call takes a command string; Call_Timeout is settable, Time_Last_Used read-only.
 */
using System;

namespace A
{
	public interface IRemoteConnection
	{
		DateTime Time_Last_Used
		{
			get;
		}

		TimeSpan Call_Timeout
		{
			get;
			set;
		}

		void Call(string command);
	}
}
