/*
 * Chooses when a frequency plan is recalculated;
 * IDUTRegistersAndSettingsExportOptions.Freq_Plan_Update_Mode holds one for a register export.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using A;

namespace Com.ValmeRix.Timing.Device.FrequencyPlan {
   public enum FrequencyPlanUpdateMode {
      /// <summary>
      /// Zero, so a field of this type that is never set holds NeverCalculate.
      /// </summary>
      NeverCalculate,
      AlwaysCalculate,
      CalculateIfNotInDesign,
      CalculateIfOutOfDateOrNotInDesign,
      // Members that callers name, with values of their own.
      ACTIVE_FIELDS,
      As_Fallback_If_Present,
      If_Valid,
      NO_CHANGE_BOTH,
      OUTPUT_FIELDS,
      Update_Driver_Parameters_From_Plan,
      Update_Registers_Only_Use_This_For_Factory_Program_Files

   }

}
