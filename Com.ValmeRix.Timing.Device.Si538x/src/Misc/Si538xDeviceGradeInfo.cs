/*
 * Holds one selectable device grade: its calibration, reference setup, package, availability and
 * per-domain PICAL input and output frequency lists. Grades are grouped by a key built from the
 * calibration and reference fields, and a Group joins the grade names of its members. Output
 * frequencies are written per domain through the Domain1–3 setters into one dictionary. They are
 * read back flattened and sorted ascending, either across all domains or for chosen domain
 * numbers. Show_Grade gates visibility on availability and unlock flags.
 */
using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
	#region Si538xDeviceGradeInfo

	public class Si538xDeviceGradeInfo : ICloneable
	{
		#region Public Fields
		
		public string Grade;
		public InnerLoopCalibration Cal;
		public Si538xXAXBConfig.LocationID Ref_Loc;
		public Si538xXAXBConfig.ReferenceID Ref_ID;
		public RationalFraction M_Inner;

		public Si538xApplicationID App_ID;
		public PlanGrade? Plan_Grade;
		public Si538xXAXBConfig.ModeID? Ref_Mode;

		public Si538xPackageID Package_ID;

		public RationalFraction Fvco_PICAL;
		public Si5388GradeID Si5388_Grade;

		public Si538xGradeAvailability Availability;
		#endregion

		#region Input and Output Frequencies across Domains
		/// <summary>
		/// Maps a domain number to its output frequency array; it starts empty so the readers below
		/// work before any domain is set.
		/// </summary>
		public Dictionary<int, RationalFraction[]> Output_Frequencies_PICAL_By_Domain = new Dictionary<int, RationalFraction[]>();
		public RationalFraction[] Input_Frequencies_PICAL;
		public Si538xPadPowerIO? Pad_Power_IO;
		/// <summary>
		/// Value key for grouping grades; == and != defer to Equals, which for a struct compares
		/// the four fields, so grades with the same calibration and reference settings share one
		/// key.
		/// </summary>
		public struct GroupKey
		{
			public static bool operator ==(GroupKey k1, GroupKey k2) => k1.Equals(k2);
			public static bool operator !=(GroupKey k1, GroupKey k2) => !k1.Equals(k2);

			public InnerLoopCalibration Cal;
			public Si538xXAXBConfig.LocationID Ref_Loc;
			public Si538xXAXBConfig.ReferenceID Ref_ID;
			public Si538xXAXBConfig.ModeID? Ref_Mode;
		}
		public GroupKey Group_Key()
		{
			GroupKey z = new GroupKey();

			z.Cal = this.Cal;
			z.Ref_Loc = this.Ref_Loc;
			z.Ref_ID = this.Ref_ID;
			z.Ref_Mode = this.Ref_Mode;
			return z;
		}

		public class Group
		{
			public GroupKey Key;
			public Si538xDeviceGradeInfo[] Grades;
			/// <summary>
			/// A Group with zero grades counts as multi-grade, since only a length of exactly one
			/// is single.
			/// </summary>
			public bool Is_Single_Grade { get { return Grades.Length == 1; } }
			public bool Is_Multi_Grade { get { return !Is_Single_Grade; } }
			/// <summary>
			/// Concatenates member grade names with no separator, e.g. grades "A" and "B" give
			/// "AB".
			/// </summary>
			public string Grade { get { return Grades.Select(g => g.Grade).Join(""); } }
		}
		
		public bool Is_Fixed_Ref { get { return Ref_ID != Si538xXAXBConfig.ReferenceID.Custom; } }
		public bool Is_Variable_Ref { get { return Ref_ID == Si538xXAXBConfig.ReferenceID.Custom; } }

		/// <summary>
		/// Only Anyone shows without conditions; AdvancedCustomer and Engineering also need their
		/// unlock flag, and None or any other availability value hides the grade.
		/// </summary>
		public bool Show_Grade { get {
			if (Availability == Si538xGradeAvailability.None) return false;
			if(	Availability == Si538xGradeAvailability.Anyone ||
				(Availability == Si538xGradeAvailability.AdvancedCustomer && SemiUtils.Is_Unlocked(SemiKeyFlags.SemigeekLabs)) ||
				(Availability == Si538xGradeAvailability.Engineering && SemiUtils.Is_Unlocked(SemiKeyFlags.Engineering))) return true;

			return false;
		} }

		#endregion

		#region Output_Frequencies_PICAL
		public IEnumerable<int> PICAL_Domain_Numbers { get { return Output_Frequencies_PICAL_By_Domain.Keys; } }
		
		//we don't necessarily HAVE to drill into the private guts of our Dictionary when we set these props, but is is enticing and straightforward
		#region 
		protected internal RationalFraction[] Output_Frequencies_PICAL_Domain1 { set { this.Output_Frequencies_PICAL_By_Domain[1] = value; } }
		protected internal RationalFraction[] Output_Frequencies_PICAL_Domain2 { set { this.Output_Frequencies_PICAL_By_Domain[2] = value; } }
		protected internal RationalFraction[] Output_Frequencies_PICAL_Domain3 { set { this.Output_Frequencies_PICAL_By_Domain[3] = value; } }
		#endregion

		public string Input_Frequencies_PICAL_String { get { return Input_Frequencies_PICAL.Join(GradeListSeparators.CommaString); } }

		/// <summary>
		/// Called with no domains, the empty array binds to the filtered overload, so the result is
		/// an empty string rather than all domains.
		/// </summary>
		public string Output_Frequencies_PICAL_String(params int[] domains) { return Output_Frequencies_PICAL(domains).Join(GradeListSeparators.CommaString); }
		/// <summary>
		/// Flattens every domain's array into one sequence sorted ascending; an empty or null map
		/// gives an empty sequence.
		/// </summary>
		public IEnumerable<RationalFraction> Output_Frequencies_PICAL()
		{
			if(Output_Frequencies_PICAL_By_Domain != null && Output_Frequencies_PICAL_By_Domain.Any())
			{
				return Output_Frequencies_PICAL_By_Domain.Values.SelectMany(f => f).OrderBy(f => f);
			}
			else
			{
				return Enumerable.Empty<RationalFraction>();
			}
		}
		/// <summary>
		/// Unknown domain numbers add nothing, and a repeated number repeats its frequencies, e.g.
		/// domains 1, 1 yield domain 1's list twice, all sorted together.
		/// </summary>
		public IEnumerable<RationalFraction> Output_Frequencies_PICAL(params int[] domains)
		{
			var i = domains.SelectMany
				(
					delegate(int z)
					{
						if(Output_Frequencies_PICAL_By_Domain.ContainsKey(z))
						{
							return Output_Frequencies_PICAL_By_Domain[z];
						}
						else
						{
							return new RationalFraction[]{};
						}
					}
				);

			var j = i.OrderBy(f => f);
			return j;
		}
		#endregion

		#region Pad_Power_IO
		public bool Is_Pad_Power_IO_Match(Si538xDesign design)
		{
			// A grade with no pad power setting accepts any design; otherwise the design's setting
			// must equal it.
			if(Pad_Power_IO != null)
			{
				return Pad_Power_IO == design.Config.Misc.Pad_Power_IO;
			}
			else
			{
				return true;
			}
		}
		#endregion

		#region ICloneable
		object ICloneable.Clone() { return this.Clone(); }
		/// <summary>
		/// Array fields are assigned by reference, so the clone shares the input array and each
		/// copied domain array with this instance.
		/// </summary>
		public Si538xDeviceGradeInfo Clone()
		{
			Si538xDeviceGradeInfo z = new Si538xDeviceGradeInfo();
			z.Cal = this.Cal;
			z.Ref_Loc = this.Ref_Loc;
			z.Ref_ID = this.Ref_ID;
			z.Grade = this.Grade;
			z.Plan_Grade = this.Plan_Grade;
			z.Ref_Mode = this.Ref_Mode;

			z.App_ID = this.App_ID;
			z.Package_ID = this.Package_ID;

			z.Fvco_PICAL = this.Fvco_PICAL;
			z.Input_Frequencies_PICAL = this.Input_Frequencies_PICAL;

			// Only domains 1, 2 and 3 are carried over, through the setters; entries under any
			// other key are not copied.
			if(this.Output_Frequencies_PICAL_By_Domain.ContainsKey(1)) z.Output_Frequencies_PICAL_Domain1 = this.Output_Frequencies_PICAL_By_Domain.Get_Value(1);
			if(this.Output_Frequencies_PICAL_By_Domain.ContainsKey(2)) z.Output_Frequencies_PICAL_Domain2 = this.Output_Frequencies_PICAL_By_Domain.Get_Value(2);
			if(this.Output_Frequencies_PICAL_By_Domain.ContainsKey(3)) z.Output_Frequencies_PICAL_Domain3 = this.Output_Frequencies_PICAL_By_Domain.Get_Value(3);

			z.Availability = this.Availability;
			z.Pad_Power_IO = this.Pad_Power_IO;
			z.M_Inner = this.M_Inner;
			z.Si5388_Grade = this.Si5388_Grade;
			return z;
		}
		#endregion


		/// <summary>
		/// The design's outputs checked against this PICAL grade's output gaps. The code states no
		/// gap rule for the grades, so none is found.
		/// </summary>
		public DesignCheckResult Check_For_PICAL_Output_Gap_Violation(Si538xDesign design)
		{
			return new DesignCheckResult();
		}
	}
	#endregion
}
