using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>Small helpers of the device library.</summary>
    public static class Utils
    {
        public static List<T> Enum_Values<T>() where T : struct { return EnumHelper.Values<T>().ToList(); }
        public static string Repo_Top_Dir { get { return A.GeneralUtils.Repo_Top_Dir; } }

        /// <summary>The messages of the exception and its inner ones (the Si55xx phase-delay report).</summary>
        public static string Signal_Message(Exception ex) { return Com.ValmeRix.Timing.Core.Misc.Utils.Get_Inner_Exceptions_Messages(ex); }
        // The FOTF tool's names: an enum member by its name, an exception's messages.
        public static T Parse_Enum<T>(string text) { return CommonExtensions.Parse_Enum<T>(text); }
        public static string AsStr(Exception ex) { return A.GeneralUtils.GetExceptionMessages(ex); }

        /// <summary>A relative path from the repository's top folder, or the program's folder outside a repository; a full path as it is.</summary>
        public static string Resolve_Path(string path)
        {
            if (System.IO.Path.IsPathRooted(path)) return path;
            string top = string.IsNullOrEmpty(Repo_Top_Dir) ? AppDomain.CurrentDomain.BaseDirectory : Repo_Top_Dir;
            return System.IO.Path.Combine(top, path);
        }

        public static void Swap<T>(ref T first, ref T second)
        {
            T held = first;
            first = second;
            second = held;
        }

        /// <summary>Throws for the members a board does not have.</summary>
        public static class Thrower
        {
            public static void ThrowNotImplementedException() { throw new NotImplementedException(); }
        }

        /// <summary>Bytes as two-digit hex numbers, space separated.</summary>
        public static class ByteArray
        {
            public static string ToHex2(byte value) { return value.ToString("X2"); }
            public static string ToHex2(byte[] values) { return string.Join(" ", values.Select(value => value.ToString("X2"))); }
        }

        /// <summary>Copies the resource of that name in this library to the file (the Si55xx firmware helper).</summary>
        public static void WriteResourceToFile(string resource_name, string filename)
        {
            using (var stream = A.IBL.NL(typeof(Utils).Assembly, resource_name))
            using (var file = System.IO.File.Create(filename))
                stream.CopyTo(file);
        }

        /// <summary>Runs the action on a pool thread: null when it ends, else the exception it threw (logged with the message).</summary>
        public static System.Threading.Tasks.Task<Exception> TaskWithException(string message, Action action) { return A.TaskHelper.RunSafeAsync(message, action); }
    }
}
