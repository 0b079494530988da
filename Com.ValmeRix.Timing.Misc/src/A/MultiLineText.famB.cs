namespace A
{
	public partial class MultiLineText
	{
		/// <summary>A formatted line added to the list (WA), as the Si512x solver's error list adds it.</summary>
		public void Add_Auxiliary(string format, params object[] args) { WA(format, args); }
	}
}
