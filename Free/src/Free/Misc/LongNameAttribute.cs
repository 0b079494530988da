/*
 * Attaches a long option name to a field or property; several may be stacked, and the attribute is
 * inherited.
 */
using System;

namespace Free.Misc
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true, AllowMultiple = true)]
	public class LongNameAttribute : Attribute
	{
		private string _name;

		public LongNameAttribute(string name)
		{
			this._name = name;
		}

		public string Name { get { return this._name; } }
	}
}
