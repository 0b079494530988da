/*
 * Base export options holding the line format, header inclusion and comment prefix in a keyed
 * property store with change notification.
 */
using System;
using System.Xml.Serialization;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.IO;



namespace Com.ValmeRix.Timing.Device
{
  [Serializable]
  public class ExportFormatOptions : NotifyPropertyChanged, IExportFormatOptions
  {
    #region:    Private data members:

    /// <summary>
    /// Keys into the property store; Comment_Chars is kept under Header_Prefix_Key, so that key,
    /// not the property name, identifies it.
    /// </summary>
    public static readonly string Format_Key         = "Format";
    public static readonly string Include_Header_Key = "Include_Header";
    public static readonly string Header_Prefix_Key  = "Header_Prefix";

    #endregion:    Private data members:
    #region:    Constructor(s):

    /// <summary>
    /// Defaults are Setting line format, a header, and a hash-plus-space prefix for comment lines.
    /// </summary>
    public ExportFormatOptions() : base()
    {
      this.Format          = LineOutputFormat.Setting;
      this.Include_Header  = true;
      this.Comment_Chars = "# ";
    }

    #endregion:    Constructor(s):
    #region:    Properties:

    public LineOutputFormat Format
    {
      get { return this.Get_Property<LineOutputFormat>(ExportFormatOptions.Format_Key); }
      set { this.Set_Property(ExportFormatOptions.Format_Key, value); }
    }

    public bool Include_Header
    {
      get { return this.Get_Property<bool>(ExportFormatOptions.Include_Header_Key); }
      set { this.Set_Property(ExportFormatOptions.Include_Header_Key, value); }
    }

    public string Comment_Chars
    {
      get { return this.Get_Property<string>(ExportFormatOptions.Header_Prefix_Key); }
      // Set_Property reports whether the value changed, but the result is not used.
      set { bool set_new = this.Set_Property(ExportFormatOptions.Header_Prefix_Key, value); }
    }

    #endregion:    Properties:
  }
}
