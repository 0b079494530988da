using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Device.Si535x.WPF;

namespace A
{
	/// <summary>
	/// The clock input combo (Si535xClockInputEdit) under the short name the markup uses;
	/// XR is its Bind.
	/// </summary>
	public class ZZF : Si535xClockInputEdit
	{
		/// <summary>
		/// The text the markup gives the combo, shown as its tooltip.
		/// </summary>
		public string Label_Text
		{
			get { return this.ToolTip as string; }
			set { this.ToolTip = value; }
		}

		public void XR(Si535xDesign design, string property_name)
		{
			this.Bind(design, property_name);
		}
	}
}
