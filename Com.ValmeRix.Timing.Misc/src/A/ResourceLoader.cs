/*
 * Loads resources from a chosen assembly in two ways: through a ResourceManager for the
 * Properties.Resources table, and directly as embedded manifest resources. The constructors fix
 * the assembly and an optional namespace used to qualify manifest names. Get_Object, Get_String
 * and Get_Image go through Manager, while Get_Stream and the Get_Embedded_ helpers read manifest
 * streams.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

using System.Linq;
using System.Resources;

namespace A {
    public class ResourceLoader {
        private string namespace_name;
        private ResourceManager manager;
        private Assembly assembly;

        public ResourceLoader() : this(QB.CX()) {

        }

        public ResourceLoader(Assembly assembly) {
            this.assembly = assembly;
        }

        public ResourceLoader(Assembly assembly, string namespace_name) {
            this.assembly = assembly;
            this.namespace_name = namespace_name;
        }

        public ResourceLoader(string assembly_name) {
            // Assembly.Load throws if the name cannot be resolved; Namespace_Name stays null here,
            // so qualified names would start with ".".
            this.assembly = Assembly.Load(assembly_name);
        }
        public ResourceLoader(string assembly_name, string namespace_name) : this(Assembly.Load(assembly_name), namespace_name) {
        }

        /// <summary>
        /// Uses the type's own namespace, so qualified names resolve relative to where the type
        /// lives.
        /// </summary>
        public ResourceLoader(Type type) :this(Assembly.GetAssembly(type), type.Namespace) {

        }

        public ResourceManager Manager {
            get {
                if (this.manager == null) {
                    // Created on first use only; the base name is always Properties.Resources and
                    // does not include Namespace_Name.
                    var manager = new ResourceManager(@"Properties.Resources", this.Resource_Assembly);
                    this.manager = manager;
                }
                return this.manager;
            }
        }

        public Assembly Resource_Assembly {
            get {
                return this.assembly;
            }
        }

        public string Namespace_Name {
            get {
                return this.namespace_name;
            }
        }

        // The .NET file (physical disk) object for the assembly being used to load the resources.
        public FileInfo Assembly_File {
            get {
                try {
                    // Location is empty for an assembly loaded from bytes, and FileInfo rejects an
                    // empty path; any such failure is rethrown as an ApplicationException naming
                    // the assembly.
                    return new FileInfo(this.Resource_Assembly.Location);

                }
                catch {
                    throw new ApplicationException("Trouble accessing .NET assembly " + this.Resource_Assembly.FullName + "at path " + this.Resource_Assembly.Location);

                }
            }
        }

        public object Get_Object(string name, CultureInfo culture = null) {
            // A null culture means the invariant culture rather than the current UI culture.
            return Manager.GetObject(name, Culture_Or_Invariant(culture));
        }

        public string Get_String(string name, CultureInfo culture = null) {
            return Manager.GetString(name, Culture_Or_Invariant(culture));
        }

        /// Gets an image resource from the assembly and returns an image object.
        public Image Get_Image(string name, CultureInfo culture = null) {
            // A missing resource gives null; a resource that is not an Image throws
            // InvalidCastException.
            return (Image)Get_Object(name, culture);
        }

        /// Gets a resource stored in binary format from the assembly and returns a stream object.  Typically the resource would have to be loaded as an embedded resource file.
        public Stream Get_Stream(string name, bool qualify)
        {
            Stream stream = null;
            if (qualify) {
                // For example, "icons/app.png" with namespace "My.App" becomes
                // "My.App.icons.app.png", the dotted form used for manifest resource names.
                name = Qualify_Name(name);
            }
            stream = this.Resource_Assembly.GetManifestResourceStream(name);
            // GetManifestResourceStream returns null for an unknown name rather than throwing, so
            // this check turns that case into an exception.
            if (stream == null)
            {
                throw new ApplicationException("No such resource " + name + "from assembly " + this.Resource_Assembly.FullName + "\nAdd the resource file to the project with build settings set to \"Embedded resource\"");
            }
            return stream;
        }

        public Image Get_Embedded_Image(string name, bool qualify) {
            // The stream is not disposed here; a GDI+ image read from a stream needs that stream
            // to stay open for the image's lifetime.
            return Bitmap.FromStream(this.Get_Stream(name, qualify));
        }

        public string Get_Embedded_Text(string name, bool qualify) {
            return FileTools.QX(Get_Stream(name, qualify), Encoding.ASCII, false);
        }

        private string Qualify_Name(string name)
        {
            // The pattern is a literal slash, so every "/" becomes "."; backslashes are left as
            // they are.
            name = Regex.Replace(name, "/", ".");
            return this.Namespace_Name + "." + name;

        }

        private CultureInfo Culture_Or_Invariant(CultureInfo culture) {
            if (culture == null)
                return CultureInfo.InvariantCulture;
            return culture;
        }

        /// <summary>
        /// Plain data holder for a name and its created, modified and accessed times.
        /// </summary>
        public class Entry
        {
            public DateTime Created;
            public DateTime Modified;
            public DateTime Accessed;
            public string Name;
        }

    }
}
