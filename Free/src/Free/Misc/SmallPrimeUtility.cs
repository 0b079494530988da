/*
 * Does prime-factor arithmetic with the primes below 65536, which the static constructor sieves
 * once. Numbers are handled as lists of their prime factors that can be joined, cancelled and
 * multiplied back out.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Free.Misc {

public class SmallPrimeUtility
{
	private static List<int> primes;

	public static IList<int> Primes
	{
		get
		{
			return primes;
		}
	}

	private SmallPrimeUtility()
	{
	}

	static SmallPrimeUtility()
	{
		primes = new List<int>();
		CalculatePrimes();
	}

	/// <summary>
	/// Trial division by ascending primes, so Factor(12) gives [2,2,3] and values of 1 or less give
	/// an empty list. A prime factor beyond the sieve's range makes the index run past the list and
	/// throw.
	/// </summary>
	public static List<int> Factor(int value)
	{
		int index = 0;
		int divisor = Primes[index];
		List<int> list = new List<int>();
		while (value > 1)
		{
			if (value % divisor == 0)
			{
				list.Add(divisor);
				value /= divisor;
			}
			else
			{
				index++;
				divisor = Primes[index];
			}
		}
		return list;
	}

	public static List<int> MultiplyPrimeFactors(IList<int> left, IList<int> right)
	{
		List<int> list = new List<int>();
		foreach (int factor in left)
		{
			list.Add(factor);
		}
		foreach (int factor in right)
		{
			list.Add(factor);
		}
		list.Sort();
		return list;
	}

	/// <summary>
	/// Removes one occurrence per denominator factor and ignores factors that are not present. The
	/// result keeps numerator order and is not sorted.
	/// </summary>
	public static List<int> DividePrimeFactors(IList<int> numerator, IList<int> denominator)
	{
		List<int> list = new List<int>();
		foreach (int factor in numerator)
		{
			list.Add(factor);
		}
		foreach (int factor in denominator)
		{
			list.Remove(factor);
		}
		return list;
	}

	public static long EvaluatePrimeFactors(IList<int> factors)
	{
		long result = 1L;
		foreach (int factor in factors)
		{
			result *= factor;
		}
		return result;
	}

	private static void CalculatePrimes()
	{
		BitArray bitArray = new BitArray(65536, true);
		// Crossing out multiples of numbers up to 256 is enough, since every composite below 65536
		// has a factor no larger than 256.
		for (int i = 2; i <= 256; i++)
		{
			if (bitArray[i])
			{
				int j = 2 * i;
				while (j < 65536)
				{
					bitArray[j] = false;
					j += i;
				}
			}
		}
		primes = new List<int>();
		for (int k = 2; k < 65536; k++)
		{
			if (bitArray[k])
			{
				primes.Add(k);
			}
		}
	}
}

}
