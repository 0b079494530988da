/*
 * Adds the Si538x part family to the loader by registering its service.
 */
using Com.ValmeRix.Timing.Device.Si538x.Misc;

namespace EVBManufacturingTestTool
{
	public static partial class PartFamilyServicesLoader
	{
		static partial void Register_Si538x()
		{
			Si538xPartFamilyService.Register();
		}
	}
}
