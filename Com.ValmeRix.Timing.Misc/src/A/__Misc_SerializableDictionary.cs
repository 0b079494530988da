/*
 * A Dictionary that writes itself to XML and reads itself back through IXmlSerializable. Each
 * entry becomes an item element holding key and value elements, each filled by a cached
 * XmlSerializer for its type. The rest adds default lookups, reverse lookups by value and copying.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;


namespace A
{
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
	{
		public SerializableDictionary()
		{
		}

        /// <summary>
        /// Assigns one value to every listed key and overwrites existing entries; SetValues does
        /// the same.
        /// </summary>
        public void SetValue(TValue value, params TKey[] keys)
		{
			foreach (TKey key in keys)
			{
				this[key] = value;
			}
		}

        public TValue GetValueOrDefault(TKey key)
		{
			if (ContainsKey(key))
				return this[key];
			return default(TValue);
		}

        public TValue GetValueOrDefault(TKey key, TValue @default)
		{
			if (ContainsKey(key))
				return this[key];
			return @default;
		}

        /// <summary>
        /// Keys and values are copied as they are, so both dictionaries refer to the same objects.
        /// </summary>
        public SerializableDictionary<TKey, TValue> ShallowClone()
		{
			if (this == null)
				return null;

			SerializableDictionary<TKey, TValue> hashclone = new SerializableDictionary<TKey, TValue>();
			foreach (TKey kvp in this.Keys)
			{
				hashclone[kvp] = this[kvp];
			}
			return hashclone;
		}

        public TKey[] GetKeys()
		{
			TKey[] toret = new TKey[this.Keys.Count];
			this.Keys.CopyTo(toret, 0);
			return toret;
		}

        public TValue[] GetValues()
		{
			TValue[] toret = new TValue[this.Values.Count];
			this.Values.CopyTo(toret, 0);
			return toret;
		}

		#region IXmlSerializable Members
		public System.Xml.Schema.XmlSchema GetSchema() { return null; }
		/// <summary>
		/// Entries are added to the existing contents. An empty wrapper element adds nothing, and a
		/// key that is already present makes Add throw.
		/// </summary>
		public void ReadXml(System.Xml.XmlReader reader)
		{
            XmlSerializer keySerializer = GetSerializer<TKey>();
            XmlSerializer valueSerializer = GetSerializer<TValue>();

            bool wasEmpty = reader.IsEmptyElement;
			reader.Read();

			if (wasEmpty)
				return;

			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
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
				// Skips whitespace so the loop test sees either the next item or the end of the
				// wrapper.
				reader.MoveToContent();
			}
			reader.ReadEndElement();
		}
        /// <summary>
        /// The cache is static, so each closed SerializableDictionary type keeps its own. Because
        /// it is keyed by Type, TKey and TValue share one serializer when they are the same type.
        /// </summary>
        private static XmlSerializer GetSerializer<T>()
        {   
            Type genericType = typeof(T);
            if (serializerCache.ContainsKey(genericType)) return serializerCache[genericType];
            var serializer = new UYL<T>(true);
            serializerCache[genericType] = serializer.SZ;
            return serializer.SZ;
        }
        private static Dictionary<Type, XmlSerializer> serializerCache = new Dictionary<Type, XmlSerializer>();

        /// <summary>
        /// Writes only the item elements. The enclosing element belongs to the caller, which
        /// matches ReadXml reading past it.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer)
		{
            XmlSerializer keySerializer = GetSerializer<TKey>();
            XmlSerializer valueSerializer = GetSerializer<TValue>();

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

        /// <summary>
        /// A dictionary serves as a set, so each key appears once. For {a:1, b:2, c:1} and values
        /// (1), the result is a and c.
        /// </summary>
        public IEnumerable<TKey> GetKeysForValues(params TValue[] values)
		{
			var keys = new SerializableDictionary<TKey, Boolean>();
            foreach (KeyValuePair<TKey, TValue> pair in this)
                foreach (TValue value in values)
				    if(value.Equals(pair.Value))
					    keys[pair.Key] = true;

			return keys.Keys;
		}
        /// <summary>
        /// Returns the first match in enumeration order and throws GeneralException when no value
        /// matches.
        /// </summary>
        public TKey GetKeyForValue(TValue value)
		{
			foreach (KeyValuePair<TKey, TValue> pair in this)
			{
				if (pair.Value.Equals(value))
					return pair.Key;
			}
			throw new GeneralException(IIL.ZZ(35114) /* "The specified value does not have an associated key in this dictionary." */);
		}
        public void SetValues(TValue value, params TKey[] keys)
		{
			foreach (TKey key in keys)
			{
				this[key] = value;
			}
		}

        /// <summary>
        /// Creates an instance of the runtime type, so subclasses are cloned as themselves,
        /// including those with a non-public parameterless constructor. Keys that become equal
        /// after RF overwrite each other. OnCloneComplete then gets the finished copy.
        /// </summary>
        public virtual IDictionary<TKey, TValue> Clone(IXK key_clone_mode, IXK value_clone_mode)
		{
            IDictionary<TKey, TValue> dict_clone = (IDictionary<TKey, TValue>)Activator.CreateInstance(this.GetType(), true);

            foreach (KeyValuePair<TKey, TValue> kvp in this)
			{
				TKey key_clone = key_clone_mode.RF<TKey>(kvp.Key);
				TValue val_clone = value_clone_mode.RF<TValue>(kvp.Value);
				dict_clone[key_clone] = val_clone;
			}

			OnCloneComplete(key_clone_mode, value_clone_mode, dict_clone);
			return dict_clone;
		}
		protected virtual void OnCloneComplete(IXK key_clone_mode, IXK value_clone_mode
            , IDictionary<TKey, TValue> dict_clone) { }
		
    }
    /// <summary>
    /// The format overloads pass format and args through HYL.GZ, and the inner exception may come
    /// first or last.
    /// </summary>
    public class GeneralException : Exception
	{
		public GeneralException(String message) : base(message) { }
		public GeneralException(String format, params Object[] args) : base(HYL.GZ(format, args)) { }
		public GeneralException(String message, Exception inner) : base(message, inner) { }
		public GeneralException(Exception inner, String message) : base(message, inner) { }
		public GeneralException(Exception inner, String format, params Object[] args) : base(HYL.GZ(format, args), inner) { }
	}


	public class InvalidArgumentException : ArgumentException
	{
		public InvalidArgumentException(String message) : base(message) { }
		public InvalidArgumentException(String format, params Object[] args) : base(HYL.GZ(format, args)) { }
		public InvalidArgumentException(String message, Exception inner) : base(message, inner) { }
		public InvalidArgumentException(Exception inner, String message) : base(message, inner) { }
		public InvalidArgumentException(Exception inner, String format, params Object[] args) : base(HYL.GZ(format, args), inner) { }
	}
	/// <summary>
	/// Carries no message or inner exception.
	/// </summary>
	public class SilentException : Exception
	{
        public SilentException() { }
    }
}
