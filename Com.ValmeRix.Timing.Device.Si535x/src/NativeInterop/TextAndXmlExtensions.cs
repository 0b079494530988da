using System;
using System.Collections.Generic;
using System.Xml;
using A;
using Com.ValmeRix.Timing.Device.Misc;

namespace NativeInterop
{
   /// <summary>
   /// Text, list and legacy-project helpers the Si535x part calls as extensions.
   /// </summary>
   internal static class TextAndXmlExtensions
   {
      /// <summary>A property key as written (the keys of this part are plain text).</summary>
      internal static string Un_Z_Ify(this string key)
      {
         return key;
      }

      /// <summary>The names as a comma-separated list (the check messages).</summary>
      internal static string ToCommaList(this string[] names)
      {
         return string.Join(", ", names ?? new string[0]);
      }

      internal static string JoinUsing(this IEnumerable<string> items, string separator)
      {
         return string.Join(separator, items);
      }

      /// <summary>
      /// A legacy project element's id attribute, read by the given refiner (ClockConfig's
      /// Refine_Index and Refine_Output_Name, which refuse a missing one).
      /// </summary>
      internal static T Dear<T>(this XmlElement element, Func<XmlNode, T> refine)
      {
         return refine(element.GetAttributeNode("id"));
      }

      /// <summary>
      /// A legacy project element's value: the attribute of that name, else the child element's
      /// text, parsed; default(T) when neither is there.
      /// </summary>
      internal static T Obtain<T>(this XmlElement element, string name, Func<string, T> parse)
      {
         return element.GetItem("@" + name + " | " + name + "/text()", parse);
      }

      /// <summary>As Obtain with a parser, for an enumeration (by member name, any case).</summary>
      internal static T Obtain<T>(this XmlElement element, string name) where T : struct
      {
         return element.Obtain(name, s => (T)Enum.Parse(typeof(T), s, true));
      }
   }

   /// <summary>The version of the program that writes the exported code.</summary>
   internal static class VersionInfo
   {
      internal static string Get_Version_String()
      {
         return typeof(VersionInfo).Assembly.GetName().Version.ToString();
      }
   }

   /// <summary>The name of the program that writes the exported code.</summary>
   internal static class ToolInfo
   {
      internal static string Tool_Name { get { return PluginTitle.ClockBuilderLab; } }
   }
}
