using System.IO;
using System.Reflection;

namespace Com.ValmeRix.Timing.Device.SiMock1.Data
{
    /// <summary>
    /// SiMock1Design's reader of an XML file built into an assembly, by its full resource name.
    /// </summary>
    internal static class AssemblyHelpers
    {
        public static Stream XML_Resource_Stream(Assembly assembly, string resource_name)
        {
            var stream = assembly.GetManifestResourceStream(resource_name);
            if (stream == null)
                throw new FileNotFoundException("Missing resource " + resource_name + " in " + assembly.GetName().Name, resource_name);
            return stream;
        }
    }
}
