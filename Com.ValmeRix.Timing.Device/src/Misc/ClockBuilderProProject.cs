namespace Com.ValmeRix.Timing.Device.Misc
{
	/// <summary>
	/// The project files' own helpers: Globular_Object_Function expands a pathname with wildcards in its
	/// file name into the files it names (the base library's A.FileTools.OX; a name without wildcards passes
	/// through, a pattern that matches nothing throws).
	/// </summary>
	public static class ClockBuilderProProject
	{
		public static string[] Globular_Object_Function(string pathname)
		{
			return A.FileTools.OX(pathname);
		}
	}
}
