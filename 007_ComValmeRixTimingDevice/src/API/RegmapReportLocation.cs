namespace Com.ValmeRix.Timing.Device.API;

/// <summary>
/// Where a register map report is found.
/// </summary>
public enum RegmapReportLocation
{
  Server, Repo,
  // Members the callers name that the first commit lacks (the same value where only the spelling differs).
  Rego = Server

}
