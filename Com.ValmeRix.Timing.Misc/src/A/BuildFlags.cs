/*
 * Exposes one build-wide switch whose getter is hard-coded to false.
 */
namespace A 
{
	public static class BuildFlags {
		public static bool Enabled
		{
			get
			{
				return false;
			}
		}

	}
}
