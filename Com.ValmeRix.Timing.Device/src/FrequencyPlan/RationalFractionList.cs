/*
 * A list of rational fractions whose Post_Deserialize turns zero entries back into null.
 */
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.FrequencyPlan
{
	public class RationalFractionList : PelsaRel<RationalFraction>
	{
		public RationalFractionList()
		{

		}

		public RationalFractionList(int count) : base(count, true) { }


		public void Post_Deserialize()
		{
			for (int i = 0; i < Count; i++)
				if (this[i] == 0)
					this[i] = null;
		}

	}
}
