using System;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
	/// <summary>
	/// Class Si55xxPLLSwitchingRampConfig.
	/// Implements fractional input rate adjustment for pre-locked PLL when changing profiles or switching in holdover.
	/// </summary>
	[Serializable]
	public class Si55xxPLLSwitchingRampConfig : Si55xxPLLRampConfig
	{
		/// <summary>
		/// The parameterless constructor is used by serialization. It does not attach a PLL.
		/// </summary>
		public Si55xxPLLSwitchingRampConfig()
		{

		}

		public Si55xxPLLSwitchingRampConfig(Si55xxPLLConfig pll) : base(pll)
		{

		}
		
		/// <summary>
		/// Identifies this ramp as the one used for switching. It is chosen by this value, not by
		/// its type.
		/// </summary>
		public override RampUse Ramp_Use
		{
			get
			{
				return RampUse.Switching;
			}
		}


	}
}
