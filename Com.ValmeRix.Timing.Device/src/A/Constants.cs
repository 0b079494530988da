namespace A
{
	/// <summary>
	/// The design reports' text constants, each the text its name spells: the full-width letters
	/// that head a report section, dividers, spacing and the divider-name pattern. The report
	/// line of the engineering-mode kit is not stated in the code and stays empty.
	/// </summary>
	public static class Constants
	{
		public const string PLAN_KEY = "Plan";
		public const string DEVICE_STR = "Device";
		public const string DESIGN_STR = "Design";
		public const string FREQ_PLAN_STR = "Frequency Plan";
		public const string MILESTONE_ENG_MODE_EVB_KIT_LINE = "";
		public const string SPACE = " ";
		public const string FOUR_SPACES = "    ";
		public const string EIGHT_SPACES = "        ";
		public const string COLON_WITH_SPACE = ": ";
		public const string SECTION_DIVIDER_WIDE = "==============================================================================";
		public const string UNDERSCORE_LINE = "______________________________________________________________________________";
		public const string DELIM_NEWLINE_SPACED_BULLET_SPACED_STRING = "\r\n - ";
		public const string TWO_OR_MORE_BLANK_LINES_IN_A_ROW_REGEX = @"(\r?\n[ \t]*){3,}";
		public const string INSTALL_SUBDIR_PY = "py";

		/// <summary>A divider name: a prefix and a whole index, as in N0 or MS12.</summary>
		public const string DividerNameRegex = @"^(?<prefix>\D+?)(?<index>\d+)$";
		public const string DividerNameRegexPrefixGroup = "${prefix}";
		public const string DividerNameRegexIndexGroup = "${index}";

		public const string FULLWIDTH_LEFT_PARENTHESIS = "\uFF08";
		public const string FULLWIDTH_RIGHT_PARENTHESIS = "\uFF09";
		public const string FULLWIDTH_CAPITAL_A = "\uFF21";
		public const string FULLWIDTH_CAPITAL_C = "\uFF23";
		public const string FULLWIDTH_CAPITAL_D = "\uFF24";
		public const string FULLWIDTH_CAPITAL_E = "\uFF25";
		public const string FULLWIDTH_CAPITAL_G = "\uFF27";
		public const string FULLWIDTH_CAPITAL_I = "\uFF29";
		public const string FULLWIDTH_CAPITAL_M = "\uFF2D";
		public const string FULLWIDTH_CAPITAL_N = "\uFF2E";
		public const string FULLWIDTH_CAPITAL_O = "\uFF2F";
		public const string FULLWIDTH_CAPITAL_P = "\uFF30";
		public const string FULLWIDTH_CAPITAL_R = "\uFF32";
		public const string FULLWIDTH_CAPITAL_S = "\uFF33";
		public const string FULLWIDTH_CAPITAL_T = "\uFF34";
		public const string FULLWIDTH_CAPITAL_U = "\uFF35";
		public const string FULLWIDTH_CAPITAL_V = "\uFF36";
		public const string FULLWIDTH_CAPITAL_Y = "\uFF39";
		public const string FULLWIDTH_SMALL_R = "\uFF52";
	}
}
