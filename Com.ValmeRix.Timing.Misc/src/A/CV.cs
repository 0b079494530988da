/*
 * A sorted dictionary with lookup helpers and XML serialization through IXmlSerializable. Each
 * pair is written as one entry element that holds a key element and a value element, each filled
 * by an XmlSerializer for the key or value type. ReadXml expects this same layout inside the
 * wrapper element it consumes. Lookups that miss return a default or a fallback instead of
 * throwing, except O. Keys and values come out in sorted key order, which also orders the results
 * of J and the overwrites in F.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace A {
    public class CV<T0, T1> : SortedDictionary<T0, T1>, IXmlSerializable {
        public CV() {
        }

        /// <summary>
        /// Assigns the same value to every given key, overwriting existing entries; V does the
        /// same.
        /// </summary>
        public void H(T1 value, params T0[] keys) {
            foreach (T0 key in keys) {
                base[key] = value;
            }
        }

        /// <summary>
        /// A missing key yields default(T1), such as 0 or null, which cannot be told apart from a
        /// stored default; Q lets the caller choose the fallback instead.
        /// </summary>
        public T1 K(T0 key) {
            if (ContainsKey(key)) {
                return this[key];
            }

            return default(T1);
        }

        public T1 Q(T0 key, T1 fallback) {
            if (ContainsKey(key)) {
                return this[key];
            }

            return fallback;
        }

        /// <summary>
        /// Builds a new CV of exactly this generic type, not a subclass, holding the same pairs;
        /// reference-type keys and values are shared with the source.
        /// </summary>
        public CV<T0, T1> U() {
            if (this == null) {
                return null;
            }

            CV<T0, T1> copy = new CV<T0, T1>();
            foreach (T0 key in Keys) {
                copy[key] = base[key];
            }

            return copy;
        }

        /// <summary>
        /// Snapshot arrays in sorted key order; later changes to the dictionary don't affect them.
        /// </summary>
        public T0[] L() {
            T0[] array = new T0[Keys.Count];
            Keys.CopyTo(array, 0);
            return array;
        }

        public T1[] T() {
            T1[] array = new T1[Values.Count];
            Values.CopyTo(array, 0);
            return array;
        }

        public XmlSchema GetSchema() {
            return null;
        }

        public void ReadXml(XmlReader reader) {
            XmlSerializer keySerializer = new XmlSerializer(typeof(T0));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(T1));
            // An empty wrapper has no end tag, so once Read has moved past it there is nothing
            // more to consume.
            bool isEmptyElement = reader.IsEmptyElement;
            reader.Read();
            if (isEmptyElement) {
                return;
            }

            // Loops until the wrapper's end tag; each pass consumes one entry element with its key
            // and value children.
            while (reader.NodeType != XmlNodeType.EndElement) {
                reader.ReadStartElement(LN.H(14701));
                reader.ReadStartElement(LN.H(14694));
                T0 key = (T0)keySerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadStartElement(LN.H(14710));
                T1 value = (T1)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();
                // Add throws on a key that was already read, so a duplicate key in the XML stops
                // the read.
                Add(key, value);
                reader.ReadEndElement();
                // Skips whitespace so that the loop test sees either the next entry or the end
                // tag.
                reader.MoveToContent();
            }

            // Consumes the wrapper's end tag, leaving the reader positioned after this dictionary.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes only the entries; the enclosing element comes from the caller. The element names
        /// must stay the same as the ones ReadXml reads.
        /// </summary>
        public void WriteXml(XmlWriter writer) {
            XmlSerializer keySerializer = new XmlSerializer(typeof(T0));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(T1));
            foreach (T0 key in Keys) {
                writer.WriteStartElement(LN.H(14701));
                writer.WriteStartElement(LN.H(14694));
                keySerializer.Serialize(writer, key);
                writer.WriteEndElement();
                writer.WriteStartElement(LN.H(14710));
                T1 value = base[key];
                valueSerializer.Serialize(writer, value);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Collects matching keys as keys of a CV, so each key appears once and the result comes
        /// back in sorted key order. For example, {1:a, 2:b, 3:a} searched for a gives 1, 3.
        /// </summary>
        public IEnumerable<T0> J(params T1[] values) {
            CV<T0, bool> found = new CV<T0, bool>();
            foreach (KeyValuePair<T0, T1> current in this) {
                foreach (T1 candidate in values) {
                    if (candidate.Equals(current.Value)) {
                        found[current.Key] = true;
                    }
                }
            }

            return found.Keys;
        }

        /// <summary>
        /// Returns the smallest key whose value equals value, and throws IO when no value matches.
        /// </summary>
        public T0 O(T1 value) {
            foreach (KeyValuePair<T0, T1> current in this) {
                if (current.Value.Equals(value)) {
                    return current.Key;
                }
            }

            throw new IO(LN.H(35241));
        }

        public void V(T1 value, params T0[] keys) {
            foreach (T0 key in keys) {
                base[key] = value;
            }
        }

        /// <summary>
        /// Creates an instance of the runtime type, allowing non-public constructors, and maps each
        /// key and value through QB.GM with its own context. If two keys map to the same key, the
        /// later one in sorted order overwrites the earlier. E then receives the finished result.
        /// </summary>
        public IDictionary<T0, T1> F(XA keyContext, XA valueContext) {
            IDictionary<T0, T1> result = (IDictionary<T0, T1>)Activator.CreateInstance(GetType(), true);
            foreach (KeyValuePair<T0, T1> current in this) {
                T0 key = QB.GM<T0>(keyContext, current.Key);
                T1 mapped = QB.GM<T1>(valueContext, current.Value);
                result[key] = mapped;
            }

            E(keyContext, valueContext, result);
            return result;
        }

        /// <summary>
        /// Hook for subclasses; it does nothing here.
        /// </summary>
        protected virtual void E(XA keyContext, XA valueContext, IDictionary<T0, T1> result) {
        }
    }

}
