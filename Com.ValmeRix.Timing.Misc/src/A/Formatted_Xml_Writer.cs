/*
 * Extends XmlTextWriter with helpers that write elements and attributes from objects or from
 * format strings, formatting through TextFunctions.Format, plus a bulk writer for alternating
 * name/value attribute arguments.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace A
  {

  //---------------------------------------------------------------------------

  public class Formatted_Xml_Writer : XmlTextWriter
    {
    public Formatted_Xml_Writer(TextWriter Writer) : base(Writer)
      {
      }

    public Formatted_Xml_Writer(Stream Stream, Encoding Encoding) : base(Stream, Encoding)
      {
      }

    public Formatted_Xml_Writer(string Filename, Encoding Encoding) : base(Filename, Encoding)
      {
      }

    //---------------------------------------------------------------------------

    public void Write_Element(string Name, object Value)
      {
      // Value.ToString() is written as it is, so braces in it are kept as text.
      WriteElementString(Name, Value.ToString());
      }

    public void Write_Element(string Name, string Format, params object[] Args)
      {
      WriteElementString(Name, TextFunctions.Format(Format, Args));
      }

    //---------------------------------------------------------------------------

    public void Write_Attribute(string Name, object Value)
      {
      // Value's text is passed on as the format string with an empty argument list, so unlike
      // Write_Element(string, object) it goes through TextFunctions.Format; a null Value throws
      // NullReferenceException from ToString.
      Write_Attribute(Name, Value.ToString(), new object[0]);
      }

    public void Write_Attribute(string Name, string Format, params object[] Args)
      {
      WriteAttributeString(Name, TextFunctions.Format(Format, Args));
      }

    //---------------------------------------------------------------------------

    public void Write_Attributes(params object[] Name_Value_Pairs)
      {
      // Empty or odd-length argument lists throw before any attribute is written, so a rejected
      // call leaves no partial attributes.
      if (Name_Value_Pairs.Length == 0)
        {
        throw new ArgumentException(LN.H(50385));
        }

      if (Name_Value_Pairs.Length % 2 != 0)
        {
        throw new ArgumentException(LN.H(50456));
        }

      // Steps two at a time up to the last pair: ("id", 5, "name", "x") has length 4, so index
      // takes 0 and 2 and writes id="5" then name="x".
      for (int index = 0; index <= Name_Value_Pairs.Length - 2; index += 2)
        {
        Write_Attribute(Name_Value_Pairs[index].ToString(), Name_Value_Pairs[index + 1]);
        }
      }
    }
  }
