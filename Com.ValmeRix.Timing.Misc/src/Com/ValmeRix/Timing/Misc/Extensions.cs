/*
 * Extension helpers for sequences, lists, arrays, streams, types, property descriptors and enums,
 * plus a small immutable chain that lets items be appended to a sequence without copying it. The
 * sequence methods that use yield or Where (MergeRanges, Except, DistinctBy, OfClass) do no work
 * until enumerated, and each enumeration starts over. AppendItem builds chain nodes whose
 * enumerator yields prepended items, then the source, then appended items in the order they were
 * added. The class itself keeps no shared state.
 */
using System;
using Com.ValmeRix.Timing.Misc;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using A;
using IOPath = System.IO.Path;


namespace Com.ValmeRix.Timing.Misc
{
	public static class Extensions {
		/// <summary>
		/// Returns the zero-based position of the first item that matches, or -1 when none does; it
		/// stops at the first match, so an endless sequence returns if a match exists.
		/// </summary>
		public static int IndexWhere<T>(this IEnumerable<T> source, Func<T, bool> predicate)
		{
			if (source == null) {
				throw new ArgumentNullException(LN.H(14721));
			}
			if (predicate == null) {
				throw new ArgumentNullException(LN.H(35314));
			}
			int index = 0;
			using (IEnumerator<T> enumerator = source.GetEnumerator()) {
				while (enumerator.MoveNext()) {
					T item = enumerator.Current;
					if (predicate(item)) {
						return index;
					}
					index++;
				}
				return -1;
			}
		}

		/// <summary>
		/// Because the result is null when nothing matches, a null item that matched cannot be told
		/// apart from no match.
		/// </summary>
		public static T FirstMatch<T>(this IEnumerable<T> source, Func<T, bool> predicate) where T : class
		{
			if (source == null) {
				throw new ArgumentNullException(LN.H(14721));
			}
			if (predicate == null) {
				throw new ArgumentNullException(LN.H(35314));
			}
			using (IEnumerator<T> enumerator = source.GetEnumerator()) {
				while (enumerator.MoveNext()) {
					T item = enumerator.Current;
					if (predicate(item)) {
						return item;
					}
				}
				return default(T);
			}
		}

		/// <summary>
		/// Primitives, string, decimal, DateTime and enums have a TypeCode other than Object, so
		/// they count as simple; typeof(List&lt;int&gt;) and Nullable&lt;int&gt; report Object and
		/// do not. A null type gives TypeCode.Empty and so counts as simple.
		/// </summary>
		public static bool IsSimple(this Type type)
		{
			return type == typeof(object) || Type.GetTypeCode(type) != TypeCode.Object;
		}

		/// <summary>
		/// A stream that cannot seek throws NotSupportedException here.
		/// </summary>
		public static void Rewind(this Stream stream)
		{
			stream.Position = 0L;
		}

		public static int IndexOfItem<T>(this IEnumerable<T> source, T item)
		{
			// Uses the default equality comparer, so a null item matches the first null element.
			return source.IndexWhere((T e) => EqualityComparer<T>.Default.Equals(item, e));
		}

		public static void Swap<T>(this IList<T> list, int first, int second)
		{
			// The lock only excludes other code that locks on this same list instance. A bad index
			// throws on a read, before any element is written.
			lock (list) {
				T item = list[first];
				list[first] = list[second];
				list[second] = item;
			}
		}

		public static T[] SubArray<T>(this T[] array, int start, int length)
		{
			// Example: [10, 20, 30, 40].SubArray(1, 2) gives [20, 30]; a start plus length past
			// the end makes Array.Copy throw.
			T[] result = new T[length];
			Array.Copy(array, start, result, 0, length);
			return result;
		}

		public static string JoinText(this IEnumerable items, string separator)
		{
			// Uses the same separator before the last item as between the others.
			return items.JoinText(separator, separator);
		}

		public static string JoinText(this IEnumerable items, string separator, string finalSeparator)
		{
			// Null items become empty strings before the joining call sees them.
			return new UZ(from e in items.Cast<object>()
			select e ?? "").K(separator, finalSeparator);
		}

		public static IList ToObjectList(this IEnumerable items)
		{
			// Copies into a new List<object>; value-type items are boxed by Cast.
			return (from e in items.Cast<object>()
			select e).ToList<object>();
		}

