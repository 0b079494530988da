using System;

namespace Com.ValmeRix.Timing
{
    /// <summary>An enum value's description, and a copy of a value through XML.</summary>
    public static class ObjectExtensions
    {
        /// <summary>The text of the value's DescriptionAttribute, its name where it has none.</summary>
        public static string GetDescription(this Enum value) { return Free.Misc.EnumTools.GetDescription(value); }

        /// <summary>A copy made by writing the value out as XML and reading it back (the base library's CloneBySerializer).</summary>
        public static T Xml_Clone<T>(this T value) { return A.GeneralUtils.CloneBySerializer(value); }
    }

    /// <summary>I: an interpolated text formatted with the invariant culture (FormattableString.Invariant), for `using static`.</summary>
    public static class InvariantText
    {
        public static string I(FormattableString text) { return FormattableString.Invariant(text); }
    }
}
