/*
 * Extends XmlTextWriter with helpers that turn objects into element and attribute text, through
 * ToString or a format passed to HYL.GZ; WriteAttributes takes alternating names and values.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace A
{
	public class XmlFormatWriter : XmlTextWriter
	{
		public XmlFormatWriter(TextWriter writer)
			: base(writer)
		{
		}

		public XmlFormatWriter(Stream stream, Encoding encoding)
			: base(stream, encoding)
		{
		}

		public XmlFormatWriter(string filename, Encoding encoding)
			: base(filename, encoding)
		{
		}

		public void WriteElement(string name, object value)
		{
			// value.ToString() binds to the format overload with empty args, so the text reaches
			// HYL.GZ as a format; null throws.
			WriteElement(name, value.ToString());
		}

		public void WriteElement(string name, string format, params object[] args)
		{
			WriteElementString(name, HYL.GZ(format, args));
		}

		public void WriteAttribute(string name, object value)
		{
			WriteAttribute(name, value.ToString());
		}

		public void WriteAttribute(string name, string format, params object[] args)
		{
			WriteAttributeString(name, HYL.GZ(format, args));
		}

		public void WriteAttributes(params object[] values)
		{
			if (values.Length == 0)
			{
				throw new ArgumentException("No attributes or values specified");
			}
			if (values.Length % 2 != 0)
			{
				throw new ArgumentException("Odd number of arguments. Need one value for each element");
			}
			// Steps by two: ("id", 5, "name", "x") writes id and name.
			for (int i = 0; i <= values.Length - 2; i += 2)
			{
				WriteAttribute(values[i].ToString(), values[i + 1]);
			}
		}
	}
}
