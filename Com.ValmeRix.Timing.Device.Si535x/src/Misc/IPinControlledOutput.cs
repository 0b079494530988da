/*
 * Contract for an output that exposes a settable set of PinControlledFunction flags.
 */
namespace Com.ValmeRix.Timing.Device.Si535x.Misc
{
	public interface IPinControlledOutput
	{
		PinControlledFunction Pin_Controlled_Functions { get; set; }
	}
}
