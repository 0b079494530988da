/*
 * Holds one output divider of a design: its ratio (Value), its Fid and the outputs it drives. For
 * XML, the output objects are not stored; only their indexes are kept in Output_Indexes.
 * Sort_Outputs keeps those indexes in step with the list. After loading, Post_Deserialize must be
 * called to restore Design, Index and Outputs from the design's configured outputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Xml.Serialization;

using A;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.FrequencyPlan
{
	[Serializable]
	[VT]
	public abstract class OutputDivider<TDesign, TOutput> : IOutputDivider
		where TDesign : ISingleDeviceDesignWithPlan
		where TOutput : IDesignClockOutputConfig
	{
		protected OutputDivider ()
			: base ()
		{
			Outputs = new List<TOutput> ();
		}
		protected OutputDivider (TDesign design, int i)
			: this ()
		{
			Design = design;
			Index = i;
		}

		public abstract string Base_Name { get; }
		[XmlIgnore] public int Index { get; set; }
		public RationalFraction Value { get; set; }
		public RationalFraction Fid { get; set; }
		[XmlIgnore] public List<TOutput> Outputs { get; private set; }
		[XmlArray (nameof (Outputs)), XmlArrayItem (ElementName = "Output")] public int [] Output_Indexes { get; set; }
		/// <summary>
		/// A divider counts as used only when it has a value and drives at least one output.
		/// </summary>
		public bool Is_Used => Value != null && Outputs != null && Outputs.Count > 0;
		public bool Is_Manually_Assigned { get; set; }

		public override string ToString ()
		{
			var sb = new MGL ();
			sb.AF ($"[{Name}]  ");
			if (!Is_Used)
				sb.AF ($" (unused)");
			else
			{
				sb.AF (" = {0}", Value == null ? "???" : Value.ToDividerString ());
				foreach (var output in Outputs)
					sb.AF ($" [{output.Name}].{output.ToStringWithError ()}");
			}
			return sb.ToString ();
		}

		public void Sort_Outputs ()
		{
			// Orders outputs by their index and rebuilds Output_Indexes, so the serialized form
			// matches the list. Call this after changing Outputs and before saving.
			Outputs.Sort ((a, b) => a.Index.CompareTo (b.Index));
			Output_Indexes = Outputs.Select (e => e.Index).ToArray ();
		}

		public void Post_Deserialize (TDesign design, int i)
		{
			Design = design;
			Index = i;
			// A zero Fid or Value read back from storage is treated as unset. A zero Value
			// therefore leaves the divider unused.
			if (Fid == 0)
				Fid = null;
			if (Value == 0)
				Value = null;
			var cfg_outputs = design.Config.Outputs;
			// Clearing first lets repeated calls rebuild the list without duplicates. Each stored
			// index is looked up in design.Config.Outputs and cast to TOutput.
			Outputs.Clear ();
			if (Output_Indexes != null)
				foreach (var o in Output_Indexes)
					Outputs.Add ((TOutput) cfg_outputs [o]);
		}
		public DividerName Key () => new DividerName (Base_Name, Index);

		#region IOutputDivider
		/// <summary>
		/// For example, a Base_Name of "OD" with Index 2 gives "OD2".
		/// </summary>
		public virtual string Name => Base_Name + Index.ToString ();
		IEnumerable<IDesignClockOutputConfig> IOutputDivider.Outputs => Outputs.Cast<IDesignClockOutputConfig> ();
		ISingleDeviceDesignWithPlan IOutputDivider.Design => Design;
		[XmlIgnore] public TDesign Design { get; internal set; }
		void IOutputDivider.Post_Deserialize (ISingleDeviceDesignWithPlan design, int i) => Post_Deserialize ((TDesign) design, i);
		#endregion IOutputDivider
	}
}
