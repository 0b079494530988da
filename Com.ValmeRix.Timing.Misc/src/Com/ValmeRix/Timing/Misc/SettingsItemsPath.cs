/*
 * Static helpers that read and edit .crsetx and .crext files, either as XML through XElement or as
 * raw text with regular expressions. Editing methods load a file, change one element or text span
 * and write it back; most of them call CheckExt first, which throws ArgumentException before any
 * file is read. Element lookups compare LocalName, so XML namespaces are ignored.
 */
namespace Com.ValmeRix.Timing.Misc
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;

    public static class SettingsItemsPath
    {
        public static IEnumerable<string> ToUpdateSettingPaths(string settingsPath)
        {
            string settingItemXML = File.ReadAllText(settingsPath);
            // Captures the text between the quotes of every id="..." occurrence anywhere in the
            // file, whatever element it sits on.
            var editableItems = new Regex(@"(id=""(.*?)"")", RegexOptions.Compiled).Matches(settingItemXML).Cast<Match>().Select(m => m.Groups[2].Value).ToList();
            for (int i = 0; i < editableItems.Count; i++)
            {
                if (!Path.IsPathRooted(editableItems[i]))
                {
                    // Relative ids are resolved against the settings file's folder, e.g. id
                    // "sub\a.cs" in a file inside folder F becomes F\sub\a.cs; GetFullPath then
                    // normalizes segments such as "..".
                    editableItems[i] = Path.Combine(Path.GetDirectoryName(settingsPath), editableItems[i]);
                }

                editableItems[i] = Path.GetFullPath(editableItems[i]);
            }

            return editableItems;
        }

        /// <summary>
        /// If there is a folder with name similar to the element value Delete it
        /// </summary>
        /// <param name="fileName">Con-Off.crsetx file path</param>
        public static void CleanBuildOutputIfNeeded(string fileName)
        {
            XElement file = XElement.Load(fileName);

            // Picks top-level elements whose first attribute contains "builder.cs" and collects
            // every ProjectPath element below them.
            IEnumerable<XElement> setItems = file.Elements().Where(e => e.HasAttributes)
                               .Where(e => e.FirstAttribute.Value.ToString().Contains("builder.cs")).Descendants()
                               .Where(e => e.Name.LocalName == "ProjectPath");
            // Two candidate folders per ProjectPath, so the array is twice the match count; the
            // query is evaluated again by the loop.
            var toDelete = new string[setItems.Count() * 2];
            int index = 0;
            foreach (var item in setItems)
            {
                string value = item.Value;
                toDelete[index] = value;
                index++;
                // The prefix before the first "_" is swapped for "builder", e.g. "12_app" also
                // yields "builder_app"; Replace changes every occurrence of the prefix, and a
                // value without "_" makes Substring throw.
                string builderNumber = value.Substring(0, value.IndexOf("_"));
                value = value.Replace(builderNumber, "builder");
                toDelete[index] = value;
                index++;
            }

            string fileLocation = Path.GetDirectoryName(fileName);

            // Candidates are resolved against the file's folder and deleted recursively, only when
            // they exist.
            foreach (string setItem in toDelete.Select(x => Path.Combine(fileLocation, x)))
            {
                if (Directory.Exists(setItem))
                {
                    Directory.Delete(setItem, true);
                }
            }
        }

        /// <summary>
        /// Update base version installer version
        /// </summary>
        /// <param name="fileName">Ex. Con-off.crsetx file</param>
        /// <param name="v">Version of the active baseline</param>
        public static void UpdateBaseVersion(string fileName, Version v)
        {
            CheckExt(fileName);
            XElement file = XElement.Load(fileName);
            // The first BaseVersion element is set to "ConoffPis" plus the version, e.g. 1.2.3
            // gives "ConoffPis1.2.3"; a file without one makes First throw.
            file.Descendants().First(e => e.Name.LocalName == "BaseVersion").SetValue(string.Format("ConoffPis{0}", v));
            file.Save(fileName);
        }

        /// <summary>
        /// Get the version from the given settings file
        /// </summary>
        /// <param name="fileName">Con-Off.crsetx file</param>
        /// <returns>Version</returns>
        public static Version GetBaseVersion(string fileName)
        {
            CheckExt(fileName);
            IEnumerable<XElement> settings = XElement.Load(fileName).Descendants();
            // Inverse of UpdateBaseVersion: "ConoffPis1.2.3" yields 1.2.3, and text that is not a
            // version makes the Version constructor throw.
            return new Version(settings.First(e => e.Name.LocalName == "BaseVersion").Value.Replace("ConoffPis", ""));
        }

        /// <summary>
        /// Remove an extension from the file that has the file name of the given string
        /// </summary>
        /// <param name="fileName">Con-Off.crsetx file path</param>
        /// <param name="ext">Value that .ext value will be checked</param>
        public static void RemoveExtension(string fileName, string ext)
        {
            CheckExt(fileName);
            // The extension check applies to fileName, but the text that is read and rewritten
            // comes from the file at ext.
            string text = File.ReadAllText(ext);
            IEnumerable<string> mathc = System.Text.RegularExpressions.Regex
                .Matches(text, @"\<Extension Path=\""(.*?)\""").ToGroupValues();
            // Only the first captured Path value containing fileName is used; that value is cut
            // from the text wherever it occurs and the file is written once.
            foreach (var item in mathc)
            {
                if (item.Contains(fileName))
                {
                    File.WriteAllText(ext, text.Replace(item, ""));
                    return;
                }
            }
        }

        /// <summary>
        /// Remove a build set entry from the given settings file
        /// </summary>
        /// <param name="fileName">Con-Off.crsetx file path</param>
        /// <param name="buildSet">Value that specified extension</param>
        public static void RemoveBuilderSet(string fileName, string buildSet)
        {
            // A trailing .cscript, .crsetx or .crext, in any case, is dropped so names compare
            // without these extensions.
            var exts = new string[] { ".cscript", ".crsetx", ".crext" };
            if (exts.Contains(Path.GetExtension(buildSet).ToLowerInvariant()))
            {
                buildSet = Path.GetFileNameWithoutExtension(buildSet);
            }

            CheckExt(fileName);
            XElement file = XElement.Load(fileName);
            IEnumerable<XElement> descendants = file.Descendants().Where(e => e.Name.LocalName == "XmlBuildPath" || e.Name.LocalName == "RootNamespace");
            XElement item = null;
            foreach (XElement ch in descendants)
            {
                // Uses the file-name part of the first attribute of each XmlBuildPath or
                // RootNamespace element, stripped the same way, e.g. "sub\core.cscript" and
                // buildSet "core.crext" both become "core".
                string path = Path.GetFileName(ch.FirstAttribute.Value);
                if (exts.Contains(Path.GetExtension(path).ToLowerInvariant()))
                {
                    path = Path.GetFileNameWithoutExtension(path);
                }

                // The comparison is case-sensitive, and exactly one element must match: a second
                // match or none throws, and nothing is saved.
                if (path == buildSet)
                {
                    if (item != null)
                    {
                        throw new Exception("Multiple instance with that value. Please remove build set directly from the XML File");
                    }

                    item = ch;
                }
            }

            if (item == null)
            {
                throw new Exception("Extension set could not find the " + buildSet + " entry");
            }

            item.Remove();
            file.Save(fileName);
        }

        private static void CheckExt(string fileName)
        {
            string ext = Path.GetExtension(fileName).ToLowerInvariant();
            // Accepts only .crsetx and .crext, ignoring case.
            if (ext != ".crsetx" && ext != ".crext")
            {
                throw new ArgumentException("This function supports only settings and extension files");
            }
        }
    }
}
