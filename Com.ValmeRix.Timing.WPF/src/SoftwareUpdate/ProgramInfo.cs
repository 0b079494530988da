/*
 * Defines the XML shape of a software list for XmlSerializer: a SoftwareInfo root holding
 * Programs, each with its Release entries giving type, version, release-notes URL and installer
 * URL.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using Com.ValmeRix.Timing.Core;

namespace Com.ValmeRix.Timing.WPF.SoftwareUpdate {
	[Serializable]
	public class ProgramInfo {
		public string Name;
		public string Description;

		[XmlElement( "Release" )]
		public List<ProgramRelease> Releases = new List<ProgramRelease>();
	}

	[Serializable]
	[XmlRoot( "SoftwareInfo" )]
	public class AllProgramInfo {
		[XmlArray( "Programs" )]
		[XmlArrayItem( "Program" )]
		public List<ProgramInfo> Programs;
	}

	[Serializable]
	public class ProgramRelease {
		public ProgramReleaseType Type;

		[XmlIgnore]
		public Version Version { get; set; }

		/// <summary>
		/// XmlSerializer reads and writes Version through this string because Version itself is
		/// ignored; a null Version is written as an empty element.
		/// </summary>
		[XmlElement( "Version" )]
		[System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )]
		[System.ComponentModel.Browsable( false )]
		public string _Version {
			get {
				if( Version == null ) {
					return string.Empty;
				}
				return Version.ToString();
			}
			set {
				// Empty or missing text leaves Version as it was; malformed text makes the Version
				// constructor throw.
				if( !string.IsNullOrEmpty( value ) ) {
					Version = new Version( value );
				}
			}
		}

		[XmlElement( "ReleaseNotes" )]
		public string Release_Notes_Url;

		public bool Has_Release_Notes {
			get {
				return !string.IsNullOrEmpty( Release_Notes_Url );
			}
		}

		[XmlElement( "Installer" )]
		public string Installer_Url;

		public override string ToString() {
			return "{0}, Zip={1}".Displayf( Version, Installer_Url );
		}
	}

	
}
