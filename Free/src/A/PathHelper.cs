/*
 * Replaces each character that Path reports as invalid in file names or paths with a chosen
 * character. The character sets are sorted once, so every lookup can be a binary search.
 */
using System;
using System.IO;
using System.Text;

namespace A {
    public static class PathHelper {
        static private readonly char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
        static private readonly char[] invalidPathChars = Path.GetInvalidPathChars();

        static PathHelper() {
            // Array.BinarySearch in MakeValid needs sorted arrays.
            Array.Sort(invalidFileNameChars);
            Array.Sort(invalidPathChars);
        }

        static public string MakeValidFileName(string str, char replacementChar) {
            return MakeValid(str, PathHelper.invalidFileNameChars, replacementChar);
        }

        static public string MakeValidPath(string str, char replacementChar) {
            return MakeValid(str, PathHelper.invalidPathChars, replacementChar);
        }

        static private string MakeValid(string str, char[] invalidChars, char newChar) {
            // Null returns null, and each invalid character becomes exactly one replacement, so
            // the length is kept.
            if (str == null)
                return null;
            StringBuilder sb = new StringBuilder();
            foreach (char c in str) {
                if (Array.BinarySearch(invalidChars, c) >= 0)
                    sb.Append(newChar);
                else sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
