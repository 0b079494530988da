namespace Com.ValmeRix.Timing.Device.Misc
{
	/// <summary>
	/// aPL, the report code's short name for AppendLine on both report builders (the design report's
	/// ManagedStringBuilder and A.MGL). A text with no arguments is appended as it is.
	/// </summary>
	public static class ReportBuilderLineExtensions
	{
		public static void aPL(this A.MGL sb) { sb.AppendLine(); }

		public static void aPL(this A.MGL sb, string format, params object[] args)
		{
			if (args == null || args.Length == 0)
				sb.AppendLine(format);
			else
				sb.AppendLine(format, args);
		}

		/// <summary>The text indented by the given level.</summary>
		public static void aPL(this A.MGL sb, int level, string text) { sb.AppendLine(level, "{0}", text); }

		public static void aPL(this ManagedStringBuilder sb) { sb.AppendLine(); }

		public static void aPL(this ManagedStringBuilder sb, string format, params object[] args) { sb.AppendLine(format, args); }
	}

	/// <summary>A divider's text in the forms the plans call; a divider has no unit, so the unit given plays no part.</summary>
	public static class DividerStringExtensions
	{
		public static string ToDividerString(this Com.ValmeRix.Timing.Misc.RationalFraction f, Com.ValmeRix.Timing.Misc.RationalFraction.FreqUnit unit, int max_decimal_places)
		{
			return f.ToDividerString(Com.ValmeRix.Timing.Misc.RationalFraction.HOL.Limit_To_Max_Decimal_Places, max_decimal_places);
		}

		public static string ToDividerString(this Com.ValmeRix.Timing.Misc.RationalFraction f, Com.ValmeRix.Timing.Misc.RationalFraction.UnitStyle style, int max_decimal_places)
		{
			return f.ToDividerString(Com.ValmeRix.Timing.Misc.RationalFraction.HOL.Limit_To_Max_Decimal_Places, max_decimal_places);
		}
	}
}
