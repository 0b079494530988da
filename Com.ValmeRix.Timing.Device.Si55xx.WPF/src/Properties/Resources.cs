namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Properties
{
  /// <summary>
  /// Blank placeholder for the library's resources (a resource file not in the source): the
  /// reference help's text reads as empty.
  /// </summary>
  internal static class Resources
  {
    internal static string ReferenceHelp1 { get { return string.Empty; } }
  }
}
