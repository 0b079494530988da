/*
 * A generic dictionary that can write itself to XML and read itself back through IXmlSerializable,
 * with extra lookup, copy and reverse-lookup helpers. Keys and values are each written by an
 * XmlSerializer built through DZ. Those serializers are kept in a static per-type cache, so later
 * calls reuse them. Transform builds a new dictionary of the same runtime type and then calls the
 * OnTransformed hook on it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace A {
	public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable {
		public SerializableDictionary() {
		}

		/// <summary>
		/// Static, so each closed TKey/TValue combination has its own cache, keyed by the type
		/// being serialized.
		/// </summary>
		private static Dictionary<Type, XmlSerializer> SerializerCache = new Dictionary<Type, XmlSerializer>();

		public void SetForKeys(TValue value, params TKey[] keys) {
			foreach (TKey key in keys) {
				base[key] = value;
			}
		}

		/// <summary>
		/// Returns default(TValue), such as null or 0, for a missing key instead of throwing.
		/// </summary>
		public TValue GetValue(TKey key) {
			return base.ContainsKey(key) ? base[key] : default(TValue);
		}

		public TValue GetValueOrDefault(TKey key, TValue defaultValue) {
			return base.ContainsKey(key) ? base[key] : defaultValue;
		}

		public SerializableDictionary<TKey, TValue> Clone() {
			SerializableDictionary<TKey, TValue> result = new SerializableDictionary<TKey, TValue>();
			foreach (TKey key in base.Keys)
				result[key] = base[key];

			return result;
		}

		public TKey[] GetKeys() {
			TKey[] array = new TKey[base.Keys.Count];
			base.Keys.CopyTo(array, 0);
			return array;
		}

		public TValue[] GetValues() {
			TValue[] array = new TValue[base.Values.Count];
			base.Values.CopyTo(array, 0);
			return array;
		}

		public XmlSchema GetSchema() {
			return null;
		}

		/// <summary>
		/// The reader starts on the dictionary's own wrapper element. An empty wrapper adds nothing
		/// and returns after the single Read. Otherwise each entry is consumed in turn and the
		/// final ReadEndElement closes the wrapper.
		/// </summary>
		public void ReadXml(XmlReader reader) {
			XmlSerializer keySerializer = SerializableDictionary<TKey, TValue>.GetSerializer<TKey>();
			XmlSerializer valueSerializer = SerializableDictionary<TKey, TValue>.GetSerializer<TValue>();
			bool isEmptyElement = reader.IsEmptyElement;
			reader.Read();
			if (isEmptyElement) {
				return;
			}
			while (reader.NodeType != XmlNodeType.EndElement) {
				reader.ReadStartElement(LN.H(14701));
				reader.ReadStartElement(LN.H(14694));
				TKey key = (TKey)((object)keySerializer.Deserialize(reader));
				reader.ReadEndElement();
				reader.ReadStartElement(LN.H(14710));
				TValue value = (TValue)((object)valueSerializer.Deserialize(reader));
				reader.ReadEndElement();
				// Add throws on a duplicate key, so XML that repeats a key fails partway through
				// and leaves the entries read so far in place.
				base.Add(key, value);
				reader.ReadEndElement();
				// Skips whitespace so the loop test sees the next entry or the wrapper's end
				// element.
				reader.MoveToContent();
			}
			reader.ReadEndElement();
		}

		private static XmlSerializer GetSerializer<T>() {
			Type type = typeof(T);
			if (SerializableDictionary<TKey, TValue>.SerializerCache.ContainsKey(type)) {
				return SerializableDictionary<TKey, TValue>.SerializerCache[type];
			}
			DZ<T> serializer = new DZ<T>(true);
			SerializableDictionary<TKey, TValue>.SerializerCache[type] = serializer.SX;
			return serializer.SX;
		}

		/// <summary>
		/// Writes only the entries. The surrounding wrapper element is written by the caller's
		/// serializer, which matches ReadXml consuming it.
		/// </summary>
		public void WriteXml(XmlWriter writer) {
			XmlSerializer keySerializer = SerializableDictionary<TKey, TValue>.GetSerializer<TKey>();
			XmlSerializer valueSerializer = SerializableDictionary<TKey, TValue>.GetSerializer<TValue>();
			foreach (TKey current in base.Keys) {
				writer.WriteStartElement(LN.H(14701));
				writer.WriteStartElement(LN.H(14694));
				keySerializer.Serialize(writer, current);
				writer.WriteEndElement();
				writer.WriteStartElement(LN.H(14710));
				TValue value = base[current];
				valueSerializer.Serialize(writer, value);
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
		}

		public IEnumerable<TKey> GetKeysForValues(params TValue[] values) {
			// Used as a set, so a key that matches several of the given values is returned only
			// once.
			SerializableDictionary<TKey, bool> dictionary = new SerializableDictionary<TKey, bool>();
			using (Dictionary<TKey, TValue>.Enumerator enumerator = base.GetEnumerator()) {
				while (enumerator.MoveNext()) {
					KeyValuePair<TKey, TValue> current = enumerator.Current;
					TValue[] array = values;
					for (int i = 0; i < array.Length; i++) {
						TValue candidate = array[i];
						TValue value = current.Value;
						if (candidate.Equals(value)) {
							dictionary[current.Key] = true;
						}
					}
				}
			}
			return dictionary.Keys;
		}

		/// <summary>
		/// Returns the first match in enumeration order. If no value matches, IO is thrown.
		/// </summary>
		public TKey GetKeyForValue(TValue value) {
			using (Dictionary<TKey, TValue>.Enumerator enumerator = base.GetEnumerator()) {
				while (enumerator.MoveNext()) {
					KeyValuePair<TKey, TValue> current = enumerator.Current;
					if (current.Value.Equals(value)) {
						return current.Key;
					}
				}
			}
			throw new IO(LN.H(35241));
		}

		public void AssignToKeys(TValue value, params TKey[] keys) {
			foreach (TKey key in keys) {
				base[key] = value;
			}
		}

		public virtual IDictionary<TKey, TValue> Transform(XA keyConversion, XA valueConversion) {
			// The true flag allows a non-public parameterless constructor, and the new instance
			// has this object's subclass type rather than the base type.
			IDictionary<TKey, TValue> dictionary = (IDictionary<TKey, TValue>)Activator.CreateInstance(this.GetType(), true);
			using (Dictionary<TKey, TValue>.Enumerator enumerator = base.GetEnumerator()) {
				while (enumerator.MoveNext()) {
					KeyValuePair<TKey, TValue> current = enumerator.Current;
					TKey key = QB.GM<TKey>(keyConversion, current.Key);
					TValue value = QB.GM<TValue>(valueConversion, current.Value);
					// The indexer overwrites, so when two source keys convert to the same key, the
					// later pair in enumeration order wins.
					dictionary[key] = value;
				}
			}
			this.OnTransformed(keyConversion, valueConversion, dictionary);
			return dictionary;
		}

		protected virtual void OnTransformed(XA keyConversion, XA valueConversion, IDictionary<TKey, TValue> target) {
		}
	}
}
