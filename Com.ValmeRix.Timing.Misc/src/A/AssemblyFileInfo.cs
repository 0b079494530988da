/*
 * Captures an assembly's file path, file version and file creation time, all read from its file on
 * disk at construction. The parameterless constructor leaves them unset, and subclasses can assign
 * them through the protected setters.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace A
{
    public class AssemblyFileInfo : DJ
    {
        public AssemblyFileInfo()
        {
        }

        public AssemblyFileInfo(Assembly target)
        {
            Filename = target.Location;

            FileVersionInfo fileVersion = FileVersionInfo.GetVersionInfo(target.Location);
            // Version's constructor throws if the file version string is null or is not dotted
            // numeric.
            Version = new Version(fileVersion.FileVersion);
            Date = File.GetCreationTime(target.Location);
        }

        public Version Version
        {
            get => _Version;
            protected set => _Version = value;
        }

        public DateTime Date
        {
            get => _Date;
            protected set => _Date = value;
        }

        public string Filename
        {
            get => _Filename;
            protected set => _Filename = value;
        }

        private Version _Version;
        private DateTime _Date;
        private string _Filename;
    }
}
