using System;
namespace Com.ValmeRix.Timing.Device.Data;

public enum DescriptionMode
{
  Wizard, Verbose,
  // Members that callers name, with values of their own.
  Default,
  Full,
  MetaPart

}

[Serializable]
public enum DesignCheckCategory
{
  Error, Warning, Note,
  // Members that callers name, with values of their own.
  Design,
  Errata,
  Rules,
  Train

}

[Serializable]
public enum DesignCheckIgnoreFilter
{
  ExcludeIgnored, IncludeIgnored, IgnoredOnly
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
  // Members that callers name, with values of their own.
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
  // Members that callers name, with values of their own.
  B_First_A_Second,
  MCU_After

}

public enum DeviceConfigurationMethod
{
  CBPro, Python
}
