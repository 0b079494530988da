/*
 * Specializes RangeDouble by passing A.OJ.AJ.E to the base constructor, and -1 when no int is
 * given. Values are formatted through A.OJ.OX with Format_Max_Decimal_Places, and H copies the
 * bounds and format settings.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;

using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Misc
{
	[Serializable]
	public class PPxRangeDouble : RangeDouble
	{
		public PPxRangeDouble()
             : base(A.OJ.AJ.E,-1) 
		{}

		public PPxRangeDouble(int p)
             : base(A.OJ.AJ.E,p)
		{}

		public PPxRangeDouble(double i,double x)
		 : base(A.OJ.AJ.E,-1,i,x)
		{}

		public PPxRangeDouble(int p,double i,double x)
		 :base(A.OJ.AJ.E,p,i,x)
		{}

		/// <summary>
		/// Only the exact range Min 0 to Max double.MaxValue prints as A.LN.H(12337); any other
		/// bounds use the base text.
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

		protected override string __Format_Value_According_To_Values(double d)
		{
			return A.OJ.OX(d,Format_Max_Decimal_Places);
		}

		public override RangeDouble H()
		{
			return new PPxRangeDouble(){Min = Min,Max = Max,Format_Max_Decimal_Places = Format_Max_Decimal_Places,Format_Units = Format_Units};
		}
	}
}
