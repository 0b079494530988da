using System;

namespace A
{
	public static partial class IBL
	{
		/// <summary>The enum value a text names (the Si538x firmware targets' part names).</summary>
		public static T EK<T>(bool ignore_case, string text)
		{
			return (T)Enum.Parse(typeof(T), text.Trim(), ignore_case);
		}
	}
}
