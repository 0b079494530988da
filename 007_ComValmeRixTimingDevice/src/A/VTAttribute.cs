using System;

namespace A
{
	/// <summary>
	/// Marks a type stored in design files whose values are read by name, so files written by
	/// other versions still load ([VT] on the design enums and classes).
	/// </summary>
	[AttributeUsage(AttributeTargets.All, Inherited = true)]
	public class VTAttribute : Attribute
	{
	}
}
