using System;
using System.Threading.Tasks;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.CEVB.Internal
{
   /// <summary>
   /// Runs a board read off the UI thread with the wait cursor showing (the regulator control's reads),
   /// logging what it does.
   /// </summary>
   internal static class LoadEx
   {
      public static async Task Run_With_Wait_Cursor(String description, Action action)
      {
         Log.Debug(description);
         UIUtils.Cursor_Busy();
         try
         {
            await Task.Run(action);
         }
         finally
         {
            UIUtils.Cursor_Normal();
         }
      }
   }
}
