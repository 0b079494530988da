using Com.ValmeRix.Timing.Misc;
using Free.Misc;
using System;
using System.Xml.Serialization;
using static A.XMA;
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
      Automatic
   }

   /// <summary>
   /// XmlType fixes the XML type name, so renaming the enum leaves previously saved XML readable.
   /// </summary>
   [Serializable]
   [XmlType("Si5332MultiprofileFunctionScope")]
   public enum MultiprofileFunctionScope {
      None,
      Profile,
      Global
   }

   /// <summary>
   /// Off is 0, Master is 1 and Profile is 2, so a zero value means Off.
   /// </summary>
   public enum MultiprofileMode {
      Off  = 0,
      Master,
      Profile,
   }

   public enum PlanCalc {
      Allow,
      Disallow,
      NotApplicable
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
      Custom
   }

   [Serializable]
   [VT]
   public enum OutputDisabledStateID {
      StopLow,
      StopMid,
      StopHigh,
      HiZ
   }

   public enum TimingUIUtilsWriteTarget {
      DUT,
      DeviceAPI
   }
}
