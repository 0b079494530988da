/*
 * Subclasses the ComponentModel description attribute, passing its text to the base unchanged.
 */
using System.ComponentModel;

namespace Free.Misc
{
	public class DescriptionAttribute : System.ComponentModel.DescriptionAttribute
	{
		public DescriptionAttribute(string Attribute) : base(Attribute) { }
	}
}
