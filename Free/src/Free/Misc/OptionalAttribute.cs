/*
 * Marks a field or property as optional and carries a use-name flag; only one is allowed per
 * member.
 */
using System;

namespace Free.Misc
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
	public class OptionalAttribute : Attribute
	{
		private bool _useName = false;

		public OptionalAttribute(bool use_name)
		{
			this._useName = use_name;
		}

		public bool UseName { get { return this._useName; } }
	}
}
