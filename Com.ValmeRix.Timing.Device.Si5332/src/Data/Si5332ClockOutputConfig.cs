/*
 * Holds one Si5332 output clock's settings in the base class's keyed value store, and decides from
 * them whether the output joins frequency planning, what frequencies it may take, and how it is
 * checked and written to the device. Building it with a design picks the input source and format
 * from the design's metadata, creates the companion FSel clock and subscribes to planner config
 * changes. The parameterless path skips that setup, and Post_Deserialize relinks the FSel clock
 * and subscribes once the design is set. Buffered outputs report the reference clock frequency.
 * Only PLL-fed outputs get frequency checks, and those checks include the FSel clock when it is
 * enabled.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using Free.Misc;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using static Com.ValmeRix.Timing.Device.Data.Crosstalk;
using Com.ValmeRix.Timing.Device.Si5332.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using RangesDouble = A.FrequencyRangeList;
using VTAttribute = global::A.VTAttribute;

namespace Com.ValmeRix.Timing.Device.Si5332.Data {
    /// <summary>
    /// Each setting is stored under one of the string keys below; the property getters and setters
    /// pass those keys to Get_Value, Set_Value and Set_Object.
    /// </summary>
    [Serializable, VT]
    public class Si5332ClockOutputConfig : DesignCrosstalkativeClockOutputConfig<Si5332Design,Si5332ClockOutputFormat,FixedPLLID> {
        // Fields
        //////////////////////////////
        public static readonly string Divider_Key = "Divider";
        public static string Bank_Key = "Bank";
        public static string Static_R_Divider_Key = "Static R Divider";
        public static string Input_Source_Key = "Input Source";
        public static string Frequency_Select_Control_Method_Key = "Frequency Select Control Method";
        public static string FSel_Clock_Key = "FSel_Clock";
        public static string Skew_Steps_Key = "Skew Steps";
        public static string Use_FSEL_Register_Key = "Use FSEL Register";

        // Constructors
        //////////////////////////////
        public Si5332ClockOutputConfig() : this(null,0,null) {
            this.Init_Defaults();
        }

        /// <summary>
        /// Whether a SyncE output is allowed in this design's mode: only for a master design whose
        /// outputs are in the profiles (what the disabled state combo checks).
        /// </summary>
        [XmlIgnore] public bool Is_Allowed_For_This_Design_Mode => this.Design.Is_Master_And_Outputs_In_Profile;

        /// <summary>
        /// The input source depends on the design: the Si5332 buffer part defaults to IN1, other
        /// clock buffer parts to None, which Check reports as an error once the output is on, and
        /// all other parts to PLL.
        /// </summary>
        public Si5332ClockOutputConfig(Si5332Design design, int index, string name) : base(design,index,name) {
            this.Init_Defaults();
            if ( design!=null ) {
                this.FSel_Clock = new Si5332FSelClockOutputConfig(this,design,index,name);
                if ( design.Meta.Is_Clock_Buffer ) {
                    if ( design.Part_ID==PartID.Si5332_Buffer ) {
                        this.Input_Source = Si5332InputSource.IN1;
                    }
                    else {
                        this.Input_Source = Si5332InputSource.None;
                    }
                }
                else {
                    this.Input_Source = Si5332InputSource.PLL;
                }
                if ( design.Meta.Is_LVCMOS_Only ) {
                    this.Format = new Si5332ClockOutputFormat(OutputModeID.LVCMOS);
                }
                else {
                    this.Format = new Si5332ClockOutputFormat();
                }
                // The handler raises Database_Valid when the planner overrides change, because
                // Frequency_Ranges reads one of those overrides.
                design.Planner_Config.Add_PropertyChanged_Weak_Handler(Design_Planner_Config_PropertyChanged);
            }
        }

        // Properties
        //////////////////////////////
        [XmlIgnore] public bool Is_FSel_Enabled => this.Divider?.Name.Is_Not_NullOrEmpty()==true && this.Frequency_Select_Control_Method!=Si5332FunctionControlMethod.Disabled;
        /// <summary>
        /// IN1, IN2 and PLL_Input count as buffered, and PLL and None do not; buffered outputs take
        /// their frequency from the reference clock, not from the plan.
        /// </summary>
        [XmlIgnore] public bool Is_Buffered => this.Input_Source==Si5332InputSource.IN1 || this.Input_Source==Si5332InputSource.IN2 || this.Input_Source==Si5332InputSource.PLL_Input;
        /// <summary>
        /// The ID of the Fixed Divider that this output will be attached to, if it is one.
        /// </summary>
        public DividerName? Divider {
            get { return this.Get_Value<DividerName?>(Divider_Key); }
            set {
                // The design is told the timing interconnect changed only when Set_Value returns
                // true; with no design, the value is still stored.
                if ( this.Set_Value(Divider_Key, value) ) {
                    if ( this.Design!=null ) {
                        this.Design.On_Timing_Interconnect_Changed("CCD.ClockOutputConfig.Divider");
                    }
                }
            }
        } // Property

        public int Bank {
            get { return this.Get_Value<int>(Bank_Key); }
            set { var b = this.Set_Value(Bank_Key,value); }
        } // Property

        /// <summary>
        /// The supply index is the bank number.
        /// </summary>
        public override int Supply_Index {
            get { return this.Bank; }
        }
      
        /// <summary>
        /// Init_Defaults sets this to 1 before any design-dependent setup.
        /// </summary>
        public uint Static_R_Divider {
            get { return this.Get_Value<uint>(Static_R_Divider_Key); }
            set { var b = this.Set_Value(Static_R_Divider_Key,value); }
        } // Property

        public Si5332InputSource Input_Source {
            get { return this.Get_Value<Si5332InputSource>(Input_Source_Key); }
            set { var b = this.Set_Value(Input_Source_Key,value); }
        } // Property

        /// <summary>
        /// Without a design or planner config the base ranges are used. An LVCMOS format gets one
        /// fixed range, and other formats get ranges computed from the design. When the
        /// Allow_Fout_Max override is enabled with value true, only the first range's maximum is
        /// raised; for LVCMOS that gives 5 Hz to 360 MHz.
        /// </summary>
        public override RangesDouble Frequency_Ranges() {
            if ( this.Design==null || this.Design.Planner_Config==null ) {
                return base.Frequency_Ranges();
            }
            else {
                RangesDouble r;
                if ( this.Format.Is_LVCMOS ) {
                    // See DevRev Item 3018 (Semi-restricted as it does not depend on the whole DNR).
                    r = new RangesDouble() { new HertzRangeDouble(5.0,170e6) };
                }
                else {
                    r = Si5332Utils.Calc_Output_Freq_Ranges(this.Design);
                }
                var orv = this.Design.Planner_Config.Override(Si5332FreqPlannerPropertyID.Allow_Fout_Max);
                if ( orv!=null ) {
                    if ( orv.Enabled ) {
                        if ( (bool)orv.Value ) {
                            r[0].Max = 360e6;
                        }
                    }
                }
                return r;
            }
        }

        public Si5332FunctionControlMethod Frequency_Select_Control_Method {
            get { return this.Get_Value<Si5332FunctionControlMethod>(Frequency_Select_Control_Method_Key); }
            set { var b = this.Set_Value(Frequency_Select_Control_Method_Key,value); }
        } // Property

        public Si5332FSelClockOutputConfig FSel_Clock {
            get { return this.Get_Value<Si5332FSelClockOutputConfig>(FSel_Clock_Key); }
            set { var b = this.Set_Object(FSel_Clock_Key,value); }
        } // Property

        /// <summary>
        /// An output that is Off is always valid. Otherwise Check_Frequency(false) goes through
        /// Master_Check_Frequency, which already counts FSel errors, and the FSel clock's own
        /// Is_Freq_Valid is then checked as well.
        /// </summary>
        public override bool Is_Freq_Valid {
            get {
                if ( this.Mode==ClockConfigMode.Off ) {
                    return true;
                }
                else {
                    if ( this.Check_Frequency(false).Num_Errors==0 ) {
                        if ( this.Is_FSel_Enabled ) {
                            return this.FSel_Clock.Is_Freq_Valid;
                        }
                        return true;
                    }
                    else {
                        return false;
                    }
                }
            }
        } // Property

        /// <summary>
        /// Same as Is_Freq_Valid, except the FSel clock's errors are left out because include_fsel
        /// is false.
        /// </summary>
        public bool Is_Master_Freq_Valid {
            get {
                if ( this.Mode==ClockConfigMode.Off ) {
                    return true;
                }
                else {
                    return this.Master_Check_Frequency(false,false).Num_Errors==0;
                }
            }
        } // Property
      
        public int Skew_Steps {
            get { return this.Get_Value<int>(Skew_Steps_Key); }
            set { var b = this.Set_Value(Skew_Steps_Key,value); }
        }

        /// <summary>The skew in ps (the output skew editor's value): Skew_Steps steps of 35 ps.</summary>
        [XmlIgnore] public double Skew_Ps {
            get { return this.Skew_Steps * 35; }
            // Math.Round rounds halves to even: 87.5 ps gives 2.5 steps, which is stored as 2, so
            // Skew_Ps then reads 70 ps.
            set { this.Skew_Steps = (int)Math.Round(value / 35); }
        }

        [XmlIgnore] public bool? Fsel_Plan {
            get;
            set;
        }

        /// <summary>
        /// The name shown to users comes from Si5332Utils and is only read here.
        /// </summary>
        public override string User_Name {
            get {
                return Si5332Utils.Get_Output_Name(this);
            }
        }

        public bool Use_FSEL_Register {
            get { return this.Get_Value<bool>(Use_FSEL_Register_Key);}
            set { var b = this.Set_Value(Use_FSEL_Register_Key,value); }
        }

        /// <summary>
        /// For a buffered output with a design, the getter returns the reference clock frequency.
        /// The setter always writes the base value, so a value set on a buffered output is not read
        /// back until the source changes.
        /// </summary>
        [XmlIgnore] public override RationalFraction Frequency {
            get {

                if ( this.Is_Buffered ) {
                    if ( this.Design!=null ) {
                        return this.Design.Meta.Get_Reference_Clock_Freq(this);
                    }
                }
                return base.Frequency;
            }

            set {
                base.Frequency = value;
            } // set
        } // Property

        // Methods
        //////////////////////////////
        public void Write(Si5332EasyDUT edut) {
            // Writing is skipped only for an Off output on the Firestarter target. The order is
            // output mode, then skew, then format and disabled state.
            if ( this.Mode!=ClockConfigMode.Off || this.Design.Target!=DeviceTarget.Firestarter ) {
                edut.Configure_Output(this.Name,this.Mode);
                edut.Set_Output_Skew(this.Name,this.Skew_Steps);
                Write_Format(edut);
            }
        } // Method

        private void Write_Format(Si5332EasyDUT edut) {
            edut.Configure_Output_Format(this.Name,this.Format.Mode,this.Format.IO_Voltage,this.Format.Impedance,this.Format.Slew_Rate,this.Format.Termination);
            edut.Set_Output_Disabled_State(this.Name,this.Format.Mode,this.Format.Disabled_State);
        }

        /// <summary>
        /// The state is always Undefined; only the third argument changes, 1.0 when the unreleased
        /// feature switch is on and 0.0 otherwise.
        /// </summary>
        public override CrosstalkRollup Compute_Crosstalk(List<CrosstalkDescriptor> caller_collector, bool persist) {
            if ( Si5332Utils.Enable_Not_Released_Feature() ) {
                return new CrosstalkRollup(this,CrosstalkState.Undefined,1.0);
            }
            else {
                return new CrosstalkRollup(this,CrosstalkState.Undefined,0.0);
            }
        }

        /// <summary>
        /// On top of the base checks, an output that is not Off with source None gets an error,
        /// unless incomplete data entry is being ignored.
        /// </summary>
        public override DesignCheckResult Check(bool ignore_incomplete_data_entry) {
            var rv = base.Check(ignore_incomplete_data_entry);
            if ( !ignore_incomplete_data_entry ) {
                if ( this.Mode!=ClockConfigMode.Off ) {
                    if ( this.Input_Source==Si5332InputSource.None ) {
                        rv.Add_Error(PlanCalc.Invalid,"Wrong setting of clock "+this.Name+" Bank Source, can't be none.");
                    }
                }
            }
            return rv;
        }

        public override DesignCheckResult Check_Frequency(bool ignore_incomplete_data_entry) {
            return this.Master_Check_Frequency(ignore_incomplete_data_entry);
        }

        /// <summary>
        /// Outputs not fed by the PLL return an empty result, so buffered outputs never report
        /// frequency errors here. include_fsel=false leaves out the FSel clock, as
        /// Is_Master_Freq_Valid needs.
        /// </summary>
        public DesignCheckResult Master_Check_Frequency(bool ignore_incomplete_data_entry, bool include_fsel = true) {
            var rv = new DesignCheckResult();
            if ( this.Input_Source==Si5332InputSource.PLL ) {
                rv = base.Check_Frequency(ignore_incomplete_data_entry);
                if ( include_fsel ) {
                    if ( this.Is_FSel_Enabled ) {
                        rv.Add(this.FSel_Clock.Check_Frequency(ignore_incomplete_data_entry));
                    }
                }
            }
            return rv;
        }

        /// <summary>
        /// Only PLL-fed outputs that are not Off take part in the frequency plan, matching the
        /// PLL-only checks in Master_Check_Frequency.
        /// </summary>
        public override bool Include_In_Freq_Plan {
            get {
                return this.Input_Source==Si5332InputSource.PLL && this.Mode!=ClockConfigMode.Off;
            }
        }

        /// <summary>
        /// When there is no plan, or the plan has an error, the base text is returned.
        /// </summary>
        public override string ToStringWithError() {
            if ( this.Design.Plan!=null ) {
                if ( !this.Design.Plan.Has_Error ) {
                    // With an error-free plan, the text comes from the plan row with the same
                    // name. If no row matches, the base text is used.
                    var row = this.Design.Plan.Output_Frequencies.Find(Row_Has_Same_Name);
                    if ( row!=null ) return row.ToString(true);
                }
            }
            return base.ToStringWithError();
        }

        /// <summary>
        /// The parameterless constructor runs this twice, once in each constructor, with the same
        /// result.
        /// </summary>
        private void Init_Defaults() {
            this.Static_R_Divider = 1;
        }

        // Event Handlers
        //////////////////////////////
        void Design_Planner_Config_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            // Other planner property changes are ignored.
            if ( e.PropertyName==Si5332FreqPlannerConfig.Overrides_Key ) {
                this.OnPropertyChanged("Database_Valid");
            }
        } // Event Handler

        // This is called after the Design is set.
        protected internal override void Post_Deserialize(Si5332Design design,int index) {
            // The index overload runs the base index step, then the design overload, which also
            // runs its own base step.
            base.Post_Deserialize(design,index);
            this.Post_Deserialize(design);
        }

        /// <summary>
        /// The FSel clock is pointed back at this output, an IO voltage of 0.0 is replaced by 3.3,
        /// and the planner subscription that a null-design construction skipped is added.
        /// </summary>
        protected override void Post_Deserialize(Si5332Design design) {
            base.Post_Deserialize(design);
            this.FSel_Clock.Post_Deserialize(this);
            if ( this.Format.IO_Voltage==0.0 ) this.Format.IO_Voltage=3.3;
            design.Planner_Config.Add_PropertyChanged_Weak_Handler(Design_Planner_Config_PropertyChanged);
        }

        protected override void Name_Changed(string new_name) {
            base.Name_Changed(new_name);
        }

        /// <summary>
        /// Once the object is fully instantiated, switching the source to IN1 or IN2 clears
        /// Divider, which also sends the interconnect change notice. PLL_Input keeps the divider,
        /// and changes made before full instantiation leave it as it is.
        /// </summary>
        public override void OnPropertyChanged(string property) {
            base.OnPropertyChanged(property);
            if ( this.Fully_Instantiated ) {
                if ( property==Input_Source_Key ) {
                    if ( this.Input_Source==Si5332InputSource.IN1 || this.Input_Source==Si5332InputSource.IN2 ) {
                        this.Divider=null;
                    }
                }
            }
        }// OnPropertyChanged

        /// <summary>
        /// Always false, so the crosstalk check treats this output as non-LVCMOS whatever its
        /// format.
        /// </summary>
        protected override bool Is_LVCMOS_For_Crosstalk_Check() {
            return false;
        }

        private bool Row_Has_Same_Bank(Si5332ClockOutputConfig coc) {
            return coc.Bank==this.Bank;
        }

        /// <summary>
        /// Used with List.Find to pick the plan row whose name matches this output.
        /// </summary>
        private bool Row_Has_Same_Name(FreqPlanOutputFrequency f) {
            return f.Name==this.Name;
        }
    } // Class
} // Namespace
