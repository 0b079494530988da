using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.CBPro
{
	/// <summary>Equality and hash codes from a type's own fields (PartWizardStepInfo).</summary>
	public static class EqualityHelper
	{
		/// <summary>True when obj is the same reference, or a TBase of type T whose fields compare equal.</summary>
		public static bool Equals<T, TBase>(T x, TBase obj, Func<T, T, bool> fields_equal) where T : class
		{
			if (ReferenceEquals(x, obj)) return true;
			return obj is T y && x != null && fields_equal(x, y);
		}

		/// <summary>A hash code combined from the fields (null counts as 0).</summary>
		public static int Hash_Code(params object[] fields)
		{
			int hash = 17;
			foreach (var f in fields)
				hash = unchecked(hash * 31 + (f?.GetHashCode() ?? 0));
			return hash;
		}
	}

	/// <summary>Notes of the wizard's device state changes (to the program log).</summary>
	public static class Notifier
	{
		public static void NotifyAll(string what, object value)
		{
			Log.Debug("{0}: {1}", what, value);
		}
	}

	public static class EnumExtensions
	{
		/// <summary>Every value of the enum type of the value it is called on, in declaration order.</summary>
		public static IEnumerable<T> Enums<T>(this T any) where T : struct
		{
			return Enum.GetValues(typeof(T)).Cast<T>().Distinct();
		}
	}
}
