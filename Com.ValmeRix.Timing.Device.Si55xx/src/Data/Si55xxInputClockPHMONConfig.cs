/*
 * Holds the phase monitor settings for one input clock and writes them as per-channel entries of a
 * PyCBProDictionary. The threshold is either stored or, with Auto_Set on, computed on every read
 * from the owning clock's plan inclusion and frequency. In the computed case it tracks the clock
 * without ever being written back. Write converts that threshold from seconds to an integer count
 * and puts the same count into five threshold entries. Clock must be set by the constructor or
 * Attach before Enable or Write is used.
 */
using System;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.PyDesign;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
   public class Si55xxInputClockPHMONConfig : Si55xxNotifyPropertyChanged, IDesignCheck
   {
      #region Fields (Private)

      private Si55xxInputConfig _clock;

      #endregion // Fields (Private)

      #region - Construct -

      public Si55xxInputClockPHMONConfig() { }
      public Si55xxInputClockPHMONConfig(Si55xxInputConfig clock) : base(clock.Design)
      {
         this.Clock = clock;
         this.Enable = true;
         // No threshold is stored here, because with Auto_Set on the getter computes it.
         this.Auto_Set = true;
      }

      #endregion

      #region - Properties (Public) -

      [XmlIgnore]
      public Si55xxInputConfig Clock { get { return _clock; } private set { _clock = value; } }
      public static string Enable_Key = "Enable";
      /// <summary>
      /// Reads as false for a clock excluded from the frequency plan, whatever was stored.
      /// </summary>
      public bool Enable { get { if (Clock.Include_In_Freq_Plan == false) return false; return GetValue<bool>("Enable"); } set { bool temp = SetValue("Enable", value); } }
      public static string Threshold_Key = "Threshold";
      /// <summary>
      /// Threshold specified in seconds.
      /// Range: 250 ps to 62.5 us
      /// </summary>
      public Double Threshold { get { if (Auto_Set) return Get_Auto_Threshold(); return GetValue<Double>(Threshold_Key); } set { bool temp = SetValue(Threshold_Key, value); } }
      public string Threshold_String { get { return ((Double?)Threshold).SecondsString(); } }
      /// <summary>
      /// The bounds are 250 ps and 62.5 us, which Get_Threshold_Register with scale 1e3 turns into
      /// 250 and 62,500,000.
      /// </summary>
      public RangeDouble Threshold_Range { get { return new TimeRangeDouble(250e-12, 0.0625e-3); } }
      // The PHMON view's settings (plain settings: nothing in the plan reads them).
      public Double Phase_Offset { get { return GetValue<Double>("Phase_Offset"); } set { SetValue("Phase_Offset", value); } }
      public bool Filter_Enable { get { return GetValue<bool>("Filter_Enable"); } set { SetValue("Filter_Enable", value); } }
      public static string Auto_Set_Key = "Auto_Set";
      public bool Auto_Set
      {
         get { return GetValue<bool>("Auto_Set"); }
         set
         {
            // Threshold's value depends on Auto_Set, so its change notice is raised when SetValue
            // reports a change. The notice is skipped while the design is constructing or
            // deserializing, or when Design is null.
            if (SetValue("Auto_Set", value))
               if (this.Design?.Is_Constructing_Or_Deserializing == false)
                  this.OnPropertyChanged("Threshold");
         }
      }

      #endregion // Properties (Public)

      #region Methods (Public)

      public void Write(PyCBProDictionary vars)
      {
         vars.Set_Bit(string.Format("XO_LOS_Mon{0}", this.Clock.Channel), Enable);
         vars.Set_Bit(string.Format("XO_PHMON_Enable{0}", this.Clock.Channel), Enable);
         vars.Set_Bit(string.Format("PLL{0}_XO_PH_MON_Enable", this.Clock.Channel), Enable);

         // These two bits are set only for an enabled clock whose Is_PPS_Or_ZDB is false.
         vars.Set_Bit(string.Format("PLL{0}_XO_PH_MON_Disable", this.Clock.Channel), Enable == true && this.Clock.Is_PPS_Or_ZDB == false);
         vars.Set_Bit(string.Format("XO_PHMON_Disable{0}", this.Clock.Channel), Enable == true && this.Clock.Is_PPS_Or_ZDB == false);

         // XO_PH_Slow_Mode1 is STHO enable
         vars.Set_Bit(string.Format("XO_PH_Slow_Mode{0}", this.Clock.Channel), Enable == true && this.Clock.STHO.Enable == true);  // STHO Enable
         vars.Set_Bit(string.Format("PLL{0}_XO_PH_Slow_Mode", this.Clock.Channel), Enable == true && this.Clock.STHO.Enable == true);  // STHO Enable

         // All five thresholds receive the same computed count, so they cannot differ.
         vars.Set(string.Format("PH_REF{0}_JITTER_THRSH", this.Clock.Channel), Get_Threshold_Register(1e3));
         vars.Set(string.Format("PLL{0}_REF_PH_V_THRESH", this.Clock.Channel), Get_Threshold_Register(1e3));  
         vars.Set(string.Format("PH_REF{0}_LOSS_THRSH", this.Clock.Channel), Get_Threshold_Register(1e3));  
         vars.Set(string.Format("PH_REF{0}_GLITCH_THRSH", this.Clock.Channel), Get_Threshold_Register(1e3));
         vars.Set(string.Format("PH_REF{0}_RECOVERY_THRSH", this.Clock.Channel), Get_Threshold_Register(1e3));
      }

      public DesignCheckResult Check(bool ignore_incomplete_data_entry) => new DesignCheckResult();
      #endregion // Methods (Public)

      #region Methods (Private)

      internal void Attach(Si55xxInputConfig clock)
      {
         // Unlike the OOF monitor, nothing needs reapplying here because the automatic threshold
         // is computed on read.
         Design = clock.Design;
         Clock = clock;
      }

      private double Get_Auto_Threshold()
      {
         // A null clock, or one outside the plan, falls through to the 800 ps default.
         if (this.Clock?.Include_In_Freq_Plan ?? false)
         {
            if (this.Clock.Frequency != null)
            {
               // A frequency below 0.5 gives 500 ns, and a frequency from 0.5 up to 1 gives 250
               // ns. A frequency of 1 or above, or an unknown one, gives 800 ps. For example, 0.7
               // yields 0.25e-6 s.
               if (this.Clock.Frequency < 0.5)
                  return 0.5 * 1.0E-6;  
          
               if (this.Clock.Frequency < 1)
                  return 0.25 * 1.0E-6;
            }
         }
         return 800.0e-12;   // ps
      }
      private Int64 Get_Threshold_Register(double scale)
      {
         // Seconds times 1e9 gives nanoseconds, and scale 1e3 turns that into picoseconds, rounded
         // by RoundToLong. For example, 800e-12 s becomes 800 and 0.25e-6 s becomes 250,000.
         return (Int64)(Threshold * 1.0E9 * scale).RoundToLong();
      }

      #endregion //
   }
}
