/*
 * An ObservableCollection that also listens to its own items. Each non-null item implementing
 * INotifyPropertyChanged is subscribed when added and unsubscribed when removed, replaced or
 * cleared. When a watched item reports a property change that NotifyPropertyChanged.FLZ accepts,
 * the collection raises a Replace change for that item at its index, so bound views refresh that
 * row. It then raises UO with the item and the property name. UO keeps its handlers in a private
 * delegate through custom add and remove accessors.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Collections;

namespace A
{
    public class ObservableItemCollection<T> : ObservableCollection<T>, DNK
    {
        private EventHandler<CAL> OnItemPropertyChangedEvent;
        public event EventHandler<CAL> UO
        {
            add
            {
                OnItemPropertyChangedEvent += value;
            }
            remove
            {
                OnItemPropertyChangedEvent -= value;
            }
        }

        public ObservableItemCollection() {
            // Item subscriptions are kept through CollectionChanged; Reset, as raised by
            // Clear, is handled in ClearItems, which detaches the cleared items.
            CollectionChanged += OnCollectionChanged;
        }
        /// <summary>
        /// Fills the list with count default values, and count of zero or less leaves it empty. For
        /// reference types these are nulls, and AddItems skips nulls, so they get no subscription.
        /// </summary>
        public ObservableItemCollection(int count) : this()
        {
            for (int ix = 1; ix <= count; ix++)
            {
                base.Add(default(T));
            }
        }

        /// <summary>
        /// Returns the collection itself, not a copy.
        /// </summary>
        public ObservableCollection<T> Items {
            get { return this; }
        }

        protected override void ClearItems() {
            // The items are copied before clearing because the Reset event that ClearItems raises
            // carries no old items. The copy is what lets each cleared item be unsubscribed.
            List<T> old = new List<T>(this);
            base.ClearItems();
            RemoveItems(old);
        }

        /// <summary>
        /// Move keeps the same items, so it needs no change to subscriptions. Reset is covered by
        /// ClearItems.
        /// </summary>
        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            if (e.Action == NotifyCollectionChangedAction.Remove) {
                RemoveItems(e.OldItems);
            } else if (e.Action == NotifyCollectionChangedAction.Add) {
                AddItems(e.NewItems);
            } else if (e.Action == NotifyCollectionChangedAction.Replace) {
                RemoveItems(e.OldItems);
                AddItems(e.NewItems);
            }

        }

        //Notify ListView of Changes to items in the ObservableCollection<T>.
        public void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)                               
        {                                          
            // The change is passed on only when FLZ returns true for this sender and property
            // name.
            if (Com.ValmeRix.Timing.Misc.NotifyPropertyChanged.FLZ(sender, e.PropertyName)) {
                T item = (T)sender;
                // The same item is both old and new, at the index of its first occurrence. Raising
                // this runs OnCollectionChanged above, which unsubscribes and then resubscribes
                // the item, leaving it with one subscription from that pair.
                NotifyCollectionChangedEventArgs e2 = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, item, IndexOf(item));                          
                OnCollectionChanged(e2);                               
                OnItemPropertyChanged(item, e.PropertyName);
             }                             
        }

        private void AddItems(IList values)                               
         {                                          
             foreach (T item in values) {                    
                // Nulls and items without INotifyPropertyChanged are kept in the list but never
                // watched.
                if (item != null && item is INotifyPropertyChanged) {
                    (item as INotifyPropertyChanged).PropertyChanged += Item_PropertyChanged;
                }
            }                             
        }

        private void RemoveItems(IList values)                               
        {                                          
            foreach (T item in values) {                    
                if (item != null) {
                    if (item is INotifyPropertyChanged) {
                        (item as INotifyPropertyChanged).PropertyChanged -= Item_PropertyChanged;
                    }
                }
            }
        } 

        //virtual pass to for firing the item property change event that listens for this event
        protected virtual void OnItemPropertyChanged(object item, string property_name)
        {
            // The delegate is copied to a local so the null check and the call see the same
            // handlers, even if another thread removes one in between.
            EventHandler<CAL> _UO = OnItemPropertyChangedEvent;
            if (_UO != null)
            {
                CAL args = new CAL(item, property_name);
                _UO(this, args);
            }
        }
    }
}
