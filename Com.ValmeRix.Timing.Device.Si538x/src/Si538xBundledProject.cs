/*
 * Points a bundled Si538x project at its design: Design loads the bundled design named by Basename
 * using the Si538x design, register map, revision and part types, and Repo_Pathname finds the file
 * under Bundled_Projects.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Si538xRepoPaths = Com.ValmeRix.Timing.Device.Misc.RepoPaths;

namespace Com.ValmeRix.Timing.Device.Si538x
{
	public class Si538xBundledProject : BundledProject
	{
		public Si538xBundledProject() : base()
		{
		}

		public override ISingleDeviceDesignWithPlan Design() {
			return SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>.Bundled(this.Basename);
		}

		public override string Repo_Pathname {
			get {
				// Joins the repository top directory, the Bundled_Projects folder and the
				// project's Filename into one path.
				return System.IO.Path.Combine(Si538xRepoPaths.Repo_Top_Dir, "Bundled_Projects", Filename);
			}
		}
	}
}
