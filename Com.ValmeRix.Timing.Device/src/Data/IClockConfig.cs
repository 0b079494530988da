using System.ComponentModel;

using MH = Com.ValmeRix.Timing.Device.Misc.XUtils;
using Sta = Com.ValmeRix.Timing.Misc.RationalFraction;

namespace Com.ValmeRix.Timing.Device.Data;

public interface IClock:
  IClockFrequency, IDataItem, INotifyPropertyChanged, Misc.IFindEquivalent, Misc.IMergeWith
{
  string Name {get;}
}

/// <summary>
/// Overview of how a Clock's configuration is designed, including whether it is enabled, and how the enablement was deduced.
/// </summary>
public interface IClockConfig:
  IClock, IClockFrequency, INotifyPropertyChanged, Misc.IFindEquivalent, Misc.IMergeWith, IDesignCheck, A.IValidatable, LXL.Utility.ICopyable
{
  string Suffix {get;}

  /// <summary>What the planners tell of the clock (its name in a design).</summary>
  ClockConfigMeta Meta {get;}
  
  bool Is_Enabled {get;}
  
  bool Include_In_Freq_Plan {get;}

  ClockConfigMode Mode {get; set;}
  
  bool Include_In_Parent_List_Checks {get;}
  ClockType Type {get;}

  /// <summary>
  /// Defaults: full precision up to 16 decimals; the compact form prefers fractions and at most 4
  /// decimals.
  /// </summary>
  string ToStringWithLabel
    (Sta.FormatMode frac_mode=Sta.FormatMode.Auto, Sta.HOL repeating_decimal_mode=Sta.HOL.Auto, int max_decimal_places=16); 

  string ToStringWithLabelCompact
    (Sta.FormatMode frac_mode=Sta.FormatMode.Fractional, Sta.HOL repeating_decimal_mode=Sta.HOL.Auto, int max_decimal_places=4);

  string ToStringWithError();

  void Reidentify (string new_name, int new_index);

  /// <summary>
  /// When ignore_incomplete_data_entry is set, a frequency still being entered is not reported as a
  /// problem.
  /// </summary>
  DesignCheckResult Check_Frequency (bool ignore_incomplete_data_entry);
}
