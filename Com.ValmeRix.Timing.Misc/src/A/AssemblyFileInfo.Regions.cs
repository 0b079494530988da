/*
 * Captures an assembly's file path, file version and file creation time, all read in the
 * constructor from the assembly's location. The property setters are protected, so only derived
 * classes can change the values later.
 */
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace A
{
    public class AssemblyFileInfo: VKL
    {
        #region Public Constructors

        /// <summary>
        /// Leaves Version and Filename null and Date at DateTime.MinValue.
        /// </summary>
        public AssemblyFileInfo()
        {
        }

        public AssemblyFileInfo(Assembly a_assemblyInfo)
        {
            Filename = a_assemblyInfo.Location;
            FileVersionInfo t_info = FileVersionInfo.GetVersionInfo(a_assemblyInfo.Location);
            // The Version constructor throws if the file version is missing or not in
            // major.minor[.build[.revision]] form.
            Version = new System.Version(t_info.FileVersion);
            // Uses the file's creation time on disk, in local time.
            Date = File.GetCreationTime(a_assemblyInfo.Location);
        }

        #endregion Public Constructors

        #region Public Properties

        public System.Version Version
        {
            get { return m_version; }
            protected set { m_version = value; }
        }

        #endregion Public Properties

        #region Public Properties

        public System.DateTime Date
        {
            get { return m_date; }
            protected set { m_date = value; }
        }

        public string Filename
        {
            get { return m_filename; }
            protected set { m_filename = value; }
        }

        #endregion Public Properties

        #region Private Fields

        private System.Version m_version;
        private System.DateTime m_date;
        private string m_filename;

        #endregion Private Fields
    }
}
