namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
    using Com.ValmeRix.Timing.Misc;
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Xml.Serialization;

    /// <summary>
    ///  Single N divider delay
    /// </summary>
    [Serializable]
    public class Si538xPhaseDelayForDivider : NotifyPropertyChanged
    {
        public static readonly string Delay_Time_Goal_Key = "Delay_Time_Goal";

        private int Ignore_Edit;

        #region Constructors

#pragma warning disable 1591

        public Si538xPhaseDelayForDivider()
        {
            // The goal starts at zero so Encode always has a value to round.
            this.Delay_Time_Goal = new RationalFraction(0);
        }

#pragma warning restore 1591

        #endregion

        #region Properties

        /// <summary>
        ///    Returns the if design has high res phase delay otherwise false
        /// </summary>
        public bool High_Resolution_Delay
        {
            get
            {
                // High resolution requires device support, a valid plan, and a used divider that
                // is not in low-jitter mode; any other case reports false.
                if (!Design.Meta.Supports_High_Resolution_Phase_Delay)
                {
                    return false;
                }

                if (Design.Plan == null) { return false; }
                if (Design.Plan.Has_Error) { return false; }

                // Index must be a valid N divider slot of the plan; the getter does not check the
                // range.
                var divider = Design.Plan.N[Index];

                if (divider != null)
                    if (divider.Is_Used)
                        return !(divider.Is_Low_Jitter);

                return false;
            }
        }

        /// <summary>
        /// The design being configured.
        /// </summary>
        [XmlIgnore]
        public Si538xDesign Design { get; internal set; }

        /// <summary>
        ///  The actual N divider index (0 to 8)
        /// </summary>
        [XmlIgnore]
        public int Index { get; internal set; }

        /// <summary>
        /// The phase-delay goal (in seconds) of this NCLK divider.
        /// </summary>
        public RationalFraction Delay_Time_Goal
        {
            get { return this.SLZ<RationalFraction>(Delay_Time_Goal_Key); }
            set { this.TLZ(Delay_Time_Goal_Key, value); }
        }

        /// <summary>
        /// The actual phase-delay (in seconds) of this NCLK divider.
        /// </summary>
        public RationalFraction Delay_Time_Actual
        {
            get
            {
                if (this.Design.Has_Plan)
                {
                    // Decimal is in 1/256 VCO periods, so dividing by Fvco gives the delay after
                    // clamping and rounding, not the raw goal.
                    return Encode().Decimal / this.Design.Plan.Fvco;
                }
                return null;
            }
        }

        /// <summary>
        /// Formatted Delay_Time_Actual to display in MANUAL register editor
        /// 
        /// Would round much differently due to high_resolution stuff
        /// Under new fomratting (common function) it needs to be special cased, because  it uses rounding modes  and like 3 sig figs
        /// 
        /// </summary>
        public string Delay_Time_Actual_Formatted
        {
            get
            {
                if (RationalFraction.IsNull(Delay_Time_Actual))
                {
                    return "";
                }

                // Devices that support high-resolution delay show one extra significant figure.
                var sig_figs = Design.Meta.Supports_High_Resolution_Phase_Delay ? 3 : 2;
                var s = ((double)Delay_Time_Actual).EngineeringFormat(sig_figs);
                return s;
            }
        }

        /// <summary>
        /// The maximum phase-delay (in seconds) of this NCLK divider.
        /// </summary>
        public RationalFraction Max_Delay
        {
            get
            {
                if (this.Design.Has_Plan)
                {
                    // These limits use the signed 8-bit range of whole VCO periods, matching the
                    // clamp in DelayValue of -32768..32767 in 1/256 steps.
                    return (RationalFraction)BitRange.Max_Signed(8) / this.Design.Plan.Fvco;
                }
                return null;
            }
        }

        /// <summary>
        /// The minimum phase-delay (in seconds) of this NCLK divider.
        /// </summary>
        public RationalFraction Min_Delay
        {
            get
            {
                if (this.Design.Has_Plan)
                {
                    return (RationalFraction)BitRange.Min_Signed(8) / this.Design.Plan.Fvco;
                }
                return null;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        ///  Returns a an encoded delay value
        /// </summary>
        public DelayValue Encode()
        {
            var designinternal = new DelayValue(this.Design, Index, Delay_Time_Goal);
            return designinternal;
        }

        /// <summary>
        /// A value of a phase-delay register
        /// </summary>
        public class DelayValue
        {
            /// <summary>
            /// The register unsigned decimal value, in the range [0, 65535].
            /// </summary>
            public readonly RationalFraction Decimal;
            /// <summary>
            /// The register unsigned short value, in the range [0, 65535].
            /// </summary>
            public readonly ushort Register;
            /// <summary>
            /// Makes a DelayValue that is nearest to the desired delay.
            /// </summary>
            public DelayValue(Si538xDesign design, int index,  RationalFraction desired_delay)
            {
                if (design == null ||
                    design.Plan == null ||
                    design.Plan.Has_Error)
                {
                    Register = (ushort)0;
                    Decimal = (RationalFraction)0;
                }
                else
                {
                    // Honestly.. Double seems good enough... (and is faster)
                    var final_result = ((double)(desired_delay * 256 * design.Plan.Fvco)).RoundedToNearestInteger();

                    // Clamped to the signed 16-bit range so the cast to ushort below stores the
                    // two's-complement pattern; for example -256 is stored as 65280.
                    final_result = ExtraExtensionsMethods.Clamp<double>(-32768, (double)final_result, 32767);

                    var divider = design.Plan.N[index];

                    if (divider != null)
                    {
                        if (divider.Is_Used)
                        {
                            // A used divider in low-jitter mode rounds to whole VCO periods
                            // (multiples of 256), so only high-resolution dividers keep the
                            // fractional 1/256 steps.
                            if (divider.Is_Low_Jitter)
                                final_result = final_result.NRoundedToNearest(256);

                        }
                    }
                    // The cast reinterprets a negative result as its unsigned bit pattern, while
                    // Decimal keeps the signed count of 1/256 periods.
                    Register = (ushort)(int)(final_result);
                    Decimal = new RationalFraction(final_result, 256);
                }
            }
        }

        #endregion

        /// <summary>
        /// The delay goal as the register holds it: whole 256ths of the VCO period (I), and the
        /// fractional remainder (N), which the register has none of.
        /// </summary>
        public int Phase_Delay_I => (short)new DelayValue(Design, Index, Delay_Time_Goal ?? (RationalFraction)0).Register;
        public int Phase_Delay_N => 0;
    }
}
