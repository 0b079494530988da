using System;
using System.Timers;
using System.Reflection;
using System.Windows;

namespace Com.ValmeRix.Timing.WPF.Misc {

  /// <summary>Static container to hold static global variables and objects.</summary>
  public static class SiApp {

    //
    // Application-Wide Static Settings Member Variables (for static app->settings references)
    //

    public static string Global_App_Settings_Dir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Northwind Devices\\Melberia Frequency Programmer";

    /// <summary>
    /// Set once by the static constructor before any member of SiApp is first used; the setter
    /// allows replacing it later.
    /// </summary>
    public static SiAppEngine Engine { get { return _engine; } set { _engine = value; } }
    private static SiAppEngine _engine;

    static SiApp() {
      // Common singletons:
      Engine = new SiAppEngine();

      // Force LTR window alignments on Windows 8 or greater, which tries to make them RTL based on BS language settings:
      Version win8 = new Version(6, 2, 9200, 0);
      // Version 6.2 build 9200 is Windows 8; earlier versions and non-NT platforms skip the
      // override entirely.
      if (Environment.OSVersion.Platform == PlatformID.Win32NT) {
        if (Environment.OSVersion.Version >= win8) {
          Force_Menu_Drop_Alignment_LTR();   // Start a timer to keep this value forced to LTR, sorry.
          // A one-minute repeating timer sets the value again, because the system can turn
          // right-aligned menus back on while the app runs. The timer runs for the life of the
          // process and is never stopped.
          Timer t = new Timer(60 * 1000) { AutoReset = true };
          t.Elapsed += (sender, args) => Force_Menu_Drop_Alignment_LTR();
          t.Start();
        }
      }
    }

    #region Windows RTL Window Alignment Bug Workaround

    // http://stackoverflow.com/questions/7876443/menu-opens-off-screen-flow-direction-and-localization
    // Seriously, Microsoft, fix this crap!!!
    private static void Force_Menu_Drop_Alignment_LTR() {
      // Reflection on a private static field of SystemParameters; if the field is not found, the
      // lookup returns null and nothing is changed.
      FieldInfo mda_field = typeof(SystemParameters).GetField(
        "_menuDropAlignment", BindingFlags.Static | BindingFlags.NonPublic);
      // The field is only written when the public property reports right alignment, so a
      // left-aligned setting is left alone.
      if (SystemParameters.MenuDropAlignment) {
        if (mda_field != null) {
          mda_field.SetValue(null, false);
        }
      }
    }

    #endregion Windows RTL Window Alignment Bug Workaround

    /// <summary>Opens Explorer on a folder, or on a file's folder with the file selected.</summary>
    public static void Browse_Folder_Or_File_In_Explorer(string path) {
      if (System.IO.Directory.Exists(path))
        System.Diagnostics.Process.Start("explorer.exe", "\"" + path + "\"");
      else
        System.Diagnostics.Process.Start("explorer.exe", "/select,\"" + path + "\"");
    }

    /// <summary>The application's name (the engine's), for window titles.</summary>
    public static string APPLICATION_NAME { get { return Engine.Name; } }

    /// <summary>The application's log, as the PTP stack GUI writes to it.</summary>
    public static readonly SiAppLog Log = new SiAppLog();
  }

  /// <summary>The application's diagnostic log: each entry is a line of the program's log (SimpleFileLog).</summary>
  public class SiAppLog {
    public void Entry(string text) { Com.ValmeRix.Timing.Logging.SimpleFileLog.Write(Com.ValmeRix.Timing.Logging.LogLevel.Info, text); }
  }
}
