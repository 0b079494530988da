/*
 * Combo box for choosing a target device API from a supplied list, filtered by an optional
 * predicate, with a fixed caption when nothing qualifies.
 */
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.WPF.Controls;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls
{
	public class DeviceAPITargetComboEditControl : ComboEditControl<IDeviceAPI>
	{
		public Func<IDeviceAPI, bool> Selector = null;

		public DeviceAPITargetComboEditControl()
		{
		}

		protected override string Caption_For_None( ComboEditCaptionMode mode )
		{
			return "No valid targets";
		}

		public void Init( IEnumerable<IDeviceAPI> apis )
		{
			Auto_Set_Input_Needed = false;

			// The list is copied before filtering, and no item is preselected.
			Func<IDeviceAPI, bool> selector = Selector ?? DeviceAPI.Any_API_Selector;
			base.Init( apis.ToList().Where( selector ), false, false, null );
		}
	}
}
