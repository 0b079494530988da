/*
 * Three RangeDouble kinds that differ only in the A.OJ.AJ value given to the base constructor: MX
 * for time, XX for percent and J for hertz. Each passes -1 when no int is supplied and prints the
 * 0 to double.MaxValue range as A.LN.H(12337). In H, each copies Min, Max,
 * Format_Max_Decimal_Places and Format_Units into a new instance of its own type.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;

namespace Com.ValmeRix.Timing.Misc
{
    [Serializable]
	public class TimeRangeDouble : RangeDouble
	{
		public TimeRangeDouble()
             : base(A.OJ.AJ.MX,-1) 
		{}

		public TimeRangeDouble(int p)
             : base(A.OJ.AJ.MX,p)
		{}

		public TimeRangeDouble(double i,double x)
		 : base(A.OJ.AJ.MX,-1,i,x)
		{}

		public TimeRangeDouble(int p,double i,double x)
		 :base(A.OJ.AJ.MX,p,i,x)
		{}

		/// <summary>
		/// Both bounds must match for the fixed text: Min 0 with Max 5 still goes to
		/// base.ToString().
		/// </summary>
		public override string ToString()
		{
			if (Min!= 0 
			    || Max!= double.MaxValue
			    )
				return base.ToString();
			else
				return A.LN.H(12337);
		}

		/// <summary>
		/// Returns a TimeRangeDouble, so the copy keeps its AJ value and this ToString override.
		/// </summary>
		public override RangeDouble H()
		{
			return new TimeRangeDouble(){Min = Min,Max = Max,Format_Max_Decimal_Places = Format_Max_Decimal_Places,Format_Units = Format_Units};
		}
	}


	[Serializable]
	public class PctRangeDouble : RangeDouble
	{
		public PctRangeDouble()
             : base(A.OJ.AJ.XX,-1) 
		{}

		public PctRangeDouble(int p)
             : base(A.OJ.AJ.XX,p)
		{}

		public PctRangeDouble(double i,double x)
		 : base(A.OJ.AJ.XX,-1,i,x)
		{}

		public PctRangeDouble(int p,double i,double x)
		 :base(A.OJ.AJ.XX,p,i,x)
		{}

		/// <summary>
		/// Same rule as the other kinds: only Min 0 with Max double.MaxValue gives the fixed text.
		/// </summary>
		public override string ToString()
		{
			if (Min!= 0 
			    || Max!= double.MaxValue
			    )
				return base.ToString();
			else
				return A.LN.H(12337);
		}

		public override RangeDouble H()
		{
			return new PctRangeDouble(){Min = Min,Max = Max,Format_Max_Decimal_Places = Format_Max_Decimal_Places,Format_Units = Format_Units};
		}
	}




	[Serializable]
	public class HertzRangeDouble : RangeDouble
	{
		public HertzRangeDouble()
             : base(A.OJ.AJ.J,-1) 
		{}

		public HertzRangeDouble(int p)
             : base(A.OJ.AJ.J,p)
		{}

		public HertzRangeDouble(double i,double x)
		 : base(A.OJ.AJ.J,-1,i,x)
		{}

		public HertzRangeDouble(int p,double i,double x)
		 :base(A.OJ.AJ.J,p,i,x)
		{}

		public override string ToString()
		{
			if (Min!= 0 
			    || Max!= double.MaxValue
			    )
				return base.ToString();
			else
				return A.LN.H(12337);
		}

		/// <summary>
		/// Building a HertzRangeDouble keeps the J value in the copy, which a plain RangeDouble
		/// would not carry.
		/// </summary>
		public override RangeDouble H()
		{
			return new HertzRangeDouble(){Min = Min,Max = Max,Format_Max_Decimal_Places = Format_Max_Decimal_Places,Format_Units = Format_Units};
		}
	}

}
