using ConsoleTablePrinter = A.SiTable;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using static Com.ValmeRix.Timing.Device.PyDesign.PyCBProEngine;
using FlexCel.Core;
using A;

namespace Com.ValmeRix.Timing.Device.PyDesign
{
    /// <summary>
    /// A Dictionary wrapper of the decoded JSON
    /// It's serializable
    /// </summary>
    /// 
    [Serializable]
    [PyDataObject]
    public class PyCBProDictionary : IPyGetKeyedValie
    {
        private SerializableDictionary<string, object> Items;

        public PyCBProDictionary()
        {
            Items = new SerializableDictionary<string, object>();
        }

        /// <summary>
        /// Goes through the JSON text so that nested tokens pass through the same fraction
        /// detection as a string input.
        /// </summary>
        public PyCBProDictionary(JToken jtoken):this(jtoken.ToString())
        {
        }

        /// <summary>
        /// Construct from json
        /// </summary>
        /// <param name="json"></param>
        public PyCBProDictionary(string json)
        {
            Analayze(json);
        }

        /// <summary>
        /// Construct by scanning key-value pairs in given dictionary
        /// </summary>
        /// <param name="items"></param>
        public PyCBProDictionary(IDictionary items)
        {
            Analyze(items);
        }


        /// <summary>
        /// The keys in the dictionary
        /// </summary>
        public IEnumerable<string> Keys { get { return Items.Keys; } }

        /// <summary>
        /// Get or sets the JSON
        /// </summary>
        public string JSON
        {
            // Fractions are serialized as whatever Json.NET produces for RationalFraction, so a
            // round trip through this property may not restore them as fractions.
            get { return JsonConvert.SerializeObject(Items, Formatting.Indented); }
            set { Analayze(value); }
        }
        /// <summary>
        /// Copy the key-value pairs of a dictionary, converting fraction strings to fractions
        /// </summary>
        /// <param name="items"></param>
        private void Analyze(IDictionary items)
        {
            Items = new SerializableDictionary<string, object>();
            foreach (object k in items.Keys)
            {
                object val = items[k];
                if (val != null && val is string)
                {
                    RationalFraction frac_val = RationalFractionParser.Try_Parse(val.ToString());
                    // NEQ is used instead of != so the null check goes through RationalFraction's
                    // own comparison.
                    if (RationalFraction.NEQ(frac_val, null))
                    {
                        val = frac_val;
                    }

                }
                Items[(string)k] = val;
            }
        }
        /// <summary>
        /// Decode a JSON string
        /// </summary>
        /// <param name="json"></param>
        private void Analayze(string json)
        {
            // Only the top level is deserialized here; nested objects stay as JObject until
            // Get_Hash wraps them.
            IDictionary items = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
            Analyze(items);
        }
        /// <summary>
        /// Returns true if the dictionary contains a specific key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool Contains(string key)
        {
            return Items.ContainsKey(key);
        }

        /// <summary>
        /// Print one pair per row
        /// </summary>
        /// <returns></returns>
        public ConsoleTablePrinter As_Table()
        {
            ConsoleTablePrinter ctp = new ConsoleTablePrinter();
            ctp.Add_Header("Key", "Value", "Comment");
            foreach (var pair in Items)
            {
                string key = null; object value = null;
                KeyValuePairExtensions.Unpack(pair, ref key, ref value);
                // A fraction is shown in scientific form, with its exact form in the Comment
                // column.
                if (value is RationalFraction val && RationalFraction.NEQ(val, null))
                {
                    string readable_value = val.ToScientificString();
                    ctp.Add_Row(key, readable_value, val.ToString());
                }
                else
                {
                    ctp.Add_Row(key, value, "");
                }
            }
            return ctp;
        }

        /// <summary>
        /// Get or sets Values 
        /// </summary>
        public object this[string key]
        {
            // The indexer throws KeyNotFoundException for a missing key, whereas Get throws
            // ArgumentException.
            get { return Items[key]; }
            set { Items[key] = value; }
        }

