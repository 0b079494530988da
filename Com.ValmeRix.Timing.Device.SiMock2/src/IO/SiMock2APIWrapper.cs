using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.SiMock2.Misc;
using Com.ValmeRix.Timing.Device.API;

namespace Com.ValmeRix.Timing.Device.SiMock2.IO
{
	// This represents the SiMock2API verison of the FieldProgrammerAPIWrapper object.
    public class SiMock2APIWrapper : FieldProgrammerOrEVBAPIWrapper<SiMock2API, SiMock2DUT>
	{
		/// <summary>
		/// Adds nothing to the base wrapper; it only fixes the API and DUT types.
		/// </summary>
		public SiMock2APIWrapper( IDUTEVBDeviceAPI api ) : base(api)
		{
		}
	}
}
