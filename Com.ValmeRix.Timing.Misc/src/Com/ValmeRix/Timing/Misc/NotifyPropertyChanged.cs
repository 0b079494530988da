/*
 * Base for observable objects that keep property values in a keyed dictionary rather than in
 * fields. Set_Property raises PropertyChanged only when a value really differs. Set_Child also
 * re-raises a child's own change events under the child's key, and Do_Getter_And_Lazy_Init creates
 * a missing object on first read; the long alias list forwards to these and to Get_Property. Keys
 * default to the calling member's name through CallerMemberName, and a null key is the empty key.
 * ShouldPropagate lets a holding collection skip changes of properties marked
 * NotifyPropertyChangedIgnore.
 */
using A;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// A property that raises no change notice to the collection that holds its owner.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class NotifyPropertyChangedIgnoreAttribute : Attribute
    {
    }

    /// <summary>
    /// Property bag base: values are stored by key, and each change that alters a value raises
    /// PropertyChanged with that key. The getters and setters go by several names in the derived
    /// classes; they are one store.
    /// </summary>
    [Serializable]
    public class NotifyPropertyChanged : INotifyingObject
    {
        /// <summary>
        /// Not serialized: a deserialized object starts with an empty store. Because
        /// deserialization does not run the constructor, Property_Values creates the dictionary on
        /// first use.
        /// </summary>
        [NonSerialized]
        private Dictionary<string, object> property_values;
        /// <summary>
        /// Holds the handler hooked on each key's child, so it can be unhooked when the key gets
        /// another value; created on the first Set_Child.
        /// </summary>
        [NonSerialized]
        private Dictionary<string, Delegate> child_handlers;

        /// <summary>Marks a property that holds a result set from outside (an actual value), not an input; nothing reads it.</summary>
        [AttributeUsage(AttributeTargets.Property)]
        public class QBLAttribute : Attribute { }

        /// <summary>
        /// Subscribers are not serialized with the object.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public NotifyPropertyChanged() { }

        [XmlIgnore]
        protected Dictionary<string, object> Property_Values
        {
            get { return property_values ?? (property_values = new Dictionary<string, object>()); }
        }

        //---------------------------------------------------------------------------
        // Notices

        public virtual void OnPropertyChanged([CallerMemberName] string property = null)
        {
            // Raised synchronously; when called from a property, CallerMemberName supplies that
            // property's name.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }

        /// <summary>
        /// Null items do nothing, and items that are not INotifyingObject are skipped. Each other
        /// item raises the notice on itself, not on this object.
        /// </summary>
        public void NotifyPropertyChangedMulti(IEnumerable items, string property)
        {
            if (items == null)
                return;
            foreach (object item in items)
                (item as INotifyingObject)?.OnPropertyChanged(property);
        }

        public void Add_PropertyChanged_Weak_Handler(EventHandler<PropertyChangedEventArgs> handler)
        {
            // Only a weak reference to the handler's target is kept, so subscribing does not keep
            // that object alive. A static handler has no target and is always called.
            WeakReference target = handler.Target == null ? null : new WeakReference(handler.Target);
            MethodInfo method = handler.Method;
            // relay is declared first so that the lambda can refer to itself and unsubscribe.
            PropertyChangedEventHandler relay = null;
            relay = (sender, e) =>
            {
                if (target == null)
                {
                    method.Invoke(null, new object[] { sender, e });
                    return;
                }
                object t = target.Target;
                // Once the target is collected, the next event removes the relay instead of
                // calling it; until an event fires, the relay stays subscribed.
                if (t == null)
                    PropertyChanged -= relay;
                else
                    method.Invoke(t, new object[] { sender, e });
            };
            PropertyChanged += relay;
        }

        /// <summary>
        /// False for a property marked [NotifyPropertyChangedIgnore]: its change stays with its owner.
        /// </summary>
        protected virtual bool Resend_NotifyPropertyChanged_To_Collection(string property_name)
        {
            // Null or empty names, the whole-object notice by convention, are always passed on.
            if (string.IsNullOrEmpty(property_name))
                return true;
            // Only properties are looked up, public or not. A name that is not a property of this
            // type is passed on, and the attribute also counts when it is inherited from an
            // overridden property.
            PropertyInfo pi = GetType().GetProperty(property_name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return pi == null || !pi.IsDefined(typeof(NotifyPropertyChangedIgnoreAttribute), true);
        }

        bool ICollectionNotifier.Resend_NotifyPropertyChanged_To_Collection(string property_name)
        {
            // Routes the interface call to the virtual method, so overrides in derived classes
            // decide.
            return Resend_NotifyPropertyChanged_To_Collection(property_name);
        }

        /// <summary>
        /// Whether a change of sender's property is passed on to the collection that holds sender.
        /// </summary>
        public static bool ShouldPropagate(object sender, string property_name)
        {
            ICollectionNotifier n = sender as ICollectionNotifier;
            // Senders that do not implement ICollectionNotifier always propagate.
            return n == null || n.Resend_NotifyPropertyChanged_To_Collection(property_name);
        }
        public static bool I(object sender, string property_name) { return ShouldPropagate(sender, property_name); }
        public static bool FLZ(object sender, string property_name) { return ShouldPropagate(sender, property_name); }

        //---------------------------------------------------------------------------
        // Store

        public bool Has_Property(string key)
        {
            // A null key is the empty key here, as in every other store method.
            return Property_Values.ContainsKey(key ?? "");
        }

        public T Get_Property<T>([CallerMemberName] string key = null)
        {
            object v;
            // No conversion is done: a missing key, a stored value of another type, or a stored
            // null all give default(T). For example, an int stored and read as long gives 0.
            if (Property_Values.TryGetValue(key ?? "", out v) && v is T)
                return (T)v;
            return default(T);
        }

        /// <summary>
        /// Stores value under key and raises PropertyChanged(key) when it differs from the value
        /// held; returns whether it changed.
        /// </summary>
        public bool Set_Property<T>(string key, T value)
        {
            key = key ?? "";
            object old;
            // Example: with "Gain" never set, Set_Property("Gain", 0) compares default(int) 0 with
            // 0, so it stores nothing, raises nothing and returns false, and Has_Property("Gain")
            // stays false. Equals compares the boxed values, so a stored int 1 and a new long 1
            // differ and the long is stored.
            bool had = Property_Values.TryGetValue(key, out old);
            // A key not set yet holds default(T), as Get_Property reads it.
            if (Equals(had ? old : default(T), value))
                return false;
            // Stored before the event is raised, so handlers reading the property see the new
            // value.
            Property_Values[key] = value;
            OnPropertyChanged(key);
            return true;
        }

        // The trailing unused parameter lets Set_Property(key, string_value) pick the keyed form.
        public bool Set_Property<T>(T value, [CallerMemberName] string key = null, int _ = 0)
        {
            return Set_Property(key, value);
        }

        /// <summary>
        /// Getter that stores a new T on first read (for classes with a parameterless constructor).
        /// </summary>
        public T Do_Getter_And_Lazy_Init<T>([CallerMemberName] string key = null)
        {
            key = key ?? "";
            object v;
            if (Property_Values.TryGetValue(key, out v) && v is T)
                return (T)v;
            Type t = typeof(T);
            // Only concrete classes with a parameterless constructor are created. For value types,
            // abstract classes and string, default(T) is returned and nothing is stored, so the
            // next read tries again.
            if (t.IsClass && t != typeof(string) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
            {
                // The new object is stored without raising PropertyChanged, and it replaces any
                // stored value of another type. A throwing constructor surfaces as
                // TargetInvocationException.
                T created = (T)Activator.CreateInstance(t);
                Property_Values[key] = created;
                return created;
            }
            return default(T);
        }

        /// <summary>
        /// Stores a child object; the child's own changes are raised as a change of key.
        /// </summary>
        public bool Set_Child<T>(string key, T value, bool relay_changes = true)
        {
            key = key ?? "";
            if (child_handlers == null)
                child_handlers = new Dictionary<string, Delegate>();
            object old;
            Property_Values.TryGetValue(key, out old);
            // Uses reference equality, not Equals: an equal but different instance is stored and
            // announced, while setting the same instance again does nothing.
            if (ReferenceEquals(old, value))
                return false;
            Delegate handler;
            // The old child's handler is removed before the new one is hooked, so a replaced child
            // stops relaying. A child stored with relay_changes false has no handler to remove.
            if (old != null && child_handlers.TryGetValue(key, out handler))
            {
                if (old is INotifyPropertyChanged)
                    ((INotifyPropertyChanged)old).PropertyChanged -= (PropertyChangedEventHandler)handler;
                else if (old is INotifyCollectionChanged)
                    ((INotifyCollectionChanged)old).CollectionChanged -= (NotifyCollectionChangedEventHandler)handler;
                child_handlers.Remove(key);
            }
            if (relay_changes && value != null)
            {
                string k = key;
                // PropertyChanged is tried first, so an object implementing both interfaces, such
                // as ObservableCollection<T>, is hooked only through PropertyChanged.
                if (value is INotifyPropertyChanged)
                {
                    // Any change inside the child is raised under this object's key, not under the
                    // child's property name. For example, a child stored as "Output" that changes
                    // its "Freq" raises "Output" here.
                    PropertyChangedEventHandler h = (s, e) => OnPropertyChanged(k);
                    ((INotifyPropertyChanged)value).PropertyChanged += h;
                    child_handlers[key] = h;
                }
                else if (value is INotifyCollectionChanged)
                {
                    NotifyCollectionChangedEventHandler h = (s, e) => OnPropertyChanged(k);
                    ((INotifyCollectionChanged)value).CollectionChanged += h;
                    child_handlers[key] = h;
                }
            }
            // Stored and announced for any new reference, null included.
            Property_Values[key] = value;
            OnPropertyChanged(key);
            return true;
        }

        //---------------------------------------------------------------------------
        // The same store under the names the derived classes use

        public T Get<T>([CallerMemberName] string key = null) { return Get_Property<T>(key); }
        /// <summary>
        /// The untyped form returns whatever is stored, or null.
        /// </summary>
        public object Get([CallerMemberName] string key = null) { return Get_Property<object>(key); }
        public bool Set<T>(string key, T value) { return Set_Property(key, value); }
        /// <summary>
        /// The unused int parameter plays the same role as in Set_Property's caller-name form.
        /// </summary>
        public bool Set<T>(T value, [CallerMemberName] string key = null, int _ = 0) { return Set_Property(key, value); }
        public T get<T>(string key) { return Get_Property<T>(key); }
        public bool set<T>(string key, T value) { return Set_Property(key, value); }
        public T GetData<T>([CallerMemberName] string key = null) { return Get_Property<T>(key); }
        public bool SetData<T>(string key, T value) { return Set_Property(key, value); }
        public T GetT<T>([CallerMemberName] string key = null) { return Get_Property<T>(key); }
        public bool SetT<T>(string key, T value) { return Set_Property(key, value); }
        public T GetValue<T>([CallerMemberName] string key = null) { return Get_Property<T>(key); }
        public bool SetValue<T>(string key, T value) { return Set_Property(key, value); }
        public T Get_Value<T>([CallerMemberName] string key = null) { return Get_Property<T>(key); }
        public bool Set_Value<T>(string key, T value) { return Set_Property(key, value); }
        public bool Set_Value<T>(T value, [CallerMemberName] string key = null, int _ = 0) { return Set_Property(key, value); }
        public T GetVal<T>([CallerMemberName] string key = null) { return Get_Property<T>(key); }
        public bool SetVal<T>(string key, T value) { return Set_Property(key, value); }
        public T GetProperty<T>([CallerMemberName] string key = null) { return Get_Property<T>(key); }
        public bool SetProperty<T>(string key, T value) { return Set_Property(key, value); }
        public bool SetProp<T>(string key, T value) { return Set_Property(key, value); }
        public T GetProp<T>([CallerMemberName] string key = null) { return Get_Property<T>(key); }
        public bool Put<T>(string key, T value) { return Set_Property(key, value); }
        // The Si538x NVM fix window's prefs.
        public T Get_Or_Create<T>([CallerMemberName] string key = null) { return Do_Getter_And_Lazy_Init<T>(key); }
        public bool Set_Notify<T>(string key, T value) { return Set_Property(key, value); }
        public bool SetNotify<T>(string key, T value) { return Set_Property(key, value); }
        /// <summary>
        /// Performs the same compare, store and notify as Set_Property; no further check is made.
        /// </summary>
        public bool SetAndVerify<T>(string key, T value) { return Set_Property(key, value); }
        // The Si5332 family's names.
        public bool Set_Object<T>(string key, T value) { return Set_Property(key, value); }
        /// <summary>
        /// Raises the notice without touching the store.
        /// </summary>
        public void Notify_Changed(string property) { OnPropertyChanged(property); }
        public bool TestAndSetProperty<T>(string key, T value) { return Set_Property(key, value); }
        public bool SS<T>(string key, T value) { return Set_Property(key, value); }
        public T GS<T>([CallerMemberName] string key = null) { return Get_Property<T>(key); }
        public T As<T>([CallerMemberName] string key = null) { return Get_Property<T>(key); }
        public T GetPropertyValue<T>([CallerMemberName] string key = null) { return Get_Property<T>(key); }
        public bool SetPropertyValue<T>(string key, T value) { return Set_Property(key, value); }
        public bool SetPropertyValue<T>(T value, [CallerMemberName] string key = null, int _ = 0) { return Set_Property(key, value); }
        public bool Set_Setting<T>(string key, T value) { return Set_Property(key, value); }
        /// <summary>The property named by its accessor (MethodBase.GetCurrentMethod() in a get_ or set_).</summary>
        public T GetPropertyValue<T>(System.Reflection.MethodBase accessor) { return Get_Property<T>(accessor.Name.Substring(accessor.Name.IndexOf('_') + 1)); }
        /// <summary>
        /// The key is the accessor name after its first underscore: set_Out_Freq gives Out_Freq,
        /// and a name with no underscore is used whole.
        /// </summary>
        public bool SetPropertyValue<T>(System.Reflection.MethodBase accessor, T value) { return Set_Property(accessor.Name.Substring(accessor.Name.IndexOf('_') + 1), value); }
        // The Si538x DCO settings' names: the key is the property's name, given as NameOf(() => Property).
        public T Property<T>(string key) { return Get_Property<T>(key); }
        public bool TSP<T>(string key, T value) { return Set_Property(key, value); }
        public T Get_Pref<T>(string key) { return Get_Property<T>(key); }
        public bool Set_Pref<T>(string key, T value) { return Set_Property(key, value); }
        /// <summary>
        /// The lambda's body must be a member access such as () =&gt; Gain, which gives "Gain"; any
        /// other body fails the cast with InvalidCastException.
        /// </summary>
        protected static string NameOf<T>(System.Linq.Expressions.Expression<Func<T>> property) { return ((System.Linq.Expressions.MemberExpression)property.Body).Member.Name; }
        public T Get_Field<T>([CallerMemberName] string key = null) { return Get_Property<T>(key); }
        public bool Set_Field<T>(string key, T value) { return Set_Property(key, value); }
        public T Get_Setting<T>([CallerMemberName] string key = null) { return Get_Property<T>(key); }
        public bool Setting_Changed<T>(string key, T value) { return Set_Property(key, value); }
        /// <summary>
        /// Unlike its neighbours, this one stores through Set_Child, so the value's own changes are
        /// relayed.
        /// </summary>
        public bool Child_Setting_Changed<T>(string key, T value) { return Set_Child(key, value); }
        public T Get_NPC<T>([CallerMemberName] string key = null) { return Get_Property<T>(key); }
        public bool Set_NPC<T>(string key, T value) { return Set_Property(key, value); }
        public T Get_Property_Key<T>([CallerMemberName] string key = null) { return Get_Property<T>(key); }
        public bool Set_Property_Key<T>(string key, T value) { return Set_Property(key, value); }
        public bool Set_Property_Reference<T>(string key, T value) { return Set_Property(key, value); }
        public bool Do_Setter_And_Signal_Prop_Changed<T>(string key, T value) { return Set_Property(key, value); }
        public T SLZ<T>([CallerMemberName] string key = null) { return Get_Property<T>(key); }
        public bool TLZ<T>(string key, T value) { return Set_Property(key, value); }
        public bool TLZ<T>(T value, [CallerMemberName] string key = null, int _ = 0) { return Set_Property(key, value); }
        public T SLZ_Prop<T>([CallerMemberName] string key = null) { return Get_Property<T>(key); }
        public bool TLZ_Prop<T>(string key, T value) { return Set_Property(key, value); }
        public T Get_Prop<T>([CallerMemberName] string key = null) { return Get_Property<T>(key); }
        public bool Set_Prop<T>(string key, T value) { return Set_Property(key, value); }
        public bool Set_Prop<T>(T value, [CallerMemberName] string key = null, int _ = 0) { return Set_Property(key, value); }
        public T Get_Property_Value<T>([CallerMemberName] string key = null) { return Get_Property<T>(key); }
        public bool Set_Property_Value<T>(string key, T value) { return Set_Property(key, value); }
        public bool Set_Property_Value<T>(T value, [CallerMemberName] string key = null, int _ = 0) { return Set_Property(key, value); }
        public T GP_get<T>([CallerMemberName] string key = null) { return Get_Property<T>(key); }
        public bool GP_set<T>(T value, [CallerMemberName] string key = null) { return Set_Property(key, value); }
        /// <summary>
        /// These store through Set_Child, hooking the value's own change events.
        /// </summary>
        public bool SetPropertyObject<T>(string key, T value) { return Set_Child(key, value); }
        public bool SetChildValue<T>(string key, T value) { return Set_Child(key, value); }
        public bool SetChildVal<T>(string key, T value) { return Set_Child(key, value); }
        public bool SetCollection<T>(string key, T value) { return Set_Child(key, value); }
        /// <summary>
        /// With relay_changes false, the child is stored without hooking its events.
        /// </summary>
        public bool OLZ<T>(string key, T value, bool relay_changes = true) { return Set_Child(key, value, relay_changes); }
        // The Si535x and Si5332 design classes' names for the same store.
        public T SGT<T>([CallerMemberName] string key = null) { return Get_Property<T>(key); }
        public bool STT<T>(string key, T value) { return Set_Property(key, value); }
        public T GetV<T>([CallerMemberName] string key = null) { return Get_Property<T>(key); }
        public bool SetV<T>(string key, T value) { return Set_Property(key, value); }
        public bool Set_Child_Prop<T>(string key, T value) { return Set_Child(key, value); }
        public bool SetChildPropertyValue<T>(string key, T value) { return Set_Child(key, value); }
        public bool CheckClassProperty<T>(string key, T value) { return Set_Child(key, value); }
        public bool OLZ_Prop<T>(string key, T value, bool relay_changes = true) { return Set_Child(key, value, relay_changes); }
        // The CBPro preferences' names for the same store.
        public T Get_Config<T>(string key) { return Get_Property<T>(key); }
        public bool Set_Config<T>(string key, T value) { return Set_Property(key, value); }
        public bool SetValue<T>(T value, [CallerMemberName] string key = null, int _ = 0) { return Set_Property(key, value); }
        /// <summary>
        /// A strong subscription, unlike Add_PropertyChanged_Weak_Handler: the handler keeps its
        /// target alive while this object lives. Remove it through PropertyChanged.
        /// </summary>
        public void Bind_To_Modified(PropertyChangedEventHandler handler) { PropertyChanged += handler; }
        // The Si538x output format's name: sets (and notifies) only a value that differs, true when it did.
        public bool SetValueIfDifferent<T>(string key, T value) { return Set_Property(key, value); }
    }
}
