namespace Com.ValmeRix.Timing.ProgOsc
{
	/// <summary>
	/// The voltage-control settings of an Si569 used as a VCXO: the FX divider, the control ADC's
	/// full-scale gain and the tuning slope Kv (asked for, in ppm/V, and as programmed). A plain
	/// value: when useVCXO is false the part runs as a fixed oscillator and the rest is unused.
	/// </summary>
	public struct Si569VCXOValues
	{
		public bool useVCXO;
		public int nfxdiv;
		public double cadc_fsgain;
		public double kvReal;
		public int kvBits;
	}
}
