/*
 * Groups clock configurations that share a rational multiple and tracks the groups in a list.
 * MultipleGroup keeps an ordered Clocks list alongside a dictionary that mirrors it, so membership
 * checks are fast and Add ignores duplicates. Both Add and Remove update the two collections
 * together. MultipleGroupList filters groups by frequency or clock. When a group is taken out, its
 * clocks are also stripped from the remaining groups. Cloning copies the groups but shares the
 * clock objects.
 */
using System.Collections.Generic;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using System;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Misc
{
	public class MultipleGroup : ICloneable
	{
		private RationalFraction    multiple;
		private ClockConfigList     clocks;
		/// <summary>
		/// Membership index kept in step with clocks; its value is always true and only the keys
		/// matter.
		/// </summary>
		private Dictionary<IClockConfig, bool> dic_cv = new Dictionary<IClockConfig, bool>();

		public                      MultipleGroup(RationalFraction multiple) : this()
			{ Multiple = multiple; }

		public                      MultipleGroup()
			{ Clocks = new ClockConfigList(); }

		public RationalFraction     Multiple
										{ get { return multiple; } private set { multiple = value; } }
		public ClockConfigList      Clocks
										{ get { return clocks; } private set { clocks = value; } }

		// The solvers' names: the number of clocks, and the multiple as an intermediate frequency.
		public int                  Count
										{ get { return Clocks.Count; } }
		public RationalFraction     Fid
										{ get { return Multiple; } }

		public override string      ToString()
			{ return "Mult: " + Multiple + ", Clocks: " + Clocks.Count + ", " + Clocks.Format("{0}", ", "); }

		public bool					Has_Clock(IClockConfig clock)
			{ return dic_cv.ContainsKey(clock); }

		public bool					Has_Same_Clocks(MultipleGroup mg)
		{
			// Duplicates are never stored, so equal counts plus every clock of mg being present
			// here means the two sets are equal.
			if(Clocks.Count != mg.Clocks.Count) { return false; }
			foreach(IClockConfig cv in mg.Clocks) { if(!dic_cv.ContainsKey(cv)) return false; }
			return true;
		}

		public bool					Has_Frequency(RationalFraction freq)
			{ return Clocks.Count(cv => cv.Frequency.Equals(freq)) > 0; }

		public void					Add(IClockConfig clock)
		{
			if(!dic_cv.ContainsKey(clock))
			{
				dic_cv[clock] = true;
				Clocks.Add(clock);
			}
		}

		public void					Add_Range(IEnumerable<IClockConfig> clocks)
			{ foreach(IClockConfig cv in clocks) Add(cv); }

		public void					Remove(IClockConfig clock)
		{
			// An absent clock raises an error rather than being ignored, so callers such as
			// Remove_Group_And_Related_Groups check Has_Clock first.
			if(!dic_cv.ContainsKey(clock)) { throw new BradeVanException("The ClockControl '{0}' was not found in this list.", clock); }
			bool removed = Clocks.Remove(clock);
			removed = dic_cv.Remove(clock);
		}

		public IClockConfig			Max_Frequency_Clock()
			{ return Clocks.Max_Frequency_Clock(); }

		public RationalFraction		Sum_of_Frequencies()
		{
			RationalFraction ret = new RationalFraction(0);
			// Sums exactly with RationalFraction, e.g. 1/2 and 1/3 give 5/6; an empty group gives
			// 0.
			foreach(IClockConfig cv in Clocks) { ret = RationalFraction.Add(ret, cv.Frequency); }
			return ret;
		}

		object ICloneable.Clone() { return Clone(); }
		public MultipleGroup		Clone()
		{
			MultipleGroup mg = new MultipleGroup(Multiple);
			// Goes through Add so the copy's dictionary is rebuilt with the same clock instances.
			Clocks.ForEach(cv => mg.Add(cv));
			return mg;
		}
	}

	public class MultipleGroupList : PelsaRel<MultipleGroup>
	{
		public                      MultipleGroupList(){}
		public                      MultipleGroupList(IEnumerable<MultipleGroup> groups) { AddRange(groups); }

		/// <summary>A copy whose groups are copies (the clocks are shared).</summary>
		public MultipleGroupList    Clone()
			{ return new MultipleGroupList(this.Select(mg => mg.Clone())); }

		public MultipleGroupList    Find_Freq(RationalFraction freq)
			{ return new MultipleGroupList(this.Where(mg => mg.Has_Frequency(freq)).ToList()); }

		public MultipleGroupList    Find_Clock(ClockConfig clock)
			{ return new MultipleGroupList(this.Where(mg => mg.Has_Clock(clock)).ToList()); }

		/// <summary>
		/// Given groups G1{a,b}, G2{b,c} and G3{a}, removing G1 leaves G2 as {c} and drops G3,
		/// which is now empty.
		/// </summary>
		public void                 Remove_Group_And_Related_Groups(MultipleGroup group)
		{
			Remove(group);
			// Iterates over a snapshot because groups may be removed from this list inside the
			// loop.
			foreach(MultipleGroup mg in this.ToList())
			{
				foreach(IClockConfig cc in group.Clocks) { if(mg.Has_Clock(cc)) { mg.Remove(cc); } }
				if(mg.Clocks.Count == 0) Remove(mg);
			}
		}
	}
}
