using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Device.Si535x.WPF;
using Com.ValmeRix.Timing.Device.WPF.Controls;

namespace A
{
	// LNA's controls under the short names its code-behind uses. LNA is the input select control
	// (Si535xInputSelectControl) of another version: each control is the one that stands in the same
	// place there, with the member LNA calls as a forwarding member.

	/// <summary>
	/// The input table's header (Si535xConfigHeader).
	/// </summary>
	internal class RNA : Si535xConfigHeader
	{
	}

	/// <summary>
	/// An input's section header (Si535xSectionHeader).
	/// </summary>
	internal class YNA : Si535xSectionHeader
	{
	}

	/// <summary>
	/// The first input's load-capacitance choice (ClockInputControl); XR is its R_Slider.
	/// </summary>
	internal class KZF : ClockInputControl
	{
		public void XR(object obj, string property)
		{
			this.R_Slider(obj, property);
		}
	}

	/// <summary>
	/// The reference doubler's panel (RefDoublerPropertyControl).
	/// </summary>
	internal class NZF : RefDoublerPropertyControl
	{
	}

	/// <summary>
	/// The reference frequency's panel (RefFreqPropertyControl).
	/// </summary>
	internal class WAF : RefFreqPropertyControl
	{
	}

	/// <summary>
	/// The phase-locked loop's panel (PhaseLockedLoopControl).
	/// </summary>
	internal class ZAF : PhaseLockedLoopControl
	{
	}

	/// <summary>
	/// The input selection (InputSelectControl); FZ is its SetDesign.
	/// </summary>
	internal class UWF : InputSelectControl
	{
		public void FZ(Si535xDesign design, string setting_name)
		{
			this.SetDesign(design, setting_name);
		}
	}
}
