using Com.ValmeRix.Timing.Device.Data;
using A;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.IO {
   // All export options available for the settings table
   public interface IExportSettingsFormatOptions : IExportFormatOptions {
      // Settings Name Mode
      SettingNameMode Setting_Name { get; set; }
   }

   /// <summary>
   /// Common export output options. IExportSettingsFormatOptions adds the setting name mode, and
   /// Include_Header applies only to CSV.
   /// </summary>
   public interface IExportFormatOptions {
      // Format of the settings table
      Com.ValmeRix.Timing.Misc.LineOutputFormat Format { get; set; }

      // Comment chars to use. If not given, use C Code escape
      string Comment_Chars { get; set; }

      // For CSV reports, indicates if a header should be excluded
      bool Include_Header { get; set; }
   }
}
