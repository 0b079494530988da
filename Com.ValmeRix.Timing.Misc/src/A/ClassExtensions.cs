using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Numerics;

namespace A
{
    public static class ClassExtensions
    {
        #region Public Methods

        public static IEnumerable<T> Yield<T>(T i_item)
        {
            return Enumerable.Repeat(i_item, 1);
        }

        public static bool IsEmpty<T>(this IEnumerable<T> i_seq, bool i_OrNull)
        {
            // The null check applies only when i_OrNull is true; with false, a null sequence
            // reaches Any() and throws.
            return (i_OrNull && (i_seq == null)) || !i_seq.Any();
        }

        public static IEnumerable<T> OrEmpty<T>(this IEnumerable<T> i_seq) where T : struct
        {
            return i_seq ?? Enumerable.Empty<T>();
        }

        public static IEnumerable<T> OrEmpty<T>(this IEnumerable<T> i_seq, bool classToo) where T : class
        {
            // A null sequence is treated as empty, so callers can enumerate the result without a
            // null check.
            i_seq = (i_seq ?? Enumerable.Empty<T>());
            if (!classToo)
            {
                i_seq = UFL.KZ(i_seq, default(T));
            }
            return i_seq;
        }

        public static void AddFormatted(this ICollection<string> i_coll, string i_fmt, params object[] p_args)
        {
            i_coll.Add(HYL.GZ(i_fmt, p_args));
        }

        /// <summary>
        /// Use this method to check if two collections contain the same elements.
        /// </summary>
        /// <typeparam name="T">The element type of both collections.</typeparam>
        /// <param name="i_iSeq">The first collection.</param>
        /// <param name="i_stricterEquality">if set to <c>true</c> this methods requires both collections to contain the exact same elements in the exact same order; <c>false</c> results in a less strict check where also two collection with the same elements in a different order can be regarded as equals.</param>
        /// <param name="i_pEnum">The second collection.</param>
        public static bool HasSameElements<T>(IEnumerable<T> i_iSeq, IEnumerable<T> i_pEnum, bool i_stricterEquality)
        {
            // An ordered match is tried first; the order-insensitive check below runs only when
            // this fails and i_stricterEquality is false.
            bool areEqual = i_iSeq.SequenceEqual(i_pEnum);
            if (!i_stricterEquality && (!areEqual))
            {
                if (i_iSeq.Count() == i_pEnum.Count())
                {
                    List<T> iSeqDistinct = i_iSeq.Distinct().ToList();
                    List<T> eSeqDistinct = i_pEnum.Distinct().ToList();
                    // Each distinct value must occur equally often in both collections:
                    // {a,a,b} and {a,b,b} do not count as equal.
                    areEqual = (iSeqDistinct.Count() == eSeqDistinct.Count() && iSeqDistinct.All(x => i_iSeq.Count(y => EqualityComparer<T>.Default.Equals(x, y)) == i_pEnum.Count(y => EqualityComparer<T>.Default.Equals(x, y)))); //the number of distinct elements within each collection need to 1) be the same of both collections and 2) each distinct element needs to occur the same number of times in both collections
                }
            }
            return areEqual;
        }

        /// <summary>
        /// Swaps the indices of the passed ones on an IList.
        /// </summary>
        /// <typeparam name="T">The element type of the IList.</typeparam>
        /// <param name="i_list">The i_list.</param>
        /// <param name="i_item_1">The first item.</param>
        /// <param name="i_item_2">The second item.</param>
        /// <returns><code>true</code> if the index swapping could successfully be performed; <code>false</code> if either the list is <code>null</code> or one of the passed objects within the list.</returns>
        public static bool Swap<T>(this IList<T> i_list, T i_item_1, T i_item_2)
        {
            bool isSwapped = false;
            if (i_list != null)
            {
                // Keys are the target indices, so a sorted dictionary lets the removals run from
                // the highest index down and the inserts from the lowest up.
                SortedDictionary<int, T> swapDict = new SortedDictionary<int, T>();
                // Each item is stored under the other item's index. If both items are at the same
                // index the second write replaces the first, leaving one entry, and the list is
                // left unchanged.
                swapDict[i_list.IndexOf(i_item_2)] = i_item_1;
                swapDict[i_list.IndexOf(i_item_1)] = i_item_2;
                // The smallest key is -1 whenever either item is missing, so this one check covers
                // both absences.
                if (swapDict.First().Key != -1)
                {
                    if (swapDict.Count > 1)
                    {
                        // Removing the higher index first keeps the lower index valid. With
                        // indices 2 and 5, RemoveAt(5) runs and then RemoveAt(2).
                        foreach (KeyValuePair<int, T> kvp in swapDict.Reverse())
                        {
                            i_list.RemoveAt(kvp.Key);
                        }
                        // Inserting in ascending order puts each item back at its recorded index,
                        // because every lower slot is already filled.
                        foreach (KeyValuePair<int, T> kvp in swapDict)
                        {
                            i_list.Insert(kvp.Key, kvp.Value);
                        }
                    }
                    isSwapped = true;
                }
            }
            return isSwapped;
        }

