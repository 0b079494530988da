/*
 * A SortedDictionary, so keys stay in sorted order, that writes and reads itself as XML through
 * IXmlSerializable. Each entry becomes an item element holding a key element and a value element,
 * each handled by an XmlSerializer for its type. The helpers store one value under several keys,
 * read with a fallback instead of throwing, copy into a new dictionary, and search by value.
 * Convert builds a converted dictionary of the same runtime type and then calls the OnConverted
 * hook, which derived types can override.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace A
{
    /// <summary>Sorted dictionary that can be serialized to XML</summary>
    public class SerializableSortedDictionary<TKey, TValue> : SortedDictionary<TKey, TValue>, System.Xml.Serialization.IXmlSerializable
    {
        public SerializableSortedDictionary() { }

        public void Set(TValue value, params TKey[] keys) {
            foreach (TKey key in keys) {
                // Uses indexer assignment, so existing keys are overwritten and a key repeated in
                // keys is just written twice.
                this[key] = value;
            }
        }

        /// <summary>
        /// If key exists, access it, else return default (doesn't add key)
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public TValue GetOrDefault(TKey key) {
            if (this.ContainsKey(key)) {
                return this[key];
            }
            // A stored default value gives the same result, so this cannot tell a missing key from
            // a stored null or 0.
            return default(TValue);
        }

        public TValue GetOrDefault(TKey key, TValue defaultValue) {
            if (this.ContainsKey(key)) {
                return this[key];
            }
            return defaultValue;
        }

        /// <summary>
        /// Since it is a reference type, create another-list. Might be better for Listviews.
        /// </summary>
        /// <returns></returns>
        public SerializableSortedDictionary<TKey, TValue> Copy()
        {
            if (this == null)
                return null;
            // The copy is shallow, so reference-type values are shared with the original. It is
            // always a plain SerializableSortedDictionary, even when called on a derived type.
            SerializableSortedDictionary<TKey, TValue> anotherDictionary = new SerializableSortedDictionary<TKey, TValue>();
            foreach (TKey key in this.Keys) 
            {
                anotherDictionary[key] = this[key];
            }

            return anotherDictionary;
        }

        public TKey[] GetKeys()
        {
            // Snapshot arrays in key order; changes made to the dictionary afterwards do not
            // affect them.
            TKey[] keys_array = new TKey[this.Keys.Count];
            this.Keys.CopyTo(keys_array, 0);
            return keys_array;
        }

        public TValue[] GetValues()
        {
            TValue[] values_array = new TValue[this.Values.Count];
            this.Values.CopyTo(values_array, 0);
            return values_array;
        }

        #region |   Bullet-Proof Xml Serialization

        public System.Xml.Schema.XmlSchema GetSchema() { return null; }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            // Existing entries are kept, and Add throws ArgumentException for a key already
            // present, so reading into a non-empty dictionary can fail partway.
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();

            // A self-closing element has no end tag to consume, so reading stops right after
            // stepping past it.
            if (wasEmpty)
                return;

            // Loops until the wrapper's end tag. Each pass expects item, key and value elements in
            // exactly that order, and MoveToContent skips whitespace before the next check.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement("item");

                reader.ReadStartElement("key");
                TKey key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadStartElement("value");
                TValue value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();

                this.Add(key, value);

                reader.ReadEndElement();
                reader.MoveToContent();
            }
            // Consumes the wrapper's end tag so the caller's reader continues after this element,
            // as IXmlSerializable expects.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes only the inner elements, because the wrapper element belongs to the caller.
        /// Entries come out in key order, and new serializers are created on every call.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            foreach (TKey key in this.Keys)
            {
                writer.WriteStartElement("item");

                writer.WriteStartElement("key");
                keySerializer.Serialize(writer, key);
                writer.WriteEndElement();

                writer.WriteStartElement("value");
                TValue value = this[key];
                valueSerializer.Serialize(writer, value);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }
        #endregion

        public IEnumerable<TKey> FindKeys(params TValue[] values)
        {
            // A dictionary used as a sorted set, so each key appears once and in key order even
            // when several of the given values match it. For example, with entries 1 to a, 2 to b
            // and 3 to a, and values a and a, the result is 1 and 3.
            SerializableSortedDictionary<TKey, bool> dictionary = new SerializableSortedDictionary<TKey, bool>();
            foreach (KeyValuePair<TKey, TValue> keyValuePair in this)
            {
                foreach (TValue t2 in values)
                {
                    if (t2.Equals(keyValuePair.Value))
                    {
                        dictionary[keyValuePair.Key] = true;
                    }
                }
            }
            return dictionary.Keys;
        }

        /// <summary>
        /// Returns the key of the first match in key order, and throws AGL when nothing matches.
        /// FindKeys returns an empty sequence in that case instead.
        /// </summary>
        public TKey FindKey(TValue value)
        {
            foreach (KeyValuePair<TKey, TValue> keyValuePair in this)
            {
                if (keyValuePair.Value.Equals(value))
                {
                    return keyValuePair.Key;
                }
            }
            throw new AGL("Value not found in dictionary!");
        }

        public void Assign(TValue value, params TKey[] keys)
        {
            foreach (TKey key in keys)
            {
                this[key] = value;
            }
        }

        /// <summary>
        /// Create a dictionary of the same type as this one, with keys and values converted.
        /// GetType is used to create the new instance, so a derived dictionary keeps its own type.
        /// </summary>
        /// <param name="convertKey"></param>
        /// <param name="convertValue"></param>
        /// <returns></returns>
        public IDictionary<TKey, TValue> Convert(IXK convertKey, IXK convertValue)
        {
            // CreateInstance is called with nonPublic set to true, so the runtime type needs a
            // parameterless constructor, public or not. Converted keys that collide overwrite each
            // other, and the last one in key order wins.
            IDictionary<TKey, TValue> anotherDictionary = (IDictionary<TKey, TValue>)Activator.CreateInstance(this.GetType(), true);
            foreach (KeyValuePair<TKey, TValue> kvp in this)
            {
                TKey key = IBL.RF<TKey>(convertKey, kvp.Key);
                TValue value = IBL.RF<TValue>(convertValue, kvp.Value);
                anotherDictionary[key] = value;
            };
            // Runs after every entry is in, so an override sees the complete result.
            this.OnConverted(convertKey, convertValue, anotherDictionary);
            return anotherDictionary;
        }

        protected virtual void OnConverted(IXK convertKey, IXK convertValue, IDictionary<TKey, TValue> converted)
        {
        }
    }
}
