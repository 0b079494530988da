using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

namespace Com.ValmeRix.Timing.Lab.Deployment
{
    /// <summary>
    /// The deployment's hidden string table, shipped blank: every entry is empty.
    /// </summary>
    internal static class StringTable
    {
        internal static string Get(int offset)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Where the Lab API runs from, and the clean-up of a copied Visual Studio example.
    /// </summary>
    public static class AppBootLab
    {
        public static bool Is_Running_From_Repo
        {
            get { return LabPaths.Is_Running_From_Repo; }
        }

        public static string Repo_Top_Dir
        {
            get { return LabPaths.Repo_Top_Dir; }
        }

        /// <summary>
        /// Deletes the per-user files Visual Studio leaves in a solution folder: the .vs folder,
        /// *.suo and *.user files. A path that is not a folder is left alone.
        /// </summary>
        public static void CleanVSFilesFromDir(string directory)
        {
            if (!Directory.Exists(directory))
                return;
            foreach (string dir in Directory.GetDirectories(directory, ".vs", SearchOption.AllDirectories))
                if (Directory.Exists(dir))
                    Directory.Delete(dir, true);
            foreach (string file in Directory.GetFiles(directory, "*.*", SearchOption.AllDirectories))
                if (file.EndsWith(".suo", StringComparison.OrdinalIgnoreCase) || file.EndsWith(".user", StringComparison.OrdinalIgnoreCase))
                    File.Delete(file);
        }

        /// <summary>
        /// The messages of an exception and its inner exceptions, each ending with a full stop.
        /// </summary>
        public static string GetExceptionMessages(Exception ex)
        {
            StringBuilder sb = new StringBuilder();
            for (; ex != null; ex = ex.InnerException)
            {
                string message = ex.Message.Trim();
                if (sb.Length > 0)
                    sb.Append(' ');
                sb.Append(message.EndsWith(".") ? message : message + ".");
            }
            return sb.ToString();
        }
    }

    public static class PathUtils
    {
        /// <summary>
        /// The path of folder relative to the folder that holds file.
        /// </summary>
        public static string GetRelativePath(string file, string folder)
        {
            Uri from = new Uri(Path.GetFullPath(file));
            Uri to = new Uri(Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar);
            return Uri.UnescapeDataString(from.MakeRelativeUri(to).ToString()).Replace('/', Path.DirectorySeparatorChar);
        }
    }

    public static class SequenceUtils
    {
        public static bool IsEmpty<T>(IEnumerable<T> sequence, bool nullIsEmpty)
        {
            if (sequence == null)
                return nullIsEmpty;
            return !sequence.Any();
        }
    }

    /// <summary>
    /// Reads and edits Visual Studio solution and project files.
    /// </summary>
    public static class SolutionsUtils
    {
        static readonly Regex Project_Line = new Regex("^Project\\(\"\\{[^}]*\\}\"\\)\\s*=\\s*\"[^\"]*\",\\s*\"(?<path>[^\"]*)\"");

        /// <summary>
        /// The full paths of the files the solution's Project lines name (solution folders, which
        /// have no file extension, are left out).
        /// </summary>
        public static IEnumerable<string> GetProjectFiles(string solutionFile)
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(solutionFile));
            return File.ReadAllLines(solutionFile)
                .Select(line => Project_Line.Match(line))
                .Where(m => m.Success && Path.HasExtension(m.Groups["path"].Value))
                .Select(m => Path.GetFullPath(Path.Combine(dir, m.Groups["path"].Value.Replace('\\', Path.DirectorySeparatorChar))))
                .ToList();
        }

        /// <summary>
        /// A project must not target a newer .NET Framework than the Lab API itself.
        /// </summary>
        public static void CheckTargetFramework(string projectFile, Version currentVersion)
        {
            XElement target = XElement.Load(projectFile).Descendants().FirstOrDefault(e => e.Name.LocalName == "TargetFrameworkVersion");
            if (target == null)
                return;
            Version version = new Version(target.Value.Trim().TrimStart('v', 'V'));
            if (version > currentVersion)
                throw new Exception(string.Format("{0} targets .NET Framework {1}, newer than {2}.", Path.GetFileName(projectFile), version, currentVersion));
        }

