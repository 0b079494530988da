using System;
using System.ComponentModel;
using System.Reflection;

namespace Free.Misc
{
	/// <summary>
	/// Provides static methods working with enums that use DescriptionAttributes.
	/// </summary>
	public sealed class EnumTools
	{
		private EnumTools() { } // defeat compiler's provision of a default public constructor

		/// <summary>
		/// Returns the text of the DescriptionAttribute of an enum value.
		/// </summary>
		/// <param name="enumValue">instance of some enum type</param>
		/// <returns>Description string if any, name of enum if no attribute.</returns>
		public static string GetDescription(Enum enumValue)
		{
			// GetFields on an enum type puts the instance field "value__" first, which is why the
			// loop starts at index 1.
			FieldInfo[] fields = enumValue.GetType().GetFields();
			DescriptionAttribute attribute;
			FieldInfo fieldItem;
			// For a value that has no named member, such as a combination of flags, GetName
			// returns null, nothing matches, and an empty string is returned.
			string itemEnum = Enum.GetName(enumValue.GetType(), enumValue);
			for (int i = 0; i < fields.Length - 1; i++)
			{
				fieldItem = fields[i + 1];
				if (fieldItem.Name.Equals(itemEnum))
				{
					attribute = Attribute.GetCustomAttribute(fieldItem, typeof(DescriptionAttribute)) as DescriptionAttribute;
					if (attribute != null)
					{
						return attribute.Description;
					}
					else if (fieldItem.Name.Equals(itemEnum))
						return fieldItem.Name;
				}
			}
			return "";
		}

		/// <summary>
		/// Returns an array of enum descriptions avaible for a type, takes type instead of instance of enum.
		/// </summary>
		/// <param name="enumType">Type of enum (Ex. typeof(Operator), but not (Operator)operator)</param>
		/// <returns></returns>
		public static string[] GetDescriptions(Type enumType)
		{
			DescriptionAttribute attribute;
			FieldInfo fieldItem;
			FieldInfo[] fields = enumType.GetFields();
			// The array size excludes the "value__" field. Order follows GetFields, which does not
			// guarantee declaration order.
			string[] descriptions = new string[fields.Length - 1];

			for (int i = 0; i < fields.Length - 1; i++)
			{
				fieldItem = fields[i + 1];
				attribute = Attribute.GetCustomAttribute(fieldItem, typeof(DescriptionAttribute)) as DescriptionAttribute;
				if (attribute != null)
				{
					descriptions[i] = attribute.Description;
				}
				else
				{
					descriptions[i] = fieldItem.Name;
				}
			}

			return descriptions;
		}

	}
}
