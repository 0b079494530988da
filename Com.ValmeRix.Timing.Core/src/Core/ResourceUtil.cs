using System.IO;
using System.Reflection;

namespace Com.ValmeRix.Timing.Core
{
    public static class ResourceUtil
    {
        /// <summary>
        /// The resource embedded in the calling assembly under name (GeneralUtils.GetResourceStream:
        /// the name after the assembly's namespace); throws when there is none.
        /// </summary>
        public static Stream GetEmbeddedResourceStream(string name)
        {
            return global::A.GeneralUtils.GetResourceStream(Assembly.GetCallingAssembly(), name);
        }
    }
}
