/*
 * Pairs a PyRAMFileType ID with an argument string and a description.
 */
namespace Com.ValmeRix.Timing.Device.PyDesign
{
    public class PyRAMFileInfo
    {
        public PyRAMFileType ID;
        public string Arg;
        public string Description;
    }
}
