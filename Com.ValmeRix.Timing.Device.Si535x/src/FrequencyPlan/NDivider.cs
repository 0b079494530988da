/*
 * Holds one N divider's fraction value and the clock outputs it feeds, and keeps that output list
 * in step with an index array for XML. Outputs is not serialized, so SortOutputs orders it by
 * output Index and copies those indexes into Output_Indexes before saving. After loading,
 * RestoreOutputs rebuilds Outputs by looking up each stored index as a position in the full output
 * sequence. Call SortOutputs before saving and RestoreOutputs after loading. ToString builds a
 * text report through the report writer.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using NativeInterop;

namespace Com.ValmeRix.Timing.Device.Si535x.FrequencyPlan
{
	[Serializable, DesignMarker, XmlType(Namespace = "http://www.valmerix.com/timing/Si535x")]
	public class NDivider
	{
		/// <summary>
		/// Not written to XML; RestoreOutputs sets it again after loading.
		/// </summary>
		[XmlIgnore]
		public int Index;
		public RationalFraction Value;
		public RationalFraction Fid;

		/// <summary>
		/// Written form of Outputs, filled only by SortOutputs, so it is out of date if Outputs
		/// changes afterwards.
		/// </summary>
		[XmlArray("Outputs"), XmlArrayItem("Output")]
		public int[] Output_Indexes;

		public NDivider()
		{
			// The list exists from construction, so RestoreOutputs can add to it on a newly
			// deserialized object, because Outputs itself is never read from XML.
			Outputs = new List<Si535xClockOutputConfig>();
		}

		[XmlIgnore]
		public List<Si535xClockOutputConfig> Outputs
		{
			get;
			private set;
		}

		public Boolean Is_Used
		{
			get
			{
				// True only when LA(Value, null) holds and at least one output is attached; any
				// other case gives false.
				if (RationalFraction.LA(Value, null))
					if (Outputs != null)
						return Outputs.Count > 0;
				return false;
			}
		}

		public override String ToString()
		{
			IReportWriter report = new IReportWriter();
			report.Add(StringTable.GetString(11871), new Object[] { Index });
			if (!Is_Used)
			{
				report.Add(StringTable.GetString(11880));
			}
			else
			{
				report.Add(StringTable.GetString(11899), new Object[] { RationalFraction.KA(Value, null) ? StringTable.GetString(11924) : Value.ToDividerString(RationalFraction.HOL.Integer_Output_Divider, 16) });
				foreach (Si535xClockOutputConfig Si535xClockOutputConfig in Outputs)
				{
					report.Add(StringTable.GetString(11939), new Object[] { Si535xClockOutputConfig.ToStringWithLabel(RationalFraction.FormatMode.Design_Specification_Verbose, RationalFraction.HOL.Integer_Output_Divider, 16) });
				}
			}
			return report.ToString();
		}

		internal void SortOutputs()
		{
			// Sorting by output Index makes Output_Indexes come out in ascending order.
			Outputs.Sort((Si535xClockOutputConfig first, Si535xClockOutputConfig second) => first.Index.CompareTo(second.Index));
			Output_Indexes = Outputs.Select(output => output.Index).ToArray();
		}

		internal void RestoreOutputs(Int32 index, IEnumerable<Si535xClockOutputConfig> outputs)
		{
			Index = index;
			// Each stored index is used as a position in this array, so outputs must come in the
			// same order as when Output_Indexes was written, and an index past the end throws.
			Si535xClockOutputConfig[] allOutputs = outputs.ToArray();
			if (Output_Indexes != null)
				foreach (Int32 outputIndex in Output_Indexes)
					Outputs.Add(allOutputs[outputIndex]);
		}
	}
}
