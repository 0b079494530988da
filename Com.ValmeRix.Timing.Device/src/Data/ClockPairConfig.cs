using ClockMode = Com.ValmeRix.Timing.Device.Data.ClockConfigMode;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Data {

public abstract class ClockPairConfig<TDesign,TOutput>:NotifyPropertyChanged,IClockPairConfig where TDesign:ISingleDeviceDesignWithPlan where TOutput:class,IDesignClockOutputConfig {

   public static string Mode_Key = nameof(Mode);
   public static string DCLK_Name_Key = nameof(DCLK_Name);
   public static string SYSCLK_Name_Key = nameof(SYSCLK_Name);

   /// <summary>
   /// The parameterless constructor is used for (de)seralization and will not set the Design or Clock properties,
   /// which are NOT meant to be (de)serialized.
   /// </summary>
   public ClockPairConfig() {
   }

   /// <summary>
   /// The "normal" constructor which uses the passed-in design and clock.
   /// </summary>
   /// <param name="design"></param>
   /// <param name="clock"></param>
   public ClockPairConfig(TDesign design,TOutput clock) {
      Post_Deserialize(design,clock);
   }

   /// <summary>
   /// For the purposes of the side design, this is the clock output being configured.
   /// NOT meant to be (de)serialzed.
   /// </summary>
   [XmlIgnore]
   public TOutput Clock {
      get => m_Clock;
      private set => m_Clock = value;
   }
   private TOutput m_Clock;

   /// <summary>
   /// The design this side design is allocated from.
   /// NOT meant to be (de)serialzed.
   /// </summary>
   [XmlIgnore]
   public TDesign Design {
      get => m_Design;
      private set => m_Design = value;
   }
   private TDesign m_Design;

   /// <summary>
   /// What configuration the clock pair's configuration has.
   /// </summary>
   public ClockPairMode Mode {
      get => Get_Property<ClockPairMode>();
      set {
         if(Set_Property(value)) {
            // Side effects are skipped while the design is built or deserialized, so loading a
            // saved design never clears the pairings stored with it.
            if(   (Design != null)
               && Design.Is_Constructing_Or_Deserializing==false
               ){
               // Leaving DCLK mode clears every output that names this clock as its DCLK, so no
               // SYSREF keeps pointing at a clock that is no longer a DCLK.
               if(value != ClockPairMode.DCLK) {
                  if(Config_Mode != ClockPairConfigMode.One_PPS_Only) {//If only 1PPS mode, there are no SYSREFs to remove, don't bother looking.
                     Remove_SYSREFs();
                  }
               }
               // When 1PPS outputs are one group, they are not tied to a named SYSCLK, so they are
               // kept when this clock stops being a SYSCLK.
               if(   (value !=ClockPairMode.SYSCLK)
                  && (Config_Mode!=ClockPairConfigMode.JESD204_Only)
                  &&(One_PPS_Is_Single_Group==false)
                  ){
                  Remove_1PPSs();
               }
               // Called only after the pairing cleanup, so the recalculation sees the cleared
               // references.
               Design.OnFreqPlanNeedsCalc(nameof(Mode));
            }
         }
      }
   }

   /// <summary>
   /// Derived classes can override this to have all the 1PPS outputs controlled together.
   /// </summary>
   public virtual bool One_PPS_Is_Single_Group {
      get {
         return false;
      }
   }

   /// <summary>
   /// Does this clock support JESD?
   /// </summary>
   public virtual bool Supports_JESD {
      get {
         // In 1PPS-only configurations JESD is never supported, so Is_JESD, Is_SYSREF and Is_DCLK
         // are false there whatever Mode holds.
         if(Config_Mode!=ClockPairConfigMode.One_PPS_Only) {
            //Have to be a jitter attenuator to generate JESD
            return Clock.Mode != ClockMode.Source;
         }
         return false;
      }
   }

   /// <summary>
   /// Does this clock support 1PPS?
   /// </summary>
   public virtual bool Supports_SYSCLK_1PPS {
      get {
         // SYSREF-only configurations make every SYSCLK and 1PPS test false, even if Mode holds
         // one of those values.
         return Config_Mode != ClockPairConfigMode.JESD204_Only;
      }
   }

   /// <summary>
   /// Is this clock a SYSREF or DCLK?
   /// </summary>
   public bool Is_JESD {
      get {
         if(Supports_JESD) {
            return    Mode==ClockPairMode.DCLK
                   || Mode==ClockPairMode.SYSREF;
         }
         return false;
      }
   }
   /// <summary>
   /// Is this clock a 1PPS or SYSCLK?
   /// </summary>
   public bool Is_SYSCLK_Or_1PPS {
      get {
         if(Supports_SYSCLK_1PPS) {
            return    Mode == ClockPairMode.SYSCLK
                   || Mode == ClockPairMode.OnePPS;
         }
         return false;
      }
   }

   /// <summary>
   /// Is this a JESD SYSREF or DCLK or 1PPS or SYSCLK?
   /// Is_SYSREF,Is_DCLK,Is_SYSCLK,Is_1PPS are mutually exclusive.
   /// </summary>
   public bool Is_Pair_Component {
      get {
         return Is_JESD || Is_SYSCLK_Or_1PPS;
      }
   }

   /// <summary>
   /// Is this clock a SYSREF
   /// Is_SYSREF,Is_DCLK,Is_SYSCLK,Is_1PPS are mutually exclusive.
   /// </summary>
   public bool Is_SYSREF {
      get {
         return    Supports_JESD
                && (Mode == ClockPairMode.SYSREF)
                ;
      }
   }
   /// <summary>
   /// Is this clock a DCLK?
   /// Is_SYSREF,Is_DCLK,Is_SYSCLK,Is_1PPS are mutually exclusive.
   /// </summary>
   public bool Is_DCLK {
      get {
         return    Supports_JESD
                && (Mode == ClockPairMode.DCLK)
                ;
      }
   }
   /// <summary>
   /// Is this clock a SYSCLK?
   /// Is_SYSREF,Is_DCLK,Is_SYSCLK,Is_1PPS are mutually exclusive.
   /// </summary>
   public bool Is_SYSCLK {
      get {
         return    Supports_SYSCLK_1PPS
                && (Mode == ClockPairMode.SYSCLK)
                ;
      }
   }
   /// <summary>
   /// Is this clock a 1PPS?
   /// Is_SYSREF,Is_DCLK,Is_SYSCLK,Is_1PPS are mutually exclusive.
   /// </summary>
   public bool Is_1PPS {
      get {
      return    Supports_SYSCLK_1PPS
             && (Mode == ClockPairMode.OnePPS)
             ;
      }
   }

   public string DCLK_Name {
      get => Get_Property<string>();
      set {
         if(Set_Property(value)) {
            if(   (Design!=null)
               && (Design.Is_Constructing_Or_Deserializing==false)
               ) {
               Design.OnFreqPlanNeedsCalc(nameof(DCLK_Name));
            }
         }
      }
   }

   /// <summary>
   /// For SYSREFs, this property is the clock the DCLK is remembered in.
   /// </summary>
   public TOutput DCLK {
      get {
         switch(Mode) {
         case ClockPairMode.SYSREF:
            // Indexes the outputs by the stored name; the lookup's result for an empty or unknown
            // name decides whether the "DCLK <<" labels and the missing-DCLK error in Check_Other
            // are reached.
            return (TOutput)Design.Config.Outputs[DCLK_Name];
         default:
            return null;
         }
      }
   }
   /// <summary>
   /// For DCLKs, this is all SYSREF clocks which remember this clock as their DCLK.
   /// </summary>
   public IEnumerable<TOutput> SYSREFs {
      get {
         switch(Mode) {
         case ClockPairMode.DCLK:
            // Only outputs that are in the frequency plan and currently in SYSREF mode are
            // counted; a stale DCLK_Name in another mode does not match.
            return from WZ in Design.Config.Outputs
                   where    WZ.Include_In_Freq_Plan
                         && (WZ.JESD204.Mode == ClockPairMode.SYSREF)
                         && (WZ.JESD204.DCLK == Clock)
                   select (TOutput)WZ;
         default:
            return Enumerable.Empty<TOutput>();
         }
      }
   }

   public string SYSCLK_Name {
      get => Get_Property<string>();
      set {
         if(Set_Property(value)) {
            if(   (Design!=null)
               && (Design.Is_Constructing_Or_Deserializing==false)
               ) {
               Design.OnFreqPlanNeedsCalc(nameof(SYSCLK_Name));
            }
         }
      }
   }

   /// <summary>
   /// For 1PPS, this property is the clock the SYSCLK is remembered in.
   /// </summary>
   public TOutput SYSCLK {
      get {
         switch(Mode) {
         case ClockPairMode.OnePPS:
            // Same name lookup as DCLK, using SYSCLK_Name.
            return (TOutput)Design.Config.Outputs[SYSCLK_Name];
         default:
            return null;
         }
      }
   }

   /// <summary>
   /// For SYSCLKs, this is all 1PPSs which remember the SYSCLK.
   /// Notes:
   /// - Returns a LINQ query evaluated on demand.
   /// </summary>
   public IEnumerable<TOutput> OnePPSs {
      get {
         switch(Mode) {
         case ClockPairMode.SYSCLK:
            // The query runs again on each enumeration, so Any and Count in Label_Long walk the
            // outputs twice.
            return from WZ in Design.Config.Outputs
                   where    WZ.Include_In_Freq_Plan
                         && (WZ.One_PPS.Mode == ClockPairMode.OnePPS)
                         && (WZ.One_PPS.SYSCLK == Clock)
                   select (TOutput)WZ;
         default:
            return Enumerable.Empty<TOutput>();
         }
      }
   }

   /// <summary>
   /// Short form label for the physical clock curve of the side design.
   /// </summary>
   public string Label_Short {
      get {
         switch(Mode) {
         case ClockPairMode.None:
            return "--";
         case ClockPairMode.DCLK:
            return "DCLK";
         case ClockPairMode.SYSREF:
            if(DCLK == null) {
               return "SYSREF, DCLK <<";
            }
            return "/" + DCLK.Name;
         case ClockPairMode.SYSCLK:
            return "SYSCLK";
         case ClockPairMode.OnePPS:
            // In single-group mode the SYSCLK name is left out, since 1PPS outputs are not tied to
            // one SYSCLK.
            if((SYSCLK != null) && (One_PPS_Is_Single_Group == false)) {
               return Label_Prefix_1pps + "/" + SYSCLK.Name;
            }
            return Label_Prefix_1pps;
         default:
            // Any ClockPairMode value added later needs a case here and in Label_Long, or the
            // label will throw.
            throw new NotImplementedException();
         }
      }
   }

   /// <summary>
   /// Long form label for the physical clock curve of the side design.
   /// </summary>
   public string Label_Long {
      get {
         IEnumerable<TOutput> ret;
         switch(Mode) {
         case ClockPairMode.None:
            return "--";
         case ClockPairMode.DCLK:
            ret = SYSREFs;
            if(ret.Any() == false) {
               return "DCLK";
            }
            return "DCLK for " + ret.Count() + " SYSREFs: " + ret.Select(WZ => WZ.Name).CommaPlusSpace();
         case ClockPairMode.SYSREF:
            if(DCLK != null) {
               return "SYSREF for " + DCLK.Name;
            }
            return "SYSREF, DCLK <<";
         case ClockPairMode.SYSCLK:
            // In single-group mode no per-SYSCLK list is shown.
            if(One_PPS_Is_Single_Group) {
               return "SYSCLK";
            }
            ret = OnePPSs;
            if(ret.Any() == false) {
               return "SYSCLK";
            }
            return "SYSCLK for " + ret.Count() + " 1PPSs: " + ret.Select(WZ => WZ.Name).CommaPlusSpace();
         case ClockPairMode.OnePPS:
            if((SYSCLK != null) && (One_PPS_Is_Single_Group == false)) {
               return Label_Prefix_1pps + " /" + SYSCLK.Name;
            }
            return Label_Prefix_1pps;
         default:
            throw new NotImplementedException();
         }
      }
   }

   /// <summary>
   /// For sideDesign curves, this is the Fvco of the DCLK, if applicable.
   /// Notes:
   ///  - Returns null here; derived classes provide the value.
   /// </summary>
   public virtual RationalFraction Fvco {
      get {
         return null;
      }
   }

   #region IClockPairConfig
   IDesignClockOutputConfig IClockPairConfig.Clock {
      get {
         return Clock;
      }
   }
   IDesignClockOutputConfig IClockPairConfig.DCLK {
      get {
         return DCLK;
      }
   }
   ISingleDeviceDesign IClockPairConfig.Design {
      get {
         return Design;
      }
   }
   IEnumerable<IDesignClockOutputConfig> IClockPairConfig.SYSREFs {
      get {
         return SYSREFs;
      }
   }

   IDesignClockOutputConfig IClockPairConfig.SYSCLK {
      get {
         return SYSCLK;
      }
   }
   IEnumerable<IDesignClockOutputConfig> IClockPairConfig.OnePPSs {
      get {
         return OnePPSs;
      }
   }
   #endregion

   /// <summary>
   /// Since the 1PPS preferred output frequency leaves room for customization with other values, this provides the prefix.
   /// </summary>
   private string Label_Prefix_1pps {
      get {
         // Only exactly 1 and 0.5 get a spaced label; any other frequency falls back to the
         // generic "1PPS".
         if(Clock.Frequency==1) {
            return "1 PPS";
         }else if(Clock.Frequency==0.5) {
            return "0.5 PPS";
         }
         return "1PPS";
      }
   }

   /// <summary>
   /// If this property returns non-empty set of issues exist with the plan achieving the curve's target frequency.
   /// </summary>
   public string Check_Frequency() {
      if(Is_JESD) {
         if(Mode == ClockPairMode.DCLK) {
            if(Fvco!=null) {
               // Example: Fvco 2949.12 MHz over 122.88 MHz gives 24, which passes; 100 MHz gives
               // 29.4912 and fails.
               if((Fvco / Clock.Frequency).IsInteger == false) {
                  return string.Format(
                     "Cannot produce '{0}' frequency because Fvco={1} is not evenly divisible. Choose another '{0}' frequency, or change Fvco.",
                     Clock.Frequency.ToFreqString(),
                     Fvco.ToFreqString()
                     );
               }
            }
         }
         if(Mode == ClockPairMode.SYSREF) {
            if(DCLK != null) {
               if(DCLK.Frequency != null) {
                  // DCLK.Frequency is checked for null but Clock.Frequency is not; a SYSREF with
                  // no frequency set would reach this comparison and the division below with a
                  // null operand.
                  if(Clock.Frequency>=DCLK.Frequency) {
                     return string.Format(
                        "Cannot produce '{0}' frequency because is greater than or equal to DCLK '{1}' which is programmed to {2}. DCLK must be greater than SYSREF.",
                        Clock.Frequency.ToFreqString(),
                        DCLK.Name,
                        DCLK.Frequency.ToFreqString()
                        );
                  }
                  // Example: DCLK 983.04 MHz over SYSREF 7.68 MHz gives 128, which passes; a ratio
                  // of 3 or 2.5 fails. The earlier greater-or-equal check keeps the ratio above 1,
                  // so any passing ratio is at least 2.
                  var ratio = DCLK.Frequency / Clock.Frequency;
                  // IsInteger is tested first, so the modulo only decides evenness for whole
                  // ratios.
                  if((ratio.IsInteger == false) || ((ratio % 2) != 0)) {
                     return string.Format(
                        "Cannot produce '{0}' frequency because the ratio between DCLK '{1}' which is programmed to: {2} is not evenly divisible by a positive even number. The DCLK must be a positive integer ratio greater or equal to 2 than SYSREF.",
                        Clock.Frequency.ToFreqString(),
                        DCLK.Name,
                        DCLK.Frequency.ToFreqString()
                        );
                  }
               }
            }
         }
      }
      if(Is_SYSCLK_Or_1PPS) {
         if(Mode == ClockPairMode.OnePPS) {
            if(Clock.Frequency != null) {
               // 1PPS outputs are limited to 1 or 0.5; a frequency that is not yet set is not
               // reported.
               if((Clock.Frequency != 1) && (Clock.Frequency != 0.5)) {
                  return "1PPS '" + Clock.Name + "' generated from SYSCLK is programmed to a frequency other than 1PPS or 0.5PPS.";
               }
            }
         }
      }
      // An empty string means no issue was found; only the first issue found is returned.
      return "";
   }

   /// <summary>
   /// If the returned result holds issues, the configuration choices preclude it from working with freq planning.
   /// </summary>
   public virtual DesignCheckResult Check_Other(bool ignore_incomplete_data_entry) {
      var ret = new DesignCheckResult();
      if(Is_JESD) {
         if(Mode==ClockPairMode.SYSREF) {
            if(DCLK==null) {
               // When incomplete entries are ignored, a missing or wrong reference adds no error,
               // and the result stays empty.
               if(ignore_incomplete_data_entry==false) {
                  ret.Add_Error(PlanCalc.Disallow, "{0} is generated from a divider of a DCLK.  It needs to be programmed with a DCLK Name that is evenly divided by the SYSREF clock's frequency.",Clock.Name);
               }
            }else if(DCLK.JESD204.Mode != ClockPairMode.DCLK) {
               if(ignore_incomplete_data_entry==false) {
                  ret.Add_Error(PlanCalc.Disallow,Clock.Name+" is generated from DCLK named "+DCLK.Name+", but that clock isn't programmed to be a DCLK. Set its JESD204 mode to DCLK, or change the referencing clock.");
               }
            } else if(DCLK.Include_In_Freq_Plan==false) {
               if(ignore_incomplete_data_entry==false) {
                  ret.Add_Error(PlanCalc.Disallow,Clock.Name+" is generated from a DCLK which isn't included in the frequency plan. Check "+DCLK.Name);
               }
            }
         }
      }
      if(Is_SYSCLK_Or_1PPS) {
         if(Mode == ClockPairMode.OnePPS) {
            if(SYSCLK==null) {
               if(ignore_incomplete_data_entry==false) {
                  ret.Add_Error(PlanCalc.Disallow, "{0} is generated from a divider of a SYSCLK.  It needs to be programmed with a SYSCLK Name that is evenly divided by the 1 PPS clock's frequency.", Clock.Name);
               }
            }else if(SYSCLK.One_PPS.Mode != ClockPairMode.SYSCLK) {
               if(ignore_incomplete_data_entry==false) {
                  var issue = ret.Add_Error(PlanCalc.Disallow, Clock.Name + " is generated from SYSCLK named " + SYSCLK.Name + ", but that clock isn't programmed to be a SYSCLK. Set its 1PPS mode to SYSCLK, or change the referencing clock.");
               }
            } else if(SYSCLK.Include_In_Freq_Plan==false) {
               if(ignore_incomplete_data_entry==false) {
                  var issue = ret.Add_Error(PlanCalc.Disallow, Clock.Name + " is generated from a SYSCLK which isn't included in the frequency plan. Check " + SYSCLK.Name);
               }
            }
         }
      }
      return ret;
   }

   /// <summary>
   /// For deserialization the different classes will need special operations.
   /// 
   /// Notes:
   ///  - When using parameterless constructor for (de)serialzed classes it is necessary to call this operation.
   ///  - When using the "normal" constructor for classes, this is NOT necessary, but can be used to change the Clock and Design.
   /// </summary>
   /// <param name="design"></param>
   /// <param name="clock"></param>
   public void Post_Deserialize(TDesign design,TOutput clock) {
      Design = design;
      Clock = clock;
      // A second call subscribes again to the new clock, and the old clock's handler stays
      // attached; repeated calls on the same clock make the handler run more than once.
      Clock.PropertyChanged += Clock_PropertyChanged;
   }

   /// <summary>
   /// Override to get events when clocks are removed from curves.
   /// </summary>
   /// <param name="sender"></param>
   /// <param name="e"></param>
   protected virtual void Clock_PropertyChanged(object sender,System.ComponentModel.PropertyChangedEventArgs e) {
      if(e.PropertyName == ClockConfig.Mode_Key) {
         // A clock in Source mode cannot keep its partners, so both kinds of referencing outputs
         // are cleared, whatever this clock's own Mode is.
         if(Clock.Mode == ClockMode.Source) {
            Remove_SYSREFs();
            Remove_1PPSs();
         }
      }
   }

   public override void OnPropertyChanged(string property) {
      base.OnPropertyChanged(property);
      // Crosstalk figures depend on pairing mode, so a Mode change is forwarded to the clock as an
      // XtalkPercent change.
      if(Clock is IDesignCrosstalkativeClockOutputConfig) {
         if(    (Design != null)
             && (Design.Is_Constructing_Or_Deserializing == false)
            ) {
            if(property == nameof(Mode) ) {
               ((NotifyPropertyChanged)(object)Clock).OnPropertyChanged("XtalkPercent");
            }
         }
      }
   }

   /// <summary>
   /// Removes all SYSREF clocks referenced to this clock, if that is the configuration.
   /// </summary>
   public void Remove_SYSREFs() {
      // Matching is by name only, not by mode, so an output that merely keeps this clock's name in
      // DCLK_Name is also reset. The ?. skips outputs that have no JESD204 config.
      foreach(var WZ in from WZ in Design.Config.Outputs
                        where WZ.JESD204?.DCLK_Name == Clock.Name
                        select WZ) {
         // Mode is set before the name, so each output's Mode setter runs its own cleanup while
         // its name is still in place.
         WZ.JESD204.Mode = ClockPairMode.None;
         WZ.JESD204.DCLK_Name = "";
      }

   }

   /// <summary>
   /// Removes all 1PPS clocks referenced to this clock, if that is the configuration.
   /// </summary>
   public void Remove_1PPSs() {
      // Like Remove_SYSREFs, this matches by name only, and ?. skips outputs that have no 1PPS
      // config.
      foreach(var WZ in from WZ in Design.Config.Outputs
                        where WZ.One_PPS?.SYSCLK_Name == Clock.Name
                        select WZ) {
         WZ.One_PPS.Mode = ClockPairMode.None;
         WZ.One_PPS.SYSCLK_Name = "";
      }
   }

   /// <summary>
   /// Override to specify which kinds of parent clocks are supported by the clock pair.
   /// </summary>
   /// <param name="parent_output"></param>
   /// <returns></returns>
   public virtual bool Parent_Supported(TOutput parent_output) {
      return true;
   }
   bool IClockPairConfig.Parent_Supported(IDesignClockOutputConfig WZ) {
      // The cast throws if an output of another type is passed in through the interface.
      return Parent_Supported((TOutput)WZ);
   }

   /// <summary>
   /// Specifies what kind of output this is.
   /// </summary>
   public abstract ClockPairConfigMode Config_Mode {get;}

   /// <summary>
   /// Gets the name of the divider which generates this output.
   /// </summary>
   public abstract string Divider_Name {get;}
}

}
