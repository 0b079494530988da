namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Device.Si538x.Misc;
    using Com.ValmeRix.Timing.Device.Si538x.Data;
    using System;
    using System.Linq;
    using System.Xml.Serialization;

    /// <summary>
    /// Indicates the priority mode and output selection of the frequency plan (e.g., which output's jitter/spur to prioritize).
    /// </summary>
    [Serializable]
    public class Si538xPlannerPriority : Si538xNotifyPropertyChanged
    {
        public static string Mode_Key;
        public static string Prioritized_Output_Name_Key;

        #region Constructors

        /// <summary>
        ///  Do not use ... just for serialization...
        /// </summary>
        public Si538xPlannerPriority() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Si538xPlannerPriority"/> class.
        /// </summary>
        /// <param name="design">The design.</param>
        public Si538xPlannerPriority(Si538xDesign design)
        {
            this.Design = design;
        }

        #endregion

        #region Properties

        public ModeID? Fixed_Mode
        {
            get
            {
                // PiCal inner-loop calibration forces MaxIntegerNOutputs regardless of the stored
                // mode.
                if (Design.Meta.Inner_Loop_Cal == InnerLoopCalibration.PiCal)
                {
                    return ModeID.MaxIntegerNOutputs;
                }
                // With the N-divider DCO scheme and DCO enabled, LowestMaxSpurs is forced.
                if (Design.Meta.DCO_Scheme == Si538xDCOScheme.N)
                {
                    if (Design.Meta.Is_DCO_Enabled())
                    {
                        return ModeID.LowestMaxSpurs;
                    }
                }
                return null;
            }
        }

        public bool Use_Fixed_Mode
        {
            get
            {
                return Fixed_Mode != null;
            }
        }

        /// <summary>
        /// The priority mode.
        /// </summary>
        public ModeID Mode
        {
            get
            {
                // A fixed mode overrides the stored value; a set is still stored but Mode reads
                // back the fixed one while Fixed_Mode applies.
                if(Fixed_Mode != null)
                {
                    return (ModeID)Fixed_Mode;
                }
                return SLZ<ModeID>("Mode");
            }
            set 
            {
                // The design is notified only when the stored value actually changes.
                if (TLZ("Mode", value))
                {
                    if (Design != null)
                    {
                        Design.OnFreqPlanNeedsCalc("Si538xPlannerPriority.Mode");
                    }
                }
            }
        }

        /// <summary>
        /// The name of the prioritized output (used when LowestJitterOutput or LowestSpurOutput is selected).
        /// </summary>
        public string Prioritized_Output_Name
        {
            get
            {
                return SLZ<string>("Prioritized_Output_Name");
            }
            set 
            {
                if (TLZ("Prioritized_Output_Name", value))
                {
                    if (Design != null)
                    {
                        // The output name affects the plan only in the two per-output modes, so
                        // other modes skip the notification.
                        if (this.Mode == ModeID.LowestSpurOutput || this.Mode == ModeID.LowestJitterOutput)
                        {
                            Design.OnFreqPlanNeedsCalc("Si538xPlannerPriority.Prioritized_Output_Name");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The name of the output that the planner priority view's clock choices set (its affinity and hitless switch modes).
        /// </summary>
        public string Clock_Affinity
        {
            get
            {
                return SLZ<string>("Clock_Affinity");
            }
            set
            {
                if (TLZ("Clock_Affinity", value))
                {
                    if (Design != null)
                    {
                        Design.OnFreqPlanNeedsCalc("Si538xPlannerPriority.Clock_Affinity");
                    }
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </value>
        public bool Is_Valid
        {
            get
            {
                // Validity uses the strict check, so an unset prioritized output counts as
                // invalid.
                return Check(false).Num_Errors == 0;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Checks this instance.
        /// </summary>
        /// <param name="ignore_incomplete_data_entry">if set to <c>true</c> [ignore_incomplete_data_entry].</param>
        public DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {

            var ret = new DesignCheckResult();
            // The empty-name check is skipped when incomplete entry is ignored, but the
            // output-membership check still runs; an empty name then fails because no output
            // matches.
            if (ignore_incomplete_data_entry == false)
            {
                if (this.Mode == ModeID.LowestJitterOutput)
                {
                    if (string.IsNullOrEmpty(this.Prioritized_Output_Name))
                    {
                        ret.Add_Error(PlanCalc.Not_Planned, "In LowestJitter mode, you must prioritize spur/jitter for a specific output.");
                        // Each check returns on its first error, so at most one error is reported.
                        return ret;
                    }
                }
            }

            if (Mode == ModeID.LowestJitterOutput)
            {
                // The prioritized output must exist by name and be included in the frequency plan.
                if (!Design.Config.Outputs.Items.Where(zxc => zxc.Name == Prioritized_Output_Name && zxc.Include_In_Freq_Plan).Any())
                {
                    ret.Add_Error(PlanCalc.Not_Planned, "Cannot prioritize output {0}, as it is not used by plan.", Prioritized_Output_Name);
                    return ret;
                }
            }

            if (ignore_incomplete_data_entry == false)
            {
                if (this.Mode == ModeID.LowestSpurOutput)
                {
                    if (string.IsNullOrEmpty(this.Prioritized_Output_Name))
                    {
                        ret.Add_Error(PlanCalc.Not_Planned, "In LowestSpur mode, you must prioritize spur/jitter for a specific output.");
                        return ret;
                    }
                }
            }
            if (this.Mode == ModeID.LowestSpurOutput)
            {
                if (!Design.Config.Outputs.Items.Where(zxc => zxc.Name == Prioritized_Output_Name && zxc.Include_In_Freq_Plan).Any())
                {
                    ret.Add_Error(PlanCalc.Not_Planned, "Cannot prioritize output {0}, as it is not used by plan.", Prioritized_Output_Name);
                }
            }
            return ret;
        }

        internal void Attach_Design(Si538xDesign design)
        {
            this.Design = design;
        }

        #endregion

        /// <summary>
        /// Modes for the prioritization of the frequency plan
        /// </summary>
        [Serializable]
        [XmlType("Si538xPlannerPriorityModeID")]
        public enum ModeID
        {
            /// <summary>
            /// Maximize R, maximize O, maximize Per Output Jitter, then N in eqaual amounts across NCOs
            /// Then Minimize Phase Adjust
            /// </summary>
            MaxIntegerNOutputs = 0,

            /// <summary>
            /// Prioritize minimizing the jitter of the specified priority output
            /// </summary>
            LowestJitterOutput = 1,

            /// <summary>
            ///     Lower Max Spurs with maximal N dividers , and use Output adjustments to 'not make mistakes', just backwards (wasted nco for max spurs, N in output ok)...
            /// </summary>
            LowestMaxSpurs = 2,

            /// <summary>
            /// Prioritize minimizing the spur level of the specified priority output
            /// </summary>
            LowestSpurOutput = 3,
            // The planner priority view's modes: values of their own
            PrioritizeBothAffinityAndHitlessSwitch = 4,
            PrioritizeAffinity,
            PrioritizeHitlessSwitch,
            Custom,
        }
    }
}
