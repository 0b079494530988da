using Com.ValmeRix.Timing.Device.Logging;

namespace Com.ValmeRix.Timing.Device.Misc
{
	public static partial class APILog
	{
		/// <summary>
		/// An API message goes to the timing log under the source of its category.
		/// </summary>
		public static        void            Send(Category category, string format, params object[] args)
		{
			TimingLogger.OnMiscMessage(To_Log_Source(category), null, format, args);
		}

		static               LogSource       To_Log_Source(Category category)
		{
			switch (category)
			{
				case Category.USB: return LogSource.USB;
				case Category.DUT: return LogSource.DUT;
				case Category.MCU: return LogSource.MCU;
				case Category.EVB: return LogSource.EVB;
				default:           return LogSource.API;
			}
		}
	}
}
