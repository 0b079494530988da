using Com.ValmeRix.Timing.Misc;

namespace A
{
    public class GV<T>
    {
        #region types
        /// <summary>
        /// Entries are ordered by E alone, so two with the same key compare equal whatever their
        /// values.
        /// </summary>
        public class VV : System.IComparable<VV>
        {
            public int E;
            public T H;

            public override string ToString()
            {
                return
                    TextFunctions.Format(LN.H(36948)
                        , E, H);
            }

            public int CompareTo(VV other)
            {
                return E.CompareTo(other.E);
            }
        }

        public class BV : PelsaRel<VV>
        {
            public void LX()
            {
                Sort((left, right) =>
                {
                    var leftComparable = (System.IComparable<VV>)left;
                    return leftComparable.CompareTo(right);
                });
            }
        }
        #endregion
        public GV()
        {
        }
        #region fields
        public BV E = new BV();
        /// <summary>
        /// Set only by EnsureRange, and cleared whenever the cached minimum and maximum may no
        /// longer be valid.
        /// </summary>
        private bool _rangeComputed = false;
        private T _minimum;
        private T _maximum;
        #endregion

        #region props
        [System.Runtime.CompilerServices.IndexerName("Item")]
        public VV this[int E]
        {
            get { return this.E[E]; }
            set { this.E[E] = value; _rangeComputed = false; }
        }
        public int J { get { return E.Count; } }
        public T O { get { EnsureRange(); return _minimum; } }
        /// <summary>
        /// Converts the key of PelsaRel's Last item to double, which is the largest key only after
        /// the entries are sorted, for example by E.LX.
        /// </summary>
        public double V
        {
            get { return E.Last.E; }
        }
        public T F { get { EnsureRange(); return _maximum; } }
        #endregion

        public VV I(int E, T H)
        {
            var item = new VV();
            item.E = E;
            item.H = H;
            this.E.Add(item);
            _rangeComputed = false;
            return item;
        }

        /// <summary>
        /// Scans every entry and returns a new BV holding, in list order, those whose H equals the
        /// argument, or an empty one if none match.
        /// </summary>
        public BV P(T E)
        {
            var result = new BV();
            foreach (var entry in this.E)
            {
                var item = entry;
                if (item.H.Equals(E))
                {
                    result.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the first entry with key E in list order, or null if none has it.
        /// </summary>
        public VV W(int E)
        {
            foreach (var entry in this.E)
            {
                var item = entry;
                if (item.E == E)
                {
                    return item;
                }
            }
            return null;
        }

        public string SX()
        {
            var builder = new System.Text.StringBuilder();
            foreach (var item in E)
            {
                builder.Append(item.ToString() + System.Environment.NewLine);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Writes the header and all rows to a new JC before calling LX on it.
        /// </summary>
        public void XX(string E, Com.ValmeRix.Timing.Misc.LineOutputFormat H)
        {
            var output = new JC(E, H);
            XX(output, true);
            output.LX();
        }

        /// <summary>
        /// L and U format each row's cells and can be overridden.
        /// </summary>
        public void XX(JC E, bool H)
        {
            if (H)
            {
                E.AX(
                    LN.H(36930)
                    , LN.H(36941)
                );
            }
            foreach (VV item in this.E)
            {
                E.QX(L(item.E),
                    U(item.H)
                    );
            }
        }

        public void XX(JC E)
        {
            XX(E, true);
        }

        public virtual string U(T E)
        {
            return E.ToString();
        }

        public virtual string L(int E)
        {
            return E.ToString();
        }

        #region methods
        /// <summary>
        /// Copies every value and sorts the copy to take its first and last items, so for 7, 2 and
        /// 5 the minimum is 2 and the maximum is 7.
        /// </summary>
        private void EnsureRange()
        {
            if (!_rangeComputed)
            {
                var list = new PelsaRel<T>(this.E.Count);
                foreach (var entry in E)
                {
                    var item = entry;
                    list.Add(item.H);
                }
                list.Sort();
                _minimum = list.First;
                _maximum = list.Last;
                _rangeComputed = true;
            }
        }
        #endregion
    }
}