        /// <summary>
        /// The project file must exist and be well-formed XML.
        /// </summary>
        public static void ValidateProject(string projectFile)
        {
            if (!File.Exists(projectFile))
                throw new FileNotFoundException("The project file does not exist.", projectFile);
            XElement.Load(projectFile);
        }

        /// <summary>
        /// Lists file among the solution's items, unless it is there already.
        /// </summary>
        public static void AddSolutionItem(string file, string solutionFile)
        {
            string text = File.ReadAllText(solutionFile);
            string entry = "\t\t" + file + " = " + file;
            if (text.Contains(entry))
                return;
            string section = "\tProjectSection(SolutionItems) = preProject";
            int at = text.IndexOf(section, StringComparison.Ordinal);
            if (at >= 0)
                text = text.Insert(at + section.Length, Environment.NewLine + entry);
            else
            {
                string project = "Project(\"{2150E333-8FDC-42A3-9474-1A3956D46DE8}\") = \"Solution Items\", \"Solution Items\", \"{" + Guid.NewGuid().ToString().ToUpper() + "}\"" + Environment.NewLine +
                    section + Environment.NewLine + entry + Environment.NewLine + "\tEndProjectSection" + Environment.NewLine + "EndProject" + Environment.NewLine;
                int global = text.IndexOf("Global", StringComparison.Ordinal);
                text = global >= 0 ? text.Insert(global, project) : text + project;
            }
            File.WriteAllText(solutionFile, text);
        }

        /// <summary>
        /// Links file, which lies beside the solution, into the project, unless it is there already.
        /// </summary>
        public static void AddProjectItem(string projectFile, string file)
        {
            XDocument doc = XDocument.Load(projectFile);
            XNamespace ns = doc.Root.Name.Namespace;
            string include = Path.Combine(PathUtils.GetRelativePath(projectFile, Path.GetDirectoryName(Path.GetDirectoryName(Path.GetFullPath(projectFile)))), file);
            if (doc.Descendants().Any(e => (string)e.Attribute("Include") == include))
                return;
            string kind = Path.GetExtension(file).Equals(".cs", StringComparison.OrdinalIgnoreCase) ? "Compile" : "None";
            doc.Root.Add(new XElement(ns + "ItemGroup", new XElement(ns + kind, new XAttribute("Include", include), new XElement(ns + "Link", Path.GetFileName(file)))));
            doc.Save(projectFile);
        }
    }

    /// <summary>
    /// Copies, moves and edits the files of an unpacked example.
    /// </summary>
    public static class ZipFilesUtiles
    {
        /// <summary>
        /// Copies a folder tree. A file that cannot be copied ends the copy with its IOException when
        /// checkReferences is set, and is skipped otherwise.
        /// </summary>
        public static void CopyDirectory(string sourceDir, string targetDir, bool overwrite, bool checkReferences)
        {
            Directory.CreateDirectory(targetDir);
            foreach (string file in Directory.GetFiles(sourceDir))
            {
                try
                {
                    File.Copy(file, Path.Combine(targetDir, Path.GetFileName(file)), overwrite);
                }
                catch (IOException)
                {
                    if (checkReferences)
                        throw;
                }
            }
            foreach (string dir in Directory.GetDirectories(sourceDir))
                CopyDirectory(dir, Path.Combine(targetDir, Path.GetFileName(dir)), overwrite, checkReferences);
        }

        /// <summary>
        /// Moves a folder, replacing the target when overwrite is set; a move that fails is tried
        /// again until timeoutMs has passed.
        /// </summary>
        public static void MoveDirectory(string sourceDir, string targetDir, bool overwrite, int timeoutMs)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (true)
            {
                try
                {
                    if (overwrite && Directory.Exists(targetDir))
                        Directory.Delete(targetDir, true);
                    Directory.Move(sourceDir, targetDir);
                    return;
                }
                catch (IOException)
                {
                    if (DateTime.Now >= end)
                        throw;
                    Thread.Sleep(100);
                }
            }
        }

        public static void ReplaceInFile(string file, string oldText, string newText)
        {
            File.WriteAllText(file, File.ReadAllText(file).Replace(oldText, newText));
        }
    }
}
