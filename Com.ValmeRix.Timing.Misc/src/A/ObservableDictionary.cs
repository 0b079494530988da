/*
 * Wraps a Dictionary and raises change events whenever its contents change. Every write goes
 * through SetItem, P, Remove or Clear. Each of these raises PropertyChanged for four property
 * names and then CollectionChanged. Additions and replacements name the affected pairs, while
 * removals and Clear raise a Reset. Reads go straight to the inner dictionary. The class also
 * implements IXmlSerializable, so ReadXml and WriteXml must agree on the same entry/key/value
 * element layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace A
{
    public class ObservableDictionary<TKey, TValue> :
        IDictionary<TKey, TValue>, ICollection<KeyValuePair<TKey, TValue>>, IEnumerable<KeyValuePair<TKey, TValue>>,
        IEnumerable, INotifyCollectionChanged, INotifyPropertyChanged, IXmlSerializable
    {
        public ObservableDictionary()
        {
            this.dictionary = new Dictionary<TKey, TValue>();
        }

        /// <summary>
        /// The inner dictionary copies the given pairs, so later changes to items are not seen
        /// here. Building from items raises no events.
        /// </summary>
        public ObservableDictionary(IDictionary<TKey, TValue> items)
        {
            dictionary = new Dictionary<TKey, TValue>(items);
        }

        public ObservableDictionary(IEqualityComparer<TKey> comparer)
        {
            dictionary = new Dictionary<TKey, TValue>(comparer);
        }

        public ObservableDictionary(int capacity)
        {
            dictionary = new Dictionary<TKey, TValue>(capacity);
        }

        public ObservableDictionary(IDictionary<TKey, TValue> items, IEqualityComparer<TKey> comparer)
        {
            dictionary = new Dictionary<TKey, TValue>(items, comparer);
        }

        public ObservableDictionary(int capacity, IEqualityComparer<TKey> comparer)
        {
            dictionary = new Dictionary<TKey, TValue>(capacity, comparer);
        }

        protected IDictionary<TKey, TValue> Dictionary
        {
            get { return dictionary; }
        }

        /// <summary>
        /// Assigns one value to every listed key through the indexer, so each key raises its own
        /// Add or Replace event. An empty key list does nothing.
        /// </summary>
        public void V(TValue value, params TKey[] keys)
        {
            foreach (TKey key in keys)
            {
                this[key] = value;
            }
        }

        /// <summary>
        /// Returns default(TValue) for a missing key instead of throwing. A stored default value
        /// and a missing key look the same to the caller.
        /// </summary>
        public TValue F(TKey key)
        {
            if (ContainsKey(key))
            {
                return this[key];
            }
            return default(TValue);
        }

        /// <summary>
        /// Like F, but the caller picks the fallback. For example, I("x", 5) on an empty dictionary
        /// returns 5.
        /// </summary>
        public TValue I(TKey key, TValue defaultValue)
        {
            if (ContainsKey(key))
            {
                return this[key];
            }
            return defaultValue;
        }

        public void Add(TKey key, TValue value)
        {
            SetItem(key, value, true);
        }

        public bool ContainsKey(TKey key)
        {
            return Dictionary.ContainsKey(key);
        }

        public ICollection<TKey> Keys
        {
            get { return Dictionary.Keys; }
        }

        /// <summary>
        /// Raises a Reset, not a Remove, and only when a key was actually removed. For value-type
        /// keys the null check never fires.
        /// </summary>
        public bool Remove(TKey key)
        {
            if (key == null)
            {
                throw new ArgumentNullException(LN.H(14694));
            }
            bool flag = Dictionary.Remove(key);
            if (flag)
            {
                RaiseCollectionChanged();
            }
            return flag;
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return Dictionary.TryGetValue(key, out value);
        }

        public ICollection<TValue> Values
        {
            get { return Dictionary.Values; }
        }

        public TValue this[TKey key]
        {
            get { return Dictionary[key]; }
            // Unlike Add, setting an existing key replaces its value. Assigning a value equal to
            // the current one raises no events.
            set { SetItem(key, value, false); }
        }

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            SetItem(item.Key, item.Value, true);
        }

        /// <summary>
        /// An already empty dictionary is left alone and raises nothing.
        /// </summary>
        public void Clear()
        {
            if (Dictionary.Count > 0)
            {
                Dictionary.Clear();
                RaiseCollectionChanged();
            }
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            return Dictionary.Contains(item);
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            Dictionary.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return Dictionary.Count; }
        }

        public bool IsReadOnly
        {
            get { return Dictionary.IsReadOnly; }
        }

        /// <summary>
        /// Looks only at item.Key and passes it to Remove(TKey).
        /// </summary>
        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            return Remove(item.Key);
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return Dictionary.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Dictionary.GetEnumerator();
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Expects one wrapper element holding repeated entry elements, each with a key element and
        /// a value element. The element names come from the same LN.H calls WriteXml uses, so both
        /// sides match. An empty wrapper is read past and nothing is added. Each pair goes through
        /// Add, so a duplicate key throws and every entry raises events.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
            bool isEmptyElement = reader.IsEmptyElement;
            reader.Read();
            if (isEmptyElement)
            {
                return;
            }

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement(LN.H(14701));
                reader.ReadStartElement(LN.H(14694));
                TKey key = (TKey) keySerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadStartElement(LN.H(14710));
                TValue value = (TValue) valueSerializer.Deserialize(reader);
                reader.ReadEndElement();
                Add(key, value);
                reader.ReadEndElement();
                // Skips whitespace so the loop test sees the next entry or the wrapper's end tag.
                reader.MoveToContent();
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes only the entries. The wrapper element is left to the caller, which is the
        /// counterpart of ReadXml consuming it.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
            foreach (TKey key in Keys)
            {
                writer.WriteStartElement(LN.H(14701));
                writer.WriteStartElement(LN.H(14694));
                keySerializer.Serialize(writer, key);
                writer.WriteEndElement();
                writer.WriteStartElement(LN.H(14710));
                TValue value = this[key];
                valueSerializer.Serialize(writer, value);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Adds many pairs with a single Add notification. A null argument throws, an empty one is
        /// ignored, and if any key already exists it throws before anything is added.
        /// </summary>
        public void P(IDictionary<TKey, TValue> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException(LN.H(14721));
            }
            if (items.Count <= 0)
            {
                return;
            }
            if (Dictionary.Count > 0)
            {
                if (items.Keys.Any(IsKnownKey))
                {
                    throw new ArgumentException(LN.H(14732));
                }
                using (IEnumerator<KeyValuePair<TKey, TValue>> enumerator = items.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        KeyValuePair<TKey, TValue> item = enumerator.Current;
                        // Adds straight to the inner dictionary rather than through SetItem, so no
                        // per-item events are raised; the single event below covers them all.
                        Dictionary.Add(item);
                    }
                }
            }
            else
            {
                // When this dictionary is empty it is rebuilt from items, keeping the current
                // comparer. The cast relies on the field holding a Dictionary. Any Keys or Values
                // collections fetched earlier still point at the old instance.
                dictionary = new Dictionary<TKey, TValue>(items, ((Dictionary<TKey, TValue>) dictionary).Comparer);
            }
            RaiseCollectionChanged(NotifyCollectionChangedAction.Add, items.ToArray());
        }

        /// <summary>
        /// Holds the single write path for Add and the indexer. A null key throws. With add set, an
        /// existing key throws ArgumentException. Otherwise a new key raises Add and a changed
        /// value raises Replace. For example, with {a:1}, setting a to 2 raises Replace with new
        /// (a,2) and old (a,1), while setting a to 1 raises nothing.
        /// </summary>
        private void SetItem(TKey key, TValue value, bool add)
        {
            if (key == null)
            {
                throw new ArgumentNullException(LN.H(14694));
            }
            TValue oldValue;
            if (Dictionary.TryGetValue(key, out oldValue))
            {
                if (add)
                {
                    throw new ArgumentException(LN.H(14732));
                }
                if (object.Equals(oldValue, value))
                {
                    return;
                }
                Dictionary[key] = value;
                RaiseCollectionChanged(NotifyCollectionChangedAction.Replace, new KeyValuePair<TKey, TValue>(key, value),
                    new KeyValuePair<TKey, TValue>(key, oldValue));
            }
            else
            {
                Dictionary[key] = value;
                RaiseCollectionChanged(NotifyCollectionChangedAction.Add, new KeyValuePair<TKey, TValue>(key, value));
            }
        }

        /// <summary>
        /// Runs before every CollectionChanged, so listeners see property notifications first.
        /// </summary>
        private void RaisePropertiesChanged()
        {
            O(LN.H(14831));
            O(LN.H(14842));
            O(LN.H(14855));
            O(LN.H(14864));
        }

        /// <summary>
        /// Does nothing when no handler is attached. Subclasses can override it to change how
        /// property names are announced.
        /// </summary>
        protected virtual void O(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void RaiseCollectionChanged()
        {
            RaisePropertiesChanged();
            if (CollectionChanged != null)
            {
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        private void RaiseCollectionChanged(NotifyCollectionChangedAction action, KeyValuePair<TKey, TValue> changedItem)
        {
            RaisePropertiesChanged();
            if (CollectionChanged != null)
            {
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(action, changedItem));
            }
        }

        private void RaiseCollectionChanged(NotifyCollectionChangedAction action, KeyValuePair<TKey, TValue> newItem, KeyValuePair<TKey, TValue> oldItem)
        {
            RaisePropertiesChanged();
            if (CollectionChanged != null)
            {
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(action, newItem, oldItem));
            }
        }

        private void RaiseCollectionChanged(NotifyCollectionChangedAction action, IList changedItems)
        {
            RaisePropertiesChanged();
            if (CollectionChanged != null)
            {
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(action, changedItems));
            }
        }

        private bool IsKnownKey(TKey key)
        {
            return Dictionary.ContainsKey(key);
        }

        /// <summary>
        /// Backing store reached through the protected Dictionary property. It is reassigned only
        /// by P when that method starts from an empty dictionary.
        /// </summary>
        private IDictionary<TKey, TValue> dictionary;
    }
}
