namespace Com.ValmeRix.Timing.Device.Common1.IO
{
	public abstract partial class CommonEEVB1<TDesign, TRegulatorID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary, TDUTBoardInfo, TDUTBoardList, TDUTBoardActualInfo>
	{
		/// <summary>
		/// The board's non-volatile memory writer, held from construction.
		/// </summary>
		private class NonVolatileMemoryWriter
		{
		}
	}
}
