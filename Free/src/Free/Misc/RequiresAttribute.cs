/*
 * Records an OptionValueEnum for a field or property, plus an optional value type set as a named
 * argument; only one is allowed per member.
 */
using System;

namespace Free.Misc
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
	public class RequiresAttribute : Attribute
	{
		private OptionValueEnum _optionValueType;

		private Type _valueType;

		public RequiresAttribute(OptionValueEnum option_value_type)
		{
			this._optionValueType = option_value_type;
		}

		public Type ValueType
		{
			get { return this._valueType; }
			set { this._valueType = value; }
		}

		public OptionValueEnum OptionValueType { get { return this._optionValueType; } }
	}
}