        /// <summary>
        /// Swaps two items within an IList.
        /// </summary>
        /// <typeparam name="T">The element type of the IList.</typeparam>
        /// <param name="i_list">The i_list.</param>
        /// <param name="i_swapItem1">The item to be swapped.</param>
        /// <param name="i_swapItem2">The item that should be swapped.</param>
        /// <param name="i_insertItem">An intermediate item that is placed at the index of the first item before the swap is completed.</param>
        /// <returns><code>true</code> if the index swapping could successfully be performed; <code>false</code> if either the list is <code>null</code> or one of the passed objects within the list.</returns>
        public static bool Swap<T>(this IList<T> i_list, T i_swapItem1, T i_swapItem2, T i_insertItem)
        {
            bool isSwapped = false;
            if (i_list != null)
            {
                int swapIndex1 = i_list.IndexOf(i_swapItem1);
                int swapIndex2 = i_list.IndexOf(i_swapItem2);
                if (swapIndex1 != -1 && swapIndex2 != -1)
                {
                    if (swapIndex1 != swapIndex2)
                    {
                        // A placeholder is written first, so for a moment the list never holds
                        // i_swapItem1 twice.
                        i_list[swapIndex1] = i_insertItem;
                        i_list[swapIndex2] = i_swapItem1;
                        // Only the indices found before any write are used, so a placeholder equal
                        // to an item does not affect the positions.
                        i_list[swapIndex1] = i_swapItem2;
                    }
                    isSwapped = true;
                }
            }
            return isSwapped;
        }

        public static T PeekOrDefault<T>(this Stack<T> i_stack) where T : class
        {
            T ret; PeekOrDefault(i_stack, out ret);
            return ret;
        }

        public static bool PeekOrDefault<T>(this Stack<T> i_stack, out T o_first)
        {
            bool ret = false;
            o_first = default(T);
            if (i_stack != null)
            {
                // Locks on the stack instance, so callers that lock on the same stack see the peek
                // and the emptiness check as one consistent pair.
                lock (i_stack)
                {
                    // A Stack enumerates from the top, so FirstOrDefault gives the item Peek would
                    // return.
                    o_first = i_stack.FirstOrDefault();
                    ret = i_stack.Any();
                }
            }
            return ret;
        }


        public static Nullable<TComparable> MinElement<T, TComparable>(this IEnumerable<T> i_seq, Func<T, TComparable> i_mapFunc, ref T io_minElem) where TComparable : struct, IComparable<TComparable>
        {
            return i_seq.MinMaxElement<T, TComparable>(true, i_mapFunc, ref io_minElem);
        }




        public static Nullable<TComparable> MaxElement<T, TComparable>(this IEnumerable<T> i_seq, Func<T, TComparable> i_mapFunc, ref T io_maxElem) where TComparable : struct, IComparable<TComparable>
        {
            return i_seq.MinMaxElement<T, TComparable>(false, i_mapFunc, ref io_maxElem);
        }

        #endregion Public Methods

        #region Private Methods

        private static Nullable<TComparable> MinMaxElement<T, TComparable>(this IEnumerable<T> i_seq, bool minNotMax, Func<T, TComparable> i_mapFunc, ref T io_minMaxElem) where TComparable : struct, IComparable<TComparable>
        {
            if (i_seq == null)
            {
                throw new ArgumentNullException("i_seq");
            }
            if (i_mapFunc == null)
            {
                throw new ArgumentNullException("i_mapFunc");
            }

            Nullable<TComparable> ret = default(Nullable<TComparable>);
            // A new element replaces the current one only when its comparison sign equals this
            // sign. For a minimum, -1 means strictly smaller.
            int sign = (minNotMax) ? -1 : +1;
            foreach (T elem in i_seq)
            {
                TComparable mappedValue = i_mapFunc(elem);
                // Because equal values never replace the current best, the first element holding
                // the extreme value wins. io_minMaxElem is left untouched when the sequence is
                // empty, and the result is then null.
                if (ret == null || sign == Math.Sign(mappedValue.CompareTo(ret.Value)))
                {
                    ret = mappedValue;
                    io_minMaxElem = elem;
                }
            }
            return ret;
        }

