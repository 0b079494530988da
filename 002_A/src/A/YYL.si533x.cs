namespace A
{
	public partial class YYL
	{
		/// <summary>A StringList (the readable list of lines) taken as the same lines.</summary>
		public static implicit operator YYL(Com.ValmeRix.Timing.Misc.StringList list)
		{
			return list == null ? null : new YYL(list.ToArray());
		}
	}
}
