using System;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
	/// <summary>
	/// Class Si55xxPLLInitialLockRampConfig.
	/// Implements fractional input rate adjustment during lock.
	/// </summary>
	[Serializable]
	public class Si55xxPLLInitialLockRampConfig : Si55xxPLLRampConfig
	{
		/// <summary>
		/// The parameterless constructor is used by serialization. It does not attach a PLL.
		/// </summary>
		public Si55xxPLLInitialLockRampConfig()
		{

		}

		public Si55xxPLLInitialLockRampConfig(Si55xxPLLConfig pll) : base(pll)
		{

		}
		
		/// <summary>
		/// Identifies this ramp as the one used for initial lock. It is chosen by this value, not
		/// by its type.
		/// </summary>
		public override RampUse Ramp_Use
		{
			get
			{
				return RampUse.InitialLock;
			}
		}


	}
}
