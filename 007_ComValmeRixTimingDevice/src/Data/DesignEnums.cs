using System;
namespace Com.ValmeRix.Timing.Device.Data;

public enum DescriptionMode
{
  Wizard, Verbose
}

[Serializable]
public enum DesignCheckCategory
{
  Error, Warning, Note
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
  PlanWidgetAndDashboard
}

/// <summary>
/// Order in which the configuration and the frequency plan are written to the device.
/// </summary>
public enum DesignWriteOrder
{
  /// <summary>
  /// Names the two possible sequences.
  /// </summary>
  ConfigThenPlan, PlanThenConfig
}

public enum DeviceConfigurationMethod
{
  CBPro, Python
}