        /// <summary>
        /// Attempt to get the value of the key.  Returns a string
        /// Any mismatches in type or mismatches in prefix fund throws an ArgumentException
        /// </summary>
        /// <param name="key"></param>
        /// <param name="default_value"></param>
        /// <returns></returns>
        public string Get_String(string key, string default_value)
        {
            return (string)Get(key, ExpectedJSONType.String, default_value);
        }
        public string Get_String(string key)
        {
            return (string)Get(key, ExpectedJSONType.String);
        }
        /// <summary>
        /// Attempt to get the value of the key.  
        /// 1) Returns a double value
        /// 2) If the key is NOT defined in the Items dictionary, return defualt_value.
        /// Any mismatches in type or mismatches in prefix fund throws an ArgumentException
        /// </summary>
        /// <param name="key"></param>
        /// <param name="default_value"></param>
        /// <returns></returns>
        public double Get_Frac_As_Double(string key, double default_value)
        {
            // A key that is present but holds null returns NaN, not the default.
            if (Items.ContainsKey(key) == false) { return default_value; }
            return (double)Get_Frac_As_Double(key);
        }
        public double Get_Frac_As_Double(string key)
        {
            RationalFraction val = Get_Frac(key);
            if (RationalFraction.EQ(val, null)) { return double.NaN; }
            return (double)val;
        }
        public RationalFraction Get_Frac(string key, RationalFraction default_value)
        {
            return (RationalFraction)Get(key, ExpectedJSONType.Fraction, default_value);
        }
        public RationalFraction Get_Frac(string key)
        {
            return (RationalFraction)Get(key, ExpectedJSONType.Fraction);
        }
        /// <summary>
        /// Attempt to get the value of the key.  Returns a byte value
        /// Any mismatches in type or mismatches in prefix fund throws an ArgumentException
        /// </summary>
        /// <param name="key"></param>
        /// <param name="default_value"></param>
        /// <returns></returns>
        public byte Get_Byte(string key, byte default_value)
        {
            return Get(key, ExpectedJSONType.Numeric, default_value).Convert_To<byte>();
        }
        public byte Get_Byte(string key)
        {
            return Get(key, ExpectedJSONType.Numeric).Convert_To<byte>();
        }
        /// <summary>
        /// Attempt to get the value of the key.  Returns a bool value
        /// Any mismatches in type or mismatches in prefix fund throws an ArgumentException
        /// </summary>
        /// <param name="key"></param>
        /// <param name="default_value"></param>
        /// <returns></returns>
        public bool Get_Bool(string key, bool default_value)
        {
            return Get(key, ExpectedJSONType.Boolean, default_value).Convert_To<bool>();
        }
        public bool Get_Bool(string key)
        {
            return Get(key, ExpectedJSONType.Boolean).Convert_To<bool>();
        }
        /// <summary>
        /// Attempt to get the value of the key.  Returns a int value
        /// Any mismatches in type or mismatches in prefix fund throws an ArgumentException
        /// </summary>
        /// <param name="key"></param>
        /// <param name="default_value"></param>
        /// <returns></returns>
        public int Get_Int(string key, int default_value)
        {
            return Get(key, ExpectedJSONType.Numeric, default_value).Convert_To<int>();
        }
        public int Get_Int(string key)
        {
            return Get(key, ExpectedJSONType.Numeric).Convert_To<int>();
        }
        /// <summary>
        /// Attempt to get the value of the key.  Returns a UINT value
        /// Any mismatches in type or mismatches in prefix fund throws an ArgumentException
        /// </summary>
        /// <param name="key"></param>
        /// <param name="default_value"></param>
        /// <returns></returns>
        public UInt64 Get_UInt(string key, int default_value)
        {
            // The default is boxed as an int, so a missing key yields that int converted; a
            // negative default fails in the conversion.
            return To_UInt64(Get(key, ExpectedJSONType.Numeric, default_value));
        }
        public UInt64 Get_UInt(string key)
        {
            var value = Get(key, ExpectedJSONType.Numeric);
            return To_UInt64(value);
        }
        /// <summary>
        /// Attempt to get the value of the key.  Returns a double value
        /// A double is considered different from a int if the python value has a dot (i.e .1==1)
        /// Any mismatches in type or mismatches in prefix fund throws an ArgumentException
        /// </summary>
        /// <param name="key"></param>
        /// <param name="default_value"></param>
        /// <returns></returns>
        public double Get_Double(string key, double default_value)
        {
            return Get(key, ExpectedJSONType.Numeric, default_value).Convert_To<double>();
        }
        public double Get_Double(string key)
        {
            return Get(key, ExpectedJSONType.Numeric).Convert_To<double>();
        }
        /// <summary>
        /// Attempts to get a hash with only one paramater, returns null if the value is null
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public PyCBProDictionary Get_Hash(string key)
        {
            return (PyCBProDictionary)Get(key, ExpectedJSONType.Hash);
        }
        /// <summary>
        /// Get an arbitrary entry in the dictionary
        /// </summary>
        /// <param name="key"></param>
        /// <param name="default_value"></param>
        /// <returns></returns>
        public object Get(string key, object default_value)
        {
            if (Items.ContainsKey(key) == false) { return default_value; }
            return Get(key);
        }
        /// <summary>
        /// Get an arbitrary entry in the dictionary
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object Get(string key)
        {
            if (Items.ContainsKey(key) == false) { throw new ArgumentException("Expected to find a value for key '" + key + "' in the PyDesign Controller Board File (JSON)"); }
            return Items[key];
        }

