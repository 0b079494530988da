using System;
using System.IO;

namespace Com.ValmeRix.Timing.Device.SiMock1.IO
{
    /// <summary>
    /// Reads a data file built into the assembly beside a class: the resource named by the class's
    /// namespace and the file name (the simulated families' register maps).
    /// </summary>
    public static class Assembly_Backed_File_Resolver
    {
        public static Stream Get_Stream(Type type, string filename)
        {
            var name = type.Namespace + "." + filename;
            var stream = type.Assembly.GetManifestResourceStream(name);
            if (stream == null)
                throw new FileNotFoundException("Missing resource " + name + " in " + type.Assembly.GetName().Name, filename);
            return stream;
        }
    }
}
