/*
 * Enumerates selections of LowerIndex items from a copied list by arranging a mask of true and
 * false values with a Permutations<bool> and turning each arrangement into a list of items.
 * Initialize builds the mask and its permutation set once, and Count is that set's count. Each
 * Enumerator walks its own bool enumerator and decodes the current mask only when Current is read.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Free.Misc {

[Obsolete("Use Com.ValmeRix.Timing.Misc.Combinatronics instead")]
public class Combinations<T0> : ISelectionCollection<T0>, System.Collections.Generic.IEnumerable<IList<T0>>, IEnumerable
{
	public class Enumerator : IEnumerator<IList<T0>>, System.IDisposable, IEnumerator
	{
		private Combinations<T0> parent;

		private List<T0> current;

		private Permutations<bool>.Enumerator permutations;

		public Enumerator(Combinations<T0> source)
		{
			this.parent = source;
			// The cast holds because Permutations.GetEnumerator returns its own Enumerator type.
			permutations = (Permutations<bool>.Enumerator)this.parent.selector.GetEnumerator();
		}

		public void Reset()
		{
			permutations.Reset();
		}

		public bool MoveNext()
		{
			bool result = permutations.MoveNext();
			// Clearing the cached list makes the next read of Current decode the new mask.
			current = null;
			return result;
		}

		public IList<T0> Current
		{
			get
			{
				ComputeCurrent();
				return current;
			}
		}

		object IEnumerator.Current
		{
			get
			{
				ComputeCurrent();
				return current;
			}
		}

		public void Dispose()
		{
		}

		/// <summary>
		/// Walks the mask with index pointing at the next item: a false adds items[index] and also
		/// advances it only when Type is WZ, and a true always advances it. With Type not WZ, items
		/// [a,b,c] and mask [false,true,true,false] give [a,c]; with WZ, mask [true,false,false]
		/// gives [b,c].
		/// </summary>
		private void ComputeCurrent()
		{
			if (current == null)
			{
				current = new List<T0>();
				int index = 0;
				IList<bool> list = (IList<bool>)permutations.Current;
				for (int i = 0; i < list.Count; i++)
				{
					if (list[i] == false)
					{
						current.Add(parent.items[index]);
						if (parent.Type == SelectionRepetition.WZ)
						{
							index++;
						}
					}
					else
					{
						index++;
					}
				}
			}
		}
	}

	private List<T0> items;

	private Permutations<bool> selector;

	private SelectionRepetition type;

	private int lowerIndex;

	public long Count
	{
		get
		{
			return selector.Count;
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
			return items.Count;
		}
	}

	public int LowerIndex
	{
		get
		{
			return lowerIndex;
		}
	}

	protected Combinations()
	{
	}

	public Combinations(IList<T0> values, int lowerIndex)
	{
		Initialize(values, lowerIndex, SelectionRepetition.WZ);
	}

	public Combinations(IList<T0> values, int lowerIndex, SelectionRepetition type)
	{
		Initialize(values, lowerIndex, type);
	}

	public System.Collections.Generic.IEnumerator<IList<T0>> GetEnumerator()
	{
		return new Combinations<T0>.Enumerator(this);
	}

	IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return new Combinations<T0>.Enumerator(this);
	}

	/// <summary>
	/// For WZ the mask has one entry per item, and the last lowerIndex of them are false, so 3
	/// items and lowerIndex 2 give [true,false,false]. Otherwise it is values.Count-1 trues
	/// followed by lowerIndex falses.
	/// </summary>
	private void Initialize(IList<T0> values, int lowerIndex, SelectionRepetition type)
	{
		this.type = type;
		this.lowerIndex = lowerIndex;
		this.items = new List<T0>();
		this.items.AddRange(values);
		List<bool> list = new List<bool>();
		if (type == SelectionRepetition.WZ)
		{
			for (int i = 0; i < this.items.Count; i++)
			{
				if (i >= this.items.Count - this.lowerIndex)
				{
					list.Add(false);
				}
				else
				{
					list.Add(true);
				}
			}
		}
		else
		{
			for (int i = 0; i < values.Count - 1; i++)
			{
				list.Add(true);
			}
			for (int j = 0; j < this.lowerIndex; j++)
			{
				list.Add(false);
			}
		}
		this.selector = new Permutations<bool>(list);
	}
}

}
