using System;
using System.Collections.Generic;
using System.Linq;

namespace A
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Wraps a single item, including null, in a one-element sequence.
        /// </summary>
        public static IEnumerable<T> Yield<T>(T item)
        {
            return Enumerable.Repeat(item, 1);
        }

        /// <summary>
        ///     Return true if the collection has no items. When useAnyTest is true, a null collection is also
        ///     considered empty.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="items"></param>
        /// <param name="useAnyTest"></param>
        /// <returns></returns>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> items, bool useAnyTest)
        {
            // When useAnyTest is false, a null collection is passed to Any and throws
            // ArgumentNullException.
            if (!useAnyTest || items != null)
                return !items.Any();
            return true;
        }

        /// <summary>
        ///     Return the collection passed in, or an empty collection if it was null.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="items"></param>
        /// <returns></returns>
        public static IEnumerable<T> EmptyIfNull<T>(this IEnumerable<T> items) where T : struct
        {
            return items ?? Enumerable.Empty<T>();
        }

        /// <summary>
        ///     Return the collection passed in, or an empty collection if the provided collection was null. Will add null items if
        ///     addNullItems is true.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="items"></param>
        /// <param name="addNullItems"></param>
        /// <returns></returns>
        public static IEnumerable<T> EmptyIfNull<T>(this IEnumerable<T> items, bool addNullItems) where T : class
        {
            items = items ?? Enumerable.Empty<T>();
            if (!addNullItems)
                items = VT.L<T>(items, default(T));
            return items;
        }

        public static void AddFormat(this ICollection<string> messages, string message, params object[] formatItems)
        {
            messages.Add(TextFunctions.Format(message, formatItems));
        }

        public static bool SequencesMatch<T>(IEnumerable<T> left, IEnumerable<T> right, bool strictOrdering)
        {
            // Both sequences may be enumerated several times, so they must be re-enumerable. For
            // example, with strict ordering off, 1,2,3 and 3,1,2 match.
            var equalRawWise = left.SequenceEqual(right);
            if (strictOrdering == false && !equalRawWise && left.Count() == right.Count())
            {
                //ordering is not strict, and the check above for identical raw order failed. Since the count
                //of items between the sequences is the same, we try to intersect them. If the counts are the
                //same again, the sequences match, otherwise they don't.
                var distinctLeftCollection = left.GroupBy(x => x).Select(g => new { g.Key, Count = g.Count() }).ToList();
                var distinctRightCollection = right.GroupBy(x => x).Select(g => new { g.Key, Count = g.Count() }).ToList();
                equalRawWise = distinctLeftCollection.Count() == distinctRightCollection.Count() && distinctLeftCollection.Count() == distinctLeftCollection.Intersect(distinctRightCollection).Count();
            }
            return equalRawWise;
        }

        /// <summary>
        ///     Swap two items in a collection, returning true if the swap occurred. Returns false if either of the items
        ///     are not present in the collection.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="item0"></param>
        /// <param name="item1"></param>
        /// <returns></returns>
        public static bool Swap<T>(this IList<T> list, T item0, T item1)
        {
            var retVal = false;
            if (list != null)
            {
                //http://stackoverflow.com/questions/9517725/c-sharp-list-remove-range-but-keep-position/9523244#9523244
                //explains why we use SortedDictionary
                var updatedList = new SortedDictionary<int, T>();
                // Keys are indices, so a missing item gives key -1, which sorts first and makes
                // the swap report false.
                updatedList[list.IndexOf(item1)] = item0;
                updatedList[list.IndexOf(item0)] = item1;
                // Swapping an item with itself gives a single entry, so nothing moves but the
                // result is still true.
                var firstReplaced = updatedList.First();
                if (firstReplaced.Key != -1)
                {
                    if (updatedList.Count > 1)
                    {
                        // Removing in descending index order keeps the lower indices valid.
                        // Inserting in ascending order then restores every position. For example,
                        // swapping a and c in a,b,c removes index 2 then 0, leaving b, and inserts
                        // c at 0 and a at 2, giving c,b,a.
                        foreach (var item in updatedList.Reverse())
                            list.RemoveAt(item.Key);

                        foreach (var item in updatedList)
                            list.Insert(item.Key, item.Value);
                    }
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        ///     Swaps item0 and item1 in the collection, writing insertBetween to the position of item0 before item1 is
        ///     placed there. Returns true if both items are present in the collection.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="item0"></param>
        /// <param name="item1"></param>
        /// <param name="insertBetween"></param>
        /// <returns></returns>
        public static bool Swap<T>(this IList<T> list, T item0, T item1, T insertBetween)
        {
            var retVal = false;
            if (list != null)
            {
                var index0 = list.IndexOf(item0);
                var index1 = list.IndexOf(item1);
                if ((index0 != -1) && (index1 != -1))
                {
                    // Equal indices mean both items are the same entry, so nothing changes but the
                    // result is true.
                    if (index0 != index1)
                    {
                        // The intermediate value is overwritten on the next line but one, so it
                        // never remains in the list. Listeners on an observable list will still
                        // see all three writes.
                        list[index0] = insertBetween;
                        list[index1] = item0;
                        list[index0] = item1;
                    }
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        ///     Peek the values in a stack returning the peeked value. Returns a default value if the stack is null.
        /// </summary>
        /// <param name="stack"></param>
        /// <returns></returns>
        public static T SafePeek<T>(this Stack<T> stack) where T : class
        {
            // Gives null both for a null stack and for an empty one.
            stack.SafePeek(out var result);
            return result;
        }

        /// <summary>
        ///     Try to peek the value in a stack returning true and the value if the peeking succeeds or false and the default value
        ///     if the peeking fails.
        /// </summary>
        /// <param name="stack"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool SafePeek<T>(this Stack<T> stack, out T result)
        {
            var retVal = false;
            result = default(T);
            if (stack != null)
            {
                // The lock only guards against other code that locks the same stack instance.
                lock (stack)
                {
                    // Enumerating a stack starts at the top, so this is the peeked item, or
                    // default when the stack is empty.
                    result = stack.FirstOrDefault();
                    retVal = stack.Any();
                }
            }

            return retVal;
        }

        /// <summary>
        ///     Out the item with the largest value across all items in an enumeration using the function and return its value. Returns
        ///     null if the collection is empty.
        /// </summary>
        public static TValue? MaxValue<TItem, TValue>(this IEnumerable<TItem> items, Func<TItem, TValue> selector, ref TItem item) where TValue : struct, IComparable<TValue>
        {
            // If the collection is empty, item is left untouched and null is returned.
            return items.ExtremeValue(true, selector, ref item);
        }

        /// <summary>
        ///     Out the item with the smallest value across all items in an enumeration using the function and return its value. Returns
        ///     null if the collection is empty.
        /// </summary>
        public static TValue? MinValue<TItem, TValue>(this IEnumerable<TItem> items, Func<TItem, TValue> selector, ref TItem item) where TValue : struct, IComparable<TValue>
        {
            return items.ExtremeValue(false, selector, ref item);
        }

        /// <summary>
        ///     Add the intems from one collection into another collection returning the number added. Assumes duplicate items are to
        ///     be added. Will throw an ArgumentNullException if the collection to be added to is null.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        public static int AddTo<T>(this IEnumerable<T> source, ICollection<T> destination)
        {
            if (destination == null)
                throw new ArgumentNullException(TM.E(LN.H(7783)));
            var retVal = 0;
            if (source != null)
            {
                // The list path counts what was added by the difference in Count rather than by
                // enumerating. A null source adds nothing and returns 0.
                if (destination is List<T> destList)
                {
                    var destCount = destList.Count;
                    destList.AddRange(source);
                    retVal = destList.Count - destCount;
                }
                else
                {
                    foreach (var item in source)
                    {
                        destination.Add(item);
                        retVal++;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        ///     Move all items from the source collection to the destination collection.
        /// </summary>
        /// <typeparam name="V"></typeparam>
        /// <param name="destination"></param>
        /// <param name="source"></param>
        /// <returns>The actual number of items moved from the source collection to the destination collection.</returns>
        public static uint MoveFrom<V>(this ICollection<V> destination, ICollection<V> source)
        {
            // Moves every item with no limit.
            return destination.MoveFrom(source, default(int?), _ => true);
        }

        /// <summary>
        ///     Move the requested number of items from the source collection to the destination collection. If the number of matching items in the destination is greater or
        ///     equal to the requested number of items to move (limit), this method returns 0 and does nothing.
        /// </summary>
        /// <typeparam name="V"></typeparam>
        /// <param name="destination"></param>
        /// <param name="source"></param>
        /// <param name="limit">The maximum number of items to move between the source and destination collection. NULL to ignore this parameter.</param>
        /// <param name="itemCondition">The conditional requirement that must be met for the Item to be moved.</param>
        /// <returns>The actual number of items moved from the source collection to the destination collection.</returns>
        public static uint MoveFrom<V>(this ICollection<V> destination, ICollection<V> source, int? limit, Func<V, bool> itemCondition)
        {
            uint itemsMoved = 0;
            if (destination != null && source != null)
            {
                // A null condition moves nothing and returns 0.
                if (itemCondition != null)
                {
                    IEnumerable<V> queryablesource = source.Where(itemCondition);

                    if (limit != null)
                    {
                        // The limit counts matching items already in the destination. For example,
                        // with a limit of 5 and 2 matches present, up to 3 are moved. At or above
                        // the limit, Take gets zero or less and yields nothing.
                        var count = destination.Count(itemCondition);
                        queryablesource = queryablesource.Take(limit.Value - count);
                    }

                    // The snapshot is needed because removing from the source while its Where
                    // query is being enumerated would break the enumeration.
                    foreach (var Item in queryablesource.ToArray())
                    {
                        // Only items actually removed from the source are added and counted.
                        if (source.Remove(Item))
                        {
                            destination.Add(Item);
                            itemsMoved++;
                        }
                    }
                }
            }
            return itemsMoved;
        }

        /// <summary>
        ///     Return the default value for the value type in the dictionary assuming no key is mapped to a value
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="dict"></param>
        /// <returns></returns>
        public static TValue DefaultValue<TKey, TValue>(this IDictionary<TKey, TValue> dict)
        {
            // Ignores the dictionary's contents; it only lets the value type be inferred.
            return default;
        }

        /// <summary>
        ///     Return the value from the dictionary for the key passed in, or the default value if the key is missing
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="dict"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static TValue ValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key)
        {
            // Takes two lookups; a null dictionary throws.
            if (dict.ContainsKey(key))
                return dict[key];
            return default;
        }

        /// <summary>
        ///     Return the value from the dictionary for the key passed in, or defaultValue if the key is missing
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="dict"></param>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static TValue ValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, TValue defaultValue)
        {
            if (dict.ContainsKey(key))
                return dict[key];
            return defaultValue;
        }

        /// <summary>
        ///     Look up the key in the dictionary and, if found, out the value converted by the function and return true
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="dict"></param>
        /// <param name="key"></param>
        /// <param name="converter"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool TryGetConverted<TKey, TValue, TResult>(this IDictionary<TKey, TValue> dict, TKey key, Func<TValue, TResult> converter, out TResult result)
        {
            var retVal = false;
            result = default;

            // The converter is invoked only when the key is found, and its exceptions propagate.
            if (dict.TryGetValue(key, out var @val))
            {
                result = converter(val);
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        ///     Returns the first item of the tuple.  Helpful in LINQ expressions that deal with tuples.
        /// </summary>
        public static T1 GetItem1<T1, T2>(this Tuple<T1, T2> tuple)
        {
            return tuple.Item1;
        }

        /// <summary>
        ///     Returns the second item of the tuple.  Helpful in LINQ expressions that deal with tuples.
        /// </summary>
        public static T2 GetItem2<T1, T2>(this Tuple<T1, T2> tuple)
        {
            return tuple.Item2;
        }
        
        private static TValue? ExtremeValue<TItem, TValue>(this IEnumerable<TItem> items, bool largest, Func<TItem, TValue> selector, ref TItem extremeItem) where TValue : struct, IComparable<TValue>
        {
            if (items == null)
                throw new ArgumentNullException(LN.H(7806));
            if (selector == null)
                throw new ArgumentNullException(LN.H(7819));
            TValue? retVal = null;
            // The comparison sign must equal this value to replace the current extreme. For
            // example, when looking for the largest, 7 against 5 gives 1 and replaces it. Ties
            // give 0 and never replace, so the first item with the extreme value is kept.
            var ascLimiter = largest ? 1 : -1;
            foreach (var item in items)
            {
                var compVal = selector(item);
                if (!retVal.HasValue || ascLimiter == Math.Sign(compVal.CompareTo(retVal.Value)))
                {
                    retVal = compVal;
                    extremeItem = item;
                }
            }
            return retVal;
        }
    }
}
