using System;
using System.Xml;

namespace NativeInterop
{
   /// <summary>
   /// The names the Si535x part calls the project's XML helpers (A.XmlHelper) by.
   /// </summary>
   internal static class XmlHelper
   {
      /// <summary>The text that the path selects (an attribute or a text node), or null.</summary>
      internal static string GetText(XmlNode node, string path)
      {
         return A.XmlHelper.GetInnerText(node, path);
      }

      /// <summary>The element's own text.</summary>
      internal static string GetText(XmlElement element)
      {
         return A.XmlHelper.InnerText(element);
      }

      /// <summary>The element at the path under the given one, created where missing.</summary>
      internal static XmlElement GetOrCreateElement(XmlElement element, string path)
      {
         return string.IsNullOrEmpty(path) ? element : A.XmlHelper.CreateNodeHierarchy(element, path);
      }

      internal static XmlAttribute SetAttribute(XmlElement element, string attribute_name, string value)
      {
         return A.XmlHelper.SetOrCreateAttributeNode(element, attribute_name, value);
      }

      internal static uint RemoveAll(XmlNodeList nodes)
      {
         return A.XmlHelper.RemoveNodes(nodes);
      }

      /// <summary>A child element with the text, added only when the text isn't empty.</summary>
      internal static XmlElement CreateXmlElementIfNonEmptyString(XmlElement parent, string name, string text)
      {
         return string.IsNullOrEmpty(text) ? null : A.XmlHelper.CreateXmlElement(parent, name, text);
      }

      /// <summary>
      /// The element part of a path that ends in an attribute ("a/b/@c" gives "a/b"); a path
      /// without an attribute is returned as it is.
      /// </summary>
      internal static string ElementPathOf(string path)
      {
         int at = (path ?? "").LastIndexOf("@", StringComparison.Ordinal);
         if (at < 0)
            return path;
         return path.Substring(0, at).TrimEnd('/');
      }

      /// <summary>
      /// The attribute name a path ends in ("a/b/@c" gives "c"); the last segment when there is no
      /// attribute.
      /// </summary>
      internal static string AttributeNameOf(string path)
      {
         path = path ?? "";
         int at = path.LastIndexOf("@", StringComparison.Ordinal);
         if (at >= 0)
            return path.Substring(at + 1);
         int slash = path.LastIndexOf('/');
         return (slash < 0) ? path : path.Substring(slash + 1);
      }

      /// <summary>
      /// The part a design document is for: its root element's name (the part number), read by
      /// the given parser.
      /// </summary>
      internal static T RootPartNumber<T>(XmlDocument document, string root_path, Func<string, T> parse_part)
      {
         XmlElement root = (string.IsNullOrEmpty(root_path) ? null : document.SelectSingleNode(root_path) as XmlElement) ?? document.DocumentElement;
         return parse_part(root != null ? root.Name : null);
      }
   }
}
