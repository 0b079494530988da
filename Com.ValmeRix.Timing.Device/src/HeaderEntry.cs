/*
 * Label and text value pairs for export file headers.
 */
using System.Collections.Generic;


namespace Com.ValmeRix.Timing.Device
{
  using My = Com.ValmeRix.Timing.Device;

  public class FileHeaderEntry
  {
    public string Label;
    public string Value;
  }

  public class FileHeaderEntryList : List<FileHeaderEntry>
  {
    /// <summary>
    /// Stores value as its ToString text; a null value throws NullReferenceException.
    /// </summary>
    public void Add(string label, object value)
    {
      this.Add(new FileHeaderEntry() { Label = label, Value = value.ToString() });
    }
  }
}
