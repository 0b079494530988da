namespace Com.ValmeRix.Timing.WPF.Misc
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Reflection;

    /// <summary>
    /// One property (or dotted property path) of one object, read and written by name, that reports the
    /// object's PropertyChanged for that property to the given handler until disposed. The controls'
    /// Bind(obj, property) methods keep one of these; they know it under several names (below).
    /// Set_With_Catch is the extension in WPFExtensionMethods, which reports a refused value.
    /// </summary>
    public class GenericBinding : IDisposable
    {
        readonly PropertyChangedEventHandler Handler;
        readonly string[] Path;

        public GenericBinding(object obj, string property, PropertyChangedEventHandler handler)
        {
            Object = obj ?? throw new ArgumentNullException(nameof(obj));
            Property = property ?? throw new ArgumentNullException(nameof(property));
            Path = property.Split('.');
            Handler = handler;
            if (Handler != null && Object is INotifyPropertyChanged npc)
                npc.PropertyChanged += Object_PropertyChanged;
        }

        public object Object { get; }
        public string Property { get; }

        /// <summary>The declared type of the property at the end of the path.</summary>
        public Type Property_Type
        {
            get
            {
                object target = Target();
                return Member(target.GetType(), Path[Path.Length - 1]) is PropertyInfo pi ? pi.PropertyType
                    : ((FieldInfo)Member(target.GetType(), Path[Path.Length - 1])).FieldType;
            }
        }

        public object Value => Get();

        public object Get()
        {
            object target = Target();
            return Read(target, Path[Path.Length - 1]);
        }

        public object Get_Value() => Get();

        public object Get_With_Catch()
        {
            try { return Get(); }
            catch (Exception ex) { System.Diagnostics.Trace.WriteLine("Reading " + Property + " failed: " + ex.Message); return null; }
        }

        public T Get_With_Catch<T>()
        {
            object v = Get_With_Catch();
            return v == null ? default(T) : (T)Convert_To(v, typeof(T));
        }

        public T OZ<T>() => (T)Convert_To(Get(), typeof(T));
        public object OZ() => Get();
        public T Get<T>() => OZ<T>();

        /// <summary>The value as a double: NaN for null; throws when it is not a number.</summary>
        public double Current_Value_To_double_Or_NaN_Or_Throw_Exc()
        {
            object v = Get();
            return v == null ? double.NaN : Convert.ToDouble(v, CultureInfo.InvariantCulture);
        }

        /// <summary>Writes the value, converted to the property's type; a setter that refuses it throws.</summary>
        public void Set_With_Exceptions(object value)
        {
            object target = Target();
            string name = Path[Path.Length - 1];
            object v = Convert_To(value, Property_Type);
            if (Member(target.GetType(), name) is PropertyInfo pi) pi.SetValue(target, v, null);
            else ((FieldInfo)Member(target.GetType(), name)).SetValue(target, v);
        }

        public void Set(object value) => Set_With_Exceptions(value);

        /// <summary>Calls handler as well when the member changes (the popup editors' name for it).</summary>
        public void Add_Changed_Handler(EventHandler<PropertyChangedEventArgs> handler)
        {
            if (Object is INotifyPropertyChanged npc)
                npc.PropertyChanged += (sender, e) => { if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == Path[0]) handler(sender, e); };
        }

        public void Dispose()
        {
            if (Handler != null && Object is INotifyPropertyChanged npc)
                npc.PropertyChanged -= Object_PropertyChanged;
        }

        void Object_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == Path[0])
                Handler(this, e);
        }

        object Target()
        {
            object o = Object;
            for (int i = 0; i < Path.Length - 1 && o != null; i++)
                o = Read(o, Path[i]);
            if (o == null) throw new NullReferenceException("Nothing at " + Property);
            return o;
        }

        static MemberInfo Member(Type t, string name)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;
            MemberInfo m = t.GetProperty(name, flags) ?? (MemberInfo)t.GetField(name, flags);
            if (m == null) throw new MissingMemberException(t.Name, name);
            return m;
        }

        static object Read(object target, string name)
        {
            MemberInfo m = Member(target.GetType(), name);
            return m is PropertyInfo pi ? pi.GetValue(target, null) : ((FieldInfo)m).GetValue(target);
        }

        static object Convert_To(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            Type u = Nullable.GetUnderlyingType(type) ?? type;
            if (u.IsEnum) return value is string s ? Enum.Parse(u, s) : Enum.ToObject(u, value);
            if (value is IConvertible) return Convert.ChangeType(value, u, CultureInfo.InvariantCulture);
            return value;
        }

        // The names the Si535x output feature editors read and write the member by.
        public T Cast<T>() => OZ<T>();
        public void Set_Value(object value) => Set(value);
        public void LZ(object value) => Set(value);
    }

    // The names the controls use for the same helper.
    public class Binding_Evaluator_Generic : GenericBinding { public Binding_Evaluator_Generic(object obj, string property, PropertyChangedEventHandler handler) : base(obj, property, handler) { } }
    public class ObjProp : GenericBinding { public ObjProp(object obj, string property) : base(obj, property, null) { } }
    public class PropWatcher : GenericBinding { public PropWatcher(object obj, string property, PropertyChangedEventHandler handler) : base(obj, property, handler) { } }
    public class BindableMember : GenericBinding { public BindableMember(object obj, string property, PropertyChangedEventHandler handler) : base(obj, property, handler) { } }
    public class GenericMemberWrapper : GenericBinding { public GenericMemberWrapper(object obj, string property, PropertyChangedEventHandler handler) : base(obj, property, handler) { } }
    public class PropertyChangedWrapper : GenericBinding { public PropertyChangedWrapper(object obj, string property, PropertyChangedEventHandler handler) : base(obj, property, handler) { } }
    public class Emily_Bind_Wrapper : GenericBinding { public Emily_Bind_Wrapper(object obj, string property, PropertyChangedEventHandler handler) : base(obj, property, handler) { } }
    public class PropertyEntry : GenericBinding { public PropertyEntry(object obj, string property, PropertyChangedEventHandler handler) : base(obj, property, handler) { } }
    public class EVPropertyBinding : GenericBinding
    {
        public EVPropertyBinding(object obj, string property, PropertyChangedEventHandler handler) : base(obj, property, handler) { }
        public T Get_Value<T>() => OZ<T>();
    }
    public class BindCatch : GenericBinding
    {
        public BindCatch(object obj, string property, PropertyChangedEventHandler handler) : base(obj, property, handler) { }
        public T VALUE<T>() => OZ<T>();
    }
    public class EGenericListener : GenericBinding
    {
        public EGenericListener(object obj, string property, PropertyChangedEventHandler handler) : base(obj, property, handler) { }
        public object GetValue() => Get();
        public T GetValue<T>() => OZ<T>();
    }
    public class PropertyPathTracker : GenericBinding
    {
        public PropertyPathTracker(object obj, string property, PropertyChangedEventHandler handler) : base(obj, property, handler) { }
        /// <summary>The value, or null when the path can't be read.</summary>
        public object PropertyOrNull => Get_With_Catch();
    }
    public static partial class Extensions
    {
        public static class Bound_Property_Helpers
        {
            public class Helper : GenericBinding { public Helper(object obj, string property, PropertyChangedEventHandler handler) : base(obj, property, handler) { } }
        }
    }
}

namespace Com.ValmeRix.Timing.WPF
{
    using System;
    using System.ComponentModel;
    using Com.ValmeRix.Timing.WPF.Misc;

    // Seen from the controls without importing Misc.
    public class BoundMemberInfo : GenericBinding
    {
        public BoundMemberInfo(object obj, string property, EventHandler<PropertyChangedEventArgs> handler)
            : base(obj, property, handler == null ? null : new PropertyChangedEventHandler(handler)) { }
    }

    public static class BoundMemberExtensions
    {
        /// <summary>The declared type of the member at the end of the property path.</summary>
        public static Type Get_Bound_Member_Accepted_Type(this object obj, string property)
        {
            return new GenericBinding(obj, property, null).Property_Type;
        }

        /// <summary>Adds the handler to the object's change event, named, held weakly: the object does not keep the listener alive.</summary>
        public static void WeakAddHandler(this INotifyPropertyChanged obj, string event_name, EventHandler<PropertyChangedEventArgs> handler)
        {
            System.Windows.WeakEventManager<INotifyPropertyChanged, PropertyChangedEventArgs>.AddHandler(obj, event_name, handler);
        }
    }
}
