using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Lab.Deployment
{
    [Serializable]
    public class LabAPIRelease 
    {
        [XmlArray("Releases")]
        [XmlArrayItem("Release")]
        public List<ReleaseInfo> Releases;

        /// <summary>
        /// Has an empty setter, so the date is written when serializing and is always the current time, not a
        /// stored value.
        /// </summary>
        [XmlElement("Date")]
        public string Date { get { return DateTime.Now.ToString(ARU.ZZ(0x163d)); } set { } }

        [XmlIgnore]
        public Version CBPro_Version { get; set; }

        /// <summary>
        /// String form of CBPro_Version for XML; an empty value leaves the version unchanged, and
        /// text that is not a version throws.
        /// </summary>
        [XmlElement("CBProVersion"), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public string _CBPro_Version { get { return CBPro_Version == null ? string.Empty : CBPro_Version.ToString(); } set { if (!string.IsNullOrEmpty(value)) CBPro_Version = new Version(value); } }
    }
}