        public void Set(string key, object value)
        {
            Items[key] = value;
        }
        /// <summary>
        /// Stores the floor, so 7/2 is stored as 3 and -7/2 as -4.
        /// </summary>
        public void Set_Rounded_Int(string key, RationalFraction value)
        {
            Set(key, value.Floor().Out);
        }

        /// <summary>
        /// Copies entries one level deep; nested values are shared with the source, and keys
        /// already present are overwritten.
        /// </summary>
        public void Import(PyCBProDictionary dict)
        {
            foreach (var key in dict.Keys)
            {
                Set(key, dict[key]);
            }
        }
        /// <summary>
        /// Stored as the int 1 or 0, so a later Get_Bool on this key throws because the value is
        /// not a bool.
        /// </summary>
        public void Set_Bit(string key, bool value)
        {
            Set(key, value ? 1 : 0);
        }

        /// <summary>
        /// Gets the value of the key, and will check it's Type
        /// </summary>
        /// <param name="key"></param>
        /// <param name="expected_type"></param>
        /// <returns></returns>
        public object Get(string key, ExpectedJSONType expected_type, object default_value)
        {
            // The default is returned without a type check, and only when the key is missing; a
            // present key with a mismatched type still throws.
            if (Items.ContainsKey(key) == false) { return default_value; }
            return Get(key, expected_type);
        }
        /// <summary>
        /// Gets the value of the key, and will check it's Type
        /// </summary>
        /// <param name="key"></param>
        /// <param name="expected_type"></param>
        /// <returns></returns>
        public object Get(string key, ExpectedJSONType expected_type)
        {
            object value = Get(key);
            // Null is accepted for Fraction, String and Hash, but never for Numeric or Boolean.
            if ((value == null || value is RationalFraction) && expected_type == ExpectedJSONType.Fraction)
            {
                return value;
            }
            else if ((value is System.Numerics.BigInteger || value is double || value is float || value is int || value is long || value is short || value is uint || value is ulong || value is ushort || value is byte || value is sbyte) && expected_type == ExpectedJSONType.Numeric)
            {
                return value;
            }
            else if ((value == null || value is string) && expected_type == ExpectedJSONType.String)
            {
                return value;
            }
            else if (value is bool && expected_type == ExpectedJSONType.Boolean)
            {
                return value;
            }
            else if (value == null && expected_type == ExpectedJSONType.Hash)
            {
                return null;
            }
            else if (value is Newtonsoft.Json.Linq.JObject && expected_type == ExpectedJSONType.Hash)
            {
                // Each nested table becomes a fresh dictionary on every call, so changes made to
                // the result are not stored in this one.
                return new PyCBProDictionary(((Newtonsoft.Json.Linq.JObject)value).ToObject<Dictionary<string, object>>());
            }
            else
            {
                // The message gives the expected type and the actual runtime type, or NULL.
                throw new ArgumentException(string.Format("Expected value of '{1}' for key '{0}'. {2}", key, expected_type, ((value == null) ? "NULL" : value.GetType().ToString())));
            }
        }



        /// <summary>
        /// Try to convert a number which is returned by name to an unsigned int.  Error if the value is negative
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        private UInt64 To_UInt64(object number)
        {
            if (number is BigInteger)
            {
                // The explicit BigInteger conversion throws OverflowException for negative values
                // or values above UInt64.MaxValue.
                return (UInt64)((BigInteger)number);
            }
            return number.Convert_To<UInt64>();
        }

        /// <summary>The dictionary as its JSON text (the Si55xx PTE file's hash sections).</summary>
        public static implicit operator string(PyCBProDictionary dict) { return dict == null ? null : dict.JSON; }
    }
}
