/*
 * Static command text slots, all null until assigned; each text has a paired Inform entry except
 * CreateWizard and SyncWithPropertyForceLoad.
 */
namespace A
{
	public static class CommandTexts
	{
		public static string CreateWizard;

		public static string ImportComments;

		public static string ImportCommentsInform;

		public static string SyncWithSource;

		public static string SyncWithSourceInform;

		public static string SyncWithGrid;

		public static string SyncWithGridInform;

		public static string SyncWithProperty;

		public static string SyncWithPropertyInform;

		public static string SyncWithPropertyForceLoad;
	}
}
