/*
 * Locates a design shipped with the library. Design loads it by Basename through the generic
 * SingleDeviceDesign.Bundled, given the full Si533x type set, and Repo_Pathname gives its file in
 * the repository.
 */
using System.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.Si533x.IO;

namespace Com.ValmeRix.Timing.Device.Si533x.Misc
{
    /// <summary>
    /// A design project shipped with the library, located by Basename.
    /// </summary>
    public class Si533xBundledProject : BundledProject
    {
        public Si533xBundledProject()
        {
        }

        public override ISingleDeviceDesignWithPlan Design()
        {
            return SingleDeviceDesign
               <Si533xPartFamilyService, Si533xDesign, Si533xConfig, Si533xDesignMeta,
                Si533xRegisterMap, Si533xRegmapRevision, Si533xDeviceRevision, Si533xField,
                Si533xPart, Si533xRegmapSetting, Si533xRegmapRegister>.Bundled(Basename);
        }

        public override string Repo_Pathname
        {
            // A Filename of a.b gives Repo_Top_Dir, then Bundled_Projects, then a.b, joined with
            // the platform's separator.
            get { return Path.Combine(A.GeneralUtils.Repo_Top_Dir, "Bundled_Projects", Filename); }
        }
    }
}
