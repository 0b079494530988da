namespace Com.ValmeRix.Timing.Device.Common1.IO
{
	public abstract partial class CommonEEVB1<TDesign, TRegulatorID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary, TDUTBoardInfo, TDUTBoardList, TDUTBoardActualInfo>
	{
		/// <summary>
		/// The internal current measurement of Read_ADC_Measurement under its short field names:
		/// WZ the current mux, ZZ the ADC channel, AZ the EEPROM gain/offset location, FZ the
		/// amplifier gain (chosen per rail when null), KZ the scale.
		/// </summary>
		private class VZZ : InternalCurrentMeasurementInfo
		{
			public CommonEEVB1.CurrentMuxChannel WZ { get { return Mux_Channel; } set { Mux_Channel = value; } }
			public CommonEEVB1.ADCChannel ZZ { get { return ADC_Channel; } set { ADC_Channel = value; } }
			public CommonEEVB1.ADCGainOffsetEepromLoc AZ { get { return Gain_Offset_Eeprom_Location; } set { Gain_Offset_Eeprom_Location = value; } }
			public CommonEEVB1.InstrumentAmplifierGain? FZ { get { return Amplifier_Gain; } set { Amplifier_Gain = value; } }
			public double KZ { get { return Scale; } set { Scale = value; } }
		}

		/// <summary>
		/// The board's non-volatile memory writer, held from construction.
		/// </summary>
		private class XZZ
		{
		}
	}
}
