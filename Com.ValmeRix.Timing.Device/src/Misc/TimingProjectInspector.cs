/*
 * Gathers timing project files from the given paths, reads summary fields from each one's XML, and
 * renders them as a table. Inspect_Paths first calls Find_Project_Files to turn the input paths
 * into a file list, then calls Inspect on each file. Problems at either stage are added to an
 * Errors collection instead of stopping the run. Create_Table_Report turns each BasicProject into
 * a FlatFormattedProject of display strings and writes one table row per project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;
using System.Xml.Linq;
using System.Xml.XPath;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device.Misc {
	public class TimingProjectInspector {
		public class DeviceInfo {
			public string Part_ID { get; set; }
			public string Notes { get; set; }
			public string Design_ID { get; set; }
		}

		/// <summary>
		/// Creator and Timestamp are inherited from ExportData; Inspect fills them along with the
		/// fields declared here.
		/// </summary>
		public class BasicProject : ExportData<BasicProject> {
			public List<DeviceInfo> Devices = new List<DeviceInfo>();
			public int Version { get; set; }
			public string Pathname { get; set; }
			public string CBPro_Tool_Name { get; set; }
			public Version CBPro_Version { get; set; }
		}

		public class FlatFormattedProject {
			public FlatFormattedProject(BasicProject project) {
				Project = project;
				Creator = project.Creator;
				Timestamp_Long = project.Timestamp.ToLongDateString() + " " + project.Timestamp.ToLongTimeString();
				Timestamp_Short = project.Timestamp.ToShortDateString() + " " + project.Timestamp.ToShortTimeString();
				Filename = Path.GetFileName(project.Pathname);
				// A project whose XML has no designs element gets empty device fields; only the
				// first design is shown in the flattened row.
				DeviceInfo first_device = project.Devices.Count > 0 ? project.Devices[0] : new DeviceInfo { Part_ID = string.Empty, Notes = string.Empty, Design_ID = string.Empty };
				Part_ID = first_device.Part_ID;
				Notes = first_device.Notes;
				Design_ID = first_device.Design_ID;
				CBPro_Version = project.CBPro_Version == null ? string.Empty : project.CBPro_Version.ToString();
				// If the creator string did not yield a version, the raw creator is shown;
				// otherwise it becomes, for example, "ClockBuilder Pro 2.3.4".
				Tool = project.CBPro_Version == null ? project.Creator : "ClockBuilder Pro " + project.CBPro_Version;
			}

			public BasicProject Project { get; private set; }
			public string Filename { get; private set; }
			public string Timestamp_Long { get; private set; }
			public string Timestamp_Short { get; private set; }
			public string Creator { get; private set; }
			public string Part_ID { get; private set; }
			public string Notes { get; private set; }
			public string Design_ID { get; private set; }
			public string CBPro_Version { get; private set; }
			public string Tool { get; private set; }
		}

		public TimingProjectInspector() {
		}

		public class FindProjectFilesResult {
			public readonly PelsaRel<String> Files = new PelsaRel<String>();
			public readonly PelsaRel<String> Errors = new PelsaRel<String>();
		}

		/// <summary>
		/// A failure while expanding one input path is recorded as an error message, and the
		/// remaining inputs are still processed.
		/// </summary>
		public static FindProjectFilesResult Find_Project_Files(IEnumerable<string> pathnames) {
			FindProjectFilesResult result = new FindProjectFilesResult();
			PelsaRel<String> objectized_pathnames = new PelsaRel<String>();

			foreach (string pathname in pathnames) {
				try {
					objectized_pathnames.Add_All(ClockBuilderProProject.Globular_Object_Function(pathname));
				}
				catch (Exception e) {
					result.Errors.Add(e.Message);
				}
			}

			// The match is anchored at the end and ignores case, so "a.SLABTIMING" matches but
			// "a.slabtiming.bak" does not.
			Regex regex = new Regex(@"\.(slabtiming|mslabtiming|slabtimingpkg)$", RegexOptions.IgnoreCase);

			foreach (string pathname in objectized_pathnames) {
				if (Directory.Exists(pathname)) {
					bool any_results = false;

					// Subdirectories are searched at every depth. A directory with no matching
					// file contributes an error and no files.
					foreach (var filename in Directory.EnumerateFiles(pathname, "*.*", SearchOption.AllDirectories)) {
						if (regex.IsMatch(filename)) {
							any_results = true;
							result.Files.Add(filename);
						}
					}

					if (!any_results)
						result.Errors.Append("No project files were found in directory: \"0\".", pathname);
				}
				else if (File.Exists(pathname)) {
					result.Files.Add(pathname);
				}
				else {
					result.Errors.Append("Directory does not exist: \"0\".", pathname);
				}
			}

			return result;
		}

		public class InspectPathsResult {
			public readonly List<BasicProject> Projects = new List<BasicProject>();
			public readonly PelsaRel<String> Errors = new PelsaRel<String>();
		}

		public static InspectPathsResult Inspect_Paths(IEnumerable<string> pathnames) {
			var find_result = Find_Project_Files(pathnames);
			InspectPathsResult result = new InspectPathsResult();
			// Errors from finding files come first, ahead of any per-file read errors added below.
			result.Errors.Add_All((System.Collections.IEnumerable)find_result.Errors);

			foreach (string filename in find_result.Files) {
				// A file that fails to parse is logged together with its filename, and the
				// remaining files are still inspected.
				try {
					var basic_project = Inspect(filename);
					result.Projects.Add(basic_project);
				}
				catch (Exception e) {
					result.Errors.Append("Error reading project \"0\": 1", filename, e.Describe());
				}
			}

			return result;
		}

		/// <summary>
		/// The creator, version and timestamp elements are required: a missing one throws
		/// SiException. The version and timestamp texts are then parsed, and those parses throw on
		/// malformed text.
		/// </summary>
		public static BasicProject Inspect(string filename) {
			XDocument doc = XDocument.Parse(XmlSerializableClass<TimingProject>.Convert_To_Raw_XML(filename));

			BasicProject result = new BasicProject();
			result.Pathname = filename;
			result.Creator = Xml_Element_Value(doc, "/slabproject/properties/creator", false);
			result.Version = int.Parse(Xml_Element_Value(doc, "/slabproject/version", false));
			result.Timestamp = DateTime.Parse(Xml_Element_Value(doc, "/slabproject/timestamp", false));
			// For the creator "ClockBuilderPro-2.3.4", tool_name is "ClockBuilderPro", which
			// becomes "ClockBuilder Pro", and the version is 2.3.4. When the pattern does not
			// match, both CBPro fields stay null.
			Match match = System.Text.RegularExpressions.Regex.Match(result.Creator, @"(?<tool_name>[^-]+)-(?<version>[\d.]+)");

			if (match.Success) {
				result.CBPro_Tool_Name = match.Result("${tool_name}").Replace("ClockBuilder", "ClockBuilder ");
				result.CBPro_Version = new Version(match.Result("${version}"));
			}

			// One DeviceInfo is added per designs element. The device element is required, while
			// design and designerNotes fall back to an empty string.
			foreach (var element in doc.XPathSelectElements("/slabproject/designs")) {
				DeviceInfo device_info = new DeviceInfo();
				device_info.Part_ID = Xml_Element_Value(element, "properties/device", false);
				device_info.Design_ID = Xml_Element_Value(element, "properties/design", true);
				device_info.Notes = Xml_Element_Value(element, "properties/designerNotes", true);

				result.Devices.Add(device_info);
			}

			Dbg.Nop(result);
			return result;
		}

		public static String Create_Table_Report(IEnumerable<BasicProject> projects, LineOutputFormat format) {
			// Each project is flattened lazily as the table is built; a project with no devices
			// yields a row with empty device fields.
			return Create_Table_Report(projects.Select(y => new FlatFormattedProject(y)), format);
		}

		/// <summary>
		/// The four Add_Row values line up with the four headings in order. The text is read from
		/// String_Builder only after Complete_Table.
		/// </summary>
		public static String Create_Table_Report(IEnumerable<FlatFormattedProject> projects, LineOutputFormat format) {
			AifTable aif = new AifTable(AifTable.Major_Directions.Rows_Across_Top, format);
			aif.Set_Column_Headings("File", "Timestamp", "Device", "Creator");

			foreach (var project in projects)
				aif.Add_Row(project.Filename, project.Timestamp_Long, project.Part_ID, project.Creator);

			aif.Complete_Table();

			return aif.String_Builder.ToString();
		}

		/// <summary>
		/// The XPath is evaluated relative to the node that is passed in. The returned Value is the
		/// concatenated text of the element and its descendants.
		/// </summary>
		private static String Xml_Element_Value(XNode node, string xpath, bool is_optional) {
			XElement element = node.XPathSelectElement(xpath);

			if (element == null) {
				if (is_optional)
					return "";

				throw new SiException("Member not found in XML.");
			}

			return element.Value;
		}
	}
}
