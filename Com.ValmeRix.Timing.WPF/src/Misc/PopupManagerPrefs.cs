/*
 * Popup preferences reached through the static Global field; one flag records that the one-time
 * help was shown.
 */
namespace Com.ValmeRix.Timing.WPF.Misc
{
	public class PopupManagerPrefs
	{
		public static PopupManagerPrefs Global;

		public bool Showed_One_Time_Help;
	}
}
