/*
 * A list of display strings for an enum's values that also works as a binding converter between
 * enum values and those strings. Enum_To_Display and Display_To_Enum are virtual, and both
 * converter directions go through them, so a subclass changes the text in one place.
 */
namespace Com.ValmeRix.Timing.WPF.Misc {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using System.Windows.Data;

	public class EnumItemsSource : List<string>, IValueConverter {
		public readonly Type Type;
		public EnumItemsSource(Type type) {
			if (!type.IsEnum) {
				throw new ArgumentException("EnumItemsSource expects enum type");
			}

			Type = type;

			foreach (object enum_value in Enum.GetValues(Type)) {
				if (Include(enum_value)) {
					Add(Enum_To_Display(enum_value));
				}
			}
		}

		/// <summary>
		/// An empty sequence yields an empty list with Type left null, so ConvertBack then has no
		/// type to parse into.
		/// </summary>
		public EnumItemsSource(IEnumerable enum_values) {
			object[] temp = enum_values.Cast<object>().ToArray();
			if (temp.Length == 0) {
				return;
			}

			// The first value fixes the type. Each later value must match it exactly, so mixing
			// two enum types throws.
			Type = temp[0].GetType();
			if (!Type.IsEnum) {
				throw new ArgumentException("EnumItemsSource expects enum values");
			}

			for(int i = 1; i < temp.Length; i++) {
				if(temp[i].GetType() != Type) {
					throw new Exception("EnumItemsSource expects homogenous values");
				}
			}
			
			foreach ( object enum_value in enum_values) {
				if(Include(enum_value)) {
					Add(Enum_To_Display(enum_value));
				}
			}
		}

		public virtual string Enum_To_Display(object value) {
			return value.ToString();
		}

		public virtual object Display_To_Enum(string display) {
			// Parsing works only while the display text equals the value name, as it does with the
			// default ToString. An override of Enum_To_Display needs a matching override here.
			return Enum.Parse(Type, display);
		}

		protected bool Include(object value) {
			return true;
		}

		object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			return Enum_To_Display(value);
		}
		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			return Display_To_Enum(value.ToString());
		}
	}
}
