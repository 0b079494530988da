/*
 * Pairs objects with display names and returns them sorted by name. Each YZ call wraps an item in
 * a NamedValue, using the item's ToString text when no name is given. NZ sorts the stored entries
 * in place and copies their values out in that order. The generic list casts each value back to T.
 */
using System;

namespace A
{
    public class NamedValue : IComparable<NamedValue>
    {
        public object WZ;
        public string ZZ;

        public int CompareTo(NamedValue other)
        {
            // Uses culture-sensitive string comparison; a null name on this entry throws
            // NullReferenceException.
            return this.ZZ.CompareTo(other.ZZ);
        }
    }

    public class NamedValueList : Com.ValmeRix.Timing.Misc.PelsaRel<NamedValue>
    {
        public NamedValueList()
        {

        }

        public void YZ(object item)
        {
            this.YZ(item, item.ToString());
        }

        public void YZ(object item, string name)
        {
            NamedValue entry = new NamedValue();
            entry.WZ = item;
            entry.ZZ = name;
            this.Add(entry);
        }

        public object[] NZ()
        {
            // Sorting reorders the stored entries themselves, so indexing after this call also
            // sees the sorted order.
            Sort();
            var RetVal = new object[Count];
            for (int i = 0; i < Count; i++)
            {
                RetVal[i] = this[i].WZ;
            }
            return RetVal;
        }
    }

    public class NamedValueList<T> : Com.ValmeRix.Timing.Misc.PelsaRel<NamedValue>
    {
        public NamedValueList()
        {

        }

        public void YZ(T item)
        {
            // A null item throws here on ToString, while the two-argument overload stores a null
            // value without complaint.
            YZ(item, item.ToString());
        }

        public void YZ(T item, string name)
        {
            NamedValue entry = new NamedValue();
            entry.WZ = item;
            entry.ZZ = name;
            this.Add(entry);
        }

        public T[] NZ()
        {
            Sort();
            var RetVal = new T[Count];
            for (int i = 0; i < Count; i++)
            {
                RetVal[i] =  (T) this[i].WZ;
            }
            return RetVal;
        }
    }
}
