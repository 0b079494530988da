/*
 * Holds the loss-of-lock (LOL) settings for one PLL of an Si538x design and turns them into device
 * register settings. Values live in the base class's keyed store through Get/Set. Several setters,
 * plus design events for input-list changes and PLL bandwidth recalculation, call
 * Set_Auto_Set_Values; when auto-setting is on, it picks thresholds from Threshold_Values and may
 * derive the clear-timer enable and value. Write either disables LOL, takes a pre-B0 path
 * (Write_Rev_A) or takes a B0-or-later path (Write_B0B1, which uses Calc_LOL_Window and
 * Calc_Detection_Window). Design and Index must be set first, because most members dereference
 * Design.Config.PLLs[Index].
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    /// <summary>
    /// Each instance is tied to one PLL by Index within Design. The parameterless constructor
    /// leaves Design null until Post_Deserialize or Design_Replaced sets it.
    /// </summary>
    [Serializable]
    public class Si538xLOLConfig : Si538xNotifyPropertyChanged, IDesignCheck
    {
        /// <summary>
        /// With Design still null, the guarded setters below skip Set_Auto_Set_Values.
        /// New_Clear_Timer_Enable starts false. If the deserialized data leaves it false,
        /// Post_Deserialize on a B0-or-later die turns Clear_Timer_Enable off and then sets this
        /// flag true.
        /// </summary>
        public Si538xLOLConfig()
        {
            Auto_Set_Clear_Timer_Enable = false;
            New_Clear_Timer_Enable = false;
            Auto_Set_Clear_Timer_Value = true;
        }


        /// <summary>
        /// Design and Index are assigned before any setter runs, because Auto_Set_Thresholds calls
        /// Set_Auto_Set_Values whenever Design is non-null. The explicit call at the end recomputes
        /// once every flag has its value.
        /// </summary>
        public Si538xLOLConfig(Si538xDesign design, int pll_i)
        {
            Design = design;
            Index = pll_i;
            Auto_Set_Thresholds = true;
            Clear_Timer_Enable = true;
            New_Clear_Timer_Enable = true;
            Auto_Set_Clear_Timer_Enable = true;
            Auto_Set_Clear_Timer_Value = true;
            Set_Auto_Set_Values();
            subscribe_to_events();
        }


        public static string New_Clear_Timer_Enable_Key;
        /// <summary>
        /// Keys into the base class's property store; each property below reads and writes its
        /// value under one key.
        /// </summary>
        public static readonly string Set_Threshold_Key = "Set_Threshold";
        public static readonly string Clear_Threshold_Key = "Clear_Threshold";
        public static readonly string Timer_Enable_Key = "Timer_Enable";
        public static readonly string Auto_Set_Thresholds_Key = "Auto_Set_Thresholds";
        public static readonly string Relaxed_Auto_Set_Thresholds_Key = "Relaxed_Auto_Set_Thresholds";
        public static string Auto_Set_Clear_Timer_Enable_Key;
        public static string Auto_Set_Clear_Timer_Value_Key;
        public static string Clear_Timer_Value_Key;
        public static int LOL_Clear_Timer_Value_Decimal_Places;

        public double Set_Threshold
        {
            get { return (double)Get(Set_Threshold_Key); }
            set { Set(Set_Threshold_Key, value); }
        }

        public double Clear_Threshold
        {
            get { return (double)Get(Clear_Threshold_Key); }
            set
            {
                var changed = Set(Clear_Threshold_Key, value);
            }
        }

        /// <summary>
        /// Stored under Timer_Enable_Key. Both write paths pass it to Set_LOL_Timer_Enable.
        /// Set_Auto_Set_Values overwrites it when the die supports auto-setting and
        /// Auto_Set_Clear_Timer_Enable is on.
        /// </summary>
        public bool Clear_Timer_Enable
        {
            get { return (bool)Get(Timer_Enable_Key); }
            set { Set(Timer_Enable_Key, value); }
        }

        [XmlIgnore]
        public int Index { get; internal set; }

        /// <summary>
        /// Only Post_Deserialize reads this flag, to decide whether Clear_Timer_Enable is turned
        /// off once for a B0-or-later die.
        /// </summary>
        public bool New_Clear_Timer_Enable
        {
            get { return (bool)Get(New_Clear_Timer_Enable_Key); }
            set { Set(New_Clear_Timer_Enable_Key, value); }
        }

        public bool Auto_Set_Clear_Timer_Enable
        {
            get { return (bool)Get(Auto_Set_Clear_Timer_Enable_Key); }
            set
            {
                var changed = Set(Auto_Set_Clear_Timer_Enable_Key, value);
                // Skips recomputation while the design is constructing or deserializing, so
                // derived values are not computed from half-loaded state.
                if ((null != Design) && !Design.Is_Constructing_Or_Deserializing)
                {
                    Set_Auto_Set_Values();
                }
            }
        }

        public bool Supports_Auto_Set_Clear_Timer_Enable
        {
            // True only with a design whose write die revision is B0 or later; otherwise
            // Set_Auto_Set_Values leaves Clear_Timer_Enable as it is.
            get { return null != Design && Design.Die_Revision_For_Write >= Si538xDieRevision.B0; }
        }

        /// <summary>
        /// When true and Enable_Advanced_Wireless is on, Set_Auto_Set_Values derives
        /// Clear_Timer_Value. When false, Write_B0B1 converts the stored Clear_Timer_Value into
        /// TIMER_DIV256.
        /// </summary>
        public bool Auto_Set_Clear_Timer_Value
        {
            get { return (bool)Get(Auto_Set_Clear_Timer_Value_Key); }
            set
            {
                Set(Auto_Set_Clear_Timer_Value_Key, value);
                if ((null != Design) && !Design.Is_Constructing_Or_Deserializing)
                {
                    Set_Auto_Set_Values();
                }
            }
        }

        public RangeDouble Clear_Timer_Value_Range
        {
            get
            {
                // A new 0 to 50 range object is built on each read.
                return new TimeRangeDouble(0, 50);
            }            
        }

        /// <summary>
        /// The log line in Set_Auto_Set_Values prints this value in ms. Write_B0B1 uses it only in
        /// the advanced-wireless, manual-value case.
        /// </summary>
        public double Clear_Timer_Value
        {
            get
            {
                return (double)Get(Clear_Timer_Value_Key);
            }
            set
            {
                var changed = Set(Clear_Timer_Value_Key, value);
            }
        }

        public double Auto_Set_Clear_Timer_Enable_Bandwidth_Threshold
        {
            // Set_Auto_Set_Values enables the clear timer only when the PLL's Bandwidth_Actual is
            // below this. For example, 10 gives true and 100 gives false.
            get
            {
                return 40;
            }
        }

        public bool Auto_Set_Thresholds
        {
            get { return (bool)Get(Auto_Set_Thresholds_Key); }
            set
            {
                var auto_set_changed = Set(Auto_Set_Thresholds_Key, value);
                // Unlike the clear-timer flags, this setter has no constructing/deserializing
                // guard, so it recomputes whenever Design is set.
                if (null != Design)
                {
                    Set_Auto_Set_Values();
                }
            }
        }

        public bool Relaxed_Auto_Set_Thresholds
        {
            get { return (bool)Get(Relaxed_Auto_Set_Thresholds_Key); }
            // When true, each auto-set path that reads this flag moves the clear threshold one
            // step up the table (and the B0 set threshold with it).
            set
            {
                Set(Relaxed_Auto_Set_Thresholds_Key, value);
                if (null != Design)
                {
                    Set_Auto_Set_Values();
                }
            }
        }

        /// <summary>
        /// Eleven ascending values; a threshold's position in this table is the selector written to
        /// the device (see Threshold_Index). A new array is returned on each read.
        /// </summary>
        public double[] Threshold_Values
        {
            get
            {
                return new double[]
                {
                    0.1,
                    0.3,
                    1,
                    3,
                    10,
                    30,
                    100,
                    300,
                    1000,
                    3000,
                    10000,
                };
            }
        }

        public double[] Detection_Window_Values
        {
            get
            {
                return new double[]
                {
                    0.002,
                    0.006,
                    0.02,
                    0.06,
                    0.2,
                    0.6,
                    2,
                    6,
                    20,
                    60,
                    200,
                };
            }
        }

        [XmlIgnore]
        public Si538xPLLConfig PLL_Config
        {
            get
            {
                // Throws if Design is null; Index must be a valid position in Design.Config.PLLs.
                return Design.Config.PLLs[Index];
            }
        }

        /// <summary>The LOL view's description of this config: its PLL's name.</summary>
        public string Name => PLL_Config.Name;

        /// <summary>
        /// False only when the PLL is used, has neither a 1 Hz input nor free run, and a plan
        /// exists without errors. Every other case returns true.
        /// </summary>
        private bool Ignore_LOL
        {
            get
            {
                if (Design.Meta.Is_PLL_Used(Index))
                {
                    if (!((PLL_Config.Has_1Hz_Input) || (PLL_Config.Free_Run_Enable)))
                    {
                        if (null != Design.Plan)
                        {
                            return Design.Plan.Has_Error;
                        }
                    }
                }
                return true;
            }
        }

        public void Write(Si538xEasyDUT edut)
        {
            // A PLL that is not available writes nothing at all, not even the LOL-disabled
            // setting.
            if (!Design.Meta.Is_PLL_Available(Index))
                return;

            if (Ignore_LOL)
            {
                // Uses PLL_Config.Index here, while the other write paths use this object's Index.
                edut.Set_LOL_Disabled(PLL_Config.Index);
                return;
            }

            if (Design.Die_Revision_For_Write >= Si538xDieRevision.B0)
            {
                Write_B0B1(edut);
            }
            else
            {
                Write_Rev_A(edut);
            }
        }

        /// <summary>
        /// Adds no errors when Ignore_LOL is true; otherwise each failed rule adds one error, so at
        /// most three.
        /// </summary>
        public virtual DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            // Both thresholds must be in Threshold_Values, since the write looks each one up there.
            // Clear must be below Set, because the two thresholds form a hysteresis band.
            var rslt = new DesignCheckResult();
            if (!Ignore_LOL)
            {
                if (!Threshold_Values.Contains(Set_Threshold))
                {
                    rslt.Add_Error(PlanCalc.None, "Set Threshold must be one of: " + String.Join(", ", Threshold_Values.Select(e => e.ToString("0.0#")).ToArray()) + ".");
                }

                if (!Threshold_Values.Contains(Clear_Threshold))
                {
                    rslt.Add_Error(PlanCalc.None, "Clear Threshold must be one of: " + String.Join(", ", Threshold_Values.Select(e => e.ToString("0.0#")).ToArray()) + ".");
                }

                if (Set_Threshold > 0 && Clear_Threshold >= Set_Threshold)
                {
                    rslt.Add_Error(PlanCalc.None, "Clear Flag Threshold must be less than Set Flag Threshold.");
                }
            }
            
            return rslt;
        }

        /// <summary>
        /// Recomputes the derived values in order: clear-timer enable, then thresholds by chip and
        /// die revision, then the advanced-wireless clear-timer value.
        /// </summary>
        public void Set_Auto_Set_Values()
        {
            if (Supports_Auto_Set_Clear_Timer_Enable && Auto_Set_Clear_Timer_Enable)
            {
                // Runs before the early return below, so the clear timer is still forced off when
                // LOL is ignored.
                Clear_Timer_Enable = Ignore_LOL ? false : Design.Config.PLLs[Index].Bandwidth_Actual < Auto_Set_Clear_Timer_Enable_Bandwidth_Threshold;
            }

            // With manual thresholds or an ignored LOL, nothing below runs, including the
            // advanced-wireless timer value.
            if (!Auto_Set_Thresholds || Ignore_LOL)
                return;

            // Si5348 PLL index 1 always gets a fixed pair, 30 set and 3 clear, regardless of
            // relaxation or die revision.
            if (Design.Arch_ID == Si538xArchID.Si5348 && Index == 1)
            {
                Set_Threshold = 30;
                Clear_Threshold = 3;
            }
            else if (Design.Die_Revision_For_Write >= Si538xDieRevision.B0)
            {
                // Picks by table position. Normal gives clear index 2 (1) and set index 4 (10);
                // relaxed gives clear 3 (3) and set 5 (30).
                Clear_Threshold = Relaxed_Auto_Set_Thresholds ? Threshold_Values[3] : Threshold_Values[2];
                Set_Threshold = Relaxed_Auto_Set_Thresholds ? Threshold_Values[5] : Threshold_Values[4];
            }
            else
            {                
                // Pre-B0 path. Plan is non-null here, because Ignore_LOL was false. When a source
                // is absent, Double.MaxValue makes its term near zero.
                var fosc = 5e8;
                var input_similar_frequencies = Design.Meta.Gapped_Or_Frac_P_Clocks(Index);
                var any_input_similar_frequencies = input_similar_frequencies.Any();
                double max_input_frequency = any_input_similar_frequencies ? (double)input_similar_frequencies.Min(e => e.Frequency) : Double.MaxValue;
                double fpfd_max = Design.Plan.M_Outer[Index].IZ() ? (double)Design.Plan.Fdco[Index] : Double.MaxValue;
                // Example: smallest similar input 1e6 and no Fdco term gives 0.1 × 5e8/1e6 = 50.
                // The clear threshold is then 100 (index 6) and the set threshold is index 8,
                // 1000. Relaxed gives clear 300 and set 3000.
                var max_update_rate = 0.1 * Math.Max(fosc / max_input_frequency, fosc / fpfd_max);
                // If max_update_rate exceeds 10000, the filtered sequence is empty and Min throws
                // InvalidOperationException.
                Clear_Threshold = Threshold_Values.Where(e => e >= max_update_rate).Min();
                var index = Threshold_Index(Clear_Threshold);
                int thresholds = Threshold_Values.Length;
                if (Relaxed_Auto_Set_Thresholds && (index < thresholds - 1))
                {
                    ++index;
                    Clear_Threshold = Threshold_Values[index];
                }
                var set_index = index + 2;
                // Set sits two steps above clear, clamped to the last entry; a clear index of 9 or
                // 10 gives set 10000.
                Set_Threshold = set_index < Threshold_Values.Length ? Threshold_Values[set_index] : Threshold_Values.Last();
            }

            if (Design.Meta.Enable_Advanced_Wireless)
            {
                if (Auto_Set_Clear_Timer_Value)
                {
                    // Runs Write_B0B1 against a scratch Si538xEasyDUT with without_writing_itself
                    // true, so TIMER_DIV256 comes from tCRO rather than from the current
                    // Clear_Timer_Value.
                    var edut = new Si538xEasyDUT(Design);
                    try
                    {
                        Write_B0B1(edut, true); 
                        var hold_time_cycles = (int)edut.Get(Si5340Field.HOLD_TIME.ID + PLL_Config.ID).Value;
                        // Cycles × 64000 / 1.47456e10, rounded to 3 places; the factor is
                        // 1/230400, so 230400 cycles give 1.0. Write_B0B1's manual path multiplies
                        // by 230400, the inverse.
                        Clear_Timer_Value = Math.Round(hold_time_cycles * (64000 / 1.47456e10), 3);
                        EventLogger.Log("{0} LOL Clear Timer value: {1} ms", PLL_Config.User_Name, Clear_Timer_Value.Str());
                    }
                    catch (Exception e)
                    {
                        // Any failure only logs a warning and leaves Clear_Timer_Value unchanged.
                        EventLogger.Warning(e, "Part does not support Advanced Wireless");
                    }                 
                }
            }
        }
        /// <summary>
        /// Called from the design constructor, Post_Deserialize and Design_Replaced, each time
        /// adding handlers on the current Design.
        /// </summary>
        private void subscribe_to_events()
        {
            Design.Config.PropertyChanged += Config_PropertyChanged;
            Design.Config.PLLs.Foreach(e =>
            {
                subscribe_to_events(e);
            });
        }

        private void Config_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to the design's inputs list triggers a recompute; other config
            // property changes are ignored.
            if (e.PropertyName == DesignConfig<Si538xDesign, Si538xDesignClockInputConfigList, Si538xDesignClockOutputConfigList>.Inputs_Key)
            {
                Set_Auto_Set_Values();
            }
        }

        private void Bw_Recalculated(object sender, EventArgs e)
        {
            // Fires for any PLL's bandwidth recalculation, not only this PLL's, because a handler
            // is attached to every PLL.
            Set_Auto_Set_Values();
        }

        /// <summary>
        /// Matches by exact double equality and returns 0 to 10 as a byte. A value not in the table
        /// throws, so Write fails on thresholds that Check would report.
        /// </summary>
        private byte Threshold_Index(double value)
        {
            var ndx = Threshold_Values.IndexOf(e => e == value);
            if (ndx == -1)
            {
                throw new IndexOutOfRangeException(String.Format("LOS Event Value: {0} is out of range!", value));
            }
            return (byte)ndx;
        }

        /// <summary>
        /// Order matters: Design and Index come first so the setters below can reach the design.
        /// Setting Auto_Set_Thresholds repairs thresholds that are not in the table. Files of an
        /// older version get the clear timer enabled before the recompute.
        /// </summary>
        internal void Post_Deserialize(Si538xDesign design, int i)
        {
            Design = design;
            Index = i;
            subscribe_to_events();
            if (!(Threshold_Values.Contains(Clear_Threshold) && Threshold_Values.Contains(Set_Threshold)))
            {
                Auto_Set_Thresholds = true;
            }
            if (!Design.Is_Current_Version)
            {
                Clear_Timer_Enable = true;
            }
            Set_Auto_Set_Values();
            if (!New_Clear_Timer_Enable)
            {
                // One-time migration: a file without the new flag turns the clear timer off on
                // B0-or-later dies and then marks the flag, so later loads skip this.
                if (design.Die_Revision_For_Write >= Si538xDieRevision.B0)
                {
                    Clear_Timer_Enable = false;
                    New_Clear_Timer_Enable = true;
                }
            }
        }

        private void Write_Rev_A(Si538xEasyDUT edut)
        {
            // Uses the fastlock bandwidth coefficients when fastlock is enabled, else the nominal
            // ones.
            var bw = PLL_Config.Fastlock_Enable ? Design.Plan.Bandwidth_Fastlock[Index] : Design.Plan.Bandwidth_Nominal[Index];
            var fvco = (double)Design.Plan.Fvco;
            // Equals 0.1592 × 2^(NI − NF − 38) × fvco / 1000, since −14 − 24 = −38.
            var synth_pll_bandwidth = (0.1592 * Math.Pow(2, bw.Coeff.NI - 14 - bw.Coeff.NF - 24) * (fvco / 1000));
            // Example: a clear threshold of 1 gives 1e-6 / 250e-12 = 4000 and ln 4000 ≈ 8.29,
            // which is then divided by 6.28 and by the bandwidth.
            var tclr = Math.Log(Clear_Threshold / 1e6 / (250e-12)) / 6.28 / synth_pll_bandwidth;
		int[] window_list = {30, 28, 27, 25, 24, 22, 20, 18, 17, 15, 14};
    		double[] time_list = new double[window_list.Length];
    		for (int matrix = 0; matrix < window_list.Length; matrix++)
        		time_list[matrix] = 50.0 / fvco * Math.Pow(2, window_list[matrix]);
		int valwin_ndx = 0;
    		int detwin_ndx = 4;
    		// Starts at detection index 4 and walks to longer windows until time ≥ tclr. After
    		// index 0 it switches to validation multipliers 16, 128 and 1024 with shorter base
    		// windows. If every step is still short, it ends at valwin 3, detwin 0.
    		double time = time_list[detwin_ndx];
    		if (time < tclr)
    		{
        		detwin_ndx = 3;
        		time = time_list[detwin_ndx];
    		}
    		if (time < tclr)
    		{
        		detwin_ndx = 2;
        		time = time_list[detwin_ndx];
    		}
    		if (time < tclr)
    		{
        		detwin_ndx = 1;
        		time = time_list[detwin_ndx];
    		}
    		if (time < tclr)
    		{
        		detwin_ndx = 0;
        		time = time_list[detwin_ndx];
    		}
    		if (time < tclr)
    		{
        		valwin_ndx = 1;
        		detwin_ndx = 2;
        		time = time_list[detwin_ndx] * 16;
    		}
    		if (time < tclr)
    		{
        		detwin_ndx = 1;
        		time = time_list[detwin_ndx] * 16;
    		}
    		if (time < tclr)
    		{
        		detwin_ndx = 0;
        		time = time_list[detwin_ndx] * 16;
    		}
    		if (time < tclr)
    		{
        		valwin_ndx = 2;
        		detwin_ndx = 1;
        		time = time_list[detwin_ndx] * 128;
    		}
    		if (time < tclr)
    		{
        		detwin_ndx = 0;
        		time = time_list[detwin_ndx] * 128;
    		}
    		if (time < tclr)
    		{
        		valwin_ndx = 3;
        		detwin_ndx = 1;
        		time = time_list[detwin_ndx] * 1024;
    		}
    		if (time < tclr)
    		{
        		detwin_ndx = 0;
        		time = time_list[detwin_ndx] * 1024;
    		}

            var cfg = new Si538xEasyDUT.LOLConfig()
                          {
                              DETWIN_SEL = (byte)detwin_ndx,
                              VALWIN_SEL = (byte)valwin_ndx,
                              CLR_THR_SEL = Threshold_Index(Clear_Threshold),
                              SET_THR_SEL = Threshold_Index(Set_Threshold),
                              EN = true,
                          };
            edut.Set_Slow_LOL_Config(Index, cfg);

            // ceil(ln 200 / 6.28 / nominal actual bandwidth × fvco / 250), using the nominal
            // bandwidth even when fastlock is on.
            var captimer = Math.Ceiling(Math.Log(200) / 6.28 / Design.Plan.Bandwidth_Nominal[Index].Actual_Bandwidth * (double)Design.Plan.Fvco / 250);
            // Caps at 2^35 − 1, the largest 35-bit value, before the UInt64 cast.
            captimer = Math.Min(captimer, Math.Pow(2, 35) - 1);
            edut.Set_LOL_Timer(Index, (UInt64)captimer);
            edut.Set_LOL_Timer_Enable(Index, Clear_Timer_Enable);
        }

        /// <summary>
        /// Builds the B0-or-later slow, fast and timer settings from the plan and writes them into
        /// edut. without_writing_itself only forces TIMER_DIV256 to come from tCRO.
        /// </summary>
        private void Write_B0B1(Si538xEasyDUT edut, bool without_writing_itself = false)
        {

            // MD[i] = 2^(20 − k): 0.0625, 0.25, 1, 4, 8, 32, 64, 256, 1024, 4096, 8192, indexed by
            // the clear threshold index.
            var MD = new[] { 24, 22, 20, 18, 17, 15, 14, 12, 10, 8, 7 }.Select(e => Math.Pow(2, 20) / Math.Pow(2, e)).ToArray();


            var fast_lock_bw = Design.Plan.Bandwidth_Fastlock[Index];
            var nom_lock_bw = Design.Plan.Bandwidth_Nominal[Index];
            // Without fastlock, the fastlock bandwidth is the nominal one, so both derived
            // bandwidths below agree.
            if (!Design.Config.PLLs[Index].Fastlock_Enable) { fast_lock_bw = nom_lock_bw; }
            var HO_bw = Design.Plan.Bandwidth_Holdover[Index];

            var fvco = (double)Design.Plan.Fvco;
            var fpfd = (double)Design.Plan.Fpfd[Index];
            var fdco = (double)Design.Plan.Fdco[Index];

            double fin;
            int INPUT_FRACT_PRESENT;
            // Si5348 PLL index 1 takes the reference frequency; other PLLs take the lowest
            // assigned input frequency. With no assigned inputs, Min throws
            // InvalidOperationException.
            if ((Design.Arch_ID == Si538xArchID.Si5348) && (PLL_Config.Index == 1))
            {
                fin = Design.Config.Ref.Frequency_Double;
                INPUT_FRACT_PRESENT = Design.Plan.P[3].IZ() ? 1 : 0;
            }
            else
            {
                var inputs = Design.Meta.Assigned_Inputs(Index, true);
                fin = inputs.Min(e => e.Frequency_Double);
                INPUT_FRACT_PRESENT = inputs.Where(e => e.Gapped_Clock || (e.P != null && e.P.IZ())).Any() ? 1 : 0;
            }

            
            var p = Design.Plan.M_Outer[Index].IZ() ? 1 : 0;

            var SLW_CLR = Threshold_Index(Clear_Threshold);
            var SLW_SET = Threshold_Index(Set_Threshold);

            // Fast thresholds sit 4 and 6 steps above the slow clear, capped at index 10. Example:
            // SLW_CLR 2 gives FST_CLR 6 (100) and FST_SET 8 (1000).
            var FST_CLR = (byte)Math.Min(SLW_CLR + 4, Threshold_Values.Length - 1);
            var FST_SET = (byte)Math.Min(FST_CLR + 2, Threshold_Values.Length - 1);

            var cpufl_pll_bandwidth = 0.1592 * Math.Pow(2, fast_lock_bw.Coeff.NI - 14 - fast_lock_bw.Coeff.NF - 24) * (fvco / 1000);
            var cpuho_pll_bandwidth = 0.1592 * Math.Pow(2, HO_bw.Coeff.NI - 14 - HO_bw.Coeff.NF - 24) * (fvco / 1000);

            var phdet_bandwidth = Math.Min((0.1592356687898089 / cpufl_pll_bandwidth), 1000);

            // Each term counts only when its flag is 1, and the result is never below 1, so
            // Calc_LOL_Window never divides by zero.
            var min_time_constant = Math.Max(Math.Max((7e8) * INPUT_FRACT_PRESENT / fin, (7e8) * p / fdco), 1);


            var SLW_LOL_DETWIN = Calc_LOL_Window(SLW_CLR, min_time_constant, phdet_bandwidth, fvco);
            byte SLW_LOL_VALWIN_SELX, SLW_LOL_VALWIN_SEL;

            // Valwin_Sel codes 4 to 7 are split into an extension bit and a low code. For example,
            // 6 gives SELX 1 and SEL 2, while 0 to 3 pass through with SELX 0.
            if (SLW_LOL_DETWIN.Valwin_Sel >= 4)
            {
                SLW_LOL_VALWIN_SELX = 1;
                SLW_LOL_VALWIN_SEL = (byte)(SLW_LOL_DETWIN.Valwin_Sel - 4);
            }
            else
            {
                SLW_LOL_VALWIN_SELX = 0;
                SLW_LOL_VALWIN_SEL = (byte)SLW_LOL_DETWIN.Valwin_Sel;
            }

            // Bandwidth 0 makes tRST 0, so the fast window keeps the detection index unchanged
            // with valwin 0 and multiplier 1.
            var FST_LOL_DETWIN = Calc_LOL_Window(FST_CLR, min_time_constant, 0, fvco);

            var LOS_TIME_SEL = 0;
            var TMD = new[] { 1.7, 0.11, 0.0067, 0.00042 };
            // Chooses the highest index whose TMD entry is at least 3/fpfd. Example: fpfd 1e6
            // gives 3e-6, so 3. fpfd 1000 gives 0.003, so 2, since 0.0067 ≥ 0.003.
            if (TMD[3] >= (3 / fpfd)) LOS_TIME_SEL = 3;
            else if (TMD[2] >= (3 / fpfd)) LOS_TIME_SEL = 2;
            else if (TMD[1] >= (3 / fpfd)) LOS_TIME_SEL = 1;
            else LOS_TIME_SEL = 0;

            var TLt = 1.1 * (SLW_LOL_DETWIN.Detwin_Time + SLW_LOL_DETWIN.Window_Time);
            // The floor of the time in units of 250/fvco × 4096, capped at 2^20 − 1; the same
            // scaling is used for NBW_TIMER_DIV4K below.
            var FST_TIMER_DIV4K = (int)Math.Min(Math.Pow(2, 20) - 1, Math.Floor(TLt / (250 / fvco * 4096)));

            var ThD = 3 * SLW_LOL_DETWIN.Window_Time;
            var NBW_TIMER_DIV4K = (int)Math.Min(Math.Pow(2, 20) - 1, Math.Floor(ThD / (250 / fvco * 4096)));

            var max_LOS_time = MD[SLW_CLR];
            // Example: SLW_CLR 2 gives MD 1 and ln(1 / 0.5e-3) = ln 2000 ≈ 7.6, then / 6.28 /
            // bandwidth minus the slow window time. Negative results clamp to 0.
            var min_LOL_time = Math.Max(0, Math.Log(max_LOS_time / 0.5E-3) / 6.28 / cpufl_pll_bandwidth - (SLW_LOL_DETWIN.Window_Time));

            var INT_TIMER_DV256 = (int)Math.Min(Math.Pow(2, 29) - 1, Math.Floor(min_LOL_time / (250 / fvco * 256)));
            var tCRO = min_LOL_time + 0.1592356687898089 / nom_lock_bw.Actual_Bandwidth;

            double timer_div256;
            // The stored value is used only for advanced wireless, a manual value and a real
            // write; floor(value × 230400) cycles.
            if (Design.Meta.Enable_Advanced_Wireless && !Auto_Set_Clear_Timer_Value && !without_writing_itself)
            {
                timer_div256 = Math.Floor(Clear_Timer_Value * 1.47456e10 / 64000);
            }
            else
            {
                timer_div256 = Math.Floor(tCRO / (250 / fvco * 256));
            }
            // Clamps to 0 to 2^29 − 1, so a negative manual value writes 0.
            var TIMER_DIV256 = (int)Math.Max(0, Math.Min(Math.Pow(2, 29) - 1, timer_div256));
            var INT_TIMER_SEL = Design.Meta.Supports_IO_Delay && PLL_Config.IO_Delay_Enable ? 1 : 0;
            var log_dec = Math.Floor(Math.Log10(cpufl_pll_bandwidth / cpuho_pll_bandwidth) / Math.Log10(2));
            // log_dec = floor(log2(fastlock / holdover bandwidth)). Example: a ratio of 4 gives 8
            // + 2 = 10; with IO delay that becomes 17, clamped to 15.
            var INT_TIMER_SCL = (int)Math.Max(0, Math.Min(15, 8 + log_dec + 7 * INT_TIMER_SEL));

            // Final Configuration            
            var cfg = new Si538xEasyDUT.LOLConfigRevB0
            {
                ST_TIMER_EN = true,
                NBW_AFT_CLKSW = true,
                INT_TIMER_EN = true,
                SLW_EN = true,
                SLW_VALWIN_SELX = SLW_LOL_VALWIN_SELX,
                SLW_VALWIN_SEL = SLW_LOL_VALWIN_SEL,
                SLW_DETWIN_SEL = SLW_LOL_DETWIN.Detwin_Sel,
                SLW_SET_THR_SEL = SLW_SET,
                SLW_CLR_THR_SEL = SLW_CLR,

                FST_EN = true,
                FST_VALWIN_SEL = 0,
                FST_DETWIN_SEL = (byte)FST_LOL_DETWIN.Detwin_Sel,
                FST_SET_THR_SEL = FST_SET,
                FST_CLR_THR_SEL = FST_CLR,

                LOS_TIME_SEL = (byte)LOS_TIME_SEL,
                ST_TIMER_DIV4K = (UInt32)FST_TIMER_DIV4K,
                NBW_TIMER_DIV4K = (UInt32)NBW_TIMER_DIV4K,
                INT_TIMER_DV256 = (UInt32)INT_TIMER_DV256,
                INT_TIMER_SCL = (byte)INT_TIMER_SCL,
                TIMER_DIV256 = (UInt32)TIMER_DIV256
            };
            edut.Set_LOL_Config(Index, cfg);
            edut.Set_LOL_Timer_Enable(Index, Clear_Timer_Enable);
            // LOL_SEL_RAW is cleared after the LOL config and timer-enable writes.
            edut.Set(Si5380Field.LOL_SEL_RAW, 0ul);
        }



        /// <summary>
        /// Result of Calc_LOL_Window. Valwin_Sel is a code from 0 to 7, not in multiplier order.
        /// Window_Time is Detwin_Time times that code's multiplier.
        /// </summary>
        private class LOLWindow
        {
            public byte Valwin_Sel;
            public byte Detwin_Sel;
            public double Detwin_Time;
            public double Window_Time;
        }


        /// <summary>
        /// Picks a detection window from the clear threshold, then lengthens it until
        /// ceil(bandwidth / window time) ≤ 32 or index 0 is reached, and maps that count to a
        /// validation code and multiplier.
        /// </summary>
        private LOLWindow Calc_LOL_Window(int clr, double min_tclr, double bandwidth, double fvco)
        {


            // Same 2^(20 − k) table as in Write_B0B1, indexed by the clear threshold index.
            var MD = new[] { 24, 22, 20, 18, 17, 15, 14, 12, 10, 8, 7 }.Select(e => Math.Pow(2, 20) / Math.Pow(2, e)).ToArray();



            var fref_valwins = new[] { 30, 28, 27, 25, 24, 22, 20, 18, 17, 15, 14 }.Select(e => 50 / fvco * Math.Pow(2, e)).ToArray();

            // Example: clr 2 gives MD 1; with min_tclr 1, tOST = 1, which Calc_Detection_Window
            // maps to index 6.
            var tOST = MD[clr] / min_tclr;
            var valwin = Calc_Detection_Window(tOST, fvco);
            var valwin_tmr = valwin.Index;
            var TRST = valwin.Time;

            var tRST = Math.Ceiling(bandwidth / TRST);
            // Lower indexes have longer times, so each step lowers tRST. tRST stays above 32 only
            // if index 0 is reached first.
            while ((tRST > 32) && valwin_tmr > 0)
            {
                --valwin_tmr;
                TRST = fref_valwins[valwin_tmr];
                tRST = Math.Ceiling(bandwidth / TRST);
            }
            var ret = new LOLWindow();
            ret.Detwin_Sel = (byte)valwin_tmr;
            ret.Detwin_Time = TRST;
            var multiplier = 1;
            // Counts round up to the next multiplier. For example, tRST 3 gives code 5 with ×4,
            // and tRST 20 gives code 7 with ×32.
            if (tRST <= 1) {
                ret.Valwin_Sel = 0;
                multiplier = 1;
            }
            else if (tRST <= 2) {
                ret.Valwin_Sel = 4;
                multiplier = 2;
            }
            else if (tRST <= 4){
                ret.Valwin_Sel = 5;
                multiplier = 4;
            }
            else if (tRST <= 8) {
                ret.Valwin_Sel = 6;
                multiplier = 8;
            }
            else if (tRST <= 16) {
                ret.Valwin_Sel = 1;
                multiplier = 16;
            }
            else if (tRST <= 32) {
                ret.Valwin_Sel = 7;
                multiplier = 32;
            }
            else if (tRST <= 128) {
                ret.Valwin_Sel = 2;
                multiplier = 128;
            }
            else {
                ret.Valwin_Sel = 3;
                multiplier = 1024;
            }
            ret.Window_Time = ret.Detwin_Time * multiplier;
            return ret;

        }

        /// <summary>
        /// A detection window's position in the fref_valwins table and its length in time.
        /// </summary>
        private class DetectionWindow
        {
            public double Time;
            public int Index;
        }

        private DetectionWindow Calc_Detection_Window(double tOST, double fvco)
        {


            // Thresholds 2^(20 − k): about 0.000977, 2^-8, 2^-7, 2^-5, 0.0625, 0.25, 1, 4, 8, 32
            // and 64, in ascending order.
            var MD = new[] { 30, 28, 27, 25, 24, 22, 20, 18, 17, 15, 14 }.Select(e => Math.Pow(2, 20) / Math.Pow(2, e)).ToArray();

            var fref_valwins = new[] { 30, 28, 27, 25, 24, 22, 20, 18, 17, 15, 14 }.Select(e => 50 / fvco * Math.Pow(2, e)).ToArray();

            var ret = new DetectionWindow();
            // Takes the first index whose MD bound is at least tOST, and index 10 beyond the last
            // bound. Example: tOST 1 gives index 6, with time 50/fvco × 2^20.
            if (tOST <= MD[0]) { ret.Index = 0; ret.Time = fref_valwins[0]; }
            else if (tOST <= MD[1]) { ret.Index = 1; ret.Time = fref_valwins[1]; }
            else if (tOST <= MD[2]) { ret.Index = 2; ret.Time = fref_valwins[2]; }
            else if (tOST <= MD[3]) { ret.Index = 3; ret.Time = fref_valwins[3]; }
            else if (tOST <= MD[4]) { ret.Index = 4; ret.Time = fref_valwins[4]; }
            else if (tOST <= MD[5]) { ret.Index = 5; ret.Time = fref_valwins[5]; }
            else if (tOST <= MD[6]) { ret.Index = 6; ret.Time = fref_valwins[6]; }
            else if (tOST <= MD[7]) { ret.Index = 7; ret.Time = fref_valwins[7]; }
            else if (tOST <= MD[8]) { ret.Index = 8; ret.Time = fref_valwins[8]; }
            else if (tOST <= MD[9]) { ret.Index = 9; ret.Time = fref_valwins[9]; }
            else { ret.Index = 10; ret.Time = fref_valwins[10]; }

            return ret;

        }


        private void subscribe_to_events(Si538xPLLConfig obj)
        {
            // Any recalculation on this PLL reruns Set_Auto_Set_Values through Bw_Recalculated.
            obj.BandwidthRecalculated += Bw_Recalculated;
        }

        /// <summary>Moved to another design (the LOL list's Design_Replaced): its design and index, with its events on the new design.</summary>
        internal void Design_Replaced(Si538xDesign new_design, int i)
        {
            Design = new_design;
            Index = i;
            // Unlike Post_Deserialize, this does not rerun Set_Auto_Set_Values or repair
            // thresholds.
            subscribe_to_events();
        }


    }

}
