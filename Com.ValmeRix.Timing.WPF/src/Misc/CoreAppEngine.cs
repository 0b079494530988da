using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Com.ValmeRix.Timing.WPF.Misc
{
    /// <summary>
    /// The program-wide facts an application engine carries: its names, version, paths and
    /// addresses. SiAppEngine builds the window program on top of it.
    /// </summary>
    public class CoreAppEngine
    {
        /// <summary>Prefix of a local file's address.</summary>
        public const String FILE_PROTOCOL_HEADER = "file:///";

        /// <summary>The engine created last.</summary>
        public static CoreAppEngine Instance { get; private set; }

        public String App_Name;
        public String AppName;
        public String Prog_Name;
        public String Display_Name;

        public CoreAppEngine()
        {
            Instance = this;
        }

        static Assembly Program_Assembly
        {
            get { return Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly(); }
        }

        public virtual String Product_Name { get { return Display_Name ?? Prog_Name ?? App_Name; } }
        public virtual String Title_Text { get { return Product_Name; } }
        public String Program_Name { get { return Product_Name; } }
        public String Name { get { return Product_Name; } }
        public virtual String Engine_Name { get { return App_Name; } }
        public virtual String Company_Name
        {
            get
            {
                var a = (AssemblyCompanyAttribute)Attribute.GetCustomAttribute(Program_Assembly, typeof(AssemblyCompanyAttribute));
                return a != null ? a.Company : "";
            }
        }

        public virtual Version App_Version { get { return Program_Assembly.GetName().Version; } }
        public String Version { get { return App_Version.ToString(); } }
        public String Long_Version { get { return Product_Name + " " + Version; } }
        /// <summary>The product's name and version (Long_Version), as the base-part creator's index names its maker.</summary>
        public String App_Name_And_Version { get { return Long_Version; } }
        /// <summary>The process's memory in use, for the EVB window's status bar: the working set in megabytes, read when asked.</summary>
        public String Memory_In_Use { get { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:N0} MB", Environment.WorkingSet / (1024 * 1024)); } }

        /// <summary>Version and build time of the scripting server the program carries: its own assembly's.</summary>
        public virtual String XVersion { get { return App_Version.ToString(); } }
        public virtual DateTime XBuild_dt { get { return File.GetLastWriteTime(Program_Path); } }

        /// <summary>Run under a debugger: settings stay beside the program.</summary>
        public virtual Boolean Developer_Mode { get { return Debugger.IsAttached; } }
        public virtual Boolean Is_Lab_Edition { get; set; }

        public virtual String Program_Path { get { return Program_Assembly.Location; } }
        public virtual String Aux_Item_Dir { get { return Path.GetDirectoryName(Program_Path); } }
        public virtual String Support_URL { get { return ""; } }
        public virtual String Program_Vendor_URL { get { return ""; } }
        /// <summary>The sales phone number the app's device page tells; not stated in the code, so blank.</summary>
        public virtual String NC_Sales_Phone { get { return ""; } }

        /// <summary>What a fatal-error report says about the program.</summary>
        public virtual String About_Exception_Text()
        {
            return Product_Name + Environment.NewLine + "Version " + Version + Environment.NewLine;
        }
    }
}
