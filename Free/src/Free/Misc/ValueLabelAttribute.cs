/*
 * Attaches a label text to a field or property; repeats are allowed and the attribute is
 * inherited.
 */
using System;

namespace Free.Misc
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true, AllowMultiple = true)]
	public class ValueLabelAttribute : Attribute
	{
		private string _Label;

		public ValueLabelAttribute(string label)
		{
			this._Label = label;
		}

		public string Label { get { return this._Label; } }
	}
}
