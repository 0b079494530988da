/*
 * Binds the field-programmer or EVB API wrapper to the Si538x API and DUT types.
 */
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Common1.IO;

namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
	public class Si538xAPIWrapper : FieldProgrammerOrEVBAPIWrapper<Si538xAPI, Si538xDUT>
	{
		public Si538xAPIWrapper(API.IDUTEVBDeviceAPI api) : base(api)
		{
		}
	}
}
