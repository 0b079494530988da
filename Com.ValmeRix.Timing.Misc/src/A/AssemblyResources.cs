/*
 * Reads one assembly's resources in two ways: named entries through a lazily built ResourceManager
 * whose base name is always "Resources", and embedded manifest resources by name, optionally
 * prefixed with the resource namespace. A null culture falls back to the invariant culture, and a
 * missing manifest resource raises ApplicationException instead of returning null.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;

namespace A {
public class AssemblyResources {
	private string resourceNamespace;
	private ResourceManager resourceManager;
	private Assembly assembly;
	/// <summary>
	/// Takes the assembly from IBL.FA; like the other single-argument constructors, it leaves the
	/// resource namespace null.
	/// </summary>
	public AssemblyResources() : this (IBL.FA()) {}
	public AssemblyResources (Assembly assembly) {
		this.assembly = assembly;
	}
	public AssemblyResources (Assembly assembly, string resource_namespace) {
		this.assembly = assembly;
		this.resourceNamespace = resource_namespace;
	}
	public AssemblyResources (string assembly_name) {
		assembly = Assembly.Load(assembly_name);
	}
	public AssemblyResources (string assembly_name, string resource_namespace) : this (Assembly.Load(assembly_name), resource_namespace) {}
	/// <summary>
	/// Both the assembly and the namespace come from the type, so qualified names resolve beside
	/// that type.
	/// </summary>
	public AssemblyResources (Type type) : this (Assembly.GetAssembly(type), type.Namespace) {}
	public ResourceManager Resources { get {
		if (resourceManager == null) {
			resourceManager = new ResourceManager("Resources", ResourceAssembly);
		}
		return resourceManager;
	}
	}
	public Assembly ResourceAssembly { get {
		return assembly;
	}
	}
	public string ResourceNamespace { get {
		return resourceNamespace;
	}
	}
	public FileInfo AssemblyFile { get {
		try {
			return new FileInfo(ResourceAssembly.Location);
		} catch {
			// Any failure while building the FileInfo is rethrown as ApplicationException naming
			// the assembly and its location, and the original exception is dropped.
			throw new ApplicationException("Assembly name invalid or file path too long: " + ResourceAssembly.FullName + " at location " + ResourceAssembly.Location);
		}
	}
	}
	public object GetObject (string name, CultureInfo culture = null) {
		return Resources.GetObject(name, CultureOrInvariant (culture));
	}
	public string GetString (string name, CultureInfo culture = null) {
		return Resources.GetString(name, CultureOrInvariant (culture));
	}
	public Image GetImage (string name, CultureInfo culture = null) {
		// The cast throws InvalidCastException when the entry is not an Image; a missing name
		// yields null.
		return (Image)GetObject (name, culture);
	}
	public Stream GetManifestStream (string name, bool qualify) {
		Stream stream = null;
		if (qualify) {
			name = QualifyName (name);
		}
		stream = this.ResourceAssembly.GetManifestResourceStream (name);
		if (stream == null) {
			throw new ApplicationException("Missing manifest resource: " + name + " of assembly " + this.ResourceAssembly.FullName + ". Did you remember to set 'Build Action' to 'Embedded Resource'?");
		}
		return stream;
	}
	public Image GetManifestImage (string name, bool qualify) {
		return Image.FromStream (GetManifestStream (name, qualify));
	}
	public string GetManifestText (string name, bool qualify) {
		return FileAndStreamHelpers.XZ (GetManifestStream (name, qualify), Encoding.ASCII, false);
	}
	/// <summary>
	/// Example: namespace A.Images and name icons/open.png give A.Images.icons.open.png; with a
	/// null namespace the result is .icons.open.png.
	/// </summary>
	private string QualifyName (string name) {
		name = Regex.Replace (name, "/", ".");
		return this.ResourceNamespace + "." + name;
	}
	private CultureInfo CultureOrInvariant (CultureInfo culture) {
		if (culture == null) {
			return CultureInfo.InvariantCulture;
		}
		return culture;
	}
	public class FileDates {
		public DateTime Created;
		public DateTime Modified;
		public DateTime Accessed;
		public string Name;
	}

}
}
