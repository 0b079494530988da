/*
 * Pushes the frequency plan's computed dividers and PLL settings to a device through
 * Si538xEasyDUT, and builds text summaries of the plan. The write methods read the class's
 * divider, frequency and bandwidth members (Pxo, P, R, Fpfd, Fvco, Fpfdi, the Bandwidth arrays)
 * together with Design settings, so those members must hold plan results before the methods run.
 * The Add methods append divider and planner-priority text to a builder.
 */
using System;
using System.Linq;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core
{
	public abstract partial class Si538xFreqPlan : FreqPlan<Si538xDesign,Si538xEstimatedPowerSet,Si538xEasyDUT>
	{
		protected void Write_Pxo_Divider(Si538xEasyDUT edut)
		{
			edut.Debug(A.XDF.ZZ(237431));
			// Without the XAXB input, a divider of 1 is written instead of the planned Pxo.
			if(Design.Meta.Is_XAXB_Used)edut.Set_Pxo_Divider(Pxo);
			else edut.Set_Pxo_Divider(1);
		}
		protected void Write_P_Dividers(Si538xEasyDUT edut)
		{
			edut.Debug(A.XDF.ZZ(237484));
			// On Si5348, inputs with index 3 and above are handled apart: only index 3 gets its P
			// divider, and higher inputs get no write at all. On other parts, an excluded input
			// gets fractional mode disabled instead of a divider.
			foreach(Si538xClockInputConfig i in Design.Config.Inputs)
			if(Design.Arch_ID == Si538xArchID.Si5348 && i.Index >= 3)
			{
				if(i.Index == 3)
				{
					edut.Set_P_Divider(i.Index,P[i.Index]);
				}
			}
			else if(i.Include_In_Freq_Plan)edut.Set_P_Divider(i.Index,P[i.Index]);
			else edut.Set_P_Frac_Enable(i.Index,false);
		}
		protected void Write_R_Dividers(Si538xEasyDUT edut)
		{
			edut.Debug(A.XDF.ZZ(203311));
			foreach(Si538xClockOutputConfig a in Design.Config.Outputs)
			if(a.Include_In_Freq_Plan)edut.Set_R_Divider(a.Index,(uint)R[a.Index].N);
		}
		protected void Write_PLL_Related(Si538xEasyDUT edut)
		{
			foreach(Si538xPLLConfig p in Design.Config.PLLs.Where(a => a.Enabled))
			{
				// A PLL without a nominal bandwidth is skipped entirely; when it has one, the
				// fastlock and holdover entries for that index are dereferenced too, so they must
				// be set.
				if(Bandwidth_Nominal[p.Index] != null)
				{
					edut.Set_PLL_Coefficients(p.Index,Bandwidth_Nominal[p.Index].Coeff,Bandwidth_Fastlock[p.Index].Coeff,Bandwidth_Holdover[p.Index].Coeff);
					// Hitless-switching fields are written only for regmap revision B3 or later on
					// PLLs that support it.
					if(Design.Regmap_Revision_For_Write >= Si538xRegmapRevision.B3)
					if(p.Supports_Hitless_Switching)
					{
						double a = (double)RationalFraction.GA(Fpfd[p.Index]);
						double b = Bandwidth_Nominal[p.Index].Actual_Bandwidth;
						double c = (double)RationalFraction.GA(Fvco);
						if(!p.Supports_Fine_Hitless_Switching)
						{
							edut.Set(A.XDF.ZZ(106651)+p.Name+A.XDF.ZZ(237531),2ul);
							edut.Set(A.XDF.ZZ(106651)+p.Name+A.XDF.ZZ(237550),1ul);
						}
						else
						{
							edut.Set(A.XDF.ZZ(106651)+p.Name+A.XDF.ZZ(237531),p.Fine_Hitless_Switching ? 1ul : 2ul);
							edut.Set(A.XDF.ZZ(106651)+p.Name+A.XDF.ZZ(237550),0ul);
							edut.Set(A.XDF.ZZ(106651)+p.Name+A.XDF.ZZ(237577),8ul);
							edut.Set(A.XDF.ZZ(106651)+p.Name+A.XDF.ZZ(237608),p.Fine_Hitless_Switching ? 0ul : 1ul);
							// This is Fpfd divided by the actual bandwidth: for example, a = 1e6
							// and b = 100 give 10000.
							double d = Math.Floor(1/b*a);
							d = A.KOL.OZ(0d,d,1048575d);
							edut.Set(A.XDF.ZZ(106651)+p.Name+A.XDF.ZZ(237643),(ulong)d);
							// With a = 1e6, 2/(a/1e6) = 2, log2 gives 1, and d = 7.
							d = 6+Math.Ceiling(Math.Log(2/(a/1000000))/Math.Log(2));
							d = A.KOL.OZ(6d,d,15d);
							edut.Set(A.XDF.ZZ(106651)+p.Name+A.XDF.ZZ(237678),(ulong)d);
						}
						// This equals c/(500·a) − 2.5, floored: for example, c = 14e9 and a = 1e6
						// give 28 − 2.5 = 25.5, so 25.
						double r = Math.Floor(1/a/(500/c)-2.5);
						r = A.KOL.OZ(13d,r,4054d);
						edut.Set(A.XDF.ZZ(106651)+p.Name+A.XDF.ZZ(237705),(ulong)r);
						ulong e;
						if(p.Use_Fine_Hitless_Switching)e = Fine_Hitless_Switching_Step(p.Index);
						else
						{
							// This is log2(a/b) + 2, rounded up: a/b = 10000 gives about 15.29, so
							// 16.
							r = Math.Ceiling(Math.Log10(a/b)/Math.Log10(2)+2);
							e = (ulong)A.KOL.OZ(10d,r,31d);
						}
						edut.Set(A.XDF.ZZ(106651)+p.Name+A.XDF.ZZ(237734),e);
						edut.Set(A.XDF.ZZ(106651)+p.Name+A.XDF.ZZ(237761),p.Use_Fine_Hitless_Switching ? 2ul : 6ul);
						edut.Set(A.XDF.ZZ(106651)+p.Name+A.XDF.ZZ(237788),0ul);
						edut.Set(A.XDF.ZZ(106651)+p.Name+A.XDF.ZZ(237821),3ul);
					}
				}
			}
		}
		protected void Write_Misc(Si538xEasyDUT edut)
		{
			if(Design.Regmap_Revision_For_Write >= Si538xRegmapRevision.B3)
			{
				// The constant depends on Is_H_Part, and the field is written only on B3 or later
				// regmaps.
				RationalFraction o = RationalFraction.HZ(RationalFraction.OA(Design.Meta.Is_H_Part ? 12480 : 12960),RationalFraction.HZ(Fpfdi,RationalFraction.OA(1e6))).QZ();
				edut.Set(Si5380Field.SR_SV_FBID_DIVCODE,RationalFraction.GA(o));
			}
		}
		protected void Add_P_TOS(A.MGL sb)
		{
			sb.GZ(A.XDF.ZZ(205386));
			foreach(Si538xClockInputConfig i in Design.Config.Inputs)
			{
				RationalFraction r = P[i.Index];
				// Three texts are possible: the divider for an included input with a nonzero
				// numerator, one text for a null or zero divider, and another for an input left
				// out of the plan.
				sb.GZ(A.XDF.ZZ(237852),i.Suffix,i.Include_In_Freq_Plan ? (r != null && r.N != 0 ? r.ToDividerString((RationalFraction.HOL)1,16) : A.XDF.ZZ(204193)) : A.XDF.ZZ(144731));
			}
			sb.GZ(A.XDF.ZZ(205438),Design.Meta.Is_XAXB_Used ? Pxo.ToString() : A.XDF.ZZ(144731));
		}
		protected void Add_R_TOS(A.MGL sb)
		{
			sb.GZ(A.XDF.ZZ(205492));
			foreach(Si538xClockOutputConfig i in Design.Config.Outputs)
			{
				// The index check keeps an output beyond R's length from throwing and treats it
				// like a null divider.
				RationalFraction l = i.Index < R.Count ? R[i.Index] : null;
				sb.GZ(A.XDF.ZZ(237877),i.Suffix,i.Include_In_Freq_Plan ? (l != null && l.N != 0 ? l.N.ToString() : A.XDF.ZZ(204193)) : A.XDF.ZZ(144731));
			}
		}
		protected void Add_N_TOS(A.MGL sb)
		{
			sb.GZ(A.XDF.ZZ(237900));
			// Null entries of N are filtered out before formatting.
			foreach(NDivider a in N.Non_Null())sb.OZ(A.HYL.QZ((object)a.ToString(),A.XDF.ZZ(237923)));
			sb.GZ();
		}
		protected void Add_Planner_Priority_TOS(A.MGL sb)
		{
			// The section is emitted only when all four conditions hold.
			if(Si538xGlobals.Enable_Planner_Priority)
			if(Design.Meta.Supports_Planner_Priority)
			if(Design.Config.Planner_Priority != null)
			if(!Design.Meta.Has_Fixed_Planner_Priority_Mode)
			{
				sb.OZ(A.XDF.ZZ(237930));
				switch(Design.Config.Planner_Priority.Mode)
				{
				case Si538xPlannerPriority.ModeID.MaxIntegerNOutputs:sb.OZ(A.XDF.ZZ(237951));
					break;
				case Si538xPlannerPriority.ModeID.LowestJitterOutput:sb.OZ(A.XDF.ZZ(238034),Design.Config.Planner_Priority.Prioritized_Output_Name);
					break;
				case Si538xPlannerPriority.ModeID.LowestMaxSpurs:sb.OZ(A.XDF.ZZ(238087));
					break;
				case Si538xPlannerPriority.ModeID.LowestSpurOutput:sb.OZ(A.XDF.ZZ(238126),Design.Config.Planner_Priority.Prioritized_Output_Name);
					break;
				// Any mode without a case here throws rather than being silently left out.
				default:throw new NotImplementedException();
				}
				sb.GZ();
				sb.GZ();
			}
		}
	}
}
