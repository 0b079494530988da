/*
 * Two observable helpers. TV holds an object and the name of one of its properties, which must
 * resolve through ZG.XX when the TV is built. Reads and writes go through ZG by that name, and the
 * source's PropertyChanged events for that name are raised again as TV's own PropertyChanged. JV
 * is an ObservableCollection that subscribes to each item's PropertyChanged as items are added,
 * replaced or removed. When an item property change passes NotifyPropertyChanged.I, JV raises a
 * Replace collection notification for that item and then its own E event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Web;

namespace A {
    public class TV : IDisposable, INotifyPropertyChanged {
        private object target;
        private string propertyName;
        /// <summary>
        /// Holds the listener that ties the caller's handler to this TV; it is the one thing
        /// Dispose releases.
        /// </summary>
        private PropertyChangedListener subscription;
        public TV(object target, string propertyName, EventHandler<PropertyChangedEventArgs> handler = null) {
            if (target == null) {
                throw new ArgumentNullException(LN.H(9708));
            }

            // The property has to resolve through ZG.XX for the target, otherwise IO is thrown
            // with the property name and the target's type.
            if (ZG.XX(target, propertyName) == null) {
                throw new IO(LN.H(36853), propertyName, target.GetType());
            }

            Object = target;
            Property = propertyName;
            // A source is listened to only when it implements INotifyPropertyChanged. The handler
            // is attached to this TV rather than to the source, so it sees only changes of the
            // bound property as raised again by U.
            INotifyPropertyChanged notifier = Object as INotifyPropertyChanged;
            if (notifier != null) {
                PropertyChangedListener.Create(notifier, OnSourcePropertyChanged);
                if (handler != null) {
                    subscription = PropertyChangedListener.Create(this, handler);
                }
            }

            if (Object is OL) {
                PropertyChangedListener.Create(notifier, OnSourcePropertyChanged);
                if (handler != null) {
                    subscription = PropertyChangedListener.Create(this, handler);
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public object Object {
            get {
                return target;
            }
            private set {
                target = value;
            }
        }

        public string Property {
            get {
                return propertyName;
            }
            private set {
                propertyName = value;
            }
        }

        /// <summary>
        /// Computed on each access through ZG.HX, so it follows the target's current property type.
        /// </summary>
        public Type Property_Type => ZG.HX(Object, Property);

        /// <summary>
        /// Sets the value by name. For a source that raises no change events itself, QB.WX compares
        /// the current value, read before the write, with the new one, and its result decides
        /// whether U raises PropertyChanged afterwards. A notifying source announces the change
        /// itself, and OnSourcePropertyChanged passes it on.
        /// </summary>
        public void L(object value) {
            bool flag = false;
            if (!(Object is INotifyPropertyChanged)) {
                flag = QB.WX(T(), value);
            }

            ZG.UX(Object, Property, value);
            if (flag) {
                U();
            }
        }

        public object T() {
            return ZG.LX(Object, Property);
        }

        public TValue T<TValue>() {
            return ZG.LX<TValue>(Object, Property);
        }

        /// <summary>
        /// Attaches the handler directly to the source's own events, so it receives changes of
        /// every property, not just Property.
        /// </summary>
        public void J(EventHandler<PropertyChangedEventArgs> handler) {
            PropertyChangedListener.Create(Object as INotifyPropertyChanged, handler);
        }

        /// <summary>
        /// Filters the source's events down to the bound property name; changes of any other
        /// property are ignored.
        /// </summary>
        private void OnSourcePropertyChanged(object sender, PropertyChangedEventArgs args) {
            if (args.PropertyName == Property) {
                U();
            }
        }

        /// <summary>
        /// Raised with Property as the name, so listeners of TV see the source's property name.
        /// </summary>
        protected virtual void U() {
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(Property));
            }
        }

        /// <summary>
        /// Releases only the handler subscription; nothing happens when no handler was given.
        /// </summary>
        public void Dispose() {
            if (subscription != null) {
                subscription.Dispose();
            }
        }
    }

    public class JV<T0> : ObservableCollection<T0>, HY, INotifyCollectionChanged, INotifyPropertyChanged {
        public JV() {
            CollectionChanged += TrackCollectionChanges;
        }

        /// <summary>
        /// Fills the collection with count default items, each going through the Add notification;
        /// a count of zero or less adds none.
        /// </summary>
        public JV(int count)
            : this() {
            for (int i = 1; i <= count; i++) {
                Add(default(T0));
            }
        }

        public event EventHandler<CL> E;

        /// <summary>
        /// Returns this collection itself, so changes made through Items raise the same
        /// notifications.
        /// </summary>
        public ObservableCollection<T0> Items {
            get {
                return this;
            }
        }

        /// <summary>
        /// Reset is not handled here; ClearItems detaches the old items before clearing.
        /// </summary>
        private void TrackCollectionChanges(object sender, NotifyCollectionChangedEventArgs args) {
            // Replace detaches the old item before attaching the new one, so every item stays
            // subscribed exactly once. Move is ignored because membership does not change.
            if (args.Action == NotifyCollectionChangedAction.Remove) {
                DetachItems(args.OldItems);
            } else if (args.Action == NotifyCollectionChangedAction.Add) {
                AttachItems(args.NewItems);
            } else if (args.Action == NotifyCollectionChangedAction.Replace) {
                DetachItems(args.OldItems);
                AttachItems(args.NewItems);
            }
        }

        protected override void ClearItems() {
            DetachItems(this);
            base.ClearItems();
        }

        /// <summary>
        /// Handler on each item's PropertyChanged. When NotifyPropertyChanged.I accepts the sender
        /// and property name, the item is announced as replaced by itself at IndexOf's position,
        /// which is the index of the first equal item. H then raises E with the item and the
        /// property name.
        /// </summary>
        public void Q(object sender, PropertyChangedEventArgs args) {
            if (Com.ValmeRix.Timing.Misc.NotifyPropertyChanged.I(sender, args.PropertyName)) {
                T0 val = (T0)sender;
                NotifyCollectionChangedEventArgs e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, val, val, IndexOf(val));
                OnCollectionChanged(e);
                H(val, args.PropertyName);
            }
        }

        private void AttachItems(System.Collections.IList items) {
            // Each element is cast to T0; null items and items without change events are skipped.
            foreach (T0 item in items) {
                if (item != null && item is INotifyPropertyChanged) {
                    ((INotifyPropertyChanged)item).PropertyChanged += Q;
                }
            }
        }

        private void DetachItems(System.Collections.IList items) {
            foreach (T0 item in items) {
                if (item != null && item is INotifyPropertyChanged) {
                    ((INotifyPropertyChanged)item).PropertyChanged -= Q;
                }
            }
        }

        protected virtual void H(object item, string propertyName) {
            // E is read into a local first, so the handler list that is checked for null is the
            // same one that is invoked.
            EventHandler<CL> eventHandler = E;
            if (eventHandler != null) {
                CL e = new CL(item, propertyName);
                eventHandler(this, e);
            }
        }
    }

}
