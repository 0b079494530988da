/*
 * Wraps an inner Dictionary so that changes made through its members raise PropertyChanged and
 * CollectionChanged, and relays property changes of stored values that implement
 * INotifyPropertyChanged. Each mutation ends in an OnCollectionChanged overload, which first
 * raises PropertyChanged for "this[]", "Count", "Keys" and "Values" and then CollectionChanged.
 * Every constructor subscribes the instance to its own CollectionChanged, so Add and Replace
 * events hook or unhook value subscriptions, while Remove and Clear unhook values themselves and
 * then raise Reset, which that handler ignores. Hooked values reach PropertyChanged2 through
 * Item_PropertyChanged. The IXmlSerializable members write and read a flat list of item elements.
 */
namespace Com.ValmeRix.Timing.Misc
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.Remoting.Messaging;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    public class GenericDictionary<TKey, TValue> : IDictionary<TKey, TValue>, INotifyCollectionChanged, INotifyPropertyChanged,
        IXmlSerializable
    {
        /// <summary>
        /// Raised when a stored value reports a property change; the event's sender is this
        /// dictionary and the arguments carry the changed value.
        /// </summary>
        public event EventHandler<PropertyChangedEventArgs2> PropertyChanged2;

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public GenericDictionary()
        {
            this.SetDictionaryAndNotificationSource(new Dictionary<TKey, TValue>());
        }

        public GenericDictionary(IDictionary<TKey, TValue> dictionary)
        {
            // The copy raises no Add event, so its existing values are hooked directly on the next
            // line; the same holds for the constructor that also takes a comparer.
            this.SetDictionaryAndNotificationSource(new Dictionary<TKey, TValue>(dictionary));
            this.AddItemsToNotificationSource(this.Dictionary.ToArray());
        }

        public GenericDictionary(IEqualityComparer<TKey> comparer)
        {
            this.SetDictionaryAndNotificationSource(new Dictionary<TKey, TValue>(comparer));
        }

        public GenericDictionary(int capacity)
        {
            this.SetDictionaryAndNotificationSource(new Dictionary<TKey, TValue>(capacity));
        }

        public GenericDictionary(IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer)
        {
            this.SetDictionaryAndNotificationSource(new Dictionary<TKey, TValue>(dictionary, comparer));
            this.AddItemsToNotificationSource(this.Dictionary.ToArray());
        }

        public GenericDictionary(int capacity, IEqualityComparer<TKey> comparer)
        {
            this.SetDictionaryAndNotificationSource(new Dictionary<TKey, TValue>(capacity, comparer));
        }

        /// <summary>
        /// Changes made directly on this inner store, for example by a subclass, raise no events
        /// and hook no values.
        /// </summary>
        protected IDictionary<TKey, TValue> Dictionary { get; private set; }

        private void SetDictionaryAndNotificationSource(Dictionary<TKey, TValue> dictionary)
        {
            this.Dictionary = dictionary;
            // Subscribed in the constructor, before any other code can subscribe, so this handler
            // runs first for each CollectionChanged and value subscriptions are updated before
            // outside handlers see the event.
            this.CollectionChanged += this.GenericDictionary_CollectionChanged;
        }

        /// <summary>
        /// Reset is not handled because Remove and Clear unhook their values before raising it.
        /// </summary>
        private void GenericDictionary_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                this.RemoveItemsFromNotificationSource(e.OldItems);
            }
            else if (e.Action == NotifyCollectionChangedAction.Add)
            {
                this.AddItemsToNotificationSource(e.NewItems);
            }
            else if (e.Action == NotifyCollectionChangedAction.Replace)
            {
                this.RemoveItemsFromNotificationSource(e.OldItems);
                this.AddItemsToNotificationSource(e.NewItems);
            }
        }

        /// <summary>
        /// Each entry is cast to KeyValuePair; null values and values without
        /// INotifyPropertyChanged are skipped. Every call adds one subscription, so one instance
        /// stored under three keys, as GroupSet can do, is hooked three times and each of its
        /// changes reaches PropertyChanged2 three times.
        /// </summary>
        private void AddItemsToNotificationSource(IList items)
        {
            foreach (KeyValuePair<TKey, TValue> item in items)
            {
                if (item.Value != null)
                {
                    switch (item.Value)
                    {
                        case INotifyPropertyChanged notifyPropertyChanged:
                            notifyPropertyChanged.PropertyChanged += this.Item_PropertyChanged;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of AddItemsToNotificationSource; removing a handler that is not subscribed has no
        /// effect.
        /// </summary>
        private void RemoveItemsFromNotificationSource(IList items)
        {
            foreach (KeyValuePair<TKey, TValue> item in items)
            {
                if (item.Value != null)
                {
                    switch (item.Value)
                    {
                        case INotifyPropertyChanged notifyPropertyChanged:
                            notifyPropertyChanged.PropertyChanged -= this.Item_PropertyChanged;
                            break;
                    }
                }
            }
        }

        public void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes accepted by NotifyPropertyChanged.ShouldPropagate are forwarded; the
            // sender is cast back to TValue before being passed on.
            if (NotifyPropertyChanged.ShouldPropagate(sender, e.PropertyName))
            {
                var itemChanged = (TValue)sender;
                this.OnContentPropertyChanged(itemChanged, e.PropertyName);
            }
        }

        protected virtual void OnContentPropertyChanged(object sender, string propertyName)
        {
            // Copying the delegate to a local makes the null check and the call use the same
            // handler list.
            EventHandler<PropertyChangedEventArgs2> handler = this.PropertyChanged2;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs2(sender, propertyName);
                handler(this, e);
            }
        }

        /// <summary>
        /// Each key goes through the indexer setter, so it is added, replaced or left alone when
        /// the value is already equal, each with its own events; an empty keys array does nothing.
        /// </summary>
        public void GroupSet(TValue value, params TKey[] keys)
        {
            foreach (TKey key in keys)
            {
                this[key] = value;
            }
        }

        /// <summary>
        /// Returns default(TValue), null or zero, for a missing key instead of throwing; the lookup
        /// is done twice, once by ContainsKey and once by the indexer.
        /// </summary>
        public TValue GetOrDefault(TKey key)
        {
            if (this.ContainsKey(key))
            {
                return this[key];
            }
            else
            {
                return default;
            }
        }

        /// <summary>
        /// Same as the single-argument overload but with a caller-chosen fallback for a missing
        /// key.
        /// </summary>
        public TValue GetOrDefault(TKey key, TValue @default)
        {
            if (this.ContainsKey(key))
            {
                return this[key];
            }
            else
            {
                return @default;
            }
        }

        /// <summary>
        /// Strict add: an existing key throws ArgumentException, unlike the indexer setter, which
        /// replaces the value.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            this.Add(key, value, true);
        }

        public bool ContainsKey(TKey key)
        {
            return this.Dictionary.ContainsKey(key);
        }

        public ICollection<TKey> Keys
        {
            get
            {
                return this.Dictionary.Keys;
            }
        }

        /// <summary>
        /// A null key throws; a missing key returns false and raises nothing.
        /// </summary>
        public bool Remove(TKey key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            TValue value;
            // The value is read before removal so its subscription can be unhooked; when the key
            // is missing it stays default and is not used.
            bool _ = this.Dictionary.TryGetValue(key, out value);
            bool result = this.Dictionary.Remove(key);
            if (result)
            {
                this.RemoveItemsFromNotificationSource(new[] { new KeyValuePair<TKey, TValue>(key, value) });
                // Raises Reset rather than a Remove event carrying the pair.
                this.OnCollectionChanged();
            }

            return result;
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return this.Dictionary.TryGetValue(key, out value);
        }

        public ICollection<TValue> Values
        {
            get
            {
                return this.Dictionary.Values;
            }
        }

        public TValue this[TKey key]
        {
            get
            {
                // For a missing key, default(TValue) is returned only when TValue passes
                // IsNullable; otherwise the inner dictionary's indexer throws
                // KeyNotFoundException.
                return !this.Dictionary.ContainsKey(key) && typeof(TValue).IsNullable() ? default(TValue) : this.Dictionary[key];
            }

            set
            {
                // Upsert: no exception on an existing key, and no event when the stored value
                // already equals the new one.
                this.Add(key, value, false);
            }
        }

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            this.Add(item.Key, item.Value, true);
        }

        public void Clear()
        {
            // An empty dictionary raises no events.
            if (this.Count > 0)
            {
                // Values are unhooked from a snapshot taken before clearing, because afterwards
                // the inner dictionary no longer holds them.
                this.RemoveItemsFromNotificationSource(this.Dictionary.ToArray());
                this.Dictionary.Clear();
                this.OnCollectionChanged();
            }
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            // Matches only when both the key and the value are equal, the value being compared
            // with its default equality.
            return this.Dictionary.Contains(item);
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            this.Dictionary.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get
            {
                return this.Dictionary.Count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return this.Dictionary.IsReadOnly;
            }
        }

        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            // Removes only when the exact pair is present; the removal then goes through
            // Remove(key), so unhooking and notifications are the same.
            return this.Contains(item) && this.Remove(item.Key);
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return this.Dictionary.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)this.Dictionary).GetEnumerator();
        }

        /// <summary>
        /// Return an <see cref="XmlSchema" /> instance, if any, that provides the XSD schema describing the XML
        /// representation of the object that is produced by the
        /// <see cref="M:System.Xml.Serialization.IXmlSerializable.WriteXml(System.Xml.XmlWriter)" /> method and consumed by the
        /// <see cref="M:System.Xml.Serialization.IXmlSerializable.ReadXml(System.Xml.XmlReader)" /> method.
        /// </summary>
        /// <returns>Always <c>null</c>; no schema is provided.</returns>
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Generate an object from its XML representation.
        /// </summary>
        /// <param name="reader">A <see cref="T:System.Xml.XmlReader" /> stream from which the object is deserialized.</param>
        public void ReadXml(XmlReader reader)
        {
            var keySerializer = new XmlSerializer(typeof(TKey));
            var valueSerializer = new XmlSerializer(typeof(TValue));
            // A self-closing element such as <dict/> is consumed by Read and leaves the dictionary
            // unchanged.
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();
            if (wasEmpty)
            {
                return;
            }

            // Each pass consumes one <item><key>…</key><value>…</value></item> block until the
            // wrapper's end tag is reached.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement("item");
                reader.ReadStartElement("key");
                var key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadStartElement("value");
                var value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();
                // Goes through Add, so a duplicate key in the XML throws ArgumentException and
                // each item raises its own Add event.
                this.Add(key, value);
                reader.ReadEndElement();
                // Skips whitespace so the loop test sees either the next item or the wrapper's end
                // tag.
                reader.MoveToContent();
            }

            // Consumes the wrapper's end tag, leaving the reader after this element.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Converts an object into its XML representation.
        /// </summary>
        /// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> stream to which the object is serialized.</param>
        public void WriteXml(XmlWriter writer)
        {
            var keySerializer = new XmlSerializer(typeof(TKey));
            var valueSerializer = new XmlSerializer(typeof(TValue));
            // Writes only item elements inside the element the caller has already opened; ReadXml
            // reads back this layout, e.g. key 5 and value "x" become one item holding the
            // serialized int and string.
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

        public void AddRange(IDictionary<TKey, TValue> items)
        {
            // A null argument throws; an empty one is a no-op with no events.
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            if (items.Count > 0)
            {
                if (this.Dictionary.Count > 0)
                {
                    // All keys are checked before anything is added, so a collision throws with
                    // the dictionary unchanged.
                    if (items.Keys.Any(this.ContainsKey))
                    {
                        throw new ArgumentException("An item with the same key has already been added.");
                    }
                    else
                    {
                        foreach (KeyValuePair<TKey, TValue> item in items)
                        {
                            this.Dictionary.Add(item);
                        }
                    }
                }
                else
                {
                    // When empty, the inner store is rebuilt as a copy of items that keeps the
                    // current key comparer; the cast holds because every assignment to Dictionary
                    // in this class stores a Dictionary.
                    this.Dictionary = new Dictionary<TKey, TValue>(items, ((Dictionary<TKey, TValue>)this.Dictionary).Comparer);
                }

                // One Add event carries all added pairs, and the self-subscribed handler hooks
                // each of their values.
                this.OnCollectionChanged(NotifyCollectionChangedAction.Add, items.ToArray());
            }
        }

        /// <summary>
        /// With add true this is a strict insert; with false it is an upsert. Example: key "a"
        /// holds 1; setting it to 1 returns with no event, setting it to 2 raises Replace with new
        /// pair (a, 2) and old pair (a, 1), which unhooks the old value and hooks the new one.
        /// </summary>
        private void Add(TKey key, TValue value, bool add)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            if (this.Dictionary.TryGetValue(key, out TValue oldValue))
            {
                if (add)
                {
                    throw new ArgumentException("An item with the same key has already been added.");
                }
                else if (Equals(oldValue, value))
                {
                    return;
                }
                else
                {
                    this.Dictionary[key] = value;
                    this.OnCollectionChanged(NotifyCollectionChangedAction.Replace, new KeyValuePair<TKey, TValue>(key, value), new KeyValuePair<TKey, TValue>(key, oldValue));
                }
            }
            else
            {
                this.Dictionary[key] = value;
                this.OnCollectionChanged(NotifyCollectionChangedAction.Add, new KeyValuePair<TKey, TValue>(key, value));
            }
        }

        /// <summary>
        /// Raised before every CollectionChanged, whichever member changed.
        /// </summary>
        private void OnPropertyChanged()
        {
            this.OnPropertyChanged("this[]");
            this.OnPropertyChanged("Count");
            this.OnPropertyChanged("Keys");
            this.OnPropertyChanged("Values");
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Reset form, used by Remove and Clear.
        /// </summary>
        private void OnCollectionChanged()
        {
            this.OnPropertyChanged();
            if (this.CollectionChanged != null)
            {
                this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        private void OnCollectionChanged(NotifyCollectionChangedAction action, KeyValuePair<TKey, TValue> item)
        {
            this.OnPropertyChanged();
            if (this.CollectionChanged != null)
            {
                this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(action, item));
            }
        }

        private void OnCollectionChanged(NotifyCollectionChangedAction action, KeyValuePair<TKey, TValue> newItem, KeyValuePair<TKey, TValue> oldItem)
        {
            this.OnPropertyChanged();
            if (this.CollectionChanged != null)
            {
                this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(action, newItem, oldItem));
            }
        }

        /// <summary>
        /// List form, used by AddRange to report many pairs in one event.
        /// </summary>
        private void OnCollectionChanged(NotifyCollectionChangedAction action, IList items)
        {
            this.OnPropertyChanged();
            if (this.CollectionChanged != null)
            {
                this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(action, items));
            }
        }
    }
}
