using System;
using System.Linq;
using System.Threading.Tasks;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using LogLevel = Com.ValmeRix.Timing.Logging.LogLevel;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.CEVB.Internal
{
   /// <summary>
   /// The CEVB panels' helpers (the regulators panel): its log lines, an exception's log text, and the
   /// VDDO regulators' names for its messages.
   /// </summary>
   internal static class Si538xCEVBPanelExtensions
   {
      /// <summary>Writes a line to the program's log, named by the panel.</summary>
      public static void Log(this EVBUserControl control, LogLevel level, String message)
      {
         Com.ValmeRix.Timing.Misc.Log.Write(level, control.GetType().Name + ": " + message);
      }

      /// <summary>The preamble and the exception's messages, for the log.</summary>
      public static String ToExceptionLogString(this Exception ex, String preamble)
      {
         return preamble + ": " + A.GeneralUtils.GetExceptionMessages(ex);
      }

      /// <summary>
      /// The names of the board's VDDO regulators (Si538x CEVB), joined for a message. The flag the
      /// panel passes is not stated further in the code.
      /// </summary>
      public static String VDDO_Regulators_Text(this IEVBGUI gui, Boolean flag)
      {
         var cevb = (gui.API as Si538xAPI)?.CEVB;
         if (cevb == null) return "VDDO";
         return String.Join("/", cevb.VDDO_Regulators.Select(r => cevb.Tables.Regulators[r].Name));
      }
   }

   /// <summary>Runs a board command off the UI thread and shows its failure in the error dialog (the regulators panel's writes).</summary>
   internal static class Message_Box_Extensions
   {
      public static async Task Show_Message_Box_On_Failure(Action action)
      {
         try
         {
            await Task.Run(action);
         }
         catch (Exception ex)
         {
            MessageWindow.Do_Show_Ex_Messages_Dialog(ex, "The board command failed.", "");
         }
      }
   }
}
