using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Misc;

namespace NativeInterop
{
   /// <summary>
   /// Collection tests and moves of the Si535x part. Where a test takes a skip_nulls flag, null
   /// items are left out when it is true; a null collection counts as empty.
   /// </summary>
   internal static class CollectionChecks
   {
      internal static IEnumerable<T> OrEmpty<T>(IEnumerable<T> source, bool skip_nulls)
      {
         if (source == null)
            return Enumerable.Empty<T>();
         return skip_nulls ? source.Where(item => item != null) : source;
      }

      internal static bool IsNullOrEmpty<T>(IEnumerable<T> source, bool skip_nulls)
      {
         return !OrEmpty(source, skip_nulls).Any();
      }

      /// <summary>
      /// The single item as a sequence.
      /// </summary>
      internal static IEnumerable<T> AsSequence<T>(T item)
      {
         return new T[] { item };
      }

      /// <summary>
      /// Adds the formatted message to the list.
      /// </summary>
      internal static void AddFormatted(ICollection<string> list, string format, object[] args)
      {
         list.Add(Formatter.Format(format, args));
      }

      /// <summary>
      /// Adds every item of source to target; returns how many were added.
      /// </summary>
      internal static int AddAll<T>(IEnumerable<T> source, ICollection<T> target)
      {
         int count = 0;
         foreach (T item in OrEmpty(source, false))
         {
            target.Add(item);
            count++;
         }
         return count;
      }

      /// <summary>
      /// Sets best to the item with the highest score; on a tie the earlier item stays. best is left
      /// as it is when there are no items.
      /// </summary>
      internal static void PickBest<T, TScore>(IEnumerable<T> items, Func<T, TScore> score, ref T best) where TScore : IComparable<TScore>
      {
         bool found = false;
         TScore best_score = default(TScore);
         foreach (T item in OrEmpty(items, false))
         {
            TScore s = score(item);
            if (!found || s.CompareTo(best_score) > 0)
            {
               best = item;
               best_score = s;
               found = true;
            }
         }
      }

      /// <summary>
      /// Moves every item of source into target; returns how many were moved.
      /// </summary>
      internal static uint MoveAll<T>(ICollection<T> target, ICollection<T> source)
      {
         return MoveWhere(target, source, null, item => true);
      }

      /// <summary>
      /// Moves the items of source that is_approved accepts into target, in source order, calling
      /// on_moved (when given) for each; returns how many were moved.
      /// </summary>
      internal static uint MoveWhere<T>(ICollection<T> target, ICollection<T> source, Action<T> on_moved, Func<T, bool> is_approved)
      {
         uint count = 0;
         if (target == null || source == null)
            return count;
         foreach (T item in source.Where(is_approved).ToList())
         {
            target.Add(item);
            source.Remove(item);
            on_moved?.Invoke(item);
            count++;
         }
         return count;
      }
   }

   /// <summary>
   /// Extremes and multiples of the Si535x part's fractions.
   /// </summary>
   internal static class FractionHelper
   {
      internal static RationalFraction LCM(RationalFraction first, RationalFraction second)
      {
         return RationalFraction.LCM(first, second);
      }

      internal static RationalFraction Min(RationalFraction first, RationalFraction second)
      {
         return RationalFraction.Min(first, second);
      }

      internal static RationalFraction Max(RationalFraction first, RationalFraction second)
      {
         return RationalFraction.Max(first, second);
      }

      /// <summary>
      /// The smaller of the two; the first on a tie.
      /// </summary>
      internal static T Lesser<T>(T first, T second) where T : IComparable<T>
      {
         return (second.CompareTo(first) < 0) ? second : first;
      }

      /// <summary>
      /// value held within minimum and maximum.
      /// </summary>
      internal static T Clamp<T>(T minimum, T value, T maximum) where T : IComparable<T>
      {
         if (value.CompareTo(minimum) < 0)
            return minimum;
         if (value.CompareTo(maximum) > 0)
            return maximum;
         return value;
      }
   }

   /// <summary>
   /// The ways of splitting a list in two for the planner's PLL assignment.
   /// </summary>
   internal static class SubsetGrouper
   {
      /// <summary>
      /// Every subset of the items, each in the items' order: first the whole list, then ever fewer
      /// items (counting the membership mask down), last the empty subset.
      /// </summary>
      internal static IEnumerable<IEnumerable<T>> EnumerateSubsets<T>(IList<T> items)
      {
         int n = items.Count;
         for (long mask = (1L << n) - 1; mask >= 0; mask--)
         {
            var subset = new List<T>();
            for (int i = 0; i < n; i++)
               if ((mask & (1L << (n - 1 - i))) != 0)
                  subset.Add(items[i]);
            yield return subset;
         }
      }
   }

   /// <summary>
   /// Joins texts.
   /// </summary>
   internal static class TextJoiner
   {
      internal static string Join(IEnumerable<string> texts, string separator)
      {
         return string.Join(separator ?? string.Empty, CollectionChecks.OrEmpty(texts, true));
      }
   }

   /// <summary>
   /// Picks outputs (or PLLs) out of a set.
   /// </summary>
   internal static class ClockOutputSelector
   {
      /// <summary>
      /// The items other than the one given.
      /// </summary>
      internal static IEnumerable<T> Except<T>(IEnumerable<T> items, T excluded) where T : class
      {
         return CollectionChecks.OrEmpty(items, false).Where(item => !ReferenceEquals(item, excluded));
      }
   }
}
