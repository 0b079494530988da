using Com.ValmeRix.Timing.WPF.SoftwareUpdate;
using System;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Lab.UpdaterApp
{
    /// <summary>
    ///  Timiing lab version of <see cref="ProgramRelease"></see>.
    /// </summary>
    public class ProgramRelease_Timing_Lab : ProgramRelease
    {
        Version _CBPro_Version;

        /// <summary> Get or set the version of CBPro </summary>
        [XmlIgnore]
        public Version CBPro_Version
        { get { return _CBPro_Version; } set { _CBPro_Version = value; } }

        /// <summary>
        /// Blank text leaves the version as it was, and a null version is written as an empty
        /// string.
        /// </summary>
        [XmlElement("CBProVersion")]
        public string CBPro_Version_String
        { get { return CBPro_Version == null ? string.Empty : CBPro_Version.ToString(); } set { if (!string.IsNullOrEmpty(value)) CBPro_Version = new Version(value); } }
    }
}
