/*
 * Represents one N divider of an Si538x design: its ratio (Value), the intermediate frequency Fid,
 * and the clock outputs it feeds. Its role and name come from the design metadata by Index.
 * ToString builds a text summary through an MGL. It starts with the name and a ZDB tag, then shows
 * either "unused" or the value, an optional phase-delay figure and one line per output. Copy and
 * Copy_From bring over another divider's state and look up outputs by Index in the given design.
 * Copy_From leaves Design untouched, while Copy also sets Design and accepts a null source.
 */
using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core
{
	[Serializable]
	[VT]
	public class NDivider : OutputDivider<Si538xDesign, Si538xClockOutputConfig>
	{
		public override string Base_Name
		{
			get { return "N Divider"; }
		}

		public bool Is_Low_Jitter
		{
			get { return NFractionalDividerLimits.Is_Low_Jitter(Value); }
		}

		public UseID Use
		{
			get { return Design.Meta.N_Divider_Use(Index); }
		}

		public bool Has_JESD_Output
		{
			get { return Outputs.Any(output => output.JESD204.Is_JESD); }
		}

		// What the divider is set up for (the plan summaries' name for Use).
		public UseID Source
		{
			get { return Use; }
		}

		// A divider that divides no output down.
		public bool Is_Bypass
		{
			get { return !Is_Used; }
		}

		public NDivider()
		{
		}

		public NDivider(Si538xDesign design, int i)
			: base(design, i)
		{
		}

		public override string ToString()
		{
			MGL mgl = new MGL();
			// The " - ZDB" tag is added only when a design is present, ZDB is enabled, and the ZDB
			// config names this divider's index.
			string text = ((Design == null || !Design.Meta.Is_ZDB_Enabled || Index != Design.Config.ZDB.N_Divider_Index) ? "" : " - ZDB");
			mgl.GZ("N Divider [{0}]{1}: ", new object[2]
			{
				Design.Meta.N_Divider_Name(Index),
				text
			});
			if (!Is_Used)
			{
				mgl.GZ("unused");
			}
			else
			{
				mgl.GZ("{0}", new object[1] { RationalFraction.KA(Value) ? "undef" : Value.ToDividerString() });
				// A phase delay is shown only for designs that support plain, not enhanced, phase
				// delay and have Show_Phase_Delay set; nothing is printed when no matching delay
				// entry exists.
				if (Design?.Meta.Supports_Phase_Delay ?? false)
				{
					if (!Design.Meta.Supports_Enhanced_Phase_Delay && Design.Meta.Show_Phase_Delay)
					{
						Si538xPhaseDelayForDivider si538xPhaseDelayForDivider = Find_Phase_Delay(Design);
						if (si538xPhaseDelayForDivider != null)
						{
							mgl.GZ(" PD={0}", new object[1] { RationalFraction.KA(Value) ? "0.0" : si538xPhaseDelayForDivider.Delay_Time_Actual_Formatted });
						}
					}
				}
				using List<Si538xClockOutputConfig>.Enumerator enumerator = Outputs.GetEnumerator();
				while (enumerator.MoveNext())
				{
					Si538xClockOutputConfig current = enumerator.Current;
					mgl.GZ("\n  - Output {0}", new object[1] { ((ClockConfig)current).ToStringWithLabel() });
				}
			}
			return mgl.ToString();
		}

		private Si538xPhaseDelayForDivider Find_Phase_Delay(Si538xDesign design)
		{
			if (design != null && design.Config.Phase_Delay != null)
			{
				// Picks the first delay entry whose Index equals this divider's; returns null when
				// there is no design or no Phase_Delay config.
				return design.Config.Phase_Delay.Delays.FirstOrDefault(Has_Own_Index);
			}
			return null;
		}

		public MultiNDividerSettings Calc_Settings(Si538xFreqPlan plan)
		{
			return plan.N_Divider_Settings_When_Outside_PLL(this);
		}

		public IEnumerable<RationalFraction> R(Si538xFreqPlan plan)
		{
			// Yields lazily, in Outputs order, the plan's R entry at each output's Index; with
			// outputs 1 and 4 it yields plan.R[1] then plan.R[4].
			foreach (int n_index in Outputs.Select(output => output.Index))
			{
				yield return plan.R[n_index];
			}
		}

		internal void Copy_From(Si538xDesign design, NDivider source)
		{
			// Cleared first so the source's outputs replace this divider's list rather than being
			// appended to it.
			Outputs.Clear();
			using (List<Si538xClockOutputConfig>.Enumerator enumerator = source.Outputs.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Si538xClockOutputConfig current = enumerator.Current;
					// Takes the target design's output at the same index, so the divider points at
					// that design's objects instead of the source's.
					Outputs.Add(design.Config.Outputs[((DesignClockIndexedConfig<Si538xDesign>)current).Index]);
				}
			}
			Value = source.Value;
			Fid = source.Fid;
			Is_Manually_Assigned = source.Is_Manually_Assigned;
		}

		private bool Has_Own_Index(Si538xPhaseDelayForDivider delay)
		{
			return delay.Index == Index;
		}

		/// <summary>
		/// Takes the other divider's value, intermediate frequency and outputs (this design's outputs
		/// of the same index); this divider keeps its own index.
		/// </summary>
		public void Copy(Si538xDesign design, NDivider source)
		{
			// A null source leaves Value and Fid null, Is_Manually_Assigned false and Outputs
			// empty, while Design is still replaced.
			Design = design;
			Value = source?.Value;
			Fid = source?.Fid;
			Is_Manually_Assigned = source?.Is_Manually_Assigned ?? false;
			Outputs.Clear();
			if (source == null) return;
			foreach (var output in source.Outputs)
				Outputs.Add(design?.Config.Outputs.Items.FirstOrDefault(o => o.Index == output.Index) ?? output);
		}

		public bool Is_Used_By(Si538xClockOutputConfig output) { return Outputs.Contains(output); }

		public void Total_Set_Using_Instance(Si538xDesign design, NDivider source) { Copy(design, source); }

		public enum UseID
		{
			PLL = 0,
			Output = 1,
			None = 2
		}
	}
}
