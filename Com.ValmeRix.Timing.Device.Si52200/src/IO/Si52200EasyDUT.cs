/*
 * Models an Si52200 device offline by building the common offline DUT base on the part's global
 * register map. A0 is the die revision used by default. The actual revision is read from a
 * connected DUT as four settings, which are combined into one number and converted to the revision
 * enum.
 */
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si52200.Misc;

namespace Com.ValmeRix.Timing.Device.Si52200.IO
{
   public class Si52200EasyDUT : CommonOfflineDUT1<Si52200RegmapRevision, Si52200Field, Si52200DieRevision, Si52200RegmapSetting, Si52200RegmapRegister>
   {

      public Si52200EasyDUT(PartID part_id)
         : base(part_id, Si52200Globals.Reg_Map)
      {
      }

      public Si52200EasyDUT(PartID part_id, Si52200DieRevision rev)
         : base(part_id, rev, Si52200Globals.Reg_Map)
      {
      }

      public Si52200EasyDUT(PartID part_id, Si52200DUT dut)
         : base(part_id, dut, Si52200Globals.Reg_Map)
      {
      }

      protected override Si52200DieRevision Default_Die_Revision
      {
         get { return Si52200DieRevision.A0; }
      }

      internal enum ReadSource
      {
         Preview,
         DieRevisionRead,
         Raw
      }

      internal enum WriteTarget
      {
         Preview,
         Raw
      }

      internal void Trace(string format, params object[] args)
      {
         A.EPK.BZ(format, args);
      }

      /// <summary>
      /// Reads the four settings in a fixed order, weighted 1, 2, 4 and 8.
      /// </summary>
      protected override Si52200DieRevision Read_Die_Revision(IDUT dut)
      {
         ulong bit0 = dut.Read_Setting(A.DXZ.ZZ(912));
         ulong bit1 = dut.Read_Setting(A.DXZ.ZZ(941));
         ulong bit2 = dut.Read_Setting(A.DXZ.ZZ(970));
         ulong bit3 = dut.Read_Setting(A.DXZ.ZZ(999));

         // For example, bit0=1, bit1=0, bit2=1 and bit3=0 give 1+0+4+0=5. If each setting is 0 or
         // 1, the result is in 0 to 15.
         ulong revision = bit0 + 2 * bit1 + 4 * bit2 + 8 * bit3;

         // Any exception from the conversion is replaced by A.AGL, which carries the combined
         // value so the unconverted number can be seen.
         try
         {
            return A.IBL.XK<Si52200DieRevision>(revision);
         }
         catch
         {
            throw new A.AGL(A.DXZ.ZZ(38882), revision);
         }
      }
   }
}
