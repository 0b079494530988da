/*
 * Builds combinatorial sequences: k-element combinations, all subsets, unordered pairs, cross
 * joins and Cartesian products. Combinations steps an index array in place, using FillWithIndex to
 * reset lower positions, and Pairs and AllCombinations build on it. The CartesianProduct overloads
 * copy their lists and hand them to CrossProduct, which grows partial tuples one list at a time
 * through Combine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace A
{
    public static class EnumerableExtension
    {
        public static IEnumerable<Tuple<T, T>> Pairs<T>(IEnumerable<T> i_enum)
        {
            // Each two-element combination keeps input order, so a,b,c gives (a,b), (a,c), (b,c).
            return Combinations(i_enum, 2).Select(x => new Tuple<T, T>(x.First(), x.Last()));
        }

        public static IEnumerable<Tuple<T, U>> CrossJoin<T, U>(IEnumerable<T> i_enumT, IEnumerable<U> i_enumU)
        {
            IEnumerable<Tuple<T, U>> culledPairs = Enumerable.Empty<Tuple<T, U>>();
            if (i_enumT != null && i_enumU != null)
            {
                // Both key selectors return true, so every key matches and each T is paired with
                // every U, T-major; a null input gives an empty sequence.
                culledPairs = i_enumT.Join(i_enumU, AlwaysTrue<T>, AlwaysTrue<U>, (val1, val2) => new Tuple<T, U>(val1, val2));
            }
            return culledPairs;
        }

        public static IEnumerable<List<T>> Combinations<T>(IEnumerable<T> i_enum, int i_length)
        {
            if (i_length > UInt16.MaxValue)
            {
                throw new ArgumentOutOfRangeException("length", String.Format("Parameter i_length must not exceed {0}.", UInt16.MaxValue));
            }
            return Combinations(i_enum, (ushort)i_length);
        }

        public static IEnumerable<List<T>> Combinations<T>(IEnumerable<T> i_enum, ushort i_length)
        {
            // The input is copied once; a length of 0 or above the element count yields nothing.
            var initialList = new List<T>(i_enum ?? Enumerable.Empty<T>());
            if (i_length > 0 && i_length <= initialList.Count)
            {
                // Indexes start as 0..k-1 and stay strictly increasing.
                uint[] indexes = new uint[i_length];
                FillWithIndex(indexes, i_length);
                while (true)
                {
                    var combination = indexes.Select(i => initialList[(int)i]).ToList();
                    yield return combination;
                    uint pos = 0;
                    // Finds the lowest position that can grow without reaching its right
                    // neighbour, bumps it and resets all lower positions. For n=3, k=2: [0,1],
                    // [0,2], [1,2], then [0,3] passes the end and ends the loop.
                    while (pos < indexes.Length - 1 && indexes[pos] + 1 == indexes[pos + 1])
                    {
                        pos += 1;
                    }
                    indexes[pos] += 1;
                    FillWithIndex(indexes, pos);
                    if (indexes.Last() >= initialList.Count())
                    {
                        break;
                    }
                }
            }
        }

        public static IEnumerable<List<T>> AllCombinations <T>(IEnumerable<T> i_enum)
        {
            if (i_enum != null)
            {
                int lengthMax = i_enum.Count();
                // Runs from the full set down; i = 0 adds nothing, since Combinations yields no
                // empty list. For a,b: [a,b], [a], [b].
                for (int i = lengthMax; i >= 0; --i)
                {
                    foreach (var item in EnumerableExtension.Combinations(i_enum, i))
                    {
                        yield return item;
                    }
                }
            }
        }

        public static List<List<T>> CartesianProduct <T>(IList<List<T>> i_listOfLists)
        {
            return CrossProduct(i_listOfLists.ToList());
        }

        public static List<List<T>> CartesianProduct <T>(params IList<T>[] i_lists)
        {
            return CrossProduct(i_lists.Select(list => list.ToList()).ToList());
        }

        public static List<List<T>> CartesianProduct <T>(IList<IList<T>> i_listOfLists)
        {
            return CrossProduct(i_listOfLists.Select(list => list.ToList()).ToList());
        }

        private static List<List<T>> CrossProduct <T>(IList<List<T>> i_listOfLists)
        {
            var stack = new List<List<T>>();
            // At least one list is needed, since index 0 is read; any empty list makes the whole
            // product empty.
            foreach (T item in i_listOfLists[0])
            {
                stack.Add(new List<T>() { item });
            }
            foreach (var list in i_listOfLists.Skip(1))
            {
                stack = Combine(stack, list);
            }
            return stack;
        }

        private static List<List<T>> Combine <T>(List<List<T>> i_toCombine, IList<T> i_newColl)
        {
            // For each new item, every partial tuple is copied and the item appended, so earlier
            // lists vary fastest: {1,2} then {a,b} gives [1,a], [2,a], [1,b], [2,b].
            return i_newColl.SelectMany(item => i_toCombine, (item, combine) => new List<T>(combine) { item }).ToList();
        }

        /// <summary>
        /// Fills the first i_max elements of the list with their index.
        /// </summary>
        /// <param name="i_list">The list.</param>
        /// <param name="i_max">The maximum.</param>
        private static void FillWithIndex(uint[] i_list, uint i_max)
        {
            if (i_list != null)
            {
                // Stops at the array length even when i_max is larger.
                for (uint i = 0; i < i_max && i < i_list.Length; i++)
                {
                    i_list[i] = i;
                }
            }
        }

        private static bool AlwaysTrue<T>(T x)
        {
            return true;
        }
    }
}
