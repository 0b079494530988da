/*
 * Links a bundled starter project to its design and to its file in the repository. Design() loads
 * it by Basename through SingleDeviceDesign's Bundled call, and Repo_Pathname places Filename
 * under the Bundled_Projects folder of the repository's top directory.
 */
using System.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.IO;

namespace Com.ValmeRix.Timing.Device.Si5332.Misc
{
    /// <summary>
    /// A starter project shipped with the library (Si5332Globals lists them), located by Basename.
    /// </summary>
    public class Si5332BundledProject : BundledProject
    {
        public Si5332BundledProject()
        {
        }

        public override ISingleDeviceDesignWithPlan Design()
        {
            return SingleDeviceDesign
               <Si5332PartFamilyService, Si5332Design, Si5332Config, Si5332DesignMeta,
                Si5332RegisterMap, Si5332RegmapRevision, Si5332DeviceRevision, Si5332Field,
                Si5332Part, Si5332RegmapSetting, Si5332RegmapRegister>.Bundled(Basename);
        }

        public override string Repo_Pathname
        {
            // Design() looks the project up by Basename, but the path is built from Filename. For
            // example, a Filename of name.ext gives Repo_Top_Dir, then Bundled_Projects, then
            // name.ext, joined with the platform's separator.
            get { return Path.Combine(Util.Repo_Top_Dir, "Bundled_Projects", Filename); }
        }
    }
}
