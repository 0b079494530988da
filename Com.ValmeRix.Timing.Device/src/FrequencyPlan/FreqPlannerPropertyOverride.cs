/*
 * Holds one user override of a frequency-planner property, keyed by an enum ID, with an enable
 * flag and a value. Both are kept through the NotifyPropertyChanged base under the shared Value
 * and Enabled keys. WriteXml writes the ID, a lowercase Enabled and the Value, nesting two
 * frequency elements for a ClockFrequency. ReadXml reverses this, but only builds ClockFrequency
 * values directly and keeps any other value as raw text in Value_In_Xml. Parse_Xml_Value, reached
 * through the serialization helper interface, turns that text into an object based on Data_Type.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml.XPath;

using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.FrequencyPlan
{
	public abstract class FreqPlannerPropertyOverride : NotifyPropertyChanged	// XmlSerializer requires non-generic class. 
	{
		protected FreqPlannerPropertyOverride() { }

		public static readonly string	Value_Key = "Value",		Enabled_Key = "Enabled";
	}


	[Serializable]
	public abstract class FreqPlannerPropertyOverride<TPropertyID> : FreqPlannerPropertyOverride, IXmlSerializable, IFreqPlannerPropertyOverride, IFreqPlannerPropertyOverrideSerializationHelper
		where TPropertyID : struct
	{
		protected FreqPlannerPropertyOverride() { }


		public TPropertyID ID { get; set; }

		string IFreqPlannerPropertyOverride.ID
		{
			get => ID.ToString();
			set { ID = value.Parse_Enum<TPropertyID>(); }
		}

		/// <summary>
		/// Unboxing to int only succeeds when TPropertyID is an enum whose underlying type is int;
		/// any other type throws InvalidCastException.
		/// </summary>
		public int ID_Sort_Order => (int)(object)ID;

		string  Value_In_Xml;
		string IFreqPlannerPropertyOverrideSerializationHelper.Value_In_Xml
		{
			get => Value_In_Xml;
			set { Value_In_Xml = value; }
		}

		public object Value
		{
			get => Get<object>(Value_Key);
			set
			{
				if (value is INotifyCollectionChanged || value is INotifyPropertyChanged)
					Set(Value_Key, value);
				else
					Set_Value(Value_Key, value);
			}
		}

		public virtual string Value_String
		{
			get
			{
				// The checks run in this order, so a disabled override reads "(Disabled)" whatever
				// its value. Booleans show in the Yes/No form that Parse_Xml_Value also accepts.
				if (!Enabled)
					return "(Disabled)";
				if (Value == null)
					return "(null)";
				if (Value is ClockFrequency cfrq)
					return cfrq.Frequency.ToFreqString(RationalFraction.FormatMode.NonZeroUnit, RationalFraction.HOL.All, 16);
				if (Value is bool b)
					return b.ToYN();
				return Value.ToString();
			}
		}


		[XmlIgnore]
		public object  Default { get; internal set; }

		public bool Enabled
		{
			get => Get<bool>(Enabled_Key);
			set { Set_Value(Enabled_Key, value); }
		}

		[XmlIgnore]
		public string Description { get; internal set; }

		[XmlIgnore]
		public PartID[] Part_IDs { get; internal set; }

		[XmlIgnore]
		public FreqPlannerPropertyDataType Data_Type { get; internal set; }

		public bool Is_Used(PartID part_id) => Part_IDs?.Contains(part_id) == true;

		public override string ToString() => $"{ID} Enabled = {Enabled} Value = {Value}";



		XmlSchema IXmlSerializable.GetSchema()	{ return null; }


		void IXmlSerializable.ReadXml(System.Xml.XmlReader reader)
		{
			// Reads the whole element at once, so the reader moves past it and the XPath queries
			// below run on a standalone copy.
			var xml = System.Xml.Linq.XDocument.Parse(reader.ReadOuterXml());

			XElement elem = xml.XPathSelectElement("*/ID");
			if (elem == null)
				throw new Exception("Cannot find '/ID' element");

			// An unknown ID is replaced by the enum's Error member and logged, instead of failing
			// the whole read.
			try { ID = elem.Value.Parse_Enum<TPropertyID>(); }
			catch
			{
				ID = "Error".Parse_Enum<TPropertyID>();
				"Invalid ID = {0}".Log_Error(elem.Value);
			}

			elem = xml.XPathSelectElement("*/Enabled");
			// The Enabled element must be present and hold text that bool.Parse accepts, such as
			// the lowercase true/false written by WriteXml.
			Enabled = bool.Parse(elem.Value);

			try
			{
				XElement fref = xml.XPathSelectElement("*/Value/Frequency_Default_Units");
				XElement fusr = xml.XPathSelectElement("*/Value/Frequency_User");

				// Both nested frequency elements together mark a ClockFrequency. If building it
				// fails, an empty ClockFrequency is kept, and the early return skips the raw-text
				// path.
				if (fref != null && fusr != null)
				{
					try { Value = new ClockFrequency(new RationalFraction(fusr.Value), fref.Value); }
					catch { Value = new ClockFrequency(); }
					return;
				}

				elem = xml.XPathSelectElement("*/Value");
				// Other values are not converted here; the raw text waits in Value_In_Xml for
				// Parse_Xml_Value.
				if (elem != null)
					Value_In_Xml = elem.Value;
			}
			catch (Exception ex)
			{
				// Any failure in the value section is rethrown with the property ID added for
				// context.
				throw new SiException(nameof(FreqPlannerPropertyOverride) + "." + nameof(IXmlSerializable.ReadXml) + ": ({0}) Cannot parse Value. {1}", ID, ex.Message);
			}
		}

		protected virtual object  Parse_Xml_Value(string value)
		{
			// Blank text and the "(null)" form produced by Value_String both mean no value.
			if (string.IsNullOrWhiteSpace(value) || value == "(null)")
				return null;

			switch (Data_Type)
			{
				case FreqPlannerPropertyDataType.Bool:
					// Accepts the Yes/No form produced by Value_String and the true/false form written by WriteXml.
					if (value == "Yes" || value == "true")
						return true;
					if (value == "No" || value == "false")
						return false;
					break;

				case FreqPlannerPropertyDataType.NonZeroCount:
				case FreqPlannerPropertyDataType.Si538xMinNDivider:
				case FreqPlannerPropertyDataType.Si538xMinFracNDivider:
					// Accepts digits with at most one decimal point, so "12.5" gives 12.5. Signs,
					// exponents and a leading dot fall through to the exception.
					if (Regex.IsMatch(value, @"^\d+\.?\d*$"))
						return double.Parse(value);
					break;

				case FreqPlannerPropertyDataType.Enum:
					// Enum_Type must be overridden for Enum properties, because the default throws
					// NotImplementedException.
					return Enum.Parse(Enum_Type(), value);
			}

			// Reached when the text matches none of the accepted forms for its Data_Type, or for
			// any other data type.
			throw new SiException("Cannot parse '{0}'", value);
		}

		object IFreqPlannerPropertyOverrideSerializationHelper.Parse_Xml_Value(string value) => Parse_Xml_Value(value);


		void IXmlSerializable.WriteXml(System.Xml.XmlWriter writer)
		{
			writer.WriteElementString("ID", ID.ToString());
			writer.WriteElementString("Enabled", Enabled.ToString().ToLower());

			// A null value is written as an empty Value element. ReadXml stores that as empty raw
			// text, which Parse_Xml_Value maps back to null.
			if (Value == null)
				writer.WriteElementString("Value", "");
			else if (Value is ClockFrequency cfrq)
			{
				writer.WriteStartElement("Value");
				// A ClockFrequency without a frequency still writes both child elements, left
				// empty.
				if (cfrq.Frequency == null)
				{
					writer.WriteElementString("Frequency_Default_Units", "");
					writer.WriteElementString("Frequency_User", "");
				}
				else
				{
					writer.WriteElementString("Frequency_Default_Units", cfrq.Frequency.Format_Frequency());
					writer.WriteElementString("Frequency_User", cfrq.Frequency_User);
				}
				writer.WriteEndElement();
			}
			else
			{
				var format = Format_Xml_Value(Value);
				writer.WriteElementString("Value", format);
			}
		}		
		
		
		/// <summary>
		/// Booleans are lowered to true/false to match what bool.Parse and Parse_Xml_Value read
		/// back.
		/// </summary>
		protected virtual string Format_Xml_Value(object value)
		{
			if (value is bool b)
				return b.ToString().ToLower();

			return value.ToString();
		}


		protected virtual Type Enum_Type() { throw new NotImplementedException("Include <X>,<DataType> otherwise"); }
	}
}
