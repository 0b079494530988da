namespace Com.ValmeRix.Timing.Device
{
	/// <summary>
	/// The firmware image file (A.FirmwareImage, the hex file of the firmware helpers) under the name the Si538x
	/// firmware export view gives it: FirmwareFile.Format is FirmwareImage.Format.
	/// </summary>
	public class FirmwareFile : A.FirmwareImage
	{
	}
}