        public static int AddTo<T>(this IEnumerable<T> i_sourceEnum, ICollection<T> i_targetColl)
        {
            if (i_targetColl == null)
            {
                throw new ArgumentNullException("i_targetColl");
            }
            int numAdded = 0;
            if (i_sourceEnum != null)
            {
                List<T> specialTargetList = i_targetColl as List<T>;
                if (specialTargetList != null)
                {
                    int numOldElem = specialTargetList.Count;
                    // For List targets, AddRange is used, and the count difference gives the
                    // number added.
                    specialTargetList.AddRange(i_sourceEnum);
                    numAdded = specialTargetList.Count - numOldElem;
                }
                else
                {
                    foreach (T elem in i_sourceEnum)
                    {
                        i_targetColl.Add(elem);
                        numAdded += 1;
                    }
                }
            }
            return numAdded;
        }

        /// <summary>
        /// Transfers up to all elements from collection i_from to collection i_to (if such elements are not already present in i_to).
        /// </summary>
        public static uint TransferAll<T>(this ICollection<T> i_to, ICollection<T> i_from)
        {
            return i_to.Transfer(i_from, null, (x => true));
        }

        /// <summary>
        /// Transfers up to i_amount elements that meet condition i_pred from collection i_from to collection i_to (if such elements are not already present in i_to).
        /// </summary>
        public static uint Transfer<T>(this ICollection<T> i_to, ICollection<T> i_from, int? i_amount, Func<T, bool> i_pred)
        {
            uint numMoved = 0;
            if (i_to != null && i_from != null && i_pred != null)
            {
                IEnumerable<T> fromEnum = i_from.Where(i_pred);
                if (i_amount != null)
                {
                    // i_amount caps how many matching elements the target holds in total, not how
                    // many are moved. Take with a zero or negative count moves nothing.
                    int numInActiveSet = i_to.Count(i_pred);
                    fromEnum = fromEnum.Take(i_amount.Value - numInActiveSet);
                }
                foreach (T elem in fromEnum.ToArray()) //note that we need to create an array here instead of operating directly on the enumerable since we are deleting the handled items from the source collection
                {
                    // An element is added to the target only if it was actually removed from the
                    // source.
                    if (i_from.Remove(elem))
                    {
                        i_to.Add(elem);
                        numMoved += 1;
                    }
                }
            }
            return numMoved;
        }

        #endregion Private Methods

        public static TValue DefaultValue<TKey, TValue>(this IDictionary<TKey, TValue> i_dict)
        {
            return default(TValue);
        }

        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> i_dict, TKey i_key)
        {
            // ContainsKey and then the indexer do two lookups; a missing key gives default(TValue)
            // rather than an exception.
            if (i_dict.ContainsKey(i_key))
            {
                return i_dict[i_key];
            }
            return default(TValue);
        }

        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> i_dict, TKey i_key, TValue pDefault)
        {
            if (i_dict.ContainsKey(i_key))
            {
                return i_dict[i_key];
            }
            return pDefault;
        }

        public static bool TryGetMappedValue<TKey, TValue, TResult>(this IDictionary<TKey, TValue> pDict, TKey pKey, Func<TValue, TResult> pRetMapping, out TResult pRetValue)
        {
            bool ret = false;
            pRetValue = default(TResult);
            TValue val;
            if (pDict.TryGetValue(pKey, out val))
            {
                pRetValue = pRetMapping.Invoke(val);
                ret = true;
            }
            return ret;
        }


        public static TFirst GetFirst<TFirst, TSecond>(this Tuple<TFirst, TSecond> t)
        {
            return t.Item1;
        }
        public static TSecond GetSecond<TFirst, TSecond>(this Tuple<TFirst, TSecond> t)
        {
            return t.Item2;
        }
    }
}
