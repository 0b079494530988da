/*
 * Keeps a design's output dividers in a list where each divider knows its design and its own
 * position. Dividers can be looked up by the outputs they drive. Null entries are allowed and are
 * skipped by the lookups, counts and Finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using A;

using T = Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device.FrequencyPlan
{
	[Serializable]
	[VT]
	public abstract class OutputDividerList<TDesign, TOutput, TOutputDivider> : List<TOutputDivider>
		where TDesign : T::ISingleDeviceDesignWithPlan
		where TOutput : T::IDesignClockOutputConfig
		where TOutputDivider : OutputDivider<TDesign, TOutput>, new()
	{
		protected OutputDividerList()
		{
		}

		protected OutputDividerList(TDesign design) { Design = design; }

		protected OutputDividerList(TDesign design, int count) : this(design)
		{
			// Adds default dividers until the list holds count entries; a count at or below the
			// current size adds none.
			while (Count < count)
				Add();
		}

		[XmlIgnore]
		public TDesign Design { get; private set; }

		public IEnumerable<TOutputDivider> Non_Null() =>
			from od in this where od != null select od;

		public TOutputDivider Add()
		{
			var od = new TOutputDivider();
			od.Design = Design;
			// Index is taken before base.Add, so it equals the divider's position in the list.
			od.Index = Count;
			base.Add(od);
			return od;
		}		

		public TOutputDivider Find(T::ClockConfig output)
		{
			// Matches by output name and returns the first divider driving that output, or null if
			// none does.
			foreach (var od in Non_Null())
				if (od.Outputs.Any(o => output.Name == o.Name))
					return od;
			return null;
		}

		public int Num_Used => this.Count(od => od != null && od.Is_Used);

		public void Finish() => ForEach(od => od?.Sort_Outputs());

		public void Post_Deserialize(TDesign design)
		{
			// Design is XmlIgnore, so deserialization leaves it unset; this restores it, along
			// with each divider's design and index.
			Design = design;

			for (int i = 0; i < Count; i++)
				if (this[i] is OutputDivider<TDesign, TOutput> od)
					od.Post_Deserialize(design, i);
					
		}
	}
}
