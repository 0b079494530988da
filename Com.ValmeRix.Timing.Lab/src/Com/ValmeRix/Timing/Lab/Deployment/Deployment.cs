/*
 * Prepares a per-user copy of a references folder and points project references at the running
 * application's folder. The static constructor fills one shared Context. It uses StringTable
 * names, a name prefix from a directory lookup of the current user, and root and backup folders
 * that depend on whether the app runs from the repo. CopyFromZip has EnsureReferences copy the
 * backup into the temp folder. There, new project GUIDs and paths are written in, and the folder,
 * solution and main project are renamed with the prefix before the result is copied to the target.
 * PatchReferences loads each project, or each non-shared project of a solution, as XML and sets
 * the hint path of every reference it can resolve, absolute or relative. Ctx is mutable and read
 * everywhere, so the NamePrefix that CopyFromZip sets changes every Prefixed* name used
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Versioning;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Windows;

namespace Com.ValmeRix.Timing.Lab.Deployment
{
    public static class Deployment
    {
        /// <summary>
        /// Single shared settings object; changing its fields affects every later call, since the
        /// Prefixed* properties are computed on each read.
        /// </summary>
        public static readonly Context Ctx;

        static Deployment()
        {
            // Decides both RootDevPublish and ReferencesBackupDir below.
            bool runningFromRepo = AppBootLab.Is_Running_From_Repo;

            // Runs during type initialization; a failed directory lookup falls back to the plain
            // user name instead of throwing.
            string currentUserName = GetCurrentAdUserName();

            Ctx = new Context
            {
                NewGuidProjects = new List<string>()
                {
                    StringTable.Get(6741),
                    StringTable.Get(6788)
                },
                OtherProjectFileName = StringTable.Get(6788),
                RepathProjects = new List<string>()
                {
                    StringTable.Get(6741)
                },
                SolutionOldPath = StringTable.Get(6823),
                SolutionFileName = StringTable.Get(6926),
                ReferencesDir = StringTable.Get(6949),
                MainProjectFileName = StringTable.Get(6741),
                SharedFiles = new[] { StringTable.Get(6964) },

                NamePrefix = currentUserName,

                LinesToRemove = new Dictionary<string, string[]>()
            };
            // Keys are bare file names, matched with Path.GetFileName in RewriteReferences; a line
            // containing any listed text is removed from that file.
            Ctx.LinesToRemove["Com.ValmeRix.Timing.Device.Si53xx.dll.cs"] = new[]
         {"FTDI","Ftdi2Spi.dll"};
            Ctx.LinesToRemove["Com.ValmeRix.Timing.Core.dll.cs"] = new[]
           {"Ftdi2Spi.dll"};

            string m_devBuildZipApp = AppPaths.GetCurrentDir();

            string assumingDebugpath = AppBootLab.Repo_Top_Dir + StringTable.Get(7111);

            // From the repo, the root is the parent of the repo top folder joined with the table
            // suffix; otherwise it is the current application folder.
            Ctx.RootDevPublish = runningFromRepo ? Directory.GetParent(assumingDebugpath).FullName : m_devBuildZipApp;

            string defaultBackup = Ctx.RootDevPublish + @"\Backup";

            // From the repo, the backup source is that assumed build folder itself; otherwise it
            // is RootDevPublish\Backup.
            Ctx.ReferencesBackupDir = runningFromRepo ? assumingDebugpath : defaultBackup;
        }

        public static void CopyFromZip(string targetDirectory, bool checkReferences, bool justOverwrite, string specificReference = "", bool cleanVS = true, Action<bool> whenDone = null)
        {
            // Only an empty string returns early; a null target is not caught by this check.
            if (targetDirectory == "") return;

            // With the default "" the prefix is empty, so every Prefixed* name equals its plain
            // name.
            Ctx.NamePrefix = specificReference;

            // Builds Temp\ReferencesDir\PrefixedReferencesDir, the folder that EnsureReferences
            // leaves behind after renaming the copied references.
            string tempUnzipDirectory = Path.GetTempPath();
            tempUnzipDirectory = Path.Combine(tempUnzipDirectory, Ctx.ReferencesDir);
            tempUnzipDirectory = Path.Combine(tempUnzipDirectory, Ctx.PrefixedReferencesDir);

            // Must run before the copy: it creates and rewrites the temp tree that is copied
            // below.
            EnsureReferences(Ctx.ReferencesBackupDir, Ctx.ReferencesDir, justOverwrite, true, true);
            targetDirectory = Path.Combine(targetDirectory, Ctx.PrefixedReferencesDir);

            bool succeeded = false;

            try
            {
                ZipFilesUtiles.CopyDirectory(tempUnzipDirectory, targetDirectory, true, checkReferences);

                // The temp folder is removed only after a successful copy, so a failed copy leaves
                // it for inspection or a later overwrite.
                Directory.Delete(tempUnzipDirectory, true);
                succeeded = true;
            }
            catch (IOException e)
            {
                // An IOException is rethrown only when references are checked; otherwise whenDone
                // receives false. Other exception types propagate and skip the callback.
                if (checkReferences)
                {
                    throw e;
                }
            }

            // The callback runs before the Visual Studio file cleanup, not after it.
            whenDone?.Invoke(succeeded);

            // Non-short-circuit & on two bools gives the same result as && here.
            if (succeeded & cleanVS)
            {
                AppBootLab.CleanVSFilesFromDir(targetDirectory);
                AppBootLab.CleanVSFilesFromDir(Path.Combine(targetDirectory, Ctx.PrefixedSolutionFileName));
            }
        }

        /// <summary>
        /// Requires a solution file, then compares each non-shared project's target framework with
        /// the version parsed from this assembly's TargetFrameworkAttribute. A missing attribute
        /// makes First throw, and an unparsable match makes new Version throw.
        /// </summary>
        public static void CheckVSExample(string solutionFile)
        {
            if (Path.GetExtension(solutionFile) != StringTable.Get(5824))
            {
                throw new Exception(StringTable.Get(5833));
            }

            Match versionDirParse = Regex.Match(
                Assembly.GetExecutingAssembly().GetCustomAttributes(true).OfType<TargetFrameworkAttribute>().First().FrameworkName,
                StringTable.Get(5977));

            Version currentVersion = new Version(versionDirParse.Value);

            EnumerableUtils.ForEach(
                SolutionsUtils.GetProjectFiles(solutionFile).Where(project => !Ctx.SharedFiles.Contains(Path.GetFileName(project))),
                project => SolutionsUtils.CheckTargetFramework(project, currentVersion));
        }

        /// <summary>
        /// Takes a solution, expanded to its non-shared projects, or a single project file of
        /// either accepted extension; anything else throws. Projects are validated and patched one
        /// at a time, so a validation failure leaves earlier projects already patched.
        /// </summary>
        public static void PatchReferences(string file, ReferenceMode mode, bool backup = true)
        {
            string extension = Path.GetExtension(file);
            IEnumerable<string> projects;
            if (extension == StringTable.Get(5824))
            {
                projects = SolutionsUtils.GetProjectFiles(file);
                projects = projects.Where(project => !Ctx.SharedFiles.Contains(Path.GetFileName(project))).ToList();
            }
            else if (extension == StringTable.Get(6004) || extension == StringTable.Get(6019))
            {
                projects = new[] { file };
            }
            else
            {
                throw new Exception(StringTable.Get(5833));
            }

            // GetFiles runs once here; only bare file names are kept, and the Select is re-run on
            // each lookup in FindReferencedFile.
            IEnumerable<string> availableFiles = Directory.GetFiles(Ctx.ApplicationDir, StringTable.Get(6034))
                .Select(path => Path.GetFileName(path));

            foreach (string project in projects)
            {
                try
                {
                    SolutionsUtils.ValidateProject(project);
                }
                catch (Exception ex)
                {
                    // Wraps the validation error with the project path and the joined inner
                    // messages, with the trailing period trimmed.
                    throw new Exception(StringTable.Get(6045) + project + StringTable.Get(6175) +
                        AppBootLab.GetExceptionMessages(ex).TrimEnd('.') + StringTable.Get(6180));
                }
                PatchProjectFile(project, availableFiles, backup, mode);
            }
        }

        /// <summary>
        /// Returns a directory attribute of the current user, or Environment.UserName if the lookup
        /// throws. An absent attribute value yields null, which AddPrefix treats like no prefix.
        /// </summary>
        public static string GetCurrentAdUserName()
        {
            string domain = Environment.UserDomainName;
            string userName = Environment.UserName;
            try
            {
                DirectoryEntry de = new
                    DirectoryEntry("LDAP://" + domain + "/CN=" + userName +
                                                                   ",OU=Users,DC=corp,DC=example");
                return (string)de.Properties["extensionAttribute1"].Value;
            }
            catch (Exception)
            {
                return userName;
            }
        }

        /// <summary>
        /// GUIDs and paths are replaced while the files still have their original names in
        /// `directory`. The move then renames them, so later steps must read from the new sibling
        /// folder.
        /// </summary>
        private static void RewriteReferences(string directory, bool justOverwrite = true)
        {
            ReplaceProjectGuids(directory, Ctx.NewGuidProjects, Ctx.SolutionFileName);
            ReplaceProjectPaths(directory, Ctx.RepathProjects, Ctx.SolutionFileName);
            MoveReferencesDir(directory, Ctx.PrefixedReferencesDir, Ctx.SolutionFileName, Ctx.PrefixedSolutionFileName,
                Ctx.MainProjectFileName, Ctx.PrefixedProjectFileName);

            string referencesDir = Path.Combine(Directory.GetParent(directory).FullName, Ctx.PrefixedReferencesDir);
            string solutionFile = Path.Combine(referencesDir, Ctx.PrefixedSolutionFileName);

            IEnumerable<string> projectFiles = Directory.GetFiles(referencesDir, StringTable.Get(6358), SearchOption.AllDirectories)
                .Where(file => file.EndsWith(StringTable.Get(6004), StringComparison.InvariantCulture) ||
                               file.EndsWith(StringTable.Get(6019), StringComparison.InvariantCulture));

            // Only files whose names are keys of LinesToRemove are picked.
            IEnumerable<string> filesToClean = Directory.GetFiles(referencesDir, StringTable.Get(6365), SearchOption.AllDirectories)
                .Where(file => Ctx.LinesToRemove.ContainsKey(Path.GetFileName(file)));

            // Shared solution items and line removal happen only when not just overwriting;
            // projectFiles is lazy and is searched again for each shared file.
            if (!justOverwrite)
            {
                foreach (string sharedFile in Ctx.SharedFiles)
                {
                    SolutionsUtils.AddSolutionItem(sharedFile, solutionFile);
                    foreach (string projectFile in projectFiles)
                    {
                        SolutionsUtils.AddProjectItem(projectFile, sharedFile);
                    }
                }

                foreach (string file in filesToClean)
                {
                    RemoveLinesContaining(file, Ctx.LinesToRemove[Path.GetFileName(file)]);
                }
            }
        }

        /// <summary>
        /// For each reference whose first attribute resolves to a file in the application folder, a
        /// hint element is added if missing, or the attribute is set to the resolved name. The hint
        /// value is then updated, and the file is saved only when something changed.
        /// </summary>
        private static void PatchProjectFile(string projectFile, IEnumerable<string> availableFiles, bool backup, ReferenceMode mode)
        {
            XElement doc = XElement.Load(projectFile);

            IEnumerable<XElement> references = doc.Descendants()
                .Where(element => element.Name.LocalName == StringTable.Get(13103));

            bool changed = false;

            foreach (XElement reference in references)
            {
                string fileName = FindReferencedFile(reference, false);
                if (string.IsNullOrEmpty(fileName))
                {
                    continue;
                }

                if (SequenceUtils.IsEmpty(reference.Descendants().Where(element => element.Name.LocalName == StringTable.Get(6374)), true))
                {
                    XElement newElement = new XElement(StringTable.Get(6374), GetHintPath(fileName));
                    reference.AddFirst(newElement);
                    // A new XElement has no namespace; moving it into the parent's namespace keeps
                    // it from being written with an empty xmlns that the project would not treat
                    // as a sibling element.
                    newElement.Name = newElement.Parent.Name.Namespace + newElement.Name.LocalName;
                    changed = true;
                }
                else if (reference.Attributes(StringTable.Get(6391)).First().Value != fileName)
                {
                    reference.SetAttributeValue(StringTable.Get(6391), fileName);
                    changed = true;
                }

                string hintPath = GetHintPath(fileName);
                // After AddFirst above, a direct child with this name exists for this reference.
                XElement hintElement = reference.Elements().First(element => element.Name.LocalName == StringTable.Get(6374));
                if (hintElement.Value != hintPath)
                {
                    hintElement.SetValue(hintPath);
                    changed = true;
                }
            }

            string extension = Path.GetExtension(projectFile);
            string directory = Path.GetDirectoryName(projectFile);
            string name = Path.GetFileNameWithoutExtension(projectFile);
            string backupFile = directory + StringTable.Get(6406) + name + StringTable.Get(6409) + extension;

            // The backup is taken even when nothing changed and replaces an older backup; because
            // it is copied before Save, it holds the file as it was before patching.
            if (backup)
            {
                if (File.Exists(backupFile))
                {
                    File.Delete(backupFile);
                }
                File.Copy(projectFile, backupFile);
            }

            if (changed)
            {
                doc.Save(projectFile);
            }

            // Absolute mode returns ApplicationDir\file; relative mode joins the path from the
            // project file to ApplicationDir with the file name.
            string GetHintPath(string referencedFile)
            {
                if (mode == ReferenceMode.Absolute)
                {
                    return Path.Combine(Ctx.ApplicationDir, referencedFile);
                }
                return Path.Combine(PathUtils.GetRelativePath(projectFile, Ctx.ApplicationDir), referencedFile);
            }

            // The only call passes isParent false, so the reference's own first attribute is read.
            string FindReferencedFile(XElement element, bool isParent)
            {
                string firstAttr;
                if (isParent)
                    firstAttr = element.Parent.FirstAttribute.Value;
                else
                    firstAttr = element.FirstAttribute.Value;

                // Takes the text before the first space or comma and strips one relative prefix.
                // For example, "Foo.Bar, Version=1.0" becomes "Foo.Bar" and then "Foo.Bar.dll".
                string pt = firstAttr.Split(' ', ',')[0].Replace(@"..\..\", "");

                // "Foo.Bar" has extension ".Bar", so it becomes "Foo.Bar.dll"; "x.dll" is kept as
                // is.
                if (Path.GetExtension(pt) != ".dll")
                {
                    pt = pt + ".dll";
                }

                // Exact, case-sensitive match; null means the reference is not in the application
                // folder and is skipped.
                return availableFiles.FirstOrDefault(file => file == pt);
            }
        }

        /// <summary>
        /// Each match calls List.Remove, which drops the first equal line. Every identical copy
        /// also matches, so all matching lines end up removed. The file is rewritten without a
        /// trailing newline.
        /// </summary>
        private static void RemoveLinesContaining(string file, IEnumerable<string> patterns)
        {
            List<string> lines = File.ReadLines(file).ToList();
            List<string> keptLines = lines.ToList();
            foreach (string line in lines)
            {
                foreach (string pattern in patterns)
                {
                    if (line.Contains(pattern))
                    {
                        keptLines.Remove(line);
                    }
                }
            }
            File.WriteAllText(file, string.Join(Environment.NewLine, keptLines));
        }

        private static void EnsureReferences(string sourceDir, string referencesDir, bool justOverwrite, bool overwrite = true, bool checkReferences = true)
        {
            string tempDir = Path.GetTempPath();
            tempDir = Path.Combine(tempDir, referencesDir);
            try
            {
                ZipFilesUtiles.CopyDirectory(sourceDir, tempDir, overwrite, checkReferences);
            }
            catch (Exception ex)
            {
                // Shows the error dialog and still throws, so CopyFromZip never copies after a
                // failed backup copy.
                MessageWindow.Do_Show_Ex_Messages_Dialog(StringTable.Get(6424), ex, "", "", "");
                throw new Exception(StringTable.Get(6424), ex);
            }
            // The rewrite works on the source folder as nested inside Temp\ReferencesDir.
            tempDir = Path.Combine(tempDir, referencesDir);
            RewriteReferences(tempDir, justOverwrite);
        }

        private static void MoveReferencesDir(string directory, string newDirName, string solutionFileName, string newSolutionFileName,
            string projectPattern, string newProjectFileName)
        {
            // The references folder is moved to a sibling named newDirName under the same parent.
            string newRefs = Path.Combine(Directory.GetParent(directory).FullName, newDirName);
            ZipFilesUtiles.MoveDirectory(directory, newRefs, true, 2000);
            string solutionFile = Path.Combine(newRefs, solutionFileName);
            // Rewrites the main project name, without extension, to the prefixed name inside the
            // solution before the files themselves are renamed.
            ZipFilesUtiles.ReplaceInFile(solutionFile, Ctx.MainProjectFileName.Replace(StringTable.Get(6004), ""),
                Ctx.PrefixedProjectFileName.Replace(StringTable.Get(6004), ""));

            // First throws if no file matches projectPattern in the moved folder.
            string projectFile = Directory.GetFiles(newRefs, projectPattern, SearchOption.AllDirectories).First();
            string newSolutionFile = Path.Combine(Directory.GetParent(solutionFile).FullName, newSolutionFileName);
            string newProjectFile = Path.Combine(Directory.GetParent(projectFile).FullName, newProjectFileName);

            File.Move(solutionFile, newSolutionFile);
            File.Move(projectFile, newProjectFile);
        }

        private static string GetGuid()
        {
            return Guid.NewGuid().ToString().ToUpper();
        }

        /// <summary>
        /// With prefix "abc", the result is "abc", then the table separator, then name; a null or
        /// empty prefix returns name unchanged.
        /// </summary>
        private static string AddPrefix(string name)
        {
            if (!string.IsNullOrEmpty(Ctx.NamePrefix))
            {
                return Ctx.NamePrefix + StringTable.Get(6640) + name;
            }
            return name;
        }

        private static string ReadProjectGuid(string projectFile)
        {
            // Uses the first capture group of the table regex over the whole file, with two table
            // strings removed.
            return CleanValue(Regex.Match(File.ReadAllText(projectFile), StringTable.Get(6643)).Groups[1]);
        }

        private static string CleanValue(Group group)
        {
            return group.ToString().Replace(StringTable.Get(6682), "").Replace(StringTable.Get(6685), "");
        }

        /// <summary>
        /// Group 0 is the whole match and group 1 the path inside it; only that matched text is
        /// changed, with the path replaced by ApplicationDir.
        /// </summary>
        private static void ReplaceReferencePath(string projectFile)
        {
            Match match = Regex.Match(File.ReadAllText(projectFile), StringTable.Get(6688));
            string oldText = CleanValue(match.Groups[0]);
            string oldPath = CleanValue(match.Groups[1]);
            string newText = oldText.Replace(oldPath, Ctx.ApplicationDir);
            ZipFilesUtiles.ReplaceInFile(projectFile, oldText, newText);
        }

        /// <summary>
        /// Gives each listed project a new uppercase GUID in both its project file and the
        /// solution. Access denied on either write leaves that project unchanged, and the loop goes
        /// on.
        /// </summary>
        private static void ReplaceProjectGuids(string directory, IEnumerable<string> projectPatterns, string solutionFileName)
        {
            string solutionFile = Path.Combine(directory, solutionFileName);
            foreach (string pattern in projectPatterns)
            {
                string projectFile = FindFile(directory, pattern);
                string oldGuid = ReadProjectGuid(projectFile);
                string newGuid = GetGuid();
                try
                {
                    ZipFilesUtiles.ReplaceInFile(projectFile, oldGuid, newGuid);
                    ZipFilesUtiles.ReplaceInFile(solutionFile, oldGuid, newGuid);
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }

        private static void ReplaceProjectPaths(string directory, IEnumerable<string> projectPatterns, string solutionFileName)
        {
            string solutionFile = Path.Combine(directory, solutionFileName);
            foreach (string pattern in projectPatterns)
            {
                ReplaceReferencePath(FindFile(directory, pattern));
            }
            // The solution's old root path text is replaced with RootDevPublish.
            ZipFilesUtiles.ReplaceInFile(solutionFile, Ctx.SolutionOldPath, Ctx.RootDevPublish);
        }

        /// <summary>
        /// Searches the given folder recursively first, then RootDevPublish; First throws if
        /// neither holds a match.
        /// </summary>
        private static string FindFile(string directory, string pattern)
        {
            string file = Directory.GetFiles(directory, pattern, SearchOption.AllDirectories).FirstOrDefault();
            if (file == null)
            {
                file = Directory.GetFiles(Ctx.RootDevPublish, pattern, SearchOption.AllDirectories).First();
            }
            return file;
        }

        public class Context
        {
            public List<string> NewGuidProjects;
            public List<string> RepathProjects;
            public string SolutionOldPath;
            public string SolutionFileName;
            public string ReferencesDir;
            public string MainProjectFileName;
            public string OtherProjectFileName;
            public string NamePrefix;
            public string ReferencesBackupDir;
            /// <summary>
            /// Compared against bare file names when filtering projects.
            /// </summary>
            public IEnumerable<string> SharedFiles;
            public Dictionary<string, string[]> LinesToRemove;
            public string RootDevPublish;

            public string PrefixedReferencesDir
            {
                get { return AddPrefix(ReferencesDir); }
            }

            public string PrefixedSolutionFileName
            {
                get { return AddPrefix(SolutionFileName); }
            }

            /// <summary>
            /// Uses its own table entry, not MainProjectFileName.
            /// </summary>
            public string PrefixedProjectFileName
            {
                get { return AddPrefix(StringTable.Get(13066)); }
            }

            /// <summary>
            /// The folder of the executing assembly, worked out again on every read.
            /// </summary>
            public string ApplicationDir
            {
                get { return Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName; }
            }
        }

        /// <summary>
        /// Selects the hint path form built by GetHintPath.
        /// </summary>
        public enum ReferenceMode
        {
            Absolute = 0,
            Relative = 1
        }
    }
}
