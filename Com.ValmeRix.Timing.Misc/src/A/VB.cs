/*
 * Holds file-system and registry helpers. E creates a uniquely named folder under the temp path. H
 * gives the path of a target relative to a base by comparing their URIs, and Q makes sure the base
 * is read as a folder. K turns a URI or relative path into a local path. U reads one of eleven
 * values, chosen by OB, from a single registry key.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace A
{
    public static class VB {
        public static string E() {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                Directory.CreateDirectory(path);
                return path;
            }
            catch (Exception ex)
            {
                // Wraps any failure together with the path that was attempted.
                throw new A.IO(ex, LN.H(40699), new object[] { path });
            }
        }

        public static string H(string basePath, string targetPath) {
            if (string.IsNullOrEmpty(basePath)) {
                throw new ArgumentNullException(LN.H(40772));
            }
            if (string.IsNullOrEmpty(targetPath)) {
                throw new ArgumentNullException(LN.H(40789));
            }
            Uri baseUri = new Uri(VB.Q(basePath));
            Uri targetUri = new Uri(VB.Q(targetPath));
            // Paths with different URI schemes cannot be made relative, so the target comes back
            // unchanged.
            if (baseUri.Scheme != targetUri.Scheme) {
                return targetPath;
            }
            string text = Uri.UnescapeDataString(baseUri.MakeRelativeUri(targetUri).ToString());
            if (string.Equals(targetUri.Scheme, Uri.UriSchemeFile, StringComparison.OrdinalIgnoreCase)) {
                text = text.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
            }
            return text;
        }

        /// <summary>
        /// First tries the path as an absolute URI. If that fails, it tries the path after the
        /// current directory joined by a separator string. If both fail, the input is returned as
        /// it was.
        /// </summary>
        public static string K(string path) {
            try {
                return new Uri(path).LocalPath;
            } catch {
                try {
                    return new Uri(Environment.CurrentDirectory + LN.H(14994) + path).LocalPath;
                } catch {
                    return path;
                }
            }
        }

        /// <summary>
        /// Treats a path without an extension as a folder: C:\data becomes C:\data\. A folder whose
        /// name contains a dot, such as v1.2, counts as having an extension and is left unchanged.
        /// </summary>
        private static string Q(string path) {
            if (!Path.HasExtension(path) && !path.EndsWith(Path.DirectorySeparatorChar.ToString())) {
                return path + Path.DirectorySeparatorChar;
            }
            return path;
        }

        public static string U(VB.OB entry) {
            string valueName;
            switch (entry)
            {
                case VB.OB.E:
                    valueName = LN.H(40802);
                    break;
                case VB.OB.H:
                    valueName = LN.H(40879);
                    break;
                case VB.OB.K:
                    valueName = LN.H(40894);
                    break;
                case VB.OB.Q:
                    valueName = LN.H(40911);
                    break;
                case VB.OB.U:
                    valueName = LN.H(40988);
                    break;
                case VB.OB.L:
                    valueName = LN.H(41007);
                    break;
                case VB.OB.T:
                    valueName = LN.H(41084);
                    break;
                case VB.OB.J:
                    valueName = LN.H(41101);
                    break;
                case VB.OB.O:
                    valueName = LN.H(41124);
                    break;
                case VB.OB.V:
                    valueName = LN.H(41201);
                    break;
                case VB.OB.F:
                    valueName = LN.H(41278);
                    break;
                default:
                    throw new Exception(LN.H(41295));
            }
            // The default string.Empty is returned when the named value is missing under an
            // existing key.
            return Registry.GetValue(LN.H(41338), valueName, string.Empty).ToString();
        }

        public enum OB
        {
            E,
            H,
            K,
            Q,
            U,
            L,
            T,
            J,
            O,
            V,
            F
        }
    }
} 
