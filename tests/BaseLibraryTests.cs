using System.Collections.Generic;
using Free.Misc;
using Xunit;

namespace Tests
{
	public class BaseLibraryTests
	{
		[Fact]
		public void Factor_gives_prime_factors_in_order_with_repeats()
		{
			Assert.Equal(new List<int> { 2, 2, 3 }, SmallPrimeUtility.Factor(12));
			Assert.Empty(SmallPrimeUtility.Factor(1));
		}
	}
}
