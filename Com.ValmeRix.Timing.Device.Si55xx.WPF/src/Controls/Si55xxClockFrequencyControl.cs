/*
 * Specialises the clock frequency control for Si55xx designs. It re-runs Enable_Disable when the
 * clock's mode, buffer mode or PLL changes. For an input clock, it also re-runs it when any PLL's
 * assignment of that input changes.
 */
using System.ComponentModel;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls
{
	internal class Si55xxClockFrequencyControl : ClockFrequencyControl
	{
		private Si55xxInputConfig Clock_As_Input => base.Clock_As_Input as Si55xxInputConfig;

		private Si55xxOutputConfig Clock_As_Output => base.Clock_As_Output as Si55xxOutputConfig;

		private Si55xxDesign Design => (Si55xxDesign) base.Design;

		public Si55xxClockFrequencyControl()
		{
		}

		public override void Bind(ISingleDeviceDesign design, IClock clock)
		{
			base.Bind(design, clock);
			// An input clock gets a handler on its per-PLL config in every PLL, so assigning it to
			// any PLL updates enablement. The Design cast and the entry cast throw if they meet
			// another type.
			if (clock is Si55xxInputConfig)
			{
				var design2 = Design;
				var plLs = design2.Config.PLLs;

				foreach (var pll in plLs.Values)
					((Si55xxInputClockPLLConfig)pll.Inputs[clock.Name]).PropertyChanged += Si55xxClockFrequencyControl_PropertyChanged;
			}
		}

		protected override void Clock_Property_Changed(string property_name)
		{
			if (property_name == Si55xxInputConfig.Mode_Key ||
				property_name == Si55xxInputConfig.Buffer_Mode_Key ||
				property_name == Si55xxOutputConfig.PLL_Key)
				Enable_Disable();
		}

		private void Si55xxClockFrequencyControl_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == Si55xxInputClockPLLConfig.Assigned_Key)
				Enable_Disable();
		}
	}
}
