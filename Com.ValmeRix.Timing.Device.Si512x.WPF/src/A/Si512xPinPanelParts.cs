using Com.ValmeRix.Timing.Device.Si512x.Data;

namespace A
{
	// Parts of the pin panel (Si512xPinPanel) that its markup and code name.

	/// <summary>
	/// A control that carries a tag of its own (Si512xPinPanel forwards it to its Tag).
	/// </summary>
	public interface ITaggedControl
	{
		object Tag { get; set; }
	}

	/// <summary>
	/// The settings of an input pin: the pull-up choice (InputPinsDesign), bound to the named pin's pull mode.
	/// </summary>
	public class InputPinPullModeDesign : InputPinsDesign
	{
		public void Bind_Pull_Mode(Si512xDesign design, string pin_name)
		{
			Si512xIOPin pin = design.Meta.IO_Pin(pin_name);
			if (pin != null)
			{
				this.BindPin(pin, Si512xIOPin.Pull_Mode_Key, pin.Name);
			}
		}
	}
}
