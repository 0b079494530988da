using System;
namespace Com.ValmeRix.Timing.Device.Data;

public enum DescriptionMode
{
  Wizard, Verbose,
  // Members the callers name that the first commit lacks (the same value where only the spelling differs).
  Default,
  Full,
  MetaPart

}

[Serializable]
public enum DesignCheckCategory
{
  Error, Warning, Note,
  // Members the callers name that the first commit lacks (the same value where only the spelling differs).
  Design,
  Errata,
  Rules,
  Train,
  Warnings = Warning,
  // The Si535x checks' names of warnings by use (the same value as Warning).
  Warning_OEM_Or_Final_Act = Warning,
  Warning_Prototyping_Or_Eval = Warning

}

[Serializable]
public enum DesignCheckIgnoreFilter
{
  ExcludeIgnored, IncludeIgnored, IgnoredOnly,
  // Members the callers name that the first commit lacks (the same value where only the spelling differs).
  // Filter_Saved_Issues: ExcludeIgnored keeps the issues whose Ignore is off, IncludeIgnored those with it on and off.
  Ignore_Off = ExcludeIgnored,
  No_Ignored = ExcludeIgnored,
  Ignore_On_And_Off = IncludeIgnored

}

public enum DesignProfileAdjustmentType
{
  Created, Imported
}

public enum DesignReportUse
{
  PrivateOPNOrDraftDataSheetAddendum,
  PublicOPNDataSheetAddendum,
  BasePartDataSheetAddendum,
  PlanWidgetAndDashboard,
  // Members the callers name that the first commit lacks (the same value where only the spelling differs).
  Customer,
  Datasheet,
  Release

}

/// <summary>
/// Order in which the configuration and the frequency plan are written to the device.
/// </summary>
public enum DesignWriteOrder
{
  /// <summary>
  /// Names the two possible sequences.
  /// </summary>
  ConfigThenPlan, PlanThenConfig,
  // Members the callers name that the first commit lacks (the same value where only the spelling differs).
  B_First_A_Second,
  MCU_After

}

public enum DeviceConfigurationMethod
{
  CBPro, Python
}
