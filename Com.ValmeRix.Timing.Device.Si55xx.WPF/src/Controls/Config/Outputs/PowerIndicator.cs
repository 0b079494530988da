using Com.ValmeRix.Timing.Device.Si55xx.Data;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Outputs
{
	/// <summary>
	/// The power column of the clock outputs grid: the output's estimated power from the design's
	/// current frequency plan, blank while there is no plan or no estimate for this output.
	/// </summary>
	public class PowerIndicator : TextBlock
	{
		public PowerIndicator()
		{
			VerticalAlignment = VerticalAlignment.Center;
		}

		public void Bind(Si55xxDesign design, Si55xxOutputConfig output)
		{
			var estimate = design?.Plan?.Power?.Estimates?.FirstOrDefault();
			var clock = estimate?.Outputs?.FirstOrDefault(x => x.Output == output);

			if (clock == null || Double.IsNaN(clock.Power))
			{
				Text = String.Empty;
				ToolTip = null;
				return;
			}

			Text = (clock.Power * 1000).ToString("0.#") + " mW";
			ToolTip = clock.ToString();
		}
	}
}
