/*
 * Holds the OOF monitor settings for one input clock and writes them as per-channel entries of a
 * PyCBProDictionary. The owning Si55xxInputConfig supplies the channel number, plan inclusion,
 * Is_ZDB and STHO state that Enable and Write read. Clock must therefore be set through the
 * constructor or Attach before those members are used. With Auto_Set on, the clear and set
 * thresholds are overwritten with fixed values of 128 and 133 ppm in three cases: when the monitor
 * is built, when it is attached, and when Auto_Set is assigned outside construction or
 * deserialization.
 */
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.PyDesign;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
   public class Si55xxInputClockOOFConfig : Si55xxNotifyPropertyChanged, IDesignCheck
   {
      #region Fields (Private)

      private Si55xxInputConfig _clock;

      #endregion // Fields (Private)

      #region - Construct -

      public Si55xxInputClockOOFConfig() { }
      public Si55xxInputClockOOFConfig(Si55xxInputConfig clock) : base(clock.Design)
      {
         this.Clock = clock;
         // Auto_Set's setter may skip reapplying thresholds during construction, so the defaults
         // are applied explicitly next.
         this.Enable = true;
         this.Auto_Set = true;
         Apply_Auto_Thresholds();
      }

      #endregion

      #region - Properties (Public) -

      [XmlIgnore]
      public Si55xxInputConfig Clock { get { return _clock; } private set { _clock = value; } }
      public static string Enable_Key = "Enable";
      /// <summary>
      /// Reads as false whenever the clock is excluded from the frequency plan, whatever was
      /// stored. That turns off every bit Write derives from Enable and skips the threshold
      /// entries.
      /// </summary>
      public bool Enable { get { if (Clock.Include_In_Freq_Plan == false) return false; return GetValue<bool>("Enable"); } set { bool temp = SetValue("Enable", value); } }
      public static string Clear_Threshold_Key = "Clear_Threshold";
      /// <summary>
      /// Default: 128.000ppm
      /// </summary>
      public RationalFraction Clear_Threshold { get { return GetValue<RationalFraction>("Clear_Threshold"); } set { SetValue("Clear_Threshold", value); } }
      public RangeDouble Clear_Threshold_Range { get { return new PctRangeDouble(0.1e-6, 500e-6); } }
      public static string Set_Threshold_Key = "Set_Threshold";
      /// <summary>
      /// Default: 133.000ppm
      /// </summary>
      public RationalFraction Set_Threshold { get { return GetValue<RationalFraction>("Set_Threshold"); } set { bool temp = SetValue("Set_Threshold", value); } }
      /// <summary>
      /// The lower bound follows Clear_Threshold, which keeps the set threshold at or above the
      /// clear threshold. An unset clear threshold gives a lower bound of 0.
      /// </summary>
      public RangeDouble Set_Threshold_Range { get { return new PctRangeDouble(Clear_Threshold == null ? 0 : (double)Clear_Threshold, 500e-6); } }
      public static string Auto_Set_Key = "Auto_Set";
      /// <summary>
      /// The null-conditional test is false when Design is null. Thresholds are therefore reapplied
      /// only for a design that is present and neither constructing nor deserializing.
      /// </summary>
      public bool Auto_Set { get { return GetValue<bool>("Auto_Set"); } set { SetValue("Auto_Set", value); if (Design?.Is_Constructing_Or_Deserializing == false) Apply_Auto_Thresholds(); } }

      /// <summary>The OOF view's auto-clear setting (a plain setting: nothing in the plan reads it).</summary>
      public bool Auto_Clear { get { return GetValue<bool>("Auto_Clear"); } set { SetValue("Auto_Clear", value); } }

      #endregion // Properties (Public)

      #region Methods (Public)

      public void Write(PyCBProDictionary vars)
      {
         // Each enable bit is paired with a disable bit that holds its complement.
         vars.Set_Bit(string.Format("XO_OOF_CM{0}", this.Clock.Channel), Enable);
         vars.Set_Bit(string.Format("PLL{0}_XO_Channel_OOF_Enable", this.Clock.Channel), Enable);
         vars.Set_Bit(string.Format("XO_OOF_CM{0}_Dis", this.Clock.Channel), !Enable);
         vars.Set_Bit(string.Format("PLL{0}_XO_Channel_OOF_Disable", this.Clock.Channel), !Enable);
         // The fast OOFE path is flagged only for a clock whose Is_ZDB is false; the slow path is
         // flagged only when the clock's STHO is enabled.
         vars.Set_Bit(string.Format("PLL{0}_XO_Channel_OOF_To_PLL_Fast_OOFE", this.Clock.Channel), Enable && this.Clock.Is_ZDB == false);
         vars.Set_Bit(string.Format("PLL{0}_XO_Channel_OOF_To_PLL_Slow_OOFE", this.Clock.Channel), Enable == true && this.Clock.STHO.Enable == true);

         if (Enable == true)
         {
            // Thresholds are stored as fractions and written in ppm. With the defaults, OOF_THRSH
            // gets 128 and EN_THRSH gets the gap between set and clear, 133 - 128 = 5.
            vars.Set(string.Format("OOF_THRSH{0}", this.Clock.Channel), this.Clear_Threshold * 1.0E6);
            vars.Set(string.Format("EN_THRSH{0}", this.Clock.Channel), (this.Set_Threshold - this.Clear_Threshold) * 1.0E6);
         }
      }

      public DesignCheckResult Check(bool ignore_incomplete_data_entry) => new DesignCheckResult();
      #endregion // Methods (Public)

      #region Methods (Private)

      internal void Attach(Si55xxInputConfig clock)
      {
         Design = clock.Design;
         Clock = clock;
         // Attaching reapplies the defaults, so with Auto_Set on, any thresholds loaded earlier
         // are replaced.
         Apply_Auto_Thresholds();
      }

      private void Apply_Auto_Thresholds()
      {
         if (Auto_Set)
         {
            Clear_Threshold = 128.0E-6;
            Set_Threshold = 133.0E-6;
         }
      }
      #endregion //
   }
}
