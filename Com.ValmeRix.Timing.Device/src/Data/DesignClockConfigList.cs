/*
 * Holds an ordered list of clock configurations for one design and answers queries over it: lookup
 * by name, counts, validation and frequency range. The position of each clock in the list is its
 * index. The constructor and Post_Deserialize both pass that position to each clock, and
 * Reidentify_All pairs each position with a name from the design's part. Property changes of
 * individual clocks are raised again through ItemPropertyChanged. Design must be set before
 * Reidentify_All or Post_Deserialize can link the clocks to it.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;


namespace Com.ValmeRix.Timing.Device.Data
{
    [Serializable]
    public abstract partial class DesignClockConfigList<TClock, TDesign> : Com.ValmeRix.Timing.Misc.ObservableItemList<TClock>, IDesignClockConfigList
        where TClock : class, IClockIndexedConfig, IPostDeserializeIndexedClock
        where TDesign : class, ISingleDeviceDesignWithPlan
    {
        public DesignClockConfigList()
        {
        }

        /// <summary>
        /// Clocks get indexes 0, 1, 2 and so on, in the order of clock_names, so names ["IN0",
        /// "IN1"] produce Default(0, "IN0") and then Default(1, "IN1").
        /// </summary>
        protected DesignClockConfigList(TDesign design, IEnumerable<string> clock_names)
        {
            this.Design = design;
            int index = 0;
            foreach (var item in clock_names)
            {
                Add(Default(index++, item));
            }
        }

        /// <summary>The clock a new list holds at an index, before the design sets it.</summary>
        protected abstract TClock Default(int index, string clock_name);

        public virtual TClock this[string clock_name] { get { return this.Find_By_Name(clock_name); } }

        /// <summary>
        /// Runs the whole Check each time it is read, with incomplete data entry not ignored.
        /// </summary>
        public virtual bool Is_Valid { get { return Check(false).Num_Errors == 0; } }         
        /// <summary>
        /// Only clocks that take part in parent list checks count, so an excluded clock with a bad
        /// frequency never makes this false.
        /// </summary>
        public virtual bool Is_Freqs_Valid { get { return Items.Count(c => c.Is_Freq_Valid == false && c.Include_In_Parent_List_Checks == true) == 0; } }          
        public int Num_Enabled { get { return Items.Count(c => c.Is_Enabled); } }
        public int Num_Included_In_Freq_Plan { get { return Items.Count(c => c.Include_In_Freq_Plan); } }

        public TDesign Design { get; set; }

        /// <summary>
        /// Return null if name not found
        /// </summary>
        public TClock Find_By_Name(string clock_name)
        {
            // Linear scan with case-sensitive string equality; if two clocks share a name, the
            // first one in list order wins.
            return Items.Where(c => c.Name == clock_name).FirstOrDefault();
        }

        /// <summary>
        /// Return empty collection if no items match state
        /// </summary>
        public IEnumerable<TClock> Find(ClockConfigMode state)
        {
            return Items.Where(c => c.Mode == state);
        }

        /// <summary>
        /// Names that are not found are skipped without error. The result follows the order of
        /// clock_names, and a repeated name yields the same clock twice.
        /// </summary>
        public TClock[] Find_By_Names(IEnumerable<string> clock_names)
        {
            var result = new List<TClock>();
            foreach (var s in clock_names)
            {
                var cfg = this[s];
                if (cfg != null)
                {
                    result.Add(cfg);
                }
            }

            return result.ToArray();
        }

        public MessageList Validate(double min_f, double max_f)
        {
            var result = new MessageList();
            foreach (TClock cfg in this)
            {
                if (cfg.Is_Enabled == true)
                {
                    var f = cfg.Frequency_Double;
                    // Disabled clocks are skipped. The bounds are inclusive, so a frequency equal
                    // to min_f or max_f passes.
                    if (f < min_f || f > max_f)
                    {
                        // The Fmin and Fmax placeholders show the limits that were passed in.
                        result.Append(@"{0} frequency of {1} does not support this plan and would be outside device limits (Fmin={2}, Fmax={3})", cfg.Name, cfg.Frequency.ToFreqString(), min_f, max_f);
                    }
                }
            }

            return result;
        }

        public void Do_Validate(double min_f, double max_f)
        {
            var errors = Validate(min_f, max_f);
            if (errors.Length > 0)
            {
                // Every out-of-range clock is reported in one exception, one message per line.
                throw new Exception(errors.ToMultiLineString());
            }
        }

        public override string ToString()
        {
            var sb = new LineStringBuilder();
            foreach (var t in this)
            {
                string row_string = t.ToStringWithLabel();
                sb.Append(row_string);

                if (t.Frequency_User_Is_Expression_Different_Than_Frac_Representation)
                {
                    // The index lands just after the ":F" marker in the row text; for example, a
                    // row "OUT0:F100" gives 4 + 2 = 6.
                    int index = row_string.IndexOf(@":F") + 2;
                    sb.Append(@"  {0}    {1}", StringUtils.Repeat("", index), t.Frequency_User);
                }
            }

            return sb.ToString();
        }

        public void ForEach(Action<TClock> action)
        {
            foreach (TClock item in this)
            {
                action(item);
            }
        }

        public virtual void Post_Deserialize(TDesign design)
        {
            Design = design;
            // The loop position becomes each clock's index, so the list order after
            // deserialization decides every index.
            for (int i = 0; i < this.Count; ++i)
            {
                this[i].Post_Deserialize(design, i);
            }
        }

        public virtual DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            // Clocks excluded from parent list checks add no errors or warnings to the result.
            return DesignCheckResult.From_Range(ignore_incomplete_data_entry, Items.Where(c => c.Include_In_Parent_List_Checks == true));
        }

        public RationalFraction Max_Frequency()
        {
            // Only clocks in the frequency plan are compared, using the default comparer of
            // RationalFraction.
            return Items.Where(c => c.Include_In_Freq_Plan).Max(c => c.Frequency);
        }

        public RationalFraction Min_Frequency()
        {
            return Items.Where(c => c.Include_In_Freq_Plan).Min(c => c.Frequency);
        }

        public IEnumerable<TClock> Find_Included_In_Freq_Plan()
        {
            return Items.Where(c => c.Include_In_Freq_Plan);
        }

        //***************************************************************
        // Collection overrides
        //***************************************************************
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
        }

        //***************************************************************
        // Setters
        //***************************************************************
        public void Reidentify_All()
        {
            // The first clock's Type decides whether input or output names are used. Any other
            // type leaves ary null and renames nothing.
            if (this.Design != null && Items.Any())
            {
                string[] ary = null;
                switch (Items.First().Type)
                {
                    case ClockType.Input:
                        ary = this.Design.Part.Inputs.Names;
                        break;

                    case ClockType.Output:
                        ary = this.Design.Part.Outputs.Names;
                        break;
                }

                if (ary != null)
                {
                    for (int i = 0; i < this.Count; ++i)
                    {
                        // The part's name array must have at least as many entries as this list
                        // has clocks; a shorter one throws IndexOutOfRangeException.
                        this[i].Reidentify(ary[i], i);
                    }
                }
            }
        }

        #region IDesignClockConfigList impl

        IClockIndexedConfig IDesignClockConfigList.this[string clock_name]
        {
            get { return this[clock_name]; }
        }

        IEnumerator<IClockIndexedConfig> IEnumerable<IClockIndexedConfig>.GetEnumerator()
        {
            // The class constraint on TClock lets IEnumerator<TClock> convert covariantly to
            // IEnumerator<IClockIndexedConfig>.
            return base.GetEnumerator();
        }

        IClockIndexedConfig IDesignClockConfigList.this[int i]
        {
            get { return this[i]; }
        }

        IEnumerable<IClockIndexedConfig> IDesignClockConfigList.Find_Included_In_Freq_Plan()
        {
            return this.Find_Included_In_Freq_Plan();
        }
        #endregion

        /// <summary>Raised when a property of one of the clocks changes.</summary>
        [field: NonSerialized]
        public event EventHandler<ItemPropertyChangedEventArgs> ItemPropertyChanged;

        protected override void OnItemPropertyChanged(object item, string property_name)
        {
            base.OnItemPropertyChanged(item, property_name);
            // Handlers get the list as sender and the changed clock in the args, after the base
            // handling has run. Because the field is NonSerialized, subscribers are not saved and
            // are null after deserialization.
            ItemPropertyChanged?.Invoke(this, new ItemPropertyChangedEventArgs(item, property_name));
        }
    }
}
