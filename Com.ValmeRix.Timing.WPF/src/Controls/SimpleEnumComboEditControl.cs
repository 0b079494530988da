using Com.ValmeRix.Timing.Misc;
using DevExpress.Xpf.Bars;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace Com.ValmeRix.Timing.WPF.Controls
{
	/// <summary>
	/// Just for displaying simple enums.
	/// </summary>
	public class SimpleEnumComboEditControl : ComboEditControl<object>
	{
		public SimpleEnumComboEditControl()
		{
		}

		#region Settings

		public static DependencyProperty Auto_Caption_Source_Property = DependencyProperty.Register(nameof(Auto_Caption_Source), typeof(DisplayLabelAttributeSource), typeof(SimpleEnumComboEditControl), new FrameworkPropertyMetadata(default(DisplayLabelAttributeSource)));

		/// <summary>
		/// If the enum value has no custom caption, how to assign caption automatically.
		/// </summary>
		[Description("When an enum value is added without a custom caption, how to try to determine caption automatically. Always falls back to enum value token such as MyEnumValue1.")]
		[System.ComponentModel.Category("ValmeRix")]
		public DisplayLabelAttributeSource Auto_Caption_Source
		{
			get
			{
				return (DisplayLabelAttributeSource)GetValue(Auto_Caption_Source_Property);
			}

			set
			{
				SetValue(Auto_Caption_Source_Property, value);
			}
		}

		#endregion Settings

		#region Bind

		/// <summary>
		/// Will automatically fill in all applicable enum values. Assumes val was a member such as:
		///		public My_Enum_Type Type { get; set; }
		/// Can be enum type or a property containing an enum.
		/// </summary>
		public virtual void Bind(
			object obj,
			string property,
			Type enum_type,
			bool allow_reset_to_none = false
			)
		{
			// A nullable enum member is reduced to its underlying enum so its values can be
			// listed.
			if (enum_type.Is_Nullable_Type())
			{
				enum_type = Nullable.GetUnderlyingType(enum_type);
			}

			// Only enum types are accepted, since the item list is built from the enum's values.
			if (!enum_type.IsEnum)
			{
				throw new NotImplementedException("item in Combo_Input_Type must be an enum");
			}
			_enum_type = enum_type;

			// Every defined value of the enum is offered in declaration order.
			this.Bind(obj, property, enum_type.GetEnumValues().Cast<object>(), allow_reset_to_none);
		}
		#endregion

		public virtual void Bind(
			object obj,
			string property,
			bool allow_reset_to_none = false
			)
		{
			// The current value is read once to find the enum type; a null value falls back to the
			// member's declared type.
			object v = (new BoundMemberInfo(obj, property, null)).Get();

			var enum_type = v != null ? v.GetType() : obj.Get_Bound_Member_Accepted_Type(property);

			Bind(obj, property, enum_type, allow_reset_to_none);
		}

		#region Helpers

		private Type _enum_type; // The enum type passed to Bind()

		/// <summary>
		/// Implements ComboEdit.
		/// </summary>
		protected override string Caption_Fixed(
			ComboEditCaptionMode mode,
			object item
			)
		{
			return Enum_Value_To_String(mode, item);
		}
		/// Optionally you can override this function to provide your own method to transform enum values to strings.
		/// Default uses DisplayLabelAttribute and falls back to .ToString()
		protected virtual string Enum_Value_To_String(ComboEditCaptionMode mode, object value)
		{
			// The caption comes from the enum value through Auto_Caption_Source; override
			// Enum_Value_To_String to supply other text.
			return this.Auto_Caption_Source.Get_Enum_Description(value);
		}
		#endregion
	}
}
