using Com.ValmeRix.Timing.Misc;
using Free.Misc;
using System;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.Device.Misc;
using A;
using Com.ValmeRix.Timing.Device.FrequencyPlan;

namespace Com.ValmeRix.Timing.Device.Data {
   [Serializable]
   [VT]
   public enum JitterSensitivity {
      Low,
      Normal,
      High
   }

   [Serializable]
   [VT]
   public enum IntegrationBandwidthMode {
      Manual,
      Automatic,
      // Members that callers name, with values of their own.
      Ultra_Low_band

   }

   /// <summary>
   /// XmlType fixes the XML type name, so renaming the enum leaves previously saved XML readable.
   /// </summary>
   [Serializable]
   [XmlType("Si5332MultiprofileFunctionScope")]
   public enum MultiprofileFunctionScope {
      None,
      Profile,
      Global,
      // Members that callers name, with values of their own.
      Undefined,

   }

   /// <summary>
   /// Off is 0, Master is 1 and Profile is 2, so a zero value means Off.
   /// </summary>
   public enum MultiprofileMode {
      Off  = 0,
      Master,
      Profile,
      // Members that callers name, with values of their own.
      Enabled,
      GPIO_Mode,
      Grid_Simple,
      INDEPENDENT,
      Not_Supported,
      PARALLEL,
      Pin_Controlled,
      Worst_Case_CBPro

   }

   public enum PlanCalc {
      Allow,
      Disallow,
      NotApplicable,
      // Members that callers name, with the same value where only the spelling differs.
      After,
      Automatic,
      BackToFront,
      Blank,
      Blocked,
      CFG_INPUT_DESIGN,
      CLOCK,
      Calc,
      Calculated,
      ClockBuilder,
      Continuable,
      DRC,
      Data,
      Default,
      Design,
      Device,
      Dual_Reference,
      Exact,
      ExternalReferenceXtalPreCalc,
      Freq,
      Frequency,
      FrequencyPlanCalc,
      FrequencyPlanning,
      FrontToBack,
      Full,
      Geek,
      General,
      Global,
      INCALG,
      Inexact,
      Input,
      Input_Clock_Config,
      Invalid,
      InvalidDesign,
      Legality,
      Level0,
      Level1,
      Locked,
      MISC,
      Maybe,
      NULL,
      N_Divider_Value,
      No,
      No_Solution,
      None,
      NotCalculated,
      Not_Planned,
      Notspecified,
      OOF,
      Other,
      Output,
      Output_Frequency,
      Output_Out_Of_Range,
      PLL_Freq_Plan,
      Partial,
      Plan,
      Planner,
      PlanningError,
      Report_As_Warning,
      SAVE_DISABLE,
      Setting,
      SubDesign,
      System,
      THEORETICAL,
      Traditional_Plan,
      Undefined,
      Unknown,
      UserEntry,
      User_input_error,
      Variable,
      WillBeApplied,
      WillNotBeApplied,
      With_Fpfds,
      Yes,
      f_out_too_high,
      // The Si535x checks' names.
      Frequency_Plan,
      Design_Data,

      // Names the Si538x code uses: the same value where only the spelling differs, else a value of its own
      FINAL_WORD,
      CALC = Calc,
      DESIGN = Design,
      NO = No,
      YES = Yes,
      Settings = Setting,
      Output_Frequencies = Output_Frequency,
   }

   /// <summary>
   /// Serializable with implicit values, None = 0 through Custom = 13. Inserting a member renumbers
   /// those after it.
   /// </summary>
   [Serializable]
   [VT]
   public enum
       OutputModeID {
      None,
      LVPECL,
      LVDS,
      LVDSFast,
      CML,
      LVCMOSSingle,
      LVCMOSSingleNegative,
      LVCMOSInPhase,
      LVCMOSComplementary,
      HCSL,
      HSDiff,
      HSTL,
      SSTL,
      Custom,
      // Members that callers name, with the same value where only the spelling differs.
      Analog_Reference = 14,
      Bypass,
      Bypass_With_Pre_Divider,
      Bypass_With_Pre_Divider_In_Speed_Limited,
      CML_2,
      CMOS,
      CMOS2,
      CMOS_1_5V,
      CMOS_1_8V,
      CMOS_2_5V,
      CMOS_2o,
      CMOS_2p,
      CMOS_2pp,
      CMOS_3_3V,
      CMOS_Divided,
      CMOS_Dual,
      CMOS_Negative,
      CMOS_Positive,
      Clock_Buffer,
      CustomDifferential,
      Differential,
      Disabled,
      HCSL100,
      HCSL33,
      HCSL_2_90V,
      HCSL_External_Termination,
      HCSL_Low_Power,
      HCSL_Low_Power_External_Termination,
      High_CMOS,
      LCPECL,
      LCPECL_CMOS,
      LEVEL_TRANSLATOR,
      LVCMOS,
      LVCMOSInv,
      LVCMOS_1Hz_Cascade,
      LVCMOS_1Hz_Fanout,
      LVCMOS_3_30V,
      LVCMOS_A_Only,
      LVCMOS_B_Only,
      LVCMOS_Inv_Slow,
      LVCMOS_Slow,
      LVDS_2_50V,
      LVDS_LowI,
      LVDS_Low_Power,
      LVDS_Negated,
      LVPECL_3_30V,
      LVPECL_High_Speed,
      LVX,
      Low_Swing_LVDS,
      NA,
      Normal,
      Off,
      Programmable_Amplitude,
      Programmable_Current,
      Programmable_VOH_VOL,
      SSTL_1_8V,
      SSTL_2_5V,
      Sine_Wave,
      Unknown,
      MODE_CMOS = CMOS,
      MODE_LVCMOS = LVCMOS,
      OFF = Off,
      Diff = Differential,
      LP_HCSL = HCSL_Low_Power,
      LVCMOS_Inverted = LVCMOSInv

   }

   [Serializable]
   [VT]
   public enum OutputDisabledStateID {
      StopLow,
      StopMid,
      StopHigh,
      HiZ,
      // Members that callers name, with the same value where only the spelling differs.
      DISABLED_LO = 4,
      Disable_Low_Centered_SSC,
      Fast,
      FullLowLow,
      LowLowWhenDisabledSet,
      Never_Disabled,
      Retain,
      Synchronous,
      Tristate,
      TRISTATE = Tristate,
      ThreeState = Tristate

   }

   public enum TimingUIUtilsWriteTarget {
      DUT,
      DeviceAPI,
      // Members that callers name, with values of their own.
      Si5500X

   }
}
