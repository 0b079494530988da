/*
 * Keeps the N dividers of a plan, numbering each new divider by its position, finding the divider
 * that drives a named output, and counting dividers in use.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using NativeInterop;

namespace Com.ValmeRix.Timing.Device.Si535x.FrequencyPlan
{
	[Serializable, DesignMarker]
	public class NDividerList : List<NDivider>
	{
		public NDividerList() { }

		/// <summary>
		/// Index is the Count before insertion, so for a list built only through this method the
		/// first divider gets 0 and the next gets 1.
		/// </summary>
		public NDivider Add()
		{
			NDivider divider = new NDivider()
			{
				Index = Count
			};
			Add(divider);
			return divider;
		}

		public NDivider Find_By_Output_Name(String output_name)
		{
			// Returns the first divider with an output whose name matches exactly, or null if none
			// matches.
			return this.FirstOrDefault(divider => divider.Outputs.Any(output => output.Name == output_name));
		}

		public Int32 Num_Used
		{
			get
			{
				return Enumerable.Count<NDivider>(this, NDivider => NDivider.Is_Used);
			}
		}
	}
}
