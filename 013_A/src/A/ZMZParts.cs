using Com.ValmeRix.Timing.Device.Si512x.Data;
using Com.ValmeRix.Timing.Device.Si512x.WPF.Controls;

namespace A
{
	// The pin panel's (ZMZ) parts under the short names its markup and code use, each the control of this part
	// that does the same job, with the member ZMZ calls as a forwarding member.

	/// <summary>
	/// A control that carries a tag of its own (ZMZ forwards it to its Tag).
	/// </summary>
	public interface ICZ
	{
		object Tag { get; set; }
	}

	/// <summary>
	/// The pin's mode choice: the pin mode popup (Si512xIOPinPopupEdit); XR is its Bind.
	/// </summary>
	internal class FMZ : Si512xIOPinPopupEdit
	{
		public void XR(Si512xDesign design, string pin_name)
		{
			this.Bind(design, pin_name);
		}
	}

	/// <summary>
	/// The settings of an input pin: the pull-up choice (InputPinsDesign), bound to the named pin's pull mode.
	/// </summary>
	public class WMZ : InputPinsDesign
	{
		public void XR(Si512xDesign design, string pin_name)
		{
			Si512xIOPin pin = design.Meta.IO_Pin(pin_name);
			if (pin != null)
			{
				this.BindPin(pin, Si512xIOPin.Pull_Mode_Key, pin.Name);
			}
		}
	}

	/// <summary>
	/// The reference divider: the divider spin edit (OutputDividerSpinEdit); XR is its Bind_OutputFrequencyDpEdits.
	/// </summary>
	public class MCZ : OutputDividerSpinEdit
	{
		public void XR(Si512xDesign design, Si512xIOPin pin)
		{
			this.Bind_OutputFrequencyDpEdits(design, pin);
		}
	}

	/// <summary>
	/// A clock's frequency: the Si512x frequency field (Si512xFrequencyPopupEdit).
	/// </summary>
	public class KMZ : Si512xFrequencyPopupEdit
	{
	}
}
