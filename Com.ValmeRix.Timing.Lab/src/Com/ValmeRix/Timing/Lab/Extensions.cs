/*
 * Provides two extension helpers. ToPlainText turns a NuDoq element into plain text by running a
 * TextExtractorVisitor over it. ExtractToLocation unpacks a ZipArchive into a folder, either in
 * one call without replacing existing files, or entry by entry with overwriting.
 */
using NuDoq;
using System;
using System.IO;
using System.IO.Compression;

namespace Com.ValmeRix.Timing.Lab
{
    public static class Nu_DoqExtensions
    {
        public static string ToPlainText(this Element element)
        {
            // A null element gives an empty string and no visit takes place.
            if (element == null)
                return "";
            // A new visitor is made for each call, so text from earlier calls never mixes in;
            // ToString returns what this visit appended.
            TextExtractorVisitor ext = new TextExtractorVisitor();
            element.Accept(ext);
            return ext.ToString();
        }
    }

    /// <summary>
    ///  Zip archive extensions.
    /// </summary>
    public static class ZipArchiveExtension
    {
        /// <summary>
        /// Extrect file to the location
        /// </summary>
        /// <param name="zipfile"></param>
        /// <param name="extractPath"> extracted path </param>
        /// <param name="overwrite"> if file exist, overwrite or not </param>
        /// <returns>True if file extracted</returns>
        public static bool ExtractToLocation(this ZipArchive zipfile, string extractPath, bool overwrite)
        {
            if (!overwrite)
            {
                try
                {
                    // Any IOException from the one-shot extraction, such as a destination file
                    // that already exists, is reported as false instead of being thrown.
                    zipfile.ExtractToDirectory(extractPath);
                    return true;
                }
                catch (IOException)
                {
                    return false;
                }
            }
            else
            {
                // CreateDirectory gives back the folder's info, and its full path becomes the base
                // that every entry's destination is checked against.
                string path = System.IO.Directory.CreateDirectory(extractPath).FullName;
                foreach (var item in zipfile.Entries)
                {
                    string destinationPath = Path.GetFullPath(Path.Combine(path, item.FullName));

                    // An entry that resolves outside the base folder stops the whole extraction;
                    // e.g. base C:\out and entry ..\x.txt resolve to C:\x.txt, which lacks the
                    // C:\out\ prefix. Adding the separator keeps C:\outside\y from matching
                    // C:\out.
                    if (!destinationPath.StartsWith(path.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                        throw new IOException(ARU.ZZ(0x1364));

                    // Entries with an empty Name are folder entries, so only their folder is
                    // created.
                    if (item.Name == "")
                        System.IO.Directory.CreateDirectory(Path.GetDirectoryName(destinationPath));
                    else
                    {
                        // If extraction fails with IOException, the parent folder is created and
                        // extraction is tried once more; a second failure propagates.
                        try
                        {
                            item.ExtractToFile(destinationPath, true);
                        }
                        catch (IOException)
                        {
                            System.IO.Directory.CreateDirectory(Path.GetDirectoryName(destinationPath));
                            item.ExtractToFile(destinationPath, true);
                        }
                    }
                }

                // Reached only after every entry is handled; failures in this branch throw rather
                // than return false.
                return true;
            }
        }
    }
}
