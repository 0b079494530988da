using System;

namespace Free.Misc
{
	/// <summary>
	/// The name shown for an option's value in the help, as in --out_dir=directory-pathname.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
	public class ArgumentSpecificationAttribute : Attribute
	{
		public ArgumentSpecificationAttribute(string name) { Name = name; }

		public string Name { get; private set; }
	}

	/// <summary>Where the value of an option that may be left out comes from.</summary>
	public enum ArgDefaultType
	{
		/// <summary>The default is a hint to the user, described with the option.</summary>
		UserHint,
	}

	/// <summary>
	/// Marks an option that may be left out; DefaultType tells where its value then comes from.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
	public class OptionalOptionAttribute : Attribute
	{
		public OptionalOptionAttribute(ArgDefaultType default_type) { DefaultType = default_type; }

		public ArgDefaultType DefaultType { get; private set; }
	}
}
