/*
 * Combo box for picking a clock by name, with an inline "<select clock>" entry for no choice. Each
 * Bind overload turns its source into a list of names (a part's outputs, a part's inputs, or the
 * Name of each given clock) and passes it, with the target object and property, to the base Bind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;


namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
	public class ClockSelectControl: NoneCaptionedComboEditControl<String>
	{
		public ClockSelectControl()
		{
			Caption_None_Inline = "<select clock>";
		}

		public void Bind_Outputs(Part part, object obj, string property, bool allow_reset_to_none = false)
		{
			Bind(obj, property, part.Outputs.Names, allow_reset_to_none);
		}

		public void Bind_Inputs(Part part, object obj, string property, bool allow_reset_to_none = false)
		{
			Bind(obj, property, part.Inputs.Names, allow_reset_to_none);
		}

		public void Bind(IEnumerable<IClock> clocks, object obj, string property, bool allow_reset_to_none = false)
		{
			Bind(obj, property, clocks.Select(x => x.Name), allow_reset_to_none);
		}
	}
}
