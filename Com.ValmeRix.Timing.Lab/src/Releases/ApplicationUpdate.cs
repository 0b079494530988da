/*
 * ApplicationUpdate adds the release found and its version to an update-check result. ReleaseInfo
 * is an XML-serializable release record whose Version is written as a string element.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.WPF.SoftwareUpdate;
using Com.ValmeRix.Timing.Lab.Deployment;

namespace Releases
{
    public class ApplicationUpdate : UpdateCheckResult
    {
        public ReleaseInfo Release;

        public Version LatestVersion;
    }
}



namespace Com.ValmeRix.Timing.Lab.Deployment
{
    [Serializable]
    public class ReleaseInfo
    {
        [XmlIgnore]
        public Version Version { get; set; }

        [Browsable(false)]
        [XmlElement("Version")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string _Version
        {
            get
            {
                if (Version == null) return string.Empty;
                return Version.ToString();
            }
            set { if (!string.IsNullOrEmpty(value)) { Version = new Version(value); } }
        }

        public ProgramReleaseType Type;

        [XmlElement("Installer")]
        public string Installer_Url;
    }
}
