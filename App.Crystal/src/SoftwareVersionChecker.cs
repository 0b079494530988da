using System;
using System.Configuration;
using System.Net;
using System.Text.RegularExpressions;

namespace App.Crystal.VerChk
{
	/// <summary>
	/// Compares this program's version with the one named in a version file on the web. The file
	/// gives "name=version" lines (or a bare version); a file that can't be read means no update.
	/// </summary>
	public class SoftwareVersionChecker
	{
		private readonly string applicationName;
		private readonly bool quiet;
		private readonly string versionFileUrl;

		public string NewVersionNumber { get; private set; } = "";

		/// <summary>
		/// The setting "VersionFileUrl" (appSettings), when given, points every check at that version
		/// file instead of the one named by the caller, for one a file on this machine.
		/// </summary>
		public static string VersionFileUrlSetting = ConfigurationManager.AppSettings["VersionFileUrl"];

		public SoftwareVersionChecker(string applicationName, bool quiet, string versionFileUrl)
		{
			this.applicationName = applicationName;
			this.quiet = quiet;
			this.versionFileUrl = versionFileUrl;
		}

		private class ShortWebClient : WebClient
		{
			protected override WebRequest GetWebRequest(Uri address)
			{
				WebRequest request = base.GetWebRequest(address);
				request.Timeout = 5000;
				return request;
			}
		}

		/// <summary>The version the file gives for this program, or null when it gives none.</summary>
		public string FindVersion(string versionFile)
		{
			string found = null;
			foreach (string rawLine in versionFile.Split('\n'))
			{
				string line = rawLine.Trim();
				Match m = Regex.Match(line, @"(\d+(\.\d+)+)\s*$");
				if (!m.Success)
					continue;
				int eq = line.IndexOf('=');
				if (eq > 0 && line.Substring(0, eq).Trim() == applicationName)
					return m.Groups[1].Value;
				if (found == null && eq < 0)
					found = m.Groups[1].Value;
			}
			return found;
		}

		public bool CheckIfUpdateNeeded()
		{
			string text;
			try
			{
				using (var client = new ShortWebClient())
					text = client.DownloadString(VersionFileUrlSetting ?? versionFileUrl);
			}
			catch (Exception)
			{
				return false;
			}
			string version = FindVersion(text);
			Version newest, current;
			if (version == null || !Version.TryParse(version, out newest) || !Version.TryParse(Constants.SOFTWARE_VERSION, out current))
				return false;
			if (newest <= current)
				return false;
			NewVersionNumber = version;
			return true;
		}
	}
}
