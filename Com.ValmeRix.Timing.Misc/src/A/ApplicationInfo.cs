using System;
using System.Linq;
using System.Reflection;
using System.Management;
using System.IO;
using Microsoft.Win32;

namespace A
{
    public class ApplicationInfo
    {
        public string Name;
        public string Caption;
        public string Note;
        /// <summary>
        /// Set only in the constructor. It keeps its default value when there is no entry assembly.
        /// It is the file's last write time rather than a value stored in the assembly, so copying
        /// or touching the executable changes it.
        /// </summary>
        public readonly DateTime BuildDate;

        public string Text1 = IIL.ZZ(36502);
        public string Text2 = IIL.ZZ(36559);
        public string Text3 = IIL.ZZ(36632);
        public string Text4 = IIL.ZZ(36677);

        public ApplicationInfo()
        {
            // Name and Caption start out equal. AssemblyTitle catches its own errors, so this line
            // does not throw even without an entry assembly.
            Name = Caption = AssemblyTitle;
            if (EntryAssembly != null) {
                BuildDate = File.GetLastWriteTime(EntryAssembly.Location);
            }
            // InitDataFolder is virtual and runs from the base constructor, so an override runs
            // before a derived constructor's body and cannot rely on fields that body sets.
            InitDataFolder();
        }

        protected string dataFolder;
        public virtual string DataFolder {
            get { return dataFolder; }
        }

        /// <summary>
        /// True when the entry assembly's path contains any one of four fixed substrings, and false
        /// when there is no entry assembly. InitDataFolder reads it through the virtual, so an
        /// override changes how the data folder is chosen.
        /// </summary>
        public virtual bool RunsFromBuildFolder {
            get {
                if (EntryAssembly == null)
                    return false;
                string location = EntryAssembly.Location;
                return location.Contains(IIL.ZZ(35664))
                || location.Contains(IIL.ZZ(35699))
                || location.Contains(IIL.ZZ(35720))
                || location.Contains(IIL.ZZ(35745));
            }
        }

        /// <summary>
        /// Without an entry assembly this returns new Version(), which is 0.0. VersionText and
        /// VersionAndDate therefore still receive a value.
        /// </summary>
        public Version AssemblyVersion {
            get {
                if (EntryAssembly != null) {
                    return EntryAssembly.GetName().Version;
                }
                return new Version();
            }
        }

        public string VersionText {
            get { return IBL.ZF(AssemblyVersion); }
        }

        /// <summary>
        /// Fetched again on every access instead of being stored. The result is the same for the
        /// whole process.
        /// </summary>
        public Assembly EntryAssembly {
            get {
                return Assembly.GetEntryAssembly();
            }
        }

        public string FullTitle {
            get {
                return Name + IIL.ZZ(35770) + VersionAndDate;
            }
        }

        public string VersionAndDate {
            get {
                return IBL.FF(AssemblyVersion, BuildDate);
            }
        }

        public string AssemblyTitle {
            get {
                // Uses a non-empty AssemblyTitleAttribute first, then the code base file name
                // without its extension. Any exception, including the null reference when there is
                // no entry assembly, yields a fixed fallback string.
                try {
                    object[] customAttributes = EntryAssembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                    if (customAttributes.Length > 0) {
                        AssemblyTitleAttribute assemblyTitleAttribute = (AssemblyTitleAttribute)customAttributes[0];
                        if (assemblyTitleAttribute.Title != "") {
                            return assemblyTitleAttribute.Title;
                        }
                    }
                    // CodeBase is a URI string, and only its last segment is kept. For a code base
                    // ending in Tool.exe this gives Tool.
                    return Path.GetFileNameWithoutExtension(EntryAssembly.CodeBase);
                } catch {
                    return IIL.ZZ(35775);
                }
            }
        }

        public string Product {
            get {
                object[] customAttributes = EntryAssembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                if (customAttributes.Length == 0) {
                    return "";
                }
                return ((AssemblyProductAttribute)customAttributes[0]).Product;
            }
        }

        public string Description {
            get {
                object[] customAttributes = EntryAssembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                if (customAttributes.Length == 0) {
                    return "";
                }
                return ((AssemblyDescriptionAttribute)customAttributes[0]).Description;
            }
        }

        public string Copyright {
            get {
                object[] customAttributes = EntryAssembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                if (customAttributes.Length == 0) {
                    return "";
                }
                return ((AssemblyCopyrightAttribute)customAttributes[0]).Copyright;
            }
        }