		public static List<T> PadToCount<T>(this List<T> list, int count)
		{
			// Mutates and returns the same list; a list already at or above count is left
			// unchanged. Example: 2 items padded to 5 gets 3 default values added.
			for (int i = list.Count; i < count; i++) {
				list.Add(default(T));
			}
			return list;
		}

		public static RationalFraction Combine(this IEnumerable<RationalFraction> fractions)
		{
			return RationalFraction.PM(fractions);
		}

		public static IEnumerable<Range<T>> MergeRanges<T>(this IEnumerable<Range<T>> ranges, Func<T, T, Range<T>> createRange) where T : struct, IComparable<T>
		{
			// The source is enumerated by Any and again by the sort, and the sorted sequence is
			// sorted again for First and for Skip, so the input must give the same items each
			// time.
			if (ranges != null && ranges.Any<Range<T>>()) {
				IOrderedEnumerable<Range<T>> orderedEnumerable = from e in ranges
				orderby e.Min
				select e;
				Range<T> range = orderedEnumerable.First<Range<T>>();
				T min = range.Min;
				T max = range.Max;
				using (IEnumerator<Range<T>> enumerator = orderedEnumerable.Skip(1).GetEnumerator()) {
					while (enumerator.MoveNext()) {
						Range<T> next = enumerator.Current;
						// A new range starts only when the next range begins strictly after the
						// current max, so touching ranges merge. Example: [1,3],[2,5],[5,6],[8,9]
						// gives [1,6] then [8,9].
						if (Comparer<T>.Default.Compare(next.Max, max) > 0 && Comparer<T>.Default.Compare(next.Min, max) > 0) {
							yield return createRange(min, max);
							min = next.Min;
						}
						// Keeps the larger max, so a range nested inside the current one does not
						// shrink it.
						max = ((Comparer<T>.Default.Compare(max, next.Max) <= 0) ? next.Max : max);
					}
				}
				yield return createRange(min, max);
			}
		}

		public static IEnumerable<Range<T>> MergeRanges<T>(this IEnumerable<Range<T>> ranges) where T : struct, IComparable<T>
		{
			return ranges.MergeRanges((T min, T max) => new Range<T>(min, max));
		}

		/// <summary>The items without item (Enumerable.Except for a single item).</summary>
		public static IEnumerable<T> Except<T>(this IEnumerable<T> source, T item)
		{
			// Removes every equal occurrence, not just the first.
			return source.Where(x => !EqualityComparer<T>.Default.Equals(x, item));
		}

		public static IEnumerable<T> AppendItem<T>(this IEnumerable<T> source, T item)
		{
			if (source == null) {
				throw new ArgumentNullException(LN.H(35333));
			}
			// An existing chain is extended with one new node; earlier sequences are not changed
			// and share their nodes with the new one.
			AppendableSequence<T> sequence = source as AppendableSequence<T>;
			if (sequence == null) {
				return AppendableSequence<T>.FromSource(source).Append(item);
			}
			return sequence.Append(item);
		}

		public static T MaxBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> selector)
		{
			return source.MaxBy(selector, Comparer<TKey>.Default);
		}

