using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Misc
{
    public static partial class TextUtils
    {
        /// <summary>The items joined by the separator (CommonExtensions.To_Delimited_String), as the app's launcher calls it.</summary>
        public static string To_Delimited_String<T>(IEnumerable<T> items, string separator)
        {
            return CommonExtensions.To_Delimited_String(items, separator);
        }

        /// <summary>Deletes the file if it is there (FileUtils.Delete_File), as the base-part creator clears its old index.</summary>
        public static void Delete_File(string path, bool should_quarantine)
        {
            FileUtils.Delete_File(path, should_quarantine);
        }

        /// <summary>The count in its format ("{0}"), as the app's welcome page tells the boards found.</summary>
        public static string Format_Count(int count, string format)
        {
            return string.Format(format, count);
        }
    }
}
