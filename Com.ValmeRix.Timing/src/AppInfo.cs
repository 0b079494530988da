using System;
using System.Reflection;

namespace Com.ValmeRix.Timing
{
    /// <summary>The feature levels a report can ask for.</summary>
    public enum FeatureFlag
    {
        Internal,
    }

    /// <summary>
    /// The running program as its own assembly describes it: the product name and version of the
    /// entry assembly (blank when there is none, as in a library host).
    /// </summary>
    public static class AppInfo
    {
        static Assembly Entry { get { return Assembly.GetEntryAssembly(); } }

        public static string Product_Name
        {
            get
            {
                var product = Entry == null ? null : (AssemblyProductAttribute)Attribute.GetCustomAttribute(Entry, typeof(AssemblyProductAttribute));
                return product == null ? "" : product.Product;
            }
        }

        public static string Name { get { return Product_Name; } }

        /// <summary>Put before the program's single-instance lock name.</summary>
        public static string Id_Prefix { get { return ""; } }

        public static Version Version { get { return Entry == null ? new Version(0, 0) : Entry.GetName().Version; } }

        /// <summary>
        /// Whether this build has the feature level: the internal (engineering) level is not part
        /// of any build here, so it stays closed.
        /// </summary>
        public static bool CZ(FeatureFlag flag) { return false; }
    }

    /// <summary>Ends the program.</summary>
    public static class AppExit
    {
        public static void Exit() { Environment.Exit(0); }
    }
}
