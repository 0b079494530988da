using System;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
	/// <summary>
	/// Class Si55xxPLLHoldoverExitRampConfig.
	/// Implements fractional input rate adjustment for pre-locked PLL when exiting holdover.
	/// </summary>
	[Serializable]
	public class Si55xxPLLHoldoverExitRampConfig : Si55xxPLLRampConfig
	{
		/// <summary>
		/// The parameterless constructor is used by serialization. It does not attach a PLL.
		/// </summary>
		public Si55xxPLLHoldoverExitRampConfig()
		{

		}

		public Si55xxPLLHoldoverExitRampConfig(Si55xxPLLConfig pll) : base(pll)
		{

		}
		
		/// <summary>
		/// Identifies this ramp as the one used on holdover exit. It is chosen by this value, not
		/// by its type.
		/// </summary>
		public override RampUse Ramp_Use
		{
			get
			{
				return RampUse.HoldoverExit;
			}
		}


	}
}
