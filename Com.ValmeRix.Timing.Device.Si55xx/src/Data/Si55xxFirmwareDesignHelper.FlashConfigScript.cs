using System;
using HexImage = A.FirmwareImage;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
	public partial class Si55xxFirmwareDesignHelper
	{
		// Where the settings' writes go in the Si55xx firmware image (the flash configuration
		// script and its place in the image) is not stated in this code: building it refuses.
		private object Gen_Flash_Config_Script()
		{
			throw new NotSupportedException("The Si55xx flash configuration script layout is not part of this build.");
		}

		private void Add_Config_Script_To_Flash( HexImage image, object config_script )
		{
			throw new NotSupportedException("The Si55xx flash configuration script layout is not part of this build.");
		}
	}
}
