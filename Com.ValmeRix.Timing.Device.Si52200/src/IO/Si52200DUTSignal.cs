/*
 * Si52200 board signal whose Is_Comm_Pin is false for every pin.
 */
using Com.ValmeRix.Timing.Device.Common1.IO;

namespace Com.ValmeRix.Timing.Device.Si52200.IO
{
   public class Si52200DUTSignal : DUTSignal<Si52200PinID>
   {
      public Si52200DUTSignal() : base() { }
      public override bool Is_Comm_Pin { get { return false; } }
   }
}