        public string Company {
            get
            {
                object[] customAttributes = EntryAssembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                if (customAttributes.Length == 0) {
                    return "";
                }
                return ((AssemblyCompanyAttribute)customAttributes[0]).Company;
            }
        }

        protected virtual void InitDataFolder()
        {
            // In a build folder, five candidate names are tried in order. Each is joined to the
            // executable's directory between two fixed pieces, and the loop stops at the first
            // folder that exists. If none exists, dataFolder keeps the last candidate that was
            // built.
            if (RunsFromBuildFolder) {
                dataFolder = "";
                foreach (string str in new string[] { IIL.ZZ(12915), IIL.ZZ(35832), IIL.ZZ(35843), IIL.ZZ(35860), IIL.ZZ(35883) }) {
                    // GetFullPath turns the joined string into one absolute, normalised form
                    // before Directory.Exists checks it.
                    dataFolder = Path.GetFullPath(Path.GetDirectoryName(EntryAssembly.Location) + IIL.ZZ(14867) + str + IIL.ZZ(35912));
                    if (Directory.Exists(dataFolder))
                        return;
                }
                return;
            }
            // Outside a build folder, the data folder is a fixed path under HZL.KZ and is not
            // checked for existence.
            dataFolder = Path.GetFullPath(HZL.KZ + IIL.ZZ(35939));
        }

        public string GetSystemInfo()
        {
            // Each line is a format string filled with the given arguments. The registry,
            // management and drive sections each sit in their own try, so one failing lookup
            // leaves the rest of the report in place.
            TextBuilder report = new TextBuilder();
            report.AppendLine(IIL.ZZ(35946), new object[] { Name });
            report.AppendLine(IIL.ZZ(35969), new object[] { VersionAndDate });
            report.AppendLine(IIL.ZZ(35992), new object[] { (!Environment.Is64BitProcess) ? IIL.ZZ(36023) : IIL.ZZ(36028) });
            // WorkingSet is in bytes, and dividing twice by 1024 gives whole mebibytes. For
            // example, 157286400 bytes becomes 150.
            report.AppendLine(IIL.ZZ(36033), new object[] { Environment.WorkingSet / 0x400L / 0x400L });
            report.AppendLine(IIL.ZZ(36070), new object[] { Environment.Version });
            report.AppendLine(IIL.ZZ(36107), new object[] { Environment.OSVersion, Environment.Is64BitOperatingSystem ? IIL.ZZ(36028) : IIL.ZZ(36023) });
            try {
                // With null as the default, Registry.GetValue yields null when the key or the
                // value is missing, and that null goes into the format as it is.
                report.AppendLine(IIL.ZZ(36138), new object[] { Registry.GetValue(IIL.ZZ(36161), IIL.ZZ(36313), null) });
            } catch {
            }
            try {
                report.AppendLine(IIL.ZZ(36336), new object[] { GetManagementInfo() });
            } catch {
            }
            try {
                foreach (DriveInfo drive in DriveInfo.GetDrives())
                {
                    if (drive.IsReady) {
                        // The last argument is the available space as a truncated integer percent.
                        // For example, 30 GB available of 120 GB gives 25.
                        report.AppendLine(IIL.ZZ(36365), new object[] { drive.Name, HYL.BF(drive.TotalSize, 1), HYL.BF(drive.TotalFreeSpace, 1), HYL.BF(drive.AvailableFreeSpace, 1), (100L * drive.AvailableFreeSpace) / drive.TotalSize });
                    }
                }
            } catch {
            }
            // Trim drops the newline left after the last line, along with any other outer
            // whitespace.
            return report.ToString().Trim();
        }

        /// <summary>
        /// Returns the first non-null instance the management class enumerates, or null when there
        /// is none.
        /// </summary>
        private ManagementObject GetFirstInstance(string className)
        {
            ManagementClass managementClass = new ManagementClass(className);
            foreach (ManagementObject instance in managementClass.GetInstances()) {
                if (instance != null) {
                    return instance;
                }
            }
            return null;
        }

        public string GetManagementInfo()
        {
            try {
                ManagementObject instance = this.GetFirstInstance(IIL.ZZ(36444));
                // The as cast yields null for a value that is not a string. A missing instance, or
                // any exception, gives an empty string instead.
                return instance == null ? string.Empty : (instance[IIL.ZZ(36487)] as string);
            } catch (Exception) {
                return string.Empty;
            }
        }
    }
}
