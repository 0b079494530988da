/*
 * Answers device-level questions about a design and applies edits to it. Counts and lookups report
 * which inputs, outputs and PLLs are used. The Enable_, Edit_ and Apply_Edits calls change clocks
 * and PLLs by index, name, file or edit list. The Supports_ and label members tell callers which
 * features, exports, pairings and multiprofile options the device offers.
 */
using System.Collections.Generic;

using A;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device.Data {
   public interface IDesignMeta {
      int Num_Inputs_Used { get; }
      int Num_Outputs_Used { get; }
      int Num_PLLs_Avail { get; }
      string PLL_User_Name(object pll_tag);
      string PLL_Name(object pll_tag);
      IEnumerable<ClockConfig> Output_Set(int plan_i);
      IEnumerable<IDesignClockInputConfig> Assigned_Inputs();
      IEnumerable<IDesignClockOutputConfig> Assigned_Outputs();
      /// <summary>
      /// Returns the shared IClockIndexedConfig type, so output-specific members need a cast to
      /// IDesignClockOutputConfig.
      /// </summary>
      IClockIndexedConfig Input_Or_Output(string clock_name);
      /// <summary>
      /// The overloads are chosen by argument type: an int picks the clock by index and a string
      /// picks it by name.
      /// </summary>
      void Enable_Output(int clock_index, string freq_expression);
      void Enable_Output(string clock_name, string freq_expression);
      int Num_PLLs_Used(bool configurable_only);
      void Edit_PLL(IPLLEdit edit);
      void Enable_Input(string clock_name, string freq_expression);
      /// <summary>
      /// A bare null argument matches the string overload and both single-list overloads equally,
      /// so the call does not compile without a cast.
      /// </summary>
      void Apply_Edits(string edit_file);
      void Apply_Edits(IEnumerable<IClockEdit> edits);
      void Apply_Edits(IEnumerable<IPLLEdit> edits);
      /// <summary>
      /// Only this overload takes a general IDesignEdit sequence together with the calc_and_check
      /// flag.
      /// </summary>
      void Apply_Edits(IEnumerable<IDesignEdit> edits, bool calc_and_check);
      void Edit_Clock(IClockEdit edit);

      bool Supports_Export(StandardExportID id);
      bool Supports_Export();

      bool Supports_Phase_Noise_Sim { get; }
      IPhaseNoiseSimulator Create_Phase_Noise_Simulator();

      bool Has_Register_Export_Pre_Post_Write_Sequence { get; }

      bool Supports_Crosstalk_Optimizer { get; }

      IEnumerable<int> Supply_Indexes();
      IEnumerable<IDesignClockOutputConfig> Supply_Outputs(int supply_index);
      IEnumerable<IDesignClockOutputCommonSupplyGroup> Common_Supply_Groups();

      string Type_Label { get; }

      bool Supports_Design_ID { get; }

      MultiprofileMode Multiprofile_Mode { get; }
      ISingleDeviceDesignWithPlan Design_Or_First_Profile { get; }
      IMultiprofileNVMUsage Compute_Multiprofile_NVM_Usage();
      bool Supports_Multiprofile { get; }
      int Max_Num_Profile_Pins { get; }
      int Max_Num_Profiles { get; }
      IEnumerable<int> Num_Profile_Available_Selections();

      string IO_Delay_Label_Short { get; }
      string IO_Delay_Label_Long { get; }

      DeviceConfigurationMethod Configuration_Method { get; }

      bool Supports_Planner_Logging { get; }

      TimingUIUtilsWriteTarget Timing_UI_Utils_Write_Scheme { get; }

      bool Supports_CBPro_Debugger { get; }

      bool Supports_JESD204_Output_Pairing { get; }
      bool Supports_1PPS_Output_Pairing { get; }

      IEnumerable<IDesignClockOutputConfig> JESD204_Clocks();
      IEnumerable<IDesignClockOutputConfig> One_PPS_Clocks();
   }
}
