/*
 * Supplies the Si52200 settings for the shared baseline utility. Both baseline folders join
 * Repo_Top_Dir with a path that has the Si52200 part ID removed. Processing starts at baseline ID
 * 1, and sources are read as XML.
 */
using System.IO;

using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si52200.Data;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si52200.IO
{
   public class Si52200DUTBaselineUtil : DUTBaselineUtil
   {
      public Si52200DUTBaselineUtil() : base(PartFamilyID.Si52200, null) { }

      public override string Baseline_Source_Folder
      {
         get { return Path.Combine(Repo_Top_Dir, BaselineInfo.REF.Remove_PartID_From_Path(BaselineInfo.ASM.Path, PartID.Si52200)); }
      }

      public override string Baseline_Dest_Folder
      {
         get { return Path.Combine(Repo_Top_Dir, BaselineInfo.INSTALL.Remove_PartID_From_Path(Si52200Design.Baseline_Init_Dir, PartID.Si52200)); }
      }

      protected override int Min_Baseline_ID_To_Process { get { return 1; } }

      public override FormatID Source_Format { get { return FormatID.XML; } }
   }
}
