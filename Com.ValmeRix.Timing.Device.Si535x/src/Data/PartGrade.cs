namespace Com.ValmeRix.Timing.Device.Si535x.Data
{
	/// <summary>
	/// Part grade letters as Si535xDesign.Part_Grade_Fixed gives them.
	/// </summary>
	public static class PartGrade
	{
		public const string A = "A";
		public const string B = "B";
		public const string C = "C";
		public const string M = "M";
	}

	/// <summary>
	/// PartGrade under the name the spread-spectrum panel reads the grades by.
	/// </summary>
	public static class PartGrades
	{
		public const string A = PartGrade.A;
		public const string B = PartGrade.B;
		public const string C = PartGrade.C;
		public const string M = PartGrade.M;
	}
}
