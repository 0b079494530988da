/*
 * Attaches a single-character option name to a field or property; several may be stacked on one
 * member.
 */
using System;

namespace Free.Misc
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true, AllowMultiple = true)]
	public class ShortNameAttribute : Attribute
	{
		private Char _name;

		public ShortNameAttribute(Char name)
		{
			this._name = name;
		}

		public Char Name { get { return this._name; } }
	}
}
