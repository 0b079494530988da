/*
 * Logs API messages under a category, with one static wrapper per category. Each wrapper passes
 * its Category value, the format string and its arguments straight to Send.
 */
namespace Com.ValmeRix.Timing.Device.Misc
{
	public static partial class APILog
	{
		public enum                          Category { General, USB, DUT, MCU, EVB }

		public static        void            General(string format, params object[] args) { Send(Category.General, format, args); }
		public static        void            USB(string format, params object[] args) { Send(Category.USB, format, args); }
		public static        void            DUT(string format, params object[] args) { Send(Category.DUT, format, args); }
		public static        void            MCU(string format, params object[] args) { Send(Category.MCU, format, args); }
		public static        void            EVB(string format, params object[] args) { Send(Category.EVB, format, args); }
	}
}
