using System.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.SiMock2.Data;
using Com.ValmeRix.Timing.Device.SiMock2.IO;

namespace Com.ValmeRix.Timing.Device.SiMock2.Misc
{
    /// <summary>
    /// A starter project of the simulated SiMock2 family (SiMock2Globals lists them), located by
    /// Basename, as the Si5332's it is modelled on.
    /// </summary>
    public class SiMock2BundledProject : BundledProject
    {
        public override ISingleDeviceDesignWithPlan Design()
        {
            return SingleDeviceDesign
               <SiMock2PartFamilyService, SiMock2Design, SiMock2Config, SiMock2DesignMeta,
                SiMock2RegisterMap, SiMock2RegmapRevision, SiMock2DeviceRevision, SiMock2Field,
                SiMock2Part, SiMock2RegmapSetting, SiMock2RegmapRegister>.Bundled(Basename);
        }

        public override string Repo_Pathname
        {
            get { return Path.Combine("Bundled_Projects", Filename); }
        }
    }
}
