using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace NativeInterop
{
   /// <summary>
   /// Small helpers of the Si535x part: enum parsing, resource and data file lookup, rounding.
   /// </summary>
   internal static class AppHelpers
   {
      /// <summary>
      /// The folder the program runs from; data files and baseline folders are found under it.
      /// </summary>
      internal static string Repo_Top_Dir
      {
         get { return AppDomain.CurrentDomain.BaseDirectory; }
      }

      /// <summary>
      /// The enum member of the given name; throws when there is none.
      /// </summary>
      internal static T Parse<T>(bool ignore_case, string name) where T : struct
      {
         return (T)Enum.Parse(typeof(T), name, ignore_case);
      }

      internal static T Get<T>(bool ignore_case, string name) where T : struct
      {
         return Parse<T>(ignore_case, name);
      }

      internal static IEnumerable<T> GetEnumValues<T>() where T : struct
      {
         return Enum.GetValues(typeof(T)).Cast<T>();
      }

      internal static double Floor(double value)
      {
         return Math.Floor(value);
      }

      /// <summary>
      /// True for the texts that mean yes: "true", "yes", "on" or a non-zero number, in any case.
      /// </summary>
      internal static bool IsTrueText(string value)
      {
         if (string.IsNullOrWhiteSpace(value))
            return false;
         value = value.Trim();
         if (bool.TryParse(value, out bool b))
            return b;
         if (double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d))
            return d != 0;
         return value.Equals("yes", StringComparison.OrdinalIgnoreCase) || value.Equals("on", StringComparison.OrdinalIgnoreCase);
      }

      /// <summary>
      /// The embedded resource of the assembly whose name is, or ends with, the given name; null
      /// when there is none.
      /// </summary>
      internal static Stream GetResourceStream(Assembly assembly, string name)
      {
         string found = assembly.GetManifestResourceNames()
            .FirstOrDefault(n => n == name || n.EndsWith("." + name, StringComparison.OrdinalIgnoreCase));
         return (found != null) ? assembly.GetManifestResourceStream(found) : null;
      }

      /// <summary>
      /// Opens a data file given by its path under the program folder, such as
      /// "Device_Register_Maps/si535x_registers.xml": the file beside the program, else the
      /// resource of this assembly built from it.
      /// </summary>
      internal static Stream OpenDataFile(string relative_path)
      {
         string path = Path.Combine(Repo_Top_Dir, relative_path.Replace('/', Path.DirectorySeparatorChar));
         if (File.Exists(path))
            return File.OpenRead(path);
         Stream s = GetResourceStream(typeof(AppHelpers).Assembly, relative_path.Replace('/', '.').Replace('\\', '.'));
         if (s == null)
            throw new FileNotFoundException("Data file not found.", path);
         return s;
      }
   }

   /// <summary>
   /// Text formatting of the Si535x part.
   /// </summary>
   internal static class Formatter
   {
      internal static string Format(string format, params object[] args)
      {
         return (args == null || args.Length == 0) ? format : string.Format(format, args);
      }

      internal static string String(string format, params object[] args)
      {
         return Format(format, args);
      }

      /// <summary>
      /// The text repeated count times.
      /// </summary>
      internal static string Repeat(string text, int count)
      {
         return (count <= 0) ? string.Empty : string.Concat(Enumerable.Repeat(text, count));
      }
   }

   /// <summary>
   /// Equality and hashing of the Si535x value keys.
   /// </summary>
   internal static class ValueComparer
   {
      internal static int CombineHashCodes(object first, object second)
      {
         unchecked
         {
            return ((first != null ? first.GetHashCode() : 0) * 397) ^ (second != null ? second.GetHashCode() : 0);
         }
      }

      /// <summary>
      /// Equal when other is the same object, or a T that the comparison finds equal.
      /// </summary>
      internal static bool EqualsAs<T>(T self, object other, Func<T, T, bool> are_equal) where T : class
      {
         if (ReferenceEquals(self, other))
            return true;
         T typed = other as T;
         return typed != null && are_equal(self, typed);
      }
   }

   /// <summary>
   /// Texts of exception messages and argument names.
   /// </summary>
   internal static class MessageText
   {
      internal static string Format(string text)
      {
         return text;
      }
   }
}
