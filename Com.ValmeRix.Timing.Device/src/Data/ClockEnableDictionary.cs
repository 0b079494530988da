/*
 * Maps clock names to enabled flags, raising change notifications through NotifyingDictionary.
 * Num_Enabled and Num_Disabled count the flags. The XML form is a single text node: WriteXml
 * formats each pair and joins them with the same string that ReadXml uses as its split pattern, so
 * written output reads back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
using System.Text.RegularExpressions;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using A;

namespace Com.ValmeRix.Timing.Device.Data
{
	[Serializable]
	[VT]
	public class ClockEnableDictionary : NotifyingDictionary<string, bool>, IXmlSerializable
	{
		public ClockEnableDictionary() { }

		/// <summary>
		/// Every name gets the same flag; a repeated name just overwrites its entry.
		/// </summary>
		public ClockEnableDictionary(IEnumerable<string> clock_names, bool value)
		{
			foreach (var k in clock_names)
				this[k] = value;
		}

		public int Num_Enabled
		{
			get
			{
				return (Values.Count(_ => _));
			}
		}

		public int Num_Disabled
		{
			get
			{
				return (Values.Count(_ => !_));
			}
		}

		public static ClockEnableDictionary Outputs(Part part, bool value)
		{
			return (new ClockEnableDictionary(part.Outputs.Names, value));
		}

		public static ClockEnableDictionary Inputs(Part part, bool value)
		{
			return (new ClockEnableDictionary(part.Inputs.Names, value));
		}

		#region IXmlSerializable
		XmlSchema IXmlSerializable.GetSchema()
		{
			return (null);
		}

		/// <summary>
		/// Read pairs are added over existing entries without clearing the dictionary first.
		/// </summary>
		void IXmlSerializable.ReadXml(XmlReader reader)
		{
			reader.ReadStartElement();
			var str = reader.ReadString();
			try
			{
				foreach (var pair in Regex.Split(str, LN.ZZ(3083)))
				{
					var match = Regex.Match(pair, LN.ZZ(87879));
					if (!match.Success)
						throw(new Exception());
					var key = match.Result(LN.ZZ(12008));
					// The flag is true only when the captured text equals the string WriteXml
					// writes for true; any other text reads as false.
					var value = match.Result(LN.ZZ(12013)) == LN.ZZ(13197);
					this[key] = value;
				}
			}
			catch
			{
				// Any failure in the loop, including the bare Exception for a non-matching pair,
				// becomes AGL carrying the whole text.
				throw (new AGL(LN.ZZ(87902), str));
			}
			finally
			{
				// Runs even when parsing throws, so the reader is moved past the end element
				// either way.
				reader.ReadEndElement();
			}
		}

		void IXmlSerializable.WriteXml(XmlWriter writer)
		{
			var sb = new MultiLineText();
			foreach (var pair in this)
				sb.WA(LN.ZZ(88015), pair.Key, (pair.Value) ? LN.ZZ(13197) : LN.ZZ(13194));

			writer.WriteString(sb.AZ(LN.ZZ(3083)));
		}
		#endregion
	}
}
