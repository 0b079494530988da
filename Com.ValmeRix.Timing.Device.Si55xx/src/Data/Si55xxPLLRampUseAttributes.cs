using System;
using System.Reflection;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
	/// <summary>
	/// The text a PLL ramp use is shown with.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = false)]
	public sealed class AttrDescriptionAttribute : Attribute
	{
		public readonly string Description;

		public AttrDescriptionAttribute(string description)
		{
			Description = description;
		}
	}

	/// <summary>
	/// The short name the Python planner knows a PLL ramp use by.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = false)]
	public sealed class AttrShortPyNameAttribute : Attribute
	{
		public readonly string Short_Py_Name;

		public AttrShortPyNameAttribute(string short_py_name)
		{
			Short_Py_Name = short_py_name;
		}
	}

	public static class Si55xxPLLRampUseExtensions
	{
		/// <summary>The description attribute of the ramp use, or its name when it has none.</summary>
		public static string Get_Description(this Si55xxPLLRampConfig.RampUse use)
		{
			var attr = Field_Of(use).GetCustomAttribute<AttrDescriptionAttribute>(false);
			return (attr != null) ? attr.Description : use.ToString();
		}

		/// <summary>The Python short name of the ramp use, or its name when it has none.</summary>
		public static string Get_Short_Py_Name(this Si55xxPLLRampConfig.RampUse use)
		{
			var attr = Field_Of(use).GetCustomAttribute<AttrShortPyNameAttribute>(false);
			return (attr != null) ? attr.Short_Py_Name : use.ToString();
		}

		private static FieldInfo Field_Of(Si55xxPLLRampConfig.RampUse use)
		{
			return typeof(Si55xxPLLRampConfig.RampUse).GetField(use.ToString(), BindingFlags.Public | BindingFlags.Static);
		}
	}
}
