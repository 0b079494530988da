/*
 * Holds the loss-of-signal settings of one input clock: an enable flag, short and long period
 * offsets, a clear-period count and an Auto_Set flag, each stored through the base class's
 * Get_Property and Set_Property. Changing Enable, Long_Period_Offset or Auto_Set re-runs
 * Update_Attributes, which resets the count and offsets when Auto_Set is on, and forces the count
 * to 1 when the clock is below 8 kHz. The Is_*_Editable helpers follow those same rules for the
 * GUI. Write turns the settings into channel-suffixed PyDesign variables. Associate_With_Clock
 * reattaches the clock and Design when the object was built by the parameterless constructor.
 */
using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Linq;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    public class Si55xxInputClockLOSConfig : Si55xxNotifyPropertyChanged
    {
        private Si55xxInputConfig _Clock;

        public static String Enable_Key;
        public static String Short_Period_Offset_Key;
        public static String Long_Period_Offset_Key;
        public static String Clear_Periods_Key;
        public static String Auto_Set_Key;

        public static double Low_Freq_Threshold;
        public static double Short_Period_Offset_Auto_Enable_Threshold;

        /// <summary>
        /// Parameterless constructor for XML deserialization; Clock is XmlIgnore'd, so
        /// Associate_With_Clock must be called afterwards, before anything reads Clock.
        /// </summary>
        public Si55xxInputClockLOSConfig()
        {
        }

        public Si55xxInputClockLOSConfig(Si55xxInputConfig clock) : base(clock.Design)
        {
            // Clock is assigned before the property setters so that any Update_Attributes they
            // trigger sees the clock's frequency through Is_Low_Freq.
            Clock = clock;
            Enable = true;
            Auto_Set = true;
            Short_Period_Offset = new RationalFraction(-0.5);
            Long_Period_Offset = new RationalFraction(0.5);
            Clear_Periods = 8;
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
        /// Is the clock LOS feature enabled?
        /// </summary>
        public bool Enable
        {
            get
            {
                // A non-null fixed value from the clock's mode and PLL selection overrides the
                // stored flag, so reading Enable can differ from what was last set.
                if (Enable_Fixed_Value != null)
                {
                    return Enable_Fixed_Value.Value;
                }

                return Get_Property<bool>();
            }
            set
            {
                if (Set_Property(value))
                {
                    // With a null Design the comparison yields false, so no update runs; updates
                    // are also skipped while the design is being built or deserialized, so loaded
                    // values are kept.
                    if (Design?.Is_Constructing_Or_Deserializing == false)
                    {
                        Update_Attributes();
                    }
                }
            }
        }
        
        public Bool3 Enable_Fixed_Value
        {
            get
            {
                return
                    Bool3Helper.To_Bool3(
                        Clock.Mode == ClockConfigMode.Auto_Select, false,
                        string.Empty,
                            Clock.PLLs_Assigned_To().Any((pll) => pll.Input_Clock_Select.Select_Mode == Si55xxInputClockSelect.SelectMode.Automatic) && !Clock.Is_ZDB, true,
                        "Interrupt output LOS works when P1 is driven by either P0 or P2. P1 is always carrier to P2; Is either P0 or P2 the uWDM clock source?"
                    );
            }
        }

        /// <summary>
        /// The offset to compute the short period from.
        /// </summary>
        public RationalFraction Short_Period_Offset
        {
            get { return Get_Property<RationalFraction>(); }
            set { Set_Property(value); }
        }
        /// <summary>
        /// Allowed short offsets are negative, from -0.5 to -0.3; the constructor and
        /// Update_Attributes both use -0.5, the low end.
        /// </summary>
        public PctRangeDouble Short_Period_Offset_Range
        {
            get { return new PctRangeDouble(-0.5, -0.3); }
        }

        /// <summary>
        /// The offset to compute the long period from.
        /// </summary>
        public RationalFraction Long_Period_Offset
        {
            get { return Get_Property<RationalFraction>(); }
            set
            {
                if (Set_Property(value))
                {
                    if (Design?.Is_Constructing_Or_Deserializing == false)
                    {
                        Update_Attributes();
                    }
                }
            }
        }
        /// <summary>
        /// Allowed long offsets run from 0.3 to 1; the default 0.5 lies inside.
        /// </summary>
        public PctRangeDouble Long_Period_Offset_Range
        {
            get { return new PctRangeDouble(0.3, 1); }
        }

        /// <summary>
        /// How many normal periods must occur to stop using STHO periods in the signal path?
        /// </summary>
        public int Clear_Periods
        {
            get { return Get_Property<int>(); }
            set { Set_Property(value); }
        }
        /// <summary>
        /// Clear_Periods may be 1 to 16; Write emits it minus one, so the register value spans 0 to
        /// 15.
        /// </summary>
        public RangeDouble Clear_Periods_Range
        {
            get { return new RangeDouble(1, 16); }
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
                    if (Design?.Is_Constructing_Or_Deserializing == false)
                    {
                        Update_Attributes();
                    }
                }
            }
        }

        #endregion

        #region Design helpers

        /// <summary>
        /// Is the clock frequency low enough that different LOS periods shouldn't be edited?
        /// </summary>
        public bool Is_Low_Freq
        {
            get
            {
                // A clock with no frequency is treated as not low-frequency.
                if (Clock?.Frequency != null)
                {
                    return RationalFraction.Is_Less_Than(Clock.Frequency, 8e3);
                }

                return false;
            }
        }

        /// <summary>
        /// Editable only when enabled, not auto-set, and not forced by the 20 MHz rule below.
        /// </summary>
        public bool Is_Short_Period_Editable
        {
            get
            {
                if (Enable)
                {
                    if (!Force_Short_Period_Offset_Value)
                    {
                        return !Auto_Set;
                    }
                }

                return false;
            }
        }
        public bool Is_Long_Period_Editable
        {
            get
            {
                if (Enable)
                {
                    return !Auto_Set;
                }

                return false;
            }
        }

        /// <summary>
        /// True when the clock is in the frequency plan and its frequency is approximately 20 MHz;
        /// Clock.Frequency is only read after the null-conditional check passes.
        /// </summary>
        public bool Force_Short_Period_Offset_Value
        {
            get
            {
                return (Clock?.Include_In_Freq_Plan == true) &&
                        RationalFraction.Is_Approx_Equal(Clock.Frequency, 20e6);
            }
        }
        /// <summary>
        /// Editable only when enabled, not auto-set, and at or above 8 kHz, because below that
        /// Update_Attributes pins the value to 1.
        /// </summary>
        public bool Is_Clear_Periods_Editable
        {
            get
            {
                if (Enable)
                {
                    if (!Auto_Set)
                    {
                        return !Is_Low_Freq;
                    }
                }

                return false;
            }
        }

        #endregion

        /// <summary>
        /// Is the data contained within this config correct?
        /// </summary>
        public bool Is_Valid => Check(false).Num_Errors == 0;

        /// <summary>
        /// Outputs design data in a format PyDesign can understand.
        /// </summary>
        /// <param name="vars"></param>
        public void Write(PyCBProDictionary vars)
        {
            // Nothing is written for clocks without LOS support; each key carries the clock's
            // channel as a suffix.
            if (Clock.Supports_LOS)
            {
                vars.Set_Bit(string.Format("RESERVED_INXX_loss_enable{0}", Clock.Channel), Enable);
                // The adjusted-enable bit is cleared for ZDB clocks even when LOS is enabled.
                vars.Set_Bit(string.Format("RESERVED_INXX_loss_enable_adj{0}", Clock.Channel), Enable && !Clock.Is_ZDB);
                // Requires both LOS and the clock's STHO feature to be enabled.
                vars.Set_Bit(string.Format("RESERVED_INXX_sth_loss_enable{0}", Clock.Channel), Enable && Clock.STHO.Enable);

                vars.Set(string.Format("RESERVED_INXX_clear_cnt{0}", Clock.Channel),
                    Clear_Periods - 1
                );
                // Offsets are written as reciprocals: the default -0.5 becomes 1 / -0.5 = -2, and
                // the long default 0.5 becomes 2.
                vars.Set(string.Format("RESERVED_INXX_period_os{0}", Clock.Channel),
                    new RationalFraction(1) / Short_Period_Offset
                );
                vars.Set(string.Format("RESERVED_INXX_long_period_os{0}", Clock.Channel),
                    new RationalFraction(1) / Long_Period_Offset
                );
            }
        }

        /// <summary>
        /// Checks the data held by this object and returns a result.
        /// </summary>
        /// <param name="ignore_incomplete_data_entry"></param>
        /// <returns></returns>
        public DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            var result = new DesignCheckResult();

            return result;
        }

        /// <summary>
        /// Applies defaults: offsets go to -0.5 and 0.5 only when Auto_Set is on, while the clear
        /// count is reset whenever Auto_Set is on or the clock is low-frequency.
        /// </summary>
        private void Update_Attributes()
        {
            // E.g. a 5 kHz clock gives 1 even with Auto_Set off; a 10 MHz clock with Auto_Set on
            // gives 8.
            int clear_default = Is_Low_Freq ? 1 : 8;
            if (Auto_Set ||
                Is_Low_Freq)
            {
                Clear_Periods = clear_default;
            }

            if (Auto_Set)
            {
                Short_Period_Offset = new RationalFraction(-0.5);
                Long_Period_Offset = new RationalFraction(0.5);
            }
        }

        /// <summary>
        /// Unlike the STHO config, this does not re-run Update_Attributes, so the stored values
        /// stay as loaded.
        /// </summary>
        internal void Associate_With_Clock(Si55xxInputConfig clock)
        {
            Design = clock.Design;

            Clock = clock;
        }
    }
}
