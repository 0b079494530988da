/*
 * Offers PartID enum values in a combo edit. Config walks every value in name order and adds only
 * those the delegate accepts. It can then add a none entry with value 0 and the given label before
 * it finishes adding.
 */
namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
	using Com.ValmeRix.Timing.Device.API;
	using Com.ValmeRix.Timing.Device.Misc;
	using Com.ValmeRix.Timing.Misc;
	using Com.ValmeRix.Timing.WPF.Controls;
	using System;
	using System.Linq;

	public class PartIDComboEdit : EnumComboEditControl<PartID>
	{
		/////////////////////////////////////////////////////////////////////////////
		// Public

		public PartIDComboEdit()
		{
		}

		/////////////////////////////////////////////////////////////////////////////
		// Public methods

		public void Config (bool add_none, string none_label, Func<PartID,bool> include_delegate)
		{
			// Ordering is by the value's name text, not its numeric value.
			foreach (var part in EnumUtils.Get_Values<PartID>().OrderBy(x => x.ToString()))
				if (include_delegate(part))
					Add(part);

			if (add_none)
				Add_None(0, none_label);

			Finished_Adding();
		}

	}
}
