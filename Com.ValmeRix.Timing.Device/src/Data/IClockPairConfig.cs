/*
 * Groups a clock output with its companion outputs, such as DCLK, SYSCLK, SYSREF and 1PPS outputs,
 * under a pair mode. The Is_ flags tell which role the pair plays, and the name setters and
 * Remove_SYSREFs change its members. Check_Frequency and Check_Other report problems; Check_Other
 * takes the same ignore-incomplete flag that IDesignCheck uses.
 */
using System.ComponentModel;

using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Data {
   public interface IClockPairConfig : INotifyPropertyChanged {
      IDesignClockOutputConfig Clock { get; }
      IDesignClockOutputConfig DCLK { get; }
      string DCLK_Name { get; set; }      
      ISingleDeviceDesign Design { get; }
      ClockPairMode Mode { get; set; }
      string Label_Short { get; } 
      bool Parent_Supported(IDesignClockOutputConfig parent_output);
      ClockPairConfigMode Config_Mode { get; }
      bool One_PPS_Is_Single_Group { get; }
      IEnumerable<IDesignClockOutputConfig> SYSREFs { get; }
      bool Is_JESD { get; }
      bool Is_SYSREF { get; }
      bool Is_DCLK { get; }
      bool Supports_JESD { get; } 
      bool Supports_SYSCLK_1PPS { get; }
      string Divider_Name { get;} 
      void Remove_SYSREFs();
      string Check_Frequency();
      DesignCheckResult Check_Other(bool ignore_incomplete_data_entry);
      bool Is_SYSCLK_Or_1PPS { get; }
      bool Is_Pair_Component { get; }
      bool Is_SYSCLK { get; }
      bool Is_1PPS { get; }
      string SYSCLK_Name { get; set; }
      IDesignClockOutputConfig SYSCLK { get; }
      IEnumerable<IDesignClockOutputConfig> OnePPSs { get; }
   }
}
