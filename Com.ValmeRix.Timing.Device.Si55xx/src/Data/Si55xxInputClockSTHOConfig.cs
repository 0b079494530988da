/*
 * Holds the short-term holdover settings of one input clock: an enable flag, a holdover Time and
 * an Auto_Set flag. When Auto_Set is on, Update_Attributes recomputes Time from the clock's
 * frequency, and it runs on every PropertyChanged raised by the clock, subscribed in the clock
 * constructor or in Associate_With_Clock. Time_Range sets the lower bound of Time from that
 * frequency, Check reports an out-of-range Time while enabled, and Write emits Time scaled by 1000
 * for the clock's channel.
 */
using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    public class Si55xxInputClockSTHOConfig : Si55xxNotifyPropertyChanged, IDesignCheck
    {
        private Si55xxInputConfig _Clock;

        public static String Enable_Key;
        public static String Auto_Set_Key;
        public static String Time_Key;

        /// <summary>
        /// Used for XML deserialization; Associate_With_Clock must then supply the clock, subscribe
        /// to it and recompute Time.
        /// </summary>
        public Si55xxInputClockSTHOConfig()
        {
            Auto_Set = true;
        }

        public Si55xxInputClockSTHOConfig(Si55xxInputConfig clock) : base(clock.Design)
        {
            Clock = clock;

            // Time is set before Auto_Set, and the subscription comes last, so Clock is already
            // assigned when any update reads it.
            Time = 0.2;
            Auto_Set = true;

            Enable = false;

            Clock.PropertyChanged += TheValmeRix_Timing_Device_Si55xx_Data_Si55xxInputClockSTHOConfig_PropertyChanged;
        }

        #region Model properties

        /// <summary>
        /// Back reference to the clock.
        /// </summary>
        [XmlIgnore]
        public Si55xxInputConfig Clock
        {
            get { return _Clock; }
            private set
            {
                _Clock = value;
            }
        }

        #endregion

        #region Design properties

        /// <summary>
        /// Is the short-term holdover feature enabled?
        /// </summary>
        public bool Enable
        {
            get
            {
                // A non-null fixed value derived from the clock's mode overrides the stored flag.
                if (Enable_Fixed_Value != null)
                {
                    return Enable_Fixed_Value.Value;
                }

                return Get_Property<bool>();
            }
            set { Set_Property(value); }
        }

        public Bool3 Enable_Fixed_Value
        {
            get
            {
                return
                    Bool3Helper.To_Bool3(
                        Clock.Mode == ClockConfigMode.Auto_Select, false,
                        string.Empty,
                        Clock.Mode == ClockConfigMode.Loop_PLL, false,
                        "Short-term holdover is not available in this clock mode."
                    );
            }
        }

        /// <summary>
        /// Should attributes of this data be determined automatically, or are they manually set?
        /// </summary>
        public bool Auto_Set
        {
            get { return Get_Property<bool>(); }
            set
            {
                if (Set_Property(value))
                {
                    // With a null Design, or while the design is built or deserialized, no
                    // recompute runs here.
                    if (Design?.Is_Constructing_Or_Deserializing == false)
                    {
                        Update_Attributes();
                    }
                }
            }
        }

        /// <summary>
        /// The time of the short-term holdover period.
        /// </summary>
        public double Time
        {
            get { return Get_Property<double>(); }
            set { Set_Property(value); }
        }
        public String Time_String
        {
            get { return Doubles.To_String(Time); }
        }
        public RangeDouble Time_Range
        {
            get
            {
                // The minimum is 2 / frequency rounded up to a thousandth: at 3000 Hz, 2 / 3000 ×
                // 1000 = 0.667, ceiling 1, giving 0.001. Without a valid frequency the minimum is
                // 0.001; the maximum is always 64.
                return new TimeRangeDouble(
                    //by definition, the short term holdover time shall be > 2/clock frequency
                    //round up so that it looks like a nice number in the GUI, e.g., 156.26 ns rather than 156.2560001ns
                    Clock.Is_Freq_Valid ? (Math.Ceiling(2d / Clock.Frequency_Double * 1000d) / 1000d) : 0.001, 
                    64
            );
            }
        }

        /// <summary>
        /// Outputs design data in a format PyDesign can understand.
        /// </summary>
        /// <param name="vars"></param>
        public void Write(PyCBProDictionary vars)
        {
            // A disabled feature writes 0; otherwise Time × 1000 is rounded, so the default 0.2
            // writes 200.
            double cbpro_time_sec = Enable ? Time : 0;
            vars.Set(string.Format("RESERVED_INXX_sth{0}", Clock.Channel), (long)Doubles.Round(cbpro_time_sec * 1e3));
        }

        /// <summary>
        /// Checks the data held by this object and returns a result.
        /// </summary>
        /// <param name="ignore_incomplete_data_entry"></param>
        /// <returns></returns>
        public DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            var result = new DesignCheckResult();

            if (Enable)
            {
                // Time is only range-checked while the feature is enabled.
                if (!Time_Range.Is_Double_Valid(Time))
                {
                    result.Add_Error(
                        PlanCalc.Settings,
                        String.Format("{0}'s time is {1}, expected 1.00 ms ≤ STHO time ≤ {2}.",
                            Clock.Name,
                            Time_String,
                            Time_Range
                        )
                    );
                }
            }

            return result;
        }

        #endregion

        private void TheValmeRix_Timing_Device_Si55xx_Data_Si55xxInputClockSTHOConfig_PropertyChanged(
            object sender,
            System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any property change on the clock, such as its frequency, re-runs the auto-time
            // calculation.
            Update_Attributes();
        }

        internal void Associate_With_Clock(Si55xxInputConfig clock)
        {
            Design = clock.Design;

            Clock = clock;
            Clock.PropertyChanged += TheValmeRix_Timing_Device_Si55xx_Data_Si55xxInputClockSTHOConfig_PropertyChanged;

            // Recomputes at once so an auto-set Time matches the newly attached clock.
            Update_Attributes();
        }

        /// <summary>
        /// Below 8 kHz the auto time is four times the range minimum: at 1000 Hz the minimum is
        /// 0.002, giving 0.008. Otherwise, or with no frequency, it is 0.2.
        /// </summary>
        private double Calculate_Auto_Time()
        {
            if (Clock?.Frequency != null)
            {
                if (RationalFraction.Is_Less_Than(Clock?.Frequency, 8e3))
                {
                    return Time_Range.Min * 4;
                }
            }

            return 0.2;
        }

        private void Update_Attributes()
        {
            // With Auto_Set off, a manually entered Time is left untouched.
            if (Auto_Set)
            {
                Time = Calculate_Auto_Time();
            }
        }
    }
}
