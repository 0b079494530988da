using System;
using System.Text.RegularExpressions;

namespace Com.ValmeRix.Timing.Device
{
  /// <summary>
  /// The table labels the device library shows (settings tables' name columns).
  /// </summary>
  public enum TextItem
  {
    Setting_Name,
    Engineering_Name,
    LongName
  }

  /// <summary>
  /// Gives the text of a label in the current language; the library ships the English words of
  /// each item's name ("Setting_Name" reads "Setting Name", "LongName" reads "Long Name").
  /// </summary>
  public class TextLocalizerXp
  {
    public static TextLocalizerXp Current { get; set; } = new TextLocalizerXp();

    public virtual string Get_Localized_Text(TextItem item)
    {
      string name = item.ToString().Replace('_', ' ');
      return Regex.Replace(name, "([a-z])([A-Z])", "$1 $2");
    }
  }
}
