using System;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
	public class Si538xInputClockSelectionComboEditControl
		: EnumComboEditControl<Si538xInputPortID>
	{
		public Si538xInputClockSelectionComboEditControl()
		{
			if ((UIUtils.Is_Design_Time(this)))
			{
				Add(Si538xInputPortID.A);
			}
		}

		public override void Bind(object obj, string property)
		{
			// Options depend on the design and PLL, so only the overload taking them can be used.
			throw new Exception("ping iq3w839734g9q84l;");
		}

		public void Bind(
			Si538xDesign design,
			int pll_index,
			object obj,
			string property)
		{
			this.Clear_Items();

			// Architecture F offers the design's input ports directly; other architectures offer
			// only inputs assigned to this PLL.
			var options =
			design.Arch_ID == Si538xArchID.Architecture_F
				? (System.Collections.Generic.IEnumerable<ISi538xInputPortClock>)design.Meta.Input_Ports(true, false, false)
				: design.Meta.Assigned_Inputs(pll_index, true);
			
			foreach (ISi538xInputPortClock c in options)
			{
				Si538xClockInputConfig c2 = c as Si538xClockInputConfig;

				//if it is a clock input, only show selectable ones
				if (null != c2)
				{
					//if input is disabled, don't show it
					if (!c2.Is_Enabled)
						continue;

					//if input is being used as ZDB, don't show it
					if (c2.Is_Assigned_To_ZDB)
						continue;
				}
				//if not a clock (FB, ZDB), show it
				Add(c.Port_ID, ((Device.Data.IClock)c).Name);
			}

			// Binding happens after the items are filled so the current value can match an option.
			base.Bind(obj, property);
		}
	}
}
