/*
 * Closes ZGL over PartID and PyCBProDictionary, adding only an empty parameterless constructor.
 */
namespace Com.ValmeRix.Timing.Device.Si55xx.Misc
{
	using A;
	using Com.ValmeRix.Timing.Device.Misc;
	using Com.ValmeRix.Timing.Device.PyDesign;
	
	public class Si55xxBaselinesForRevision : ZGL<PartID, PyCBProDictionary>
	{
		public Si55xxBaselinesForRevision()
		{
		}
	}
}