		public static T MaxBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> selector, IComparer<TKey> comparer)
		{
			if (source == null) {
				throw new ArgumentNullException(LN.H(7806));
			}
			if (selector == null) {
				throw new ArgumentNullException(LN.H(7819));
			}
			if (comparer == null) {
				throw new ArgumentNullException(LN.H(35342));
			}
			// Ties keep the earliest item, since only a strictly greater key replaces it; the
			// selector runs once per item. An empty source throws.
			using (IEnumerator<T> enumerator = source.GetEnumerator()) {
				if (!enumerator.MoveNext()) {
					throw new InvalidOperationException(LN.H(35359));
				}
				T result = enumerator.Current;
				TKey bestKey = selector(result);
				while (enumerator.MoveNext()) {
					T item = enumerator.Current;
					TKey key = selector(item);
					if (comparer.Compare(key, bestKey) > 0) {
						result = item;
						bestKey = key;
					}
				}
				return result;
			}
		}

		public static T MinBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> selector)
		{
			return source.MinBy(selector, Comparer<TKey>.Default);
		}

		public static T MinBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> selector, IComparer<TKey> comparer)
		{
			if (source == null) {
				throw new ArgumentNullException(LN.H(7806));
			}
			if (selector == null) {
				throw new ArgumentNullException(LN.H(7819));
			}
			if (comparer == null) {
				throw new ArgumentNullException(LN.H(35342));
			}
			// Mirrors MaxBy with a strictly smaller test, so the earliest of equal minimum keys
			// wins.
			using (IEnumerator<T> enumerator = source.GetEnumerator()) {
				if (!enumerator.MoveNext()) {
					throw new InvalidOperationException(LN.H(35359));
				}
				T result = enumerator.Current;
				TKey bestKey = selector(result);
				while (enumerator.MoveNext()) {
					T item = enumerator.Current;
					TKey key = selector(item);
					if (comparer.Compare(key, bestKey) < 0) {
						result = item;
						bestKey = key;
					}
				}
				return result;
			}
		}

		public static IEnumerable<T> DistinctBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> selector)
		{
			// The set is created inside the iterator, so each enumeration starts fresh; the first
			// item for each key is kept.
			HashSet<TKey> seen = new HashSet<TKey>();
			foreach (T e in source) {
				if (seen.Add(selector(e))) {
					yield return e;
				}
			}
		}

		public static void AddRegister(this IList<MaskedRegisterData> list, RegisterData register)
		{
			// Passes byte.MaxValue (255) as the second argument.
			list.Add(MaskedRegisterData.O(register, byte.MaxValue));
		}

		public static void AddRegisters(this IList<MaskedRegisterData> list, IEnumerable<RegisterData> registers)
		{
			using (IEnumerator<RegisterData> enumerator = registers.GetEnumerator()) {
				while (enumerator.MoveNext()) {
					RegisterData register = enumerator.Current;
					list.Add(MaskedRegisterData.O(register, byte.MaxValue));
				}
			}
		}

		public static void AddItems<T>(this IList<T> list, params T[] items)
		{
			foreach (T value in items) {
				list.Add(value);
			}
		}

		public static IEnumerable<T> OfClass<T>(this IEnumerable source) where T : class
		{
			// A null source yields nothing; null elements and elements not of type T are skipped.
			if (source != null) {
				foreach (object item in source) {
					T typed = item as T;
					if (typed != null) {
						yield return typed;
					}
				}
			}
		}

		public static int CombinedHashCode<T>(this IEnumerable<T> source)
		{
			// Order matters: [1, 2] gives 487*31+1 = 15098, then 15098*31+2 = 468040. Overflow
			// wraps unless checked arithmetic is on, and a null item throws
			// NullReferenceException.
			return source.Aggregate(487, (int hash, T item) => hash * 31 + item.GetHashCode());
		}

		public static void SetReadOnly(this PropertyDescriptor descriptor, bool readOnly)
		{
			// Existing ReadOnlyAttribute entries are dropped so exactly one remains after the add.
			List<System.Attribute> list = (from e in descriptor.Attributes.Cast<System.Attribute>()
			where !(e is ReadOnlyAttribute)
			select e).ToList<System.Attribute>();
			list.Add(new ReadOnlyAttribute(readOnly));
			// Writes the array through a non-public instance property of MemberDescriptor,
			// changing this descriptor object for everyone who holds it.
			typeof(MemberDescriptor).GetProperty(LN.H(35418), BindingFlags.Instance | BindingFlags.NonPublic).SetValue(descriptor, list.ToArray());
		}

		public static string ToAsciiText(this byte value)
		{
			// A byte that is not printable gets a fixed string instead of its character.
			if (!BasicTypeEx.IsPrintable(value)) {
				return LN.H(35447);
			}
			return Encoding.ASCII.GetString(new byte[] {
				value
			});
		}

		public static void AddRangeItems<T>(this List<T> list, params T[] items)
		{
			list.AddRange(items);
		}

		public static void InsertRangeItems<T>(this List<T> list, int index, params T[] items)
		{
			list.InsertRange(index, items);
		}

		/// <summary>
		/// Immutable singly linked chain read from the newest node back to a single SourceNode at
		/// the root. The constructor is protected and only the two nested node types derive from
		/// it, so every chain ends in a SourceNode.
		/// </summary>
		private abstract class AppendableSequence<T> : IEnumerable<T>, IEnumerable
		{
			protected AppendableSequence()
			{
			}

			public static AppendableSequence<T> FromSource(IEnumerable<T> source)
			{
				return new SourceNode(source);
			}

			public AppendableSequence<T> Prepend(T item)
			{
				return new ItemNode(item, true, this);
			}

			public AppendableSequence<T> Append(T item)
			{
				return new ItemNode(item, false, this);
			}

			public IEnumerator<T> GetEnumerator()
			{
				AppendableSequence<T> current = this;
				T[] bucket = null;
				int count = 0;
				T first = default(T);
				T second = default(T);
				T third = default(T);
				T fourth = default(T);
				ItemNode node;
				// Nodes are walked newest first: prepends are yielded at once, so the latest
				// prepend comes first, while appends are stored to replay after the source in
				// reverse.
				while ((node = current as ItemNode) != null) {
					if (node.IsPrepend) {
						yield return node.Value;
					}
					else if (bucket == null && (count != 0 || node.ConcatCount <= 4)) {
						switch (count++) {
						case 0:
							first = node.Value;
							break;
						case 1:
							second = node.Value;
							break;
						case 2:
							third = node.Value;
							break;
						case 3:
							fourth = node.Value;
							break;
						default:
							throw new IndexOutOfRangeException();
						}
					}
					else {
						if (bucket == null) {
							bucket = new T[node.ConcatCount];
						}
						bucket[count++] = node.Value;
					}
					current = node.Next;
				}
				// The cast holds because the loop stops only at a node that is not an ItemNode,
				// which is the SourceNode.
				foreach (T item in ((SourceNode)current).Value) {
					yield return item;
				}
				// Example: source [a], then Append(b), Append(c), Prepend(p) yields p, a, b, c,
				// since c was stored first and b second.
				if (bucket == null) {
					if (count == 4) {
						yield return fourth;
						count--;
					}
					if (count == 3) {
						yield return third;
						count--;
					}
					if (count == 2) {
						yield return second;
						count--;
					}
					if (count == 1) {
						yield return first;
					}
					yield break;
				}
				for (int i = count - 1; i >= 0; i--) {
					yield return bucket[i];
				}
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return this.GetEnumerator();
			}


			private sealed class ItemNode : AppendableSequence<T> {
				/// <summary>
				/// A null previous throws, so every node has a successor.
				/// </summary>
				public ItemNode(T value, bool isPrepend, AppendableSequence<T> previous)
				{
					if (previous == null) {
						throw new ArgumentNullException(LN.H(35450));
					}
					this.value = value;
					this.isPrepend = isPrepend;
					ItemNode previousNode = previous as ItemNode;
					// A node directly on the source counts 1 even if it is a prepend; later
					// appends add 1 and prepends keep the predecessor's count.
					this.concatCount = ((previousNode == null) ? 1 : (previousNode.ConcatCount + (isPrepend ? 0 : 1)));
					this.next = previous;
				}

				public T Value {
					get {
						return this.value;
					}
				}

				public bool IsPrepend {
					get {
						return this.isPrepend;
					}
				}

				public int ConcatCount {
					get {
						return this.concatCount;
					}
				}

				public AppendableSequence<T> Next {
					get {
						return this.next;
					}
				}
			
				private readonly T value;
			
				private readonly bool isPrepend;
			
				private readonly int concatCount;
			
				private readonly AppendableSequence<T> next;
			}

			private sealed class SourceNode : AppendableSequence<T> {
				public SourceNode(IEnumerable<T> source)
				{
					// The source is kept, not copied, so each enumeration of the chain enumerates
					// it again.
					this.source = source;
				}

				public IEnumerable<T> Value {
					get {
						return this.source;
					}
				}
			
				private readonly IEnumerable<T> source;
			}
		}

		// Names the Si55xx part calls.
		/// <summary>The bytes of the resource of that name in this library.</summary>
		public static byte[] Read_Resource_Bytes(string name)
		{
			// Copies the whole stream into memory; both streams are disposed even if copying
			// fails.
			using (Stream stream = typeof(Extensions).Assembly.NL(name))
			using (var memory = new MemoryStream())
			{
				stream.CopyTo(memory);
				return memory.ToArray();
			}
		}
		/// <summary>The enum member of that name, or the default when there is none.</summary>
		public static T ToEnumOrDefault<T>(bool ignore_case, string name) where T : struct
		{
			T value;
			// Enum.TryParse also accepts numeric text and comma lists of names; null or unmatched
			// text gives default(T), and a T that is not an enum throws ArgumentException.
			return Enum.TryParse(name, ignore_case, out value) ? value : default(T);
		}
		/// <summary>
		/// Values come in the order Enum.GetValues gives, sorted by underlying value rather than
		/// declaration order.
		/// </summary>
		public static List<T> EnumToList<T>() where T : struct { return Enum.GetValues(typeof(T)).Cast<T>().ToList(); }
	}
}
