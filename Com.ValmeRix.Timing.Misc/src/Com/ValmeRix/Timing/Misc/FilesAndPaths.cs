using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>File helpers of the device library.</summary>
    public static class FileUtils
    {
        /// <summary>
        /// Creates the folder a file is about to be written to, when it is missing: the callers
        /// pass the file's folder (Path.GetDirectoryName of the file).
        /// </summary>
        public static void Ensure_Parent_Directory_Exists(string directory)
        {
            if (!string.IsNullOrEmpty(directory))
                Directory.CreateDirectory(directory);
        }

        /// <summary>
        /// Deletes the file if it is there. A file that cannot be deleted yet (still open, as an
        /// image just loaded from it) is quarantined when asked: it is deleted when the program ends.
        /// </summary>
        public static void Delete_File(string path, bool should_quarantine)
        {
            try
            {
                if (File.Exists(path))
                    File.Delete(path);
            }
            catch (Exception ex) when (should_quarantine && (ex is IOException || ex is UnauthorizedAccessException))
            {
                lock (quarantined)
                {
                    if (quarantined.Count == 0)
                        AppDomain.CurrentDomain.ProcessExit += (sender, e) => { foreach (string file in quarantined) GlobalData.SafeDelete(file, true); };
                    quarantined.Add(path);
                }
            }
        }

        static readonly List<string> quarantined = new List<string>();

        /// <summary>Writes the bytes as text, one two-digit hex byte per line.</summary>
        public static void Write_Hex_Bytes(string filename, byte[] data)
        {
            var text = new StringBuilder();
            foreach (byte b in data)
                text.AppendLine(b.ToString("X2"));
            File.WriteAllText(filename, text.ToString());
        }
    }

    /// <summary>Folder and file copies of the validation tools.</summary>
    public static class IOUtils
    {
        public static void Create_Directory(string path)
        {
            Directory.CreateDirectory(path);
        }

        /// <summary>Creates the folder files are about to be written to (the callers pass the folder).</summary>
        public static void Create_Directory_To_For_File(string directory)
        {
            Directory.CreateDirectory(directory);
        }

        public static bool Is_Folder_Empty(string directory)
        {
            return !Directory.EnumerateFileSystemEntries(directory).Any();
        }

        /// <summary>The messages of the exception and its inner ones.</summary>
        public static string Exception_To_String(Exception ex) { return A.GeneralUtils.GetExceptionMessages(ex); }

        /// <summary>The exception's details with its stack trace.</summary>
        public static string Exception_To_Stacktrace(Exception ex) { return A.GeneralUtils.GetExceptionDetails(ex); }

        /// <summary>Copies a file, creating the target's folder and replacing a file already there.</summary>
        public static void Safe_Copy_File(string source, string target)
        {
            FileUtils.Ensure_Parent_Directory_Exists(Path.GetDirectoryName(target));
            File.Copy(source, target, true);
        }

        /// <summary>Copies a folder with its subfolders; files already in the target are replaced.</summary>
        public static void Copy_Directory(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (string file in Directory.GetFiles(source))
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
            foreach (string dir in Directory.GetDirectories(source))
                Copy_Directory(dir, Path.Combine(target, Path.GetFileName(dir)));
        }
    }

    /// <summary>Where the validation tools find the source tree and write their results.</summary>
    public static class GlobalData
    {
        /// <summary>The source tree's top folder, when the program runs from one (GeneralUtils.Repo_Top_Dir).</summary>
        public static string Repo_Top_Dir { get { return A.GeneralUtils.Repo_Top_Dir; } }

        /// <summary>The subfolder of a validation run's output that holds the per-project results.</summary>
        public const string Internal_Output_Subdir = "internal";

        public static void Ensure_Dir_Exists(string path)
        {
            Directory.CreateDirectory(path);
        }

        /// <summary>Deletes a file if it is there; with ignore_errors a file that cannot be deleted is left.</summary>
        public static void SafeDelete(string path, bool ignore_errors)
        {
            try
            {
                if (File.Exists(path))
                    File.Delete(path);
            }
            catch (Exception)
            {
                if (!ignore_errors)
                    throw;
            }
        }

        /// <summary>Copies a text file's contents to the writer, then deletes the file when asked.</summary>
        public static void Append_File_To_Writer(string path, TextWriter destination, bool delete_after)
        {
            using (var reader = File.OpenText(path))
            {
                char[] buffer = new char[65536];
                int count;
                while ((count = reader.Read(buffer, 0, buffer.Length)) > 0)
                    destination.Write(buffer, 0, count);
            }
            if (delete_after)
                SafeDelete(path, true);
        }
    }

    /// <summary>The running program's version and a time stamp for the folders of each run.</summary>
    public static class ExecutionInfo
    {
        /// <summary>The time now, as a folder name ("2024-05-01_13-45-10").</summary>
        public static string Timestamp() { return DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss", CultureInfo.InvariantCulture); }

        public static string Version() { return AppGlobals.Version_String; }
    }

    /// <summary>The folder the program is installed in (that of its entry assembly), and the current one.</summary>
    public static class AppPaths
    {
        public static string Install_Dir { get { return Assembly_Extensions.Entry_Assembly_Dir; } }

        public static string GetCurrentDir() { return Directory.GetCurrentDirectory(); }
    }

    /// <summary>Where the entry assembly runs from.</summary>
    public static class Assembly_Extensions
    {
        public static bool Is_Running_From_Repo { get { return A.GeneralUtils.Is_Running_From_Repo; } }

        /// <summary>The entry assembly's folder, ending with a directory separator.</summary>
        public static string Entry_Assembly_Dir
        {
            get
            {
                var assembly = Assembly.GetEntryAssembly() ?? typeof(Assembly_Extensions).Assembly;
                return Path.GetDirectoryName(assembly.Location) + Path.DirectorySeparatorChar;
            }
        }
    }
}
