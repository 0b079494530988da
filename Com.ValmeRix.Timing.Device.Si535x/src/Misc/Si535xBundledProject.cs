/*
 * Describes a project that ships with the application for the Si535x family. Design gets its
 * design by passing Basename to Bundled on SingleDeviceDesign, specialised with the Si535x
 * service, design, register map, part and field types. Repo_Pathname puts the same Basename under
 * a string-table subfolder of the repository top directory.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using System.IO;
using Com.ValmeRix.Timing.Device.Si535x.IO;


namespace Com.ValmeRix.Timing.Device.Si535x.Misc
{
   public class Si535xBundledProject : BundledProject
   {
      #region Construction

      public Si535xBundledProject()
      {
      }
      #endregion


      #region BundledProject

      public override ISingleDeviceDesignWithPlan Design()
      {
         return SingleDeviceDesign
            <Si535xPartFamilyService, Si535xDesign, Si535xConfig, Si535xDesignMeta,
             Si535xRegisterMap, Si535xRegmapRevision, Si535xDeviceRevision, Si535xField, 
             Si535xPart, Si535xRegmapSetting, Si535xRegmapRegister>.Bundled(Basename);
      }


      public override string Repo_Pathname
      {
         get { return Path.Combine(NativeInterop.AppHelpers.Repo_Top_Dir, NativeInterop.StringTable.GetString(463), Basename); }
      }
      #endregion
   }
}
