/*
 * Pairs the project path for a board test with the path of its generator project.
 */
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.Misc.EVBTesting
{
    public class EVBTestProjectInfo
    {
        public string Test_Project_Path;
        public string Generator_Project_Path;
    }
}
