/*
 * Re-exposes the ComponentModel DefaultValueAttribute constructors under this namespace. Each
 * overload forwards its argument unchanged, so an int 5 is stored as a boxed int and is not
 * widened.
 */
using System;
using System.ComponentModel;

namespace Free.Misc
{
	public class DefaultValueAttribute : System.ComponentModel.DefaultValueAttribute
	{
		public DefaultValueAttribute(bool value) : base(value) { }
		public DefaultValueAttribute(byte value) : base(value) { }
		public DefaultValueAttribute(char value) : base(value) { }
		public DefaultValueAttribute(double value) : base(value) { }
		public DefaultValueAttribute(float value) : base(value) { }
		public DefaultValueAttribute(int value) : base(value) { }
		public DefaultValueAttribute(long value) : base(value) { }
		public DefaultValueAttribute(object value) : base(value) { }
		public DefaultValueAttribute(short value) : base(value) { }
		public DefaultValueAttribute(string value) : base(value) { }
		/// <summary>
		/// Passes the type and text to the base, which tries to convert the text to that type.
		/// </summary>
		public DefaultValueAttribute(Type type, string value) : base(type, value) { }
	}
}
