/*
 * Holds an inclusive range of comparable values and offers containment tests, clamping, shrinking,
 * copying and stepping through the range. T and K hold the core logic, and the other named methods
 * forward to them. Equality compares both bounds.
 */
using System;
using System.Collections.Generic;
using A;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// Min and Max are never checked against each other, so a range with Min greater than Max
    /// contains nothing.
    /// </summary>
    [Serializable]
    public class Range<TValue> : IEquatable<Range<TValue>>, ICloneable where TValue : struct, IComparable<TValue>
    {
        public Range() {}

        public Range(TValue min, TValue max) {
            this.Min = min;
            this.Max = max;
        }

        public TValue Min {get;set;}
        
        public TValue Max {get;set;}

        public bool In_Range(TValue testValue) { return T(testValue); }
        public bool Contains(TValue testValue) { return T(testValue); }
        public bool Shrink(TValue val, bool changeMax) { return J(val, changeMax); }

        /// <summary>
        /// Both ends are inclusive: in 0..10, both 0 and 10 pass.
        /// </summary>
        public bool T(TValue testValue) {
            if (testValue.CompareTo(Min) < 0) {
                return false;
            } else if (testValue.CompareTo(Max) > 0) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// In 0..10, -3 becomes 0 and 12 becomes 10. If Min is greater than Max, the Max check runs
        /// last, so Max wins.
        /// </summary>
        public virtual TValue K(TValue val) {
            if (val.CompareTo(Min) < 0) {
                val = Min;
            }
            if (val.CompareTo(Max) > 0) {
                val = Max;
            }
            return val;
        }
        
        /// <summary>
        /// Moves one bound to a value already inside the range, so the range can only shrink. In
        /// 0..10, J(4, true) gives 0..4 and returns true, while J(12, true) changes nothing and
        /// returns false.
        /// </summary>
        public bool J(TValue val, bool changeMax) {
            bool changed = false;
            
            if (T(val)) {
                if (changeMax) {
                    Max = val;
                } else {
                    Min = val;
                }
                changed = true;
            }

            return changed;
        }

        public override bool Equals(object obj)
        {
            return EqualityHelper.Q(this, obj, Range<TValue>.SameBounds);
        }

        public bool Equals(Range<TValue> other) {
            return EqualityHelper.Q(this, other, Range<TValue>.SameBounds);
        }

        /// <summary>
        /// Equal ranges get equal hashes. Swapping Min and Max also gives the same hash, but Equals
        /// still tells them apart.
        /// </summary>
        public override int GetHashCode()
        {
            return Min.GetHashCode() ^ Max.GetHashCode();
        }

        public override string ToString()
        {
            return TextFunctions.Format(LN.H(41504), new object[] {Min, Max});
        }

        object ICloneable.Clone()
        {
            return H();
        }

        public Range<TValue> H() {
            return new Range<TValue>(Min, Max); 
        }

        public IEnumerable<TValue> U(Func<TValue, TValue> step) {
            return Iterate(true, step);
        }

        public IEnumerable<TValue> L(Func<TValue, TValue> step) {
            return Iterate(false, step);
        }

        /// <summary>
        /// Iteration is lazy, so the bounds are read only when enumeration starts. It stops at the
        /// first value outside the range. A null step yields nothing, and a step that never leaves
        /// the range makes the sequence endless.
        /// </summary>
        private IEnumerable<TValue> Iterate(bool startAtMin, Func<TValue, TValue> step) {
            if (step != null) {
                TValue val = startAtMin ? Min : Max;
                while (T(val)) {
                    yield return val;
                    val = step(val);
                }
            } else {
                yield break;
            }
        }

        /// <summary>
        /// Uses EqualityComparer on each bound instead of CompareTo.
        /// </summary>
        private static bool SameBounds(Range<TValue> range1, Range<TValue> range2) {
            return EqualityComparer<TValue>.Default.Equals(range1.Min, range2.Min)
                && EqualityComparer<TValue>.Default.Equals(range1.Max, range2.Max);
        }

        // The Si55xx part's names: whether a value is in the range, and a value forced into it.
        public bool Check(TValue testValue) { return T(testValue); }
        public bool Is_Double_Valid(TValue testValue) { return T(testValue); }
        public TValue Constrain(TValue val) { return K(val); }
        public TValue Clamp(TValue val) { return K(val); }
    }
}
