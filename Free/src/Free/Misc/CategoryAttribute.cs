/*
 * Subclasses the ComponentModel category attribute, passing its text to the base unchanged.
 */
using System.ComponentModel;

namespace Free.Misc
{
	public class CategoryAttribute : System.ComponentModel.CategoryAttribute
	{
		public CategoryAttribute(string Attribute) : base(Attribute) { }
	}
}
