using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;

namespace A {
    public class LV {
        public string E;
        public string H;
        public string T;
        public readonly DateTime J;
        protected string O;
        public string K = LN.H(36629);
        public string Q = LN.H(36686);
        public string U = LN.H(36759);
        public string L = LN.H(36804);
        public LV() {
            // E and H both start as the title that EX returns.
            E = H = EX;
            if (SX != null) {
                J = File.GetLastWriteTime(SX.Location);
            }

            I();
        }

        public virtual string V {
            get {
                return O;
            }
        }

        public virtual bool F {
            get {
                if (SX == null) {
                    return false;
                }

                string location = SX.Location;
                if (!location.Contains(LN.H(35791)) && !location.Contains(LN.H(35826)) && !location.Contains(LN.H(35847)) && !location.Contains(LN.H(35872))) {
                    return false;
                }

                return true;
            }
        }

        public Version P {
            get {
                if (!(SX == null)) {
                    return SX.GetName().Version;
                }

                return new Version(0, 0, 0, 0);
            }
        }

        public string W {
            get {
                return QB.UM(P);
            }
        }

        /// <summary>
        /// Looked up again on every access; GetEntryAssembly can return null, for example when the
        /// process was started from unmanaged code.
        /// </summary>
        public Assembly SX {
            get {
                return Assembly.GetEntryAssembly();
            }
        }

        /// <summary>
        /// The title, followed by a separator and MX, which is the text QB.TM builds from the
        /// version and the write time.
        /// </summary>
        public string XX {
            get {
                return E + LN.H(35897) + MX;
            }
        }

        public string MX {
            get {
                return QB.TM(P, J);
            }
        }

        /// <summary>
        /// Uses a non-empty AssemblyTitle if there is one, otherwise the file name without
        /// extension from CodeBase. Any exception, including one from a null SX, gives the fixed
        /// fallback text.
        /// </summary>
        public string EX {
            get {
                try {
                    object[] customAttributes = SX.GetCustomAttributes(typeof(AssemblyTitleAttribute), inherit: false);
                    if (customAttributes.Length != 0) {
                        AssemblyTitleAttribute assemblyTitleAttribute = (AssemblyTitleAttribute)customAttributes[0];
                        if (assemblyTitleAttribute.Title != "") {
                            return assemblyTitleAttribute.Title;
                        }
                    }

                    return Path.GetFileNameWithoutExtension(SX.CodeBase);
                } catch {
                    return LN.H(35902);
                }
            }
        }

        /// <summary>
        /// Gives an empty string when the attribute is absent; AX, KX and YX do the same for their
        /// attributes.
        /// </summary>
        public string HX {
            get {
                object[] customAttributes = SX.GetCustomAttributes(typeof(AssemblyProductAttribute), inherit: false);
                if (customAttributes.Length == 0) {
                    return "";
                }

                return ((AssemblyProductAttribute)customAttributes[0]).Product;
            }
        }

        public string AX {
            get {
                object[] customAttributes = SX.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), inherit: false);
                if (customAttributes.Length == 0) {
                    return "";
                }

                return ((AssemblyDescriptionAttribute)customAttributes[0]).Description;
            }
        }

        public string KX {
            get {
                object[] customAttributes = SX.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), inherit: false);
                if (customAttributes.Length == 0) {
                    return "";
                }

                return ((AssemblyCopyrightAttribute)customAttributes[0]).Copyright;
            }
        }

        public string YX {
            get {
                object[] customAttributes = SX.GetCustomAttributes(typeof(AssemblyCompanyAttribute), inherit: false);
                if (customAttributes.Length == 0) {
                    return "";
                }

                return ((AssemblyCompanyAttribute)customAttributes[0]).Company;
            }
        }

        /// <summary>
        /// When F is false, O is JU.U plus a fixed suffix, made absolute. Otherwise each candidate
        /// from EE.E is joined to the assembly's directory, and the first directory that exists
        /// wins. If none exists, O ends as the last candidate tried, and it stays empty if EE.E
        /// yields none.
        /// </summary>
        protected virtual void I() {
            if (!F) {
                O = Path.GetFullPath(JU.U + LN.H(36066));
                return;
            }

            O = "";
            foreach (string path in EE.E(LN.H(12993), LN.H(35959), LN.H(35970), LN.H(35987), LN.H(36010))) {
                O = Path.GetFullPath(Path.GetDirectoryName(SX.Location) + LN.H(14994) + path + LN.H(36039));
                if (Directory.Exists(O)) {
                    break;
                }
            }
        }

        /// <summary>
        /// Each line is written with OV.J(format, args). The riskier lookups each sit in their own
        /// try, so a failure drops only that line or, for drives, the rest of the drive list.
        /// </summary>
        public string QX() {
            OV report = new OV();
            report.J(LN.H(36073), E);
            report.J(LN.H(36096), MX);
            report.J(LN.H(36119), Environment.Is64BitProcess ? LN.H(36155) : LN.H(36150));
            // Integer division gives whole megabytes, e.g. 157,286,400 bytes becomes 150.
            report.J(LN.H(36160), Environment.WorkingSet / 1024 / 1024);
            report.J(LN.H(36197), Environment.Version);
            report.J(LN.H(36234), Environment.OSVersion, Environment.Is64BitOperatingSystem ? LN.H(36155) : LN.H(36150));
            try {
                report.J(LN.H(36265), Microsoft.Win32.Registry.GetValue(LN.H(36288), LN.H(36440), null));
            } catch {
            }
            try {
                report.J(LN.H(36463), LX());
            } catch {
            }
            try {
                DriveInfo[] drives = DriveInfo.GetDrives();
                foreach (DriveInfo driveInfo in drives) {
                    if (driveInfo.IsReady) {
                        // The free percentage uses integer math on longs, e.g. 25 GB available out
                        // of 100 GB gives 25. Drives that are not ready are skipped.
                        report.J(LN.H(36492), driveInfo.Name, TextFunctions.FormatBytes(driveInfo.TotalSize, 1), TextFunctions.FormatBytes(driveInfo.TotalFreeSpace, 1), TextFunctions.FormatBytes(driveInfo.AvailableFreeSpace, 1), 100 * driveInfo.AvailableFreeSpace / driveInfo.TotalSize);
                    }
                }
            } catch {
            }
            // Trim drops the newline at the end of the last line.
            return report.ToString().Trim();
        }

        /// <summary>
        /// Returns the first non-null instance of the named WMI class, or null when there is none.
        /// </summary>
        private ManagementObject GetFirstInstance(string className) {
            ManagementClass managementClass = new ManagementClass(className);
            foreach (ManagementObject instance in managementClass.GetInstances()) {
                if (instance != null) {
                    return instance;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns an empty string on any failure or when no instance exists; a property that is
        /// not a string gives null through the as cast.
        /// </summary>
        public string LX() {
            try {
                ManagementObject managementObject = GetFirstInstance(LN.H(36571));
                if (managementObject == null) {
                    return string.Empty;
                }

                return managementObject[LN.H(36614)] as string;
            } catch (Exception) {
                return string.Empty;
            }
        }
    }
}
