// The generic collections name the clone mode XA in some files and IXK in others.
global using XA = A.IXK;

using System;

namespace A
{
	/// <summary>
	/// How a collection's copy takes its values: E as they are, ZZ cloned (reference values
	/// through ICloneable).
	/// </summary>
	public enum IXK
	{
		E,
		ZZ,
	}

	public static partial class IBL
	{
		/// <summary>
		/// The value for a copy under mode: a clone for ZZ and a reference type, else the value
		/// itself. A reference value that is not ICloneable cannot be cloned.
		/// </summary>
		public static T RF<T>(this IXK mode, T value)
		{
			if ((object)value == null)
				return value;
			if (mode == IXK.ZZ && !value.GetType().IsValueType)
			{
				ICloneable cloneable = (object)value as ICloneable;
				if (cloneable == null)
					throw new InvalidOperationException(value.GetType() + " is not ICloneable");
				return (T)cloneable.Clone();
			}
			return value;
		}
	}

	public static partial class QB
	{
		public static T GM<T>(XA mode, T value) { return mode.RF(value); }
	}
}
