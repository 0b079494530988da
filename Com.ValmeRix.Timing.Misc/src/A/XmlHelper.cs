using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace A
{
    public static class XmlHelper
    {
        /// <summary>
        /// Reports UTF-8 as its encoding, so an XML declaration written through it says utf-8
        /// rather than the UTF-16 a plain StringWriter reports.
        /// </summary>
        public class Utf8StringWriter : StringWriter
        {
            public Utf8StringWriter() : base()
            {
            }

            public override Encoding Encoding
            {
                get
                {
                    return Encoding.UTF8;
                }
            }
        }

        public static string ToOuterXmlString(this XmlElement node)
        {
            XmlWriterSettings settings = new XmlWriterSettings()
            {
                OmitXmlDeclaration = true,
                Indent = true,
                NewLineOnAttributes = true,
            };
            return node.ToOuterXmlString(settings);
        }

        public static string ToOuterXmlString(this XmlElement node, XmlWriterSettings settings)
        {
            StringBuilder retVal = new StringBuilder();

            using (XmlWriter xw = XmlWriter.Create(retVal, settings))
            {
                node.WriteTo(xw);
            }
            return retVal.ToString();
        }

        public static bool TryGetEnumValue<T>(this XmlNode node, string path, out T value) where T : struct
        {
            return Enum.TryParse<T>(node.GetInnerText(path), out value);
        }

        public static T GetEnumValue<T>(this XmlNode node, string path) where T : struct
        {
            return node.GetItem<T>(path, new Func<string, T>(QB.XH<T>));
        }

        public static bool IsNodeTruthy(this XmlElement node, string path)
        {
            string value = node.GetInnerText(path);
            return QB.KH(value);
        }

        /// <summary>
        /// Returns only the first direct XmlText child. CDATA sections and nested element text are
        /// ignored, and null is returned when there is no such child.
        /// </summary>
        public static string InnerText(this XmlElement node)
        {
            if (node == null)
            {
                throw new ArgumentNullException(TM.E(A.LN.H(46005)));
            }

            return node.ChildNodes.OfType<XmlText>().Select(t => t.Value).FirstOrDefault();
        }

        /// <summary>
        /// XmlNode.Value is null for element nodes. The path should therefore select an attribute
        /// or a text node; an element path yields null.
        /// </summary>
        public static string GetInnerText(this XmlNode node, string path)
        {
            return node.GetItem<string>(path, (XmlNode text) => text.Value);
        }

        public static T GetItem<T>(this XmlNode node, string path, Func<string, T> itemParser)
        {
            return node.GetItem<T>(path, (XmlNode xmlNode) => itemParser(xmlNode.Value));
        }

        /// <summary>
        /// A path that selects nothing returns default(T): null for reference types and zero for
        /// numeric or enum types. The parser is not called in that case.
        /// </summary>
        public static T GetItem<T>(this XmlNode node, string path, Func<XmlNode, T> itemParser)
        {
            if (node == null)
            {
                throw new ArgumentNullException(TM.E(A.LN.H(46020)));
            }
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException(TM.E(A.LN.H(46029)));
            }
            if (itemParser == null)
            {
                throw new ArgumentNullException(TM.E(A.LN.H(46040)));
            }

            T retVal = default(T);
            XmlNode itemNode = node.SelectSingleNode(path);
            if (itemNode != null)
            {
                retVal = itemParser(itemNode);
            }
            return retVal;
        }

        public static XmlAttribute SetNodeTruthiness(this XmlElement node, string attributeName, bool truthiness)
        {
            return node.SetOrCreateAttributeNode(attributeName, truthiness ? A.LN.H(8758) : A.LN.H(8686));
        }

        /// <summary>
        /// Set an attribute on the xml node. If an attribute with the given name already exists it will be overwritten. 
        /// 
        /// Note: Attribute names which are marked with an @ will be automatically unescaped for consumption. 
        /// </summary>
        /// <param name="node"></param>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        /// <returns>The attribute generated or modified by this call</returns>
        public static XmlAttribute SetOrCreateAttributeNode(this XmlElement node, string attributeName, string value)
        {
            if (node == null)
            {
                throw new ArgumentNullException(TM.E(A.LN.H(46020)));
            }
            if (string.IsNullOrEmpty(attributeName))
            {
                throw new ArgumentException(TM.E(A.LN.H(46065)));
            }

            // A leading @ is stripped, so "@name" and "name" set the same attribute.
            attributeName = unescapePath(attributeName);
            XmlAttribute retVal = node.GetAttributeNode(attributeName);
            if (retVal == null)
            {
                retVal = node.OwnerDocument.CreateAttribute(attributeName);
                node.Attributes.Append(retVal);
            }
            retVal.Value = value;
            return retVal;
        }

        /// <summary>
        /// Returns null, and appends nothing, when node is null or name is null or empty. A new
        /// element is always appended, even if one with the same name already exists.
        /// </summary>
        public static XmlElement CreateXmlElement(this XmlElement node, string name, string text)
        {
            XmlElement retVal = null;
            if (node != null)
            {
                if (!string.IsNullOrEmpty(name))
                {
                    retVal = node.OwnerDocument.CreateElement(name);
                    XmlNode nodeVal = retVal.AppendChild(node.OwnerDocument.CreateTextNode(text));
                    XmlNode retNode = node.AppendChild(retVal);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Finds or creates the given node relative to the passed parent node
        /// Paths are given as forward slash deliminated list of node names, for an example:
        /// 
        /// CreateNodeHierarchy(rootNode, "xx/yy/zzz")
        /// 
        /// Will return the node zzz, and create it if zzz did not exist already. If xx and yy did not 
        /// exist then they also would be created.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public static XmlElement CreateNodeHierarchy(this XmlElement node, string path)
        {
            XmlElement retVal = null;
            if (node != null)
            {
                if (!string.IsNullOrEmpty(path))
                {
                    retVal = node;
                    // Each segment is evaluated as an XPath expression relative to the current
                    // element, and only element matches count. An empty segment, as in "a//b", is
                    // not a valid expression for SelectSingleNode.
                    foreach (string p in path.Split('/'))
                    {
                        XmlElement next = retVal.SelectSingleNode(p) as XmlElement;

                        if (next == null)
                        {
                            // A missing segment is created with the segment text as its element
                            // name, under the element reached so far.
                            next = node.OwnerDocument.CreateElement(p);
                            retVal.AppendChild(next);
                        }
                        retVal = next;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Removes all of the nodes in a given range from their parents, if possible
        /// Since XPath selections are liable to result in null nodes this function accepts lists of nullable nodes
        /// but skips the null ones.
        /// </summary>
        /// <param name="nodes"></param>
        /// <returns>Number of Nodes Removed</returns>
        public static uint RemoveNodes(this XmlNodeList nodes)
        {
            uint retVal = 0;
            if (nodes != null)
                retVal = RemoveNodes(nodes.Cast<XmlNode>());
            return retVal;
        }

        /// <summary>
        /// Removes all of the nodes in a given range from their parents, if possible
        /// Since XPath selections are liable to result in null nodes this function accepts lists of nullable nodes
        /// but skips the null ones.
        /// </summary>
        /// <param name="nodes"></param>
        /// <returns>Number of Nodes Removed</returns>
        public static uint RemoveNodes(this IEnumerable<XmlNode> nodes)
        {
            uint retVal = 0;
            if (nodes != null)
            {
                // Iterates over a snapshot. An XmlNodeList from a selection can change as its
                // nodes are removed, which would cause items to be skipped.
                foreach (var node in nodes.ToArray())
                {
                    // Null entries and nodes with no parent are skipped and not counted.
                    if ((node as object) != null)
                        if (node.ParentNode != null)
                        {
                            node.ParentNode.RemoveChild(node);
                            retVal++;
                        }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Normalize an xml attribute name by replacing leading @ with nothing
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string unescapePath(string path)
        {
            string retVal = path;
            if (!string.IsNullOrEmpty(retVal))
            {
                // Only one leading @ is removed. For example, "@@a" becomes "@a".
                if (retVal.First() == '@')
                    retVal = retVal.Substring(1);
            }

            return retVal;
        }

        /// <summary>
        /// Escape an xml attribute name which does not start with @
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string escapePath(string path)
        {
            string retVal = path;
            if (retVal != null)
            {
                if (retVal.FirstOrDefault() != '@')
                    retVal = string.Format(A.LN.H(46094), retVal);
            }

            return retVal;
        }

        public static XmlDocument LoadDocument(this Stream stream)
        {
            XmlDocument retVal = null;
            if (stream != null)
            {
                retVal = new XmlDocument();
                retVal.Load(stream);
            }
            return retVal;
        }

        /// <summary>
        /// Assigning InnerText and reading InnerXml makes XmlDocument escape characters such as
        /// &lt; and &amp;.
        /// </summary>
        public static string xml_Encode(string s)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement elem = xmlDoc.CreateElement(A.LN.H(20187));
            elem.InnerText = s;
            return elem.InnerXml;
        }

        public static string xml_Decode(string s)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement elem = xmlDoc.CreateElement(A.LN.H(20187));
            // The input is parsed as an XML fragment, so malformed markup throws XmlException
            // instead of being returned unchanged.
            elem.InnerXml = s;
            return elem.InnerText;
        }

        public static string ToStringUnindented(this XDocument Document_Source)
        {
            // This replaces the declaration on the caller's document itself, not on a copy.
            Document_Source.Declaration = new XDeclaration(A.LN.H(46103), A.LN.H(46110), null);

            using (Utf8StringWriter stringWriter = new Utf8StringWriter())
            {
                Document_Source.Save(stringWriter, SaveOptions.DisableFormatting);

                return stringWriter.ToString();
            }
        }
    }
}
