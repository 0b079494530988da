using System;

namespace A
{
	/// <summary>
	/// Marks an assembly or a type as exported: Serialization_Helper.Find_Exported_Types takes it
	/// into the serializer's known types.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public class VM : Attribute
	{
	}

	/// <summary>
	/// Display text of a member or type (ZG.GetText).
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public class XM : Attribute
	{
		public string Text { get; protected set; }

		public XM(string text)
		{
			Text = text;
		}
	}

	/// <summary>Tooltip text (ZG.GetTooltip).</summary>
	public class KT : XM
	{
		public KT(string text) : base(text) { }
	}

	/// <summary>Label text (ZG.GetTypeAttributeLabel).</summary>
	public class AT : XM
	{
		public AT(string text) : base(text) { }
	}

	/// <summary>English text (ZG.GetEnglishLanguge).</summary>
	public class HT : XM
	{
		public HT(string text) : base(text) { }
	}

	/// <summary>Which attribute text ZG.ToText reads: E the text, H the tooltip, K the label.</summary>
	public enum TK
	{
		E,
		H,
		K,
	}

	/// <summary>
	/// Description of a command-line option, shown in the help.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
	public class CP : XM
	{
		public CP(string description) : base(description) { }
	}

	/// <summary>
	/// Marks a command-line option as a switch: it takes no value.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
	public class QP : Attribute
	{
	}
}

namespace A
{
	/// <summary>First value label of an enum value (ReflectionHelper.ValueLabel1).</summary>
	public class DFL : XM
	{
		public DFL(string text) : base(text) { }
	}

	/// <summary>Second value label of an enum value (ReflectionHelper.ValueLabel2).</summary>
	public class IFL : XM
	{
		public IFL(string text) : base(text) { }
	}

	/// <summary>Order in which a divider range is walked: E counts up from the smallest divider, H the other way.</summary>
	public enum YT
	{
		E,
		H,
	}

	/// <summary>
	/// A common divisor of fractions with the two limits it is checked against (NumberHelpers.SX).
	/// </summary>
	public class HK
	{
		public Com.ValmeRix.Timing.Misc.RationalFraction Divisor;
		public Com.ValmeRix.Timing.Misc.RationalFraction Max_More_One;
		public Com.ValmeRix.Timing.Misc.RationalFraction Max_Less_One;

		public HK(Com.ValmeRix.Timing.Misc.RationalFraction divisor, Com.ValmeRix.Timing.Misc.RationalFraction maxMoreOne, Com.ValmeRix.Timing.Misc.RationalFraction maxLessOne)
		{
			Divisor = divisor;
			Max_More_One = maxMoreOne;
			Max_Less_One = maxLessOne;
		}
	}
}

namespace A
{
	/// <summary>
	/// [VT] marks a type as exported, as [VM] does (the short name VT is also the array helpers'
	/// class, so the attribute goes by its full name).
	/// </summary>
	public class VTAttribute : VM
	{
	}
}
