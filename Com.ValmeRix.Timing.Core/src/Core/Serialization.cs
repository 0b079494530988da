using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Core
{
    /// <summary>The object graph as the XML serializer walks it: public fields and read/write properties.</summary>
    public static class Serialization
    {
        /// <summary>
        /// The public instance fields and the public read/write (not indexed) properties of the type
        /// that are not marked XmlIgnore.
        /// </summary>
        public static IEnumerable<MemberInfo> Get_Serializable_Members(this Type type)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (!field.IsInitOnly && !field.IsDefined(typeof(XmlIgnoreAttribute), true))
                    yield return field;
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0 && !property.IsDefined(typeof(XmlIgnoreAttribute), true))
                    yield return property;
        }

        /// <summary>
        /// Every object reached from the roots (each once, the roots among them) through the serializable
        /// members' values and the items of collections, that include accepts (all when it is null).
        /// The walk goes no further from an object that stop_at_object or whose type stop_at_type accepts.
        /// </summary>
        public static IEnumerable<object> Traverse(IEnumerable<object> roots, Func<object, bool> include,
            Func<object, bool> stop_at_object, Func<Type, bool> stop_at_type)
        {
            var seen = new HashSet<object>(ReferenceEqualityComparer.Default);
            var pending = new Stack<object>(roots.Where(o => o != null));
            var result = new List<object>();
            while (pending.Count > 0)
            {
                object o = pending.Pop();
                if (!seen.Add(o))
                    continue;
                if (include == null || include(o))
                    result.Add(o);
                Type type = o.GetType();
                if (stop_at_object != null && stop_at_object(o) || stop_at_type != null && stop_at_type(type))
                    continue;
                if (o is IEnumerable items && !(o is string))
                    foreach (object item in items)
                        if (item != null)
                            pending.Push(item);
                foreach (MemberInfo member in type.Get_Serializable_Members())
                {
                    object value;
                    try
                    {
                        value = member is FieldInfo field ? field.GetValue(o) : ((PropertyInfo)member).GetValue(o, null);
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    if (value != null)
                        pending.Push(value);
                }
            }
            return result;
        }

        class ReferenceEqualityComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceEqualityComparer Default = new ReferenceEqualityComparer();
            public new bool Equals(object x, object y) { return ReferenceEquals(x, y); }
            public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
        }
    }
}
