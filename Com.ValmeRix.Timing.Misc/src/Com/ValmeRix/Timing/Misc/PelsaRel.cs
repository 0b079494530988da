/*
 * A List with extra helpers for padding with defaults, first and last access, removal from either
 * end, moving an item a number of places, and searches by identity or by equality. Text output is
 * built through OV in two ways. K joins every item with one separator and uses a separate one
 * before the last item. Q joins only the items a UV filter accepts, formats them with a QV
 * delegate, and returns an empty-text value when none qualify. Virtual members J, L, T, O, V and F
 * let subclasses change the filter, the item text, the empty texts and the step that runs after W.
 */
using A;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Misc {
    [Serializable]
    public class PelsaRel<T0> : List<T0>, ICloneable {
        public PelsaRel() {
        }

        public PelsaRel(int capacity) : base(capacity) {
        }

        /// <summary>
        /// With fill set to true, H pads the list with capacity default items.
        /// </summary>
        public PelsaRel(int capacity, bool fill) : base(capacity) {
            if (fill) {
                H(capacity);
            }
        }

        public PelsaRel(params T0[] items) {
            AddRange(items);
        }

        /// <summary>
        /// Last and First read or write the end items; on an empty list the indexer throws.
        /// </summary>
        public T0 Last {
            get {
                return this[Count - 1];
            }

            set {
                this[Count - 1] = value;
            }
        }

        public T0 First {
            get {
                return this[0];
            }

            set {
                this[0] = value;
            }
        }

        public int Length {
            get {
                return Count;
            }
        }

        /// <summary>The items as text, comma separated.</summary>
        public string F() {
            return string.Join(", ", this);
        }

        /// <summary>
        /// Returns P's result, which is a plain PelsaRel&lt;T0&gt;, whereas the protected Clone
        /// keeps the runtime type.
        /// </summary>
        object ICloneable.Clone() {
            return P();
        }

        /// <summary>A copy of the list as its own runtime type (a subclass's Clone casts it back).</summary>
        protected PelsaRel<T0> Clone() {
            PelsaRel<T0> copy = (PelsaRel<T0>)Activator.CreateInstance(GetType());
            copy.AddRange(this);
            return copy;
        }

        /// <summary>
        /// Shallow copy: items are added as they are, so reference-type items are shared.
        /// </summary>
        public PelsaRel<T0> P() {
            PelsaRel<T0> copy = new PelsaRel<T0>();
            foreach (T0 item in this) {
                copy.Add(item);
            }

            return copy;
        }

        /// <summary>
        /// Builds the result as the runtime type, allowing non-public constructors, maps each item
        /// through QB.GM with context, and then passes the result to the F hook.
        /// </summary>
        public IList<T0> W(XA context) {
            IList<T0> result = (IList<T0>)Activator.CreateInstance(GetType(), true);
            foreach (T0 item in this) {
                result.Add(QB.GM<T0>(context, item));
            }

            F(context, result);
            return result;
        }

        /// <summary>
        /// Adds defaults until Count reaches count; nothing happens when Count is already at least
        /// count.
        /// </summary>
        public virtual void H(int count) {
            for (int i = Count; i < count; i++) {
                Add(default(T0));
            }
        }

        /// <summary>
        /// A null array adds a single default item.
        /// </summary>
        public virtual void Add(params T0[] item_list) {
            if (item_list == null) {
                base.Add(default(T0));
            } else {
                foreach (T0 item in item_list) {
                    base.Add(item);
                }
            }
        }

        public string JoinToString(string separator) { return K(separator); }
        public string Concatenate(string separator) { return K(separator); }
        /// <summary>The items one a line.</summary>
        public string Bind() { return K(Environment.NewLine); }

        public virtual string K(string separator) {
            return K(separator, separator);
        }

        /// <summary>
        /// Items before the last are joined with separator, and lastSeparator goes before the last
        /// item. For example, [a,b,c] with "; " and " or " gives "a; b or c", and [a,b] gives "a or
        /// b". A single item gives just its own text, and an empty list gives "".
        /// </summary>
        public virtual string K(string separator, string lastSeparator) {
            if (Length == 0) {
                return "";
            }

            if (Length == 1) {
                return L(0);
            }

            OV builder = new OV();
            for (int i = 0; i <= Length - 2; i++) {
                if (i != 0) {
                    builder.T(separator);
                }

                builder.T(L(i));
            }

            builder.T(lastSeparator);
            builder.T(L(Length - 1));
            return builder.ToString();
        }

        /// <summary>
        /// Joins all items with a fixed separator, using L for each; an empty list gives O's text.
        /// </summary>
        public override string ToString() {
            return Q(LN.H(12245), O());
        }

        public virtual string Q(string separator, string emptyText, QV format) {
            return Q(separator, emptyText, format, J);
        }

        /// <summary>
        /// The separator goes only between accepted items, so skipped items leave no gaps. For
        /// example, [a,b,c] with index 1 rejected and separator ", " gives "a, c". If no item is
        /// accepted, the result is emptyText.
        /// </summary>
        public virtual string Q(string separator, string emptyText, QV format, UV filter) {
            bool any = false;
            OV builder = new OV();
            for (int i = 0; i < Count; i++) {
                if (filter(i)) {
                    if (any) {
                        builder.T(separator);
                    }

                    builder.T(format(i));
                    any = true;
                }
            }

            return any ? builder.ToString() : emptyText;
        }

        public virtual string Q(string separator, string emptyText) {
            return Q(separator, emptyText, L);
        }

        /// <summary>
        /// Works like ToString, but each item goes through T and the empty text comes from V.
        /// </summary>
        public virtual string U() {
            return U(LN.H(12245), V());
        }

        public virtual string U(string separator, string emptyText) {
            return Q(separator, emptyText, T);
        }

        /// <summary>
        /// Uses the item's ToString, so a null item throws.
        /// </summary>
        public virtual string L(int index) {
            return this[index].ToString();
        }

        public virtual string T(int index) {
            return L(index);
        }

        public int SX(T0 item) {
            for (int i = 0; i < Count; i++) {
                // Compares reference types by reference only, so an equal but distinct item is not
                // found; value types, which have no identity, use Equals, as XX does for all.
                if (typeof(T0).IsValueType ? Equals(this[i], item) : (object)this[i] == (object)item) {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Uses object.Equals, so equal but distinct items match and null matches null.
        /// </summary>
        public int XX(T0 item) {
            for (int i = 0; i < Count; i++) {
                if (Equals(this[i], item)) {
                    return i;
                }
            }

            return -1;
        }

        public bool MX(T0 oldItem, T0 newItem) {
            // Only the first occurrence matched by SX is replaced.
            int index = SX(oldItem);
            if (index == -1) {
                return false;
            }

            this[index] = newItem;
            return true;
        }

        public bool EX(T0 item) {
            return EX(item, 1);
        }

        /// <summary>
        /// Moves the item steps places toward the front. For example, moving c by 1 in [a,b,c,d]
        /// inserts it at 1, giving [a,c,b,c,d], then removes the old copy, now at index 3, giving
        /// [a,c,b,d]. Throws IO when the move would pass the start, and returns false when the item
        /// is not found.
        /// </summary>
        public bool EX(T0 item, int steps) {
            int index = SX(item);
            if (index == -1) {
                return false;
            }

            int target = index - steps;
            if (target < 0) {
                throw new IO(LN.H(35459), index, steps);
            }

            Insert(target, item);
            RemoveAt(index + 1);
            return true;
        }

        public bool HX(T0 item) {
            return HX(item, 1);
        }

        /// <summary>
        /// Moves the item toward the end. The target is one past the destination because the old
        /// copy is removed after the insert. For example, moving b by 1 in [a,b,c,d] inserts at 3,
        /// giving [a,b,c,b,d], then removes index 1, giving [a,c,b,d]. A target equal to Count
        /// appends, and a target beyond it throws IO.
        /// </summary>
        public bool HX(T0 item, int steps) {
            int index = SX(item);
            if (index == -1) {
                return false;
            }

            int target = index + steps + 1;
            if (target > Count) {
                throw new IO(LN.H(35576), index, steps);
            }

            Insert(target, item);
            RemoveAt(index);
            return true;
        }

        /// <summary>
        /// Removes the first equal occurrence of each given item; items not in the list are
        /// ignored.
        /// </summary>
        public void AX(IEnumerable<T0> items) {
            foreach (T0 item in items) {
                Remove(item);
            }
        }

        /// <summary>
        /// Removes and returns the first item; KX and YX both throw on an empty list.
        /// </summary>
        public T0 KX() {
            if (Length == 0) {
                throw new Exception(LN.H(35699));
            }

            T0 item = First;
            RemoveAt(0);
            return item;
        }

        public T0 YX() {
            if (Length == 0) {
                throw new Exception(LN.H(35699));
            }

            T0 item = Last;
            RemoveAt(Count - 1);
            return item;
        }

        /// <summary>
        /// Appends in reverse order, e.g. [x,y,z] appends z, then y, then x.
        /// </summary>
        public void QX(IList<T0> items) {
            for (int i = items.Count - 1; i >= 0; i--) {
                Add(items[i]);
            }
        }

        /// <summary>
        /// The object has to be a T0, otherwise the cast throws.
        /// </summary>
        internal void UX(object item) {
            Add((T0)item);
        }

        /// <summary>
        /// The default filter accepts every index.
        /// </summary>
        protected virtual bool J(int index) {
            return true;
        }

        protected virtual string O() {
            return LN.H(4969);
        }

        protected virtual string V() {
            return LN.H(35764);
        }

        /// <summary>
        /// Hook that W calls after mapping; it does nothing here.
        /// </summary>
        protected virtual void F(XA context, IList<T0> result) {
        }

        /// <summary>
        /// Format delegate that turns an item index into its text, used by Q.
        /// </summary>
        public delegate string QV(int index);

        public delegate bool UV(int index);

        /// <summary>The items as a phrase: "a, b and c".</summary>
        public string Comma_And() { return K(", ", " and "); }
    }
}
