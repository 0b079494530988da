using Com.ValmeRix.Timing.WPF.SoftwareUpdate;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Lab.UpdaterApp
{
    /// <summary>
    ///  Wraps <see cref="ProgramInfo"></see> to accommodate custom updater.
    /// </summary>
    public class ProgramInfo_Timing_Lab : ProgramInfo
    {
        /// <summary> Get or set the detailed components of a release </summary>
        [XmlElement("Release")]
        public new List<ProgramRelease_Timing_Lab> Releases = new List<ProgramRelease_Timing_Lab>();
    }
}
