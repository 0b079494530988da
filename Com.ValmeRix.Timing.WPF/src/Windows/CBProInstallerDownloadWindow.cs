/*
 * Wraps the generic installer-download window for one requested program version. The constructor
 * copies the caller's options into the base window's options. It also builds the download address
 * and the window title from the version, then hands everything to Construct. When a download fails
 * and the error message contains "not found" in any letter case, a dedicated "not available" HTML
 * dialog naming the version is shown. Every other failure goes to the base class's error dialog.
 */
using System;
using System.Text.RegularExpressions;
using Com.ValmeRix.Timing.WPF.SoftwareUpdate;

namespace Com.ValmeRix.Timing.WPF.Windows
{
   public class CBProInstallerDownloadWindow : ProgramInstallerDownloadWindow
   {
      /// <summary>
      /// Settings supplied by the caller. Prompt_For_Save_Folder defaults to true and the pre-run
      /// installer action defaults to NoShutdown when the caller leaves them unset.
      /// </summary>
      public class CBProOptions
      {
         public string                     CBPro_Version;
         public string                     Download_Folder;
         public bool                       Prompt_For_Save_Folder = true;
         public BeforeRunInstallerAction   Default_Before_Run_Installer_Action = BeforeRunInstallerAction.NoShutdown;
      }

      /// <summary>
      /// Kept after construction so the error dialog can still name the requested version.
      /// </summary>
      private CBProOptions Item1;

      public CBProInstallerDownloadWindow(CBProOptions opts2)
      {
         Item1 = opts2;

         // Only these five base options are filled. An empty address from CBPro_Installer_URL is
         // passed on unchanged as the Url.
         var opts = new ProgramInstallerDownloadWindow.Options
         {
            Prompt_For_Save_Folder           = opts2.Prompt_For_Save_Folder,
            Download_Folder                  = opts2.Download_Folder,
            Default_Before_Run_Installer_Action = opts2.Default_Before_Run_Installer_Action,
            Url                              = CBPro_Installer_URL(opts2.CBPro_Version),
            Window_Title                     = "Directly Download CBPro "+opts2.CBPro_Version
         };

         // Construct runs only after the base options are complete.
         Construct(opts);
      }

      /// <summary>
      /// The setup program's address for a version, from the setting "CBProInstallerUrlFormat" (appSettings; {0}
      /// is the version). This build knows no download server: without the setting the address is empty and the
      /// download reports that it cannot start.
      /// </summary>
      private static string CBPro_Installer_URL(string version)
      {
         string format = System.Configuration.ConfigurationManager.AppSettings["CBProInstallerUrlFormat"];
         // For example, a format of "x{0}y" with version "3.1" gives "x3.1y". string.Format throws
         // FormatException when the format refers to a placeholder index it has no argument for,
         // such as "{1}".
         return string.IsNullOrEmpty(format) ? "" : string.Format(format, version);
      }

      protected override void Show_Download_Error_Dialog(Exception ex)
      {
         // This is a case-insensitive substring test on the outer exception's message only, so
         // both "File Not Found" and "404 not found" take this branch. Inner exceptions are not
         // examined.
         if (Regex.IsMatch(ex.Message, "not found", RegexOptions.IgnoreCase))
         {
            MessageWindow.Do_Show_Error_Html_Dialog("A setup program for CBPro "+Item1.CBPro_Version+" does not exist on the server. CBPro versions older than 2.2.2.0 are only available from the <a href='https://www.valmerix.com/developers/cbpro#resources'>CBPro Resources web page</a>.",
                                                "CBPro "+Item1.CBPro_Version+" is Not Available for Direct Download", "");
            // Returning here keeps the generic error dialog from appearing as well.
            return;
         }

         base.Show_Download_Error_Dialog(ex);
      }
   }
}
