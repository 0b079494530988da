/*
 * Options for writing a project file to an embedded DUT over I2C.
 */
using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device.Common1.IO
{
	public class WriteProjectToEmbeddedDUTViaI2COptions : EmbeddedDUTDriverOptions
	{
		public string Project_File;
	}
}
