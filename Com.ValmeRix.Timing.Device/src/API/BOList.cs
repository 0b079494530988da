using System;

namespace Com.ValmeRix.Timing.Device.API {
   /// <summary>
   /// Event data of a board-list change: the factories fill in the lists and a readable summary
   /// of what was added, removed and kept (Message), which the master factory logs and checks.
   /// </summary>
   public class BOList : EventArgs {
      public string Message { get; set; }
   }
}
