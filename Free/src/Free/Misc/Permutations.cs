/*
 * Enumerates the arrangements of a copied list by giving each item an integer rank and stepping
 * through rank sequences with the next-permutation algorithm, moving the items in step with their
 * ranks. Initialize fixes the ranks and computes Count up front with SmallPrimeUtility's
 * prime-factor arithmetic. Each Enumerator works on its own copy of the ranks and values, so
 * enumerations do not disturb each other or the parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Free.Misc {

/// <summary>
/// Yields each distinct arrangement once, in lexicographic order of rank. In SelectionRepetition.ZZ mode, ranks
/// follow input position, so all n! orders appear even for equal items.
/// </summary>
[Obsolete("Use Com.ValmeRix.Timing.Misc.Combinatronics instead")]
public class Permutations<T0> : ISelectionCollection<T0>, System.Collections.Generic.IEnumerable<IList<T0>>, IEnumerable
{
	public class Enumerator : IEnumerator<IList<T0>>, System.IDisposable, IEnumerator
	{
		private enum Position
		{
			BeforeFirst,
			InSet,
			AfterLast
		}

		private T0 temp;

		private int tempIndex;

		private Position position = Position.BeforeFirst;

		/// <summary>
		/// The enumerator's own copy of the ranks, which Swap keeps aligned position by position
		/// with values.
		/// </summary>
		private int[] lexicographicOrders;

		private List<T0> values;

		private Permutations<T0> parent;

		/// <summary>
		/// Both Current views return a fresh copy, so a caller may keep or change it without
		/// affecting later steps.
		/// </summary>
		public object Current
		{
			get
			{
				if (position == Position.InSet)
				{
					return new List<T0>(values);
				}
				throw new System.InvalidOperationException();
			}
		}

		IList<T0> IEnumerator<IList<T0>>.Current
		{
			get
			{
				if (position == Position.InSet)
				{
					return new List<T0>(values);
				}
				throw new System.InvalidOperationException();
			}
		}

		public Enumerator(Permutations<T0> source)
		{
			parent = source;
			lexicographicOrders = new int[source.lexicographicOrders.Length];
			source.lexicographicOrders.CopyTo(lexicographicOrders, 0);
			Reset();
		}

		public void Reset()
		{
			position = Position.BeforeFirst;
		}

		/// <summary>
		/// The first call, and the first call after Reset, recopies the parent's values and
		/// re-sorts the ranks, which restores the starting arrangement. Lists of fewer than two
		/// items yield exactly one arrangement, so an empty list yields one empty list.
		/// </summary>
		public bool MoveNext()
		{
			if (position == Position.BeforeFirst)
			{
				values = new List<T0>(parent.values.Count);
				values.AddRange(parent.values);
				System.Array.Sort(lexicographicOrders);
				position = Position.InSet;
			}
			else if (position == Position.InSet)
			{
				if (values.Count < 2)
				{
					position = Position.AfterLast;
				}
				else if (!NextPermutation())
				{
					position = Position.AfterLast;
				}
			}
			return position != Position.AfterLast;
		}

		public virtual void Dispose()
		{
		}

		/// <summary>
		/// Finds the rightmost rank smaller than its right neighbour (the pivot at i-1), swaps it
		/// with the rightmost rank larger than it, then reverses the tail after the pivot. Ranks
		/// [1,3,2] become [2,3,1] after the swap and [2,1,3] after the reversal. A fully descending
		/// sequence returns false.
		/// </summary>
		private bool NextPermutation()
		{
			int i = lexicographicOrders.Length - 1;
			while (lexicographicOrders[i - 1] >= lexicographicOrders[i])
			{
				i--;
				if (i == 0)
				{
					return false;
				}
			}
			int j = lexicographicOrders.Length;
			while (lexicographicOrders[j - 1] <= lexicographicOrders[i - 1])
			{
				j--;
			}
			Swap(i - 1, j - 1);
			i++;
			j = lexicographicOrders.Length;
			while (i < j)
			{
				Swap(i - 1, j - 1);
				i++;
				j--;
			}
			return true;
		}

		private void Swap(int first, int second)
		{
			this.temp = values[first];
			values[first] = values[second];
			values[second] = this.temp;
			this.tempIndex = lexicographicOrders[first];
			lexicographicOrders[first] = lexicographicOrders[second];
			lexicographicOrders[second] = this.tempIndex;
		}
	}

	private class SelfComparer<TItem> : IComparer<TItem>
	{
		public SelfComparer()
		{
		}

		public int Compare(TItem x, TItem y)
		{
			// Needs T0 to implement IComparable<T0>; otherwise the cast fails during sorting.
			return ((System.IComparable<TItem>)(object)x).CompareTo(y);
		}
	}

	private List<T0> values;

	private int[] lexicographicOrders;

	private long count;

	private SelectionRepetition type;

	public long Count
	{
		get
		{
			return count;
		}
	}

	public SelectionRepetition Type
	{
		get
		{
			return type;
		}
	}

	public int UpperIndex
	{
		get
		{
			return values.Count;
		}
	}

	public int LowerIndex
	{
		get
		{
			return values.Count;
		}
	}

	protected Permutations()
	{
	}

	public Permutations(IList<T0> values)
	{
		Initialize(values, SelectionRepetition.WZ, null);
	}

	public Permutations(IList<T0> values, SelectionRepetition type)
	{
		Initialize(values, type, null);
	}

	public Permutations(IList<T0> values, IComparer<T0> comparer)
	{
		Initialize(values, SelectionRepetition.WZ, comparer);
	}

	public virtual IEnumerator GetEnumerator()
	{
		return new Permutations<T0>.Enumerator(this);
	}

    System.Collections.Generic.IEnumerator<IList<T0>> System.Collections.Generic.IEnumerable<IList<T0>>.GetEnumerator()
	{
		return new Permutations<T0>.Enumerator(this);
	}

	private void Initialize(IList<T0> source, SelectionRepetition generateType, IComparer<T0> comparer)
	{
		this.type = generateType;
		this.values = new List<T0>(source.Count);
		this.values.AddRange(source);
		lexicographicOrders = new int[source.Count];
		// ZZ ranks are the input positions, and values keep their input order.
		if (generateType == SelectionRepetition.ZZ)
		{
			for (int i = 0; i < lexicographicOrders.Length; i++)
			{
				lexicographicOrders[i] = i;
			}
		}
		else
		{
			// Otherwise values are sorted and equal neighbours share a rank, so [b,a,b] becomes
			// [a,b,b] with ranks [1,2,2].
			if (comparer == null)
			{
				comparer = new Permutations<T0>.SelfComparer<T0>();
			}
			this.values.Sort(comparer);
			int order = 1;
			if (lexicographicOrders.Length != 0)
			{
				lexicographicOrders[0] = order;
			}
			for (int j = 1; j < lexicographicOrders.Length; j++)
			{
				if (comparer.Compare(this.values[j - 1], this.values[j]) != 0)
				{
					order++;
				}
				lexicographicOrders[j] = order;
			}
		}
		count = CalculateCount();
	}

	/// <summary>
	/// Computes n! divided by the factorial of each run of equal ranks, handled as lists of prime
	/// factors so the factorials are never multiplied out. Ranks [1,1,2] give numerators [2,3] and
	/// divisors [2], which leaves 3. Runs are counted correctly because Initialize always leaves
	/// equal ranks adjacent.
	/// </summary>
	private long CalculateCount()
	{
		int runLength = 1;
		List<int> divisors = new List<int>();
		List<int> numerators = new List<int>();
		for (int i = 1; i < lexicographicOrders.Length; i++)
		{
			numerators.AddRange(SmallPrimeUtility.Factor(i + 1));
			if (lexicographicOrders[i] == lexicographicOrders[i - 1])
			{
				runLength++;
			}
			else
			{
				for (int j = 2; j <= runLength; j++)
				{
					divisors.AddRange(SmallPrimeUtility.Factor(j));
				}
				runLength = 1;
			}
		}
		// Closes the final run, which the loop's else branch never reaches.
		for (int k = 2; k <= runLength; k++)
		{
			divisors.AddRange(SmallPrimeUtility.Factor(k));
		}
		return SmallPrimeUtility.EvaluatePrimeFactors(SmallPrimeUtility.DividePrimeFactors(numerators, divisors));
	}
}

}
