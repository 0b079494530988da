/*
 * Combo box offering every SenseResistor value, with Ohm_10k selected at start. NONE and Ohm_10k
 * get captions from A.TQZ.ZZ lookups; every other value falls back to the base class caption.
 */
namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB
{
	internal class SenseResistorComboEditControl : Com.ValmeRix.Timing.WPF.Controls.ComboEditControl<Com.ValmeRix.Timing.Misc.SenseResistor>
	{
		public SenseResistorComboEditControl()
		{
			// Enum.GetValues returns every declared member, so a value added to the enum shows up
			// in the list without changes here.
			System.Collections.Generic.IEnumerable<Com.ValmeRix.Timing.Misc.SenseResistor> resistors = System.Linq.Enumerable.Cast<Com.ValmeRix.Timing.Misc.SenseResistor>((System.Collections.IEnumerable)System.Enum.GetValues(typeof(Com.ValmeRix.Timing.Misc.SenseResistor)));
			base.Init(resistors, false, false, (object)Com.ValmeRix.Timing.Misc.SenseResistor.Ohm_10k);
		}

		protected override string Caption_Fixed(Com.ValmeRix.Timing.WPF.Controls.ComboEditCaptionMode mode, Com.ValmeRix.Timing.Misc.SenseResistor item)
		{
			if (item == Com.ValmeRix.Timing.Misc.SenseResistor.NONE)
			{
				return A.TQZ.ZZ(14955);
			}
			else if (item == Com.ValmeRix.Timing.Misc.SenseResistor.Ohm_10k)
			{
				return A.TQZ.ZZ(14960);
			}

			return base.Caption_Fixed(mode, item);
		}
	}
}
