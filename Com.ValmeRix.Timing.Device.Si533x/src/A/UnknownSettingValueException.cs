using System;

namespace A
{
	/// <summary>
	/// The exception the Si533x register image throws for a setting value it has no code for.
	/// </summary>
	internal class UnknownSettingValueException : ArgumentException
	{
		internal UnknownSettingValueException(string message) : base(message)
		{
		}
	}
}
