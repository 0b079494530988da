/*
 * Holds thirteen internal static read-only string fields. Each is set to string.Empty when the
 * class is initialized. Because they are readonly, none can be reassigned afterwards, so every
 * read of any field returns that same value.
 */
namespace A
{
	/// <summary>
	/// Blank placeholder for this part's hidden strings: every entry is empty.
	/// </summary>
	internal static class Ti
	{
		/// <summary>
		/// All thirteen fields follow the same pattern and none takes part in any logic shown here.
		/// </summary>
		internal static readonly string xzLEk5YxMTQ = string.Empty;
		internal static readonly string xzLEk5YxMTk = string.Empty;
		internal static readonly string xzLEk5YxODM = string.Empty;
		internal static readonly string xzLEk5YxODg = string.Empty;
		internal static readonly string xzLEk5YxOTE = string.Empty;
		internal static readonly string xzLEk5YxOTQ = string.Empty;
		internal static readonly string xzLEk5YxOTc = string.Empty;
		internal static readonly string xzLEk5YxOTg = string.Empty;
		internal static readonly string xzLEk5YxOTk = string.Empty;
		internal static readonly string xzLEk5Yxkw8 = string.Empty;
		internal static readonly string xzLEk5Yxkxn = string.Empty;
		internal static readonly string xzLEk5Yxlws = string.Empty;
		internal static readonly string xzLEk5Yxlx0 = string.Empty;
	}
}
