using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.USBXp;

using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
	/// <summary>
	/// Classes that implement this interface support many of Si538x EVB functions.
	/// </summary>
	public interface ISi538xEVB : ICommonEVB1WithTables
	{
		/// <summary>
		/// Gives implementers one shared helper object so board code for this chip family can reach
		/// its common operations through a single property.
		/// </summary>
		Si538xEVBHelper Helper { get; }
	}
}
