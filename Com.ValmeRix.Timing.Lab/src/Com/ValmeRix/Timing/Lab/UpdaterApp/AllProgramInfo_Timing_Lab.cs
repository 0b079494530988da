using System.Collections.Generic;
using Com.ValmeRix.Timing.WPF.SoftwareUpdate;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Lab.UpdaterApp
{
    /// <summary>
    /// The element names map the release list to a Programs element holding one Program element per
    /// release.
    /// </summary>
    public class AllProgramInfo_Timing_Lab : AllProgramInfo
    {
        /// <summary> Get or set list of program releases </summary>
        [XmlArrayItem("Program")]
        [XmlArray("Programs")]
        public List<ProgramInfo_Timing_Lab> Programs;
    }
}
