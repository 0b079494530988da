/*
 * Enumerates combinations, pairs, cross joins and Cartesian products of item sequences.
 * Combinations walks an array of ascending indices into a copied list and yields a new list at
 * each step, and Pairs and AllCombinations build on it. The CartesianProduct overloads turn their
 * input into lists of lists and grow partial tuples one list at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Free.Misc;

namespace A
{
    public static class Combinatorics
    {
        public static IEnumerable<Tuple<T, T>> Pairs<T>(IEnumerable<T> items)
        {
            return Combinations<T>(items, 2).Select(pair => new Tuple<T, T>(pair.First(), pair.Last()));
        }

        public static IEnumerable<Tuple<T, U>> CrossJoin<T, U>(IEnumerable<T> first, IEnumerable<U> second)
        {
            var result = Enumerable.Empty<Tuple<T, U>>();
            // Both key selectors return true for every item, so all keys match and Join pairs
            // every element of first with every element of second; a null input leaves the result
            // empty.
            if (first != null)
                if (second != null)
                    result = first.Join(second, AlwaysTrue<T>, AlwaysTrue<U>,
                        (x, y) => new Tuple<T, U>(x, y));
            return result;
        }

        public static IEnumerable<List<T>> Combinations<T>(IEnumerable<T> items, int count)
        {
            if (count > ushort.MaxValue) throw new ArgumentOutOfRangeException(LN.H(7836), string.Format(LN.H(7859), ushort.MaxValue));
            return Combinations(items, (ushort)count);
        }

        public static IEnumerable<List<T>> Combinations<T>(IEnumerable<T> items, ushort count)
        {
            // Since this is an iterator, the copy happens only on first enumeration; a count of
            // zero or above the item count yields nothing.
            var list = new List<T>(items ?? Enumerable.Empty<T>());
            if (count > 0 && count <= list.Count)
            {
                var indices = new uint[count];
                InitIndices(indices, count);
                do
                {
                    yield return indices.Select(index => list[(int)index]).ToList();
                    //Now just find the next combination
                    //Find the first index not at its max
                    var position = 0u;
                    // Advance like a counter: skip positions whose index is exactly one below the
                    // next, bump the first that isn't, then reset the earlier ones to 0,1,.... For
                    // 4 items taking 2 the steps are [0,1], [0,2], [1,2], [0,3], [1,3], [2,3];
                    // then indices[1] becomes 4 and the loop ends.
                    while ((position < indices.Length - 1) && (indices[position] + 1 == indices[position + 1]))
                        position++;
                    //Increment that index
                    indices[position]++;
                    //Reset all the indexes before it
                    InitIndices(indices, position);
                } while (indices.Last() < list.Count);
            }
        }

        public static IEnumerable<List<T>> AllCombinations<T>(IEnumerable<T> items)
        {
            if (items == null)
                yield break;

            // Sizes run from the full set downward, and items is enumerated again for each size;
            // size 0 yields nothing, so the empty combination is never produced.
            for (var size = items.Count(); size >= 0; size--)
            {
                foreach (var combination in Combinations(items, size))
                    yield return combination;
            }
        }

        public static List<List<T>> CartesianProduct<T>(IList<List<T>> lists)
        {
            return BuildCartesianProduct(lists.ToList());
        }
        
        public static List<List<T>> CartesianProduct<T>(params IList<T>[] lists) 
        {
            return BuildCartesianProduct(lists.Select(list => list.ToList()).ToList());
        }

        public static List<List<T>> CartesianProduct<T>(IList<IList<T>> lists) 
        {
            return BuildCartesianProduct(lists.Select(list => list.ToList()).ToList());
        }

        private static List<List<T>> BuildCartesianProduct<T>(IList<List<T>> lists)
        {
            var result = new List<List<T>>();
            // An empty outer list makes lists[0] throw; otherwise each item of the first list
            // seeds a one-element tuple.
            foreach (var item in lists[0])
                result.Add(new List<T> {item});

            foreach (var list in lists.Skip(1))
                result = AppendEach(result, list);

            return result;
        }

        private static List<List<T>> AppendEach<T>(List<List<T>> combinations, IList<T> items)
        {
            // For each new item every existing tuple is copied and extended, so earlier lists vary
            // fastest: [[a,b],[1,2]] gives [a,1],[b,1],[a,2],[b,2]. An empty list empties the
            // result.
            return items.SelectMany(_ => combinations, (item, combination) =>
            {
                var extended = new List<T>(combination) {item};
                return extended;
            }).ToList();
        }

        private static void InitIndices(uint[] indices, uint count)
        {
            if (indices != null)
            {
                // Sets the first count entries, capped at the array length, to 0,1,2,...
                for (var index = 0u; (index < count) && (index < indices.Length); index++)
                    indices[index] = index;
            }
        }

        private static bool AlwaysTrue<T>(T item)
        {
            return true;
        }
    }
}
