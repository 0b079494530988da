/*
 * Models the design's fixed REF clock input. Its name, buffer mode, port ID and slot 3 (used for
 * the OOF and LOS indices and for the plan's P divider) are constants. The frequency comes from
 * the ClockFrequency base class. Fpfd and P read the current plan and yield null when no
 * error-free plan exists. The design link and the Helper are set by the design constructor,
 * Attach_Design or Post_Deserialize, and the PLL-assignment queries are forwarded to that Helper.
 * Write pushes the enable state, buffer mode, P divider and LOS setting to an EasyDUT, and many
 * interface members that don't apply to REF throw NotSupportedException.
 */
namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Device.Misc;
    using Com.ValmeRix.Timing.Device.Si538x.IO;
    using Com.ValmeRix.Timing.Misc;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Xml.Serialization;
    using ClockHelpers = global::A.ClockInputHelper;
    using FrequencyRangeList = global::A.FrequencyRangeList;
    using MultiLineText = global::A.MultiLineText;

    /// <summary>
    /// The configuration of REF
    /// </summary>
    [Serializable]
    public class Si538xRefConfig : ClockFrequency, ISi538xRefOrInputConfig, IDesignClockConfig, IPostDeserializeIndexedClock, ISi538xInputPortClock, ISi538xClockInputHelper
    {
        /// <summary>
        /// Stays null after the parameterless constructor, so the ISi538xClockInputHelper methods
        /// below need Attach_Design or Post_Deserialize to have run first, or they dereference
        /// null.
        /// </summary>
        private ClockHelpers Helper = null;

        #region Constructors (2)

        /// <summary>
        /// Constructs a new instance of the <see cref="Si538xRefConfig"/> class.
        /// </summary>
        public Si538xRefConfig()
        {
            
        }

        /// <summary>
        /// Constructs a new instance of the <see cref="Si538xRefConfig"/> class.
        /// </summary>
        /// <param name="design">The design this config is in.</param>
        public Si538xRefConfig(Si538xDesign design)
            : this()
        {
            this.Design = design;
            // The helper is built after Design is set, and it is given this object rather than the
            // design.
            this.Helper = new ClockHelpers(this);
            // The default of 12.8 MHz lies inside the 5 to 250 MHz in-spec range that
            // Frequency_Ranges reports.
            this.Frequency_Double = 12.8e6;
        }

        #endregion Constructors

        #region Properties (20)

        /// <summary>
        /// The input buffer mode (e.g., Differential, CMOS).
        /// </summary>
        public Si538xInputBufferMode Buffer_Mode
        {
            // Fixed, with no setter; Write sends this value to the device and Check reads it.
            get { return Si538xInputBufferMode.Differential; }
        }

        /// <summary>
        /// The name/label of this clock.
        /// </summary>
        public new string Name
        {
            // Hides the base Name with a constant. Code that reads Name through a ClockFrequency
            // reference gets the base value, while User_Name and Suffix below return this one.
            get { return "REF"; }
        }

        /// <summary>
        /// The design being configured.
        /// </summary>
        [XmlIgnore]
        public Si538xDesign Design { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </value>
        public bool Is_Valid { get { return this.Check(false).Num_Errors == 0; } }

        /// <summary>
        /// Port identifier
        /// </summary>
        public Si538xInputPortID Port_ID
        {
            get { return Si538xInputPortID.REF; }
        }

        /// <summary>
        /// The out-of-frequency monitor index.
        /// </summary>
        public int OOF_Index
        {
            // Slot 3 matches P[3], the LOS clock list entry used in Write, and
            // IClockIndexedConfig.Index, even though Supports_OOF reports false.
            get { return 3; }
        }

        /// <summary>
        /// The loss-of-signal prescaler/dividers index.
        /// </summary>
        public int LOS_Index
        {
            get { return 3; }
        }

        /// <summary>
        /// The phase-frequency detector frequency, if hardware divider registers are programmed.
        /// </summary>
        public RationalFraction Fpfd
        {
            get
            {
                // With no plan, or a plan that has errors, there is no P divider to divide by, so
                // null is returned, as the explicit P property also does.
                if (Design.Plan == null || Design.Plan.Has_Error)
                {
                    return null;
                }
                // The input frequency is divided by REF's P divider; for example, 12.8 MHz with
                // P[3] = 2 gives a 6.4 MHz PFD.
                return this.Frequency / Design.Plan.P[3];
            }
        }

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public Si538xInputPortType Port_Type
        {
            get
            {
                return Si538xInputPortType.REF;
            }
        }

        bool ISi538xInputPortClock.Is_CMOS_Only
        {
            get { return false; }
        }

        /// <summary>
        /// The configuration mode (Low-Level or Frequency Planner).
        /// </summary>
        public ClockConfigMode Mode
        {
            get
            {
                return ClockConfigMode.Frequency_Targeted;
            }
            // The assigned value is ignored. The setter throws only once a Design is attached, so
            // an assignment made before attachment is a silent no-op.
            set
            {
                if (this.Design != null)
                {
                    throw new Exception("The clock mode of REF cannot be set.");
                }
            }
        }

        /// <summary>
        /// Samples of valid frequency expressions
        /// </summary>
        public override IEnumerable<string> Frequency_Expression_Samples
        {
            get
            {
                // Sample strings offered as examples of accepted frequency expressions.
                yield return "FVCO/4";
                yield return "R0*100/156.25";
            }
        }

        #endregion Properties

        #region Explicitly Implemented Interface Properties (3)

        /// <summary>
        /// Returns the same object as Design.
        /// </summary>
        Si538xDesign ISi538xInputPortClock.Design2
        {
            get { return Design; }

        }

        #endregion Explicitly Implemented Interface Properties

        #region Methods (5)

        /// <summary>
        /// Writes settings to REF clock input registers to a CBPro EasyDUT.
        /// </summary>
        /// <param name="edut">The CBPro EasyDUT to write.</param>
        public void Write(Si538xEasyDUT edut)
        {
            // Slot 3 is REF's position in the EasyDUT input numbering, the same index used for P
            // and the LOS clocks.
            int index = 3;
            edut.Debug("Si538xRefConfig.Write");
            edut.Set_Input_Clock_State(index, Si538xEasyDUT.InputClockState.Enabled);
            edut.Set_Input_Buffer_Mode(index, Buffer_Mode);
            // Without a plan, only the enable state and buffer mode are written; the P divider and
            // LOS enable are skipped.
            if (Design.Plan != null)
            {
                edut.Set_Input_Other(index, true, Design.Plan.P[index], Design.Config.Monitor.LOS.Clocks[index].Enable);
            }
        }

        /// <summary>
        /// Gets the in-spec and out-of-spec frequency ranges for the reference clock.
        /// </summary>
        public override FrequencyRangeList Frequency_Ranges()
        {
            return FrequencyRangeList.Create(5e6, 250.0e6);
        }

        /// <summary>
        /// Checks this instance.
        /// </summary>
        /// <param name="ignore_incomplete_data_entry">if set to <c>true</c> [ignore_incomplete_data_entry].</param>
        public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            // The base frequency checks run first, and REF-specific errors are added to the same
            // result.
            DesignCheckResult ret = base.Check(ignore_incomplete_data_entry);
            
            if (Buffer_Mode == Si538xInputBufferMode.CMOS)
            {
                // The CMOS error is reported only when incomplete data entry is not being ignored.
                if (!ignore_incomplete_data_entry)
                {
                    ret.Add_Error(PlanCalc.Output_Out_Of_Range, "REF is currently set to CMOS input buffer mode, but Si5380 REF input is differential-only.");
                }
            }
            return ret;
        }

        /// <summary>
        /// Attaching a design also rebuilds the helper, so the PLL queries use the newly attached
        /// design.
        /// </summary>
        internal void Attach_Design(Si538xDesign design)
        {
            this.Design = design;
            this.Helper = new ClockHelpers(this);
        }

        #endregion

        #region ISi538xClockInputHelper

        /// <summary>
        /// These five methods forward to Helper unchanged.
        /// </summary>
        public Si538xClockInputPLLConfig PLL_Config(int pll_index)
        {
            return this.Helper.PLL_Config(pll_index);
        }

        public MultiLineText PLLs_Assigned_To_Names()
        {
            return this.Helper.PLLs_Assigned_To_Names();
        }

        public List<Si538xPLLConfig> PLLs_Assigned_To()
        {
            return this.Helper.PLLs_Assigned_To();
        }

        public Boolean Is_Assigned_To_PLL(Int32 pll_i)
        {
            return this.Helper.Is_Assigned_To_PLL(pll_i);
        }

        public Boolean Is_Assigned_To_PLL()
        {
            return this.Helper.Is_Assigned_To_PLL();
        }

        #endregion

        #region Explicitly Implemented Interface Methods (8)

        int IClockIndexedConfig.Index
        {
            get { return 3; }
        }

        string IClockIndexedConfig.User_Name
        {
            get { return this.Name;  }
        }

        string IClockConfig.Suffix
        {
            get { return this.Name; }
        }

        ClockConfigMeta IClockConfig.Meta
        {
            // A new ClockConfigMeta is built on every read.
            get { return new ClockConfigMeta(this); }
        }

        bool IClockConfig.Is_Enabled
        {
            get { return true; }
        }

        /// <summary>
        /// REF always takes part in the frequency plan but is left out of parent-list checks.
        /// </summary>
        bool IClockConfig.Include_In_Freq_Plan
        {
            get { return true; }
        }

        bool IClockConfig.Include_In_Parent_List_Checks
        {
            get { return false;  }
        }

        ClockType IClockConfig.Type
        {
            get { return ClockType.Reference; }
        }

        DesignCheckResult IClockConfig.Check_Frequency(bool ignore_incomplete_data_entry)
        {
            // Frequency checking for REF is the full Check.
            return Check(ignore_incomplete_data_entry);
        }

        string IClockConfig.ToStringWithLabel(RationalFraction.FormatMode mode, RationalFraction.HOL units_limit, int extra_sig_figs)
        {
            // These members do not apply to REF; any caller that goes through the interface must
            // avoid them or catch NotSupportedException.
            throw new NotSupportedException();
        }

        string IClockConfig.ToStringWithLabelCompact(RationalFraction.FormatMode mode, RationalFraction.HOL units_limit, int extra_sig_figs)
        {
            throw new NotSupportedException();
        }

        string IClockConfig.ToStringWithError()
        {
            throw new NotSupportedException();
        }

        void IClockConfig.Reidentify(string user_default_name, int Zero_Based_User_Index)
        {
            throw new NotSupportedException();
        }

        void IPostDeserializeIndexedClock.Post_Deserialize(ISingleDeviceDesign design, int Zero_Based_User_Index)
        {
            // The interface version throws, so reloading goes through the internal
            // Post_Deserialize(Si538xDesign) instead, which calls Attach_Design.
            throw new NotSupportedException();
        }

        RationalFraction ISi538xRefOrInputConfig.P
        {
            get
            {
                // The same null rule as Fpfd applies: no usable plan means no P value.
                if (Design.Plan == null || Design.Plan.Has_Error)
                {
                    return null;
                }
                return Design.Plan.P[3];
            }
        }

        bool ISi538xRefOrInputConfig.Supports_LOS
        {
            get
            {
                return true;
            }
        }

        bool ISi538xRefOrInputConfig.Supports_OOF
        {
            get
            {
                return false;
            }
        }

        bool ISi538xRefOrInputConfig.Supports_HSW
        {
            get
            {
                return false;
            }
        }

        bool ISi538xRefOrInputConfig.Has_Hardware_P_Divider
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Null because REF has no OOF monitor configuration.
        /// </summary>
        Si538xOOFConfig.InputConfig ISi538xRefOrInputConfig.OOF
        {
            get
            {
                return null;
            }
        }

        bool ISi538xRefOrInputConfig.Gapped_Clock
        {
            // REF always reports a gapped clock, and the value cannot be changed; setting it
            // throws.
            get
            {
                return true;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        bool ISi538xRefOrInputConfig.Is_Assigned_To_ZDB
        {
            get { return false; }
        }

        Nullable<Int32> IClockIndexedConfig.Alt_Plan_Number
        {
            // Alternate plan numbering is not supported for REF in either direction.
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        IClockIndexedConfig IClockIndexedConfig.Alt_Plan_Base_Clock
        {
            get { throw new NotSupportedException(); }
        }

        ISingleDeviceDesign IDesignClockConfig.Design
        {
            get { return Design; }
        }
        #endregion Explicitly Implemented Interface Methods

        // After reading from a file (Si538xDesign): the design attached again, as Attach_Design does.
        internal void Post_Deserialize(Si538xDesign design) { Attach_Design(design); }

		/// <summary>
		/// Plain-value shortcuts over Frequency_Double, Port_ID and the explicit Gapped_Clock
		/// member.
		/// </summary>
		public double Freq_Setting_Frequency => Frequency_Double;
		public Si538xInputPortID Input_Port_ID => Port_ID;
		public bool Uses_Gapped_Clock => ((ISi538xRefOrInputConfig)this).Gapped_Clock;
    }
}
