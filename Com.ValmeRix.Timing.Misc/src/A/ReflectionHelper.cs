using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ComponentModel;
using System.Collections;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using Com.ValmeRix.Timing.Misc;

namespace A
{
    public static class ReflectionHelper
    {
        public static string LoadedAssembliesReport()
        {
            MGL report;
            object[] attributes;
            string[] names;
            ZGL<string, Assembly> assemblies;
            Assembly assembly;

            report = new MGL();
            attributes = null;
            assemblies = new ZGL<string, Assembly> { };

            // The dictionary is keyed by full name, so assemblies with the same full name loaded
            // into different contexts collapse into one entry, the last one enumerated.
            foreach (Assembly loaded in AppDomain.CurrentDomain.GetAssemblies())
                assemblies[loaded.FullName] = loaded;

            names = new string[assemblies.Keys.Count];
            assemblies.Keys.CopyTo(names, 0);
            // Entries are sorted by full name with an ordinal-insensitive default comparer, so the
            // report order is stable between runs.
            Array.Sort(names);

            foreach (string name in names)
            {
                assembly = assemblies[name];
                report.GZ(assembly.GetName().Name);
                report.GZ(IIL.ZZ(45674) + assembly.GetName().Version?.ToString());
                attributes = assembly.GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), false);
                report.GZ(IIL.ZZ(45699));

                // Only the first informational version attribute is used. A missing attribute
                // prints the same text as an empty one.
                if (attributes.Length >= 1)
                    report.GZ(NullOrText(((AssemblyInformationalVersionAttribute)attributes[0]).InformationalVersion));
                else
                    report.GZ(NullOrText(""));

                report.GZ(IIL.ZZ(45734) + NullOrText(assembly.GetName().CodeBase));
                report.GZ(IIL.ZZ(45761) + PublicKeyTokenText(assembly.GetName().GetPublicKeyToken()));
            }

            return report.ToString();
        }

        public static Type GetMemberType(object instance, string name)
        {
            MemberInfo[] members;
            PropertyInfo property;
            FieldInfo field;
            MethodInfo method;

            // Only public members are searched. When several members share the name, the first one
            // returned by reflection decides the type. Constructors, events and nested types give
            // null.
            members = instance.GetType().GetMember(name);

            if (members == null || members.Length == 0)
                return null;

            property = members[0] as PropertyInfo;
            if (property != null)
                return property.PropertyType;

            field = members[0] as FieldInfo;
            if (field != null)
                return field.FieldType;

            method = members[0] as MethodInfo;
            if (method != null)
                return method.ReturnType;
            else
                return null;
        }

        public static IEnumerable<MemberInfo> DelegateMembers(object instance, Type type = null)
        {
            ///<summary>
            ///    Determine which public fields, properties and events of the given Object hold delegates. If an optional Type
            ///    is provided then the members of that Type are used instead of the members of the Object's own Type.
            ///</summary>

            Func<MemberInfo, bool> isDelegateMember;
            BindingFlags flags;

            // One of the two arguments is required. When both are supplied, the type wins over the
            // instance's own type.
            if (instance == null && type == null)
                throw new ArgumentException(IIL.ZZ(46591));

            if (type == null)
                type = instance.GetType();

            isDelegateMember = member =>
            {
                bool result = false;

                if (member.MemberType == MemberTypes.Field)
                    result = IBL.PL(((FieldInfo)member).FieldType, typeof(Delegate));
                else if (member.MemberType == MemberTypes.Property)
                    result = IBL.PL(((PropertyInfo)member).PropertyType, typeof(Delegate));
                else if (member.MemberType == MemberTypes.Event)
                    result = true;

                return result;
            };

            flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;

            foreach (MemberInfo member in type.GetMembers(flags).Where(isDelegateMember))
                yield return member;
        }

        public static Dictionary<Type, List<MemberInfo>> TypeMembers(IEnumerable<object> instances, Func<Type, bool> filter = null)
        {
            ///<summary>
            ///    Given a collection of instance objects this will find all the fields/props on those objects from the class hierarchy
            ///    and then crawl the types of those fields/props down the tree. Only types whose namespace contains the program's
            ///    marker are followed.
            ///
            ///    The result maps each visited Type to the list of its MemberInfo objects. Each MemberInfo is listed only once.
            ///
            ///    If a Type filter is provided then members whose type the filter accepts are left out of the result.
            ///</summary>

            Func<Type, bool> isProgramType = type => type.Namespace.ToLower().Contains(IIL.ZZ(46555));
            Dictionary<Type, List<MemberInfo>> result = new Dictionary<Type, List<MemberInfo>>();
            // This is a set of types whose members have been processed. A type is added only after
            // its members are scanned, and the Enqueue helpers check it only when queueing. A type
            // queued twice before it is processed is therefore scanned twice. The added set keeps
            // its members from being listed twice.
            HashSet<Type> visited = new HashSet<Type>();
            HashSet<MemberInfo> added = new HashSet<MemberInfo>();
            Queue<Type> pending = new Queue<Type>();
            Type current, memberType;
            bool isProperty, isField;

            // Instances are queued by their runtime type. A null instance throws. Duplicate types
            // are processed once per occurrence, but their members are still added only once.
            foreach (object instance in instances)
                pending.Enqueue(instance.GetType());

            while (pending.Count > 0)
            {
                current = pending.Dequeue();

                foreach (MemberInfo member in current.GetMembers())
                {
                    isProperty = isField = false;
                    // Members other than fields and properties keep the MemberInfo's own runtime
                    // type here, and that is what the filter sees for them.
                    memberType = member.GetType();

                    if (member.MemberType == MemberTypes.Field)
                    {
                        isField = true;
                        memberType = ((FieldInfo)member).FieldType;
                    }
                    else if (member.MemberType == MemberTypes.Property)
                    {
                        isProperty = true;
                        memberType = ((PropertyInfo)member).PropertyType;
                    }

                    // A member is listed when there is no filter, or when the filter rejects its
                    // type. A filter that returns true hides the member. Types are followed
                    // whether or not the member is listed.
                    if (
                        (filter != null && !filter(memberType))
                        || 
                        filter == null
                        )
                    {
                        /// By doing this, we add each available MemberInfo only once.
                        if (added.Add(member))
                        {
                            if (!result.ContainsKey(current))
                                result[current] = new List<MemberInfo>();

                            result[current].Add(member);
                        }
                    }

                    if (isField)
                        EnqueueFieldType((FieldInfo)member, pending, visited, isProgramType);
                    else if (isProperty)
                        EnqueuePropertyType((PropertyInfo)member, pending, visited, isProgramType);
                }

                visited.Add(current);
            }

            return result;
        }

        public static IEnumerable<T> MembersOfType<T>(object instance)
        {
            ///<summary>
            ///    Give back the values of all public fields and properties of the given Object whose type matches the requested type.
            ///</summary>

            if (instance == null)
                yield break;

            foreach (MemberInfo member in instance.GetType().GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetField | BindingFlags.GetProperty))
            {
                // The value type is looked up by name, so an overloaded or hidden name resolves
                // through FindProperty or FindField, not through this member. Members whose name
                // resolves to neither are skipped.
                if (IBL.PL(MemberValueType(instance, member.Name), typeof(T)))
                    yield return (T)GetMemberValue(member, instance);
            }
        }

        public static Dictionary<object, List<PropertyInfo>> InvalidProperties(object instance, Func<object, PropertyInfo, bool> filter = null, params Type[] validationTypes)
        {
            ///<summary>
            ///    Collect the given Object and all objects reachable through its properties, then locate on those objects any
            ///    properties whose validation attributes of the given types report an invalid value.
            ///
            ///    Properties for which the filter returns true are skipped.
            ///
            ///    We return the Dictionary of Object -> PropertyInfo so that the caller can do with them whatever they want.
            ///</summary>

            DrillOptions options;

            options = new DrillOptions
            {
                Roots = new object[] { instance },
                PropertiesOnly = true,
                PropertyFilter = filter
            };

            // The filter is used twice: first while drilling, to stop following a property's
            // value, and then to skip validating that property.
            return ValidateProperties(AllObjects(options).ToArray(), filter, validationTypes);
        }

        public static Dictionary<object, List<PropertyInfo>> InvalidProperties(IEnumerable<object> instances, Func<object, PropertyInfo, bool> filter = null, params Type[] validationTypes)
        {
            ///<summary>
            ///    Locate on the given objects any properties whose validation attributes of the given types report an invalid value.
            ///
            ///    Properties for which the filter returns true are skipped.
            ///
            ///    We return the Dictionary of Object -> PropertyInfo so that the caller can do with them whatever they want.
            ///</summary>

            return ValidateProperties(instances, filter, validationTypes);
        }

        public static IEnumerable<object> AllObjects(DrillOptions options)
        {
            ///<summary>
            ///    From the given roots obtain all the properties (and optionally fields) of each instance and for those values that
            ///    are non-primitive types, drill down into them.
            ///</summary>

            Func<object, bool> excludeValue;
            HashSet<object> visited;
            Queue<object> pending;
            object current;
            Type type;
            MemberInfo[] members;

            // By default only boxed primitive values are kept out of the queue. Strings and other
            // non-primitive values are queued, so a custom ExcludeValue replaces this rule
            // entirely rather than adding to it.
            excludeValue = value => value.GetType().IsPrimitive;
            excludeValue = options.ExcludeValue ?? excludeValue;

            // The visited set uses the objects' own Equals and GetHashCode. Two distinct objects
            // that compare equal are drilled only once.
            visited = new HashSet<object>();
            pending = new Queue<object>();

            // Roots are marked visited when queued, so a root reached again through a property is
            // not queued a second time. A null root is queued and then skipped below.
            foreach (object root in options.Roots)
            {
                pending.Enqueue(root);
                visited.Add(root);
            }

            while (pending.Count > 0)
            {
                current = pending.Dequeue();

                /// Null objects or excluded objects are skipped.
                if (current == null || options.ExcludeObject?.Invoke(current) == true)
                    continue;

                type = current.GetType();
                members = type.GetMembers();

                // An object is yielded unless the type filter rejects it or its type has no public
                // members. It is still drilled in both cases, so its reachable children are still
                // found.
                if (!(options.TypeFilter != null && options.TypeFilter(type) || members.Length == 0))
                    yield return current;

                foreach (MemberInfo member in members)
                {
                    if (!options.PropertiesOnly && member.MemberType == MemberTypes.Field)
                        EnqueueFieldValue((FieldInfo)member, pending, visited, current, excludeValue);

                    if (member.MemberType == MemberTypes.Property)
                        EnqueuePropertyValue((PropertyInfo)member, pending, visited, current, excludeValue, options.PropertyFilter);
                }
            }
        }

        public static void ApplyDefaultValue(object instance, PropertyInfo property)
        {
            /// If the given PropertyInfo has a DefaultValue attribute then we set the property to that value.

            DefaultValueAttribute attribute;

            attribute = property.GetCustomAttribute<DefaultValueAttribute>();

            if (attribute != null)
                property.SetValue(instance, attribute.Value);
        }

        public static object DefaultValue(PropertyInfo property)
        {
            /// If the given PropertyInfo has a DefaultValue attribute then we return the underlying data.

            return property.GetCustomAttribute<DefaultValueAttribute>()?.Value;
        }

        public static IEnumerable<object> MemberValues(Dictionary<Type, List<MemberInfo>> typeMembers, IEnumerable<object> instances)
        {
            ///<summary>
            ///    Given a Dictionary of Types and their members (from TypeMembers()) iterate the collection of instances.
            ///    For every instance we access the members listed for its Type and return each non-null value to the caller.
            ///<summary>

            object value;

            foreach (object instance in instances)
            {
                // Every instance's runtime type must be a key of typeMembers, or the indexer
                // throws KeyNotFoundException. TypeMembers leaves out types that had no listed
                // members.
                foreach (MemberInfo member in typeMembers[instance.GetType()])
                {
                    value = null;

                    if (member.MemberType == MemberTypes.Field)
                    {
                        value = GetFieldValue((FieldInfo)member, instance);
                    }
                    else if (member.MemberType == MemberTypes.Property)
                    {
                        value = GetPropertyValue((PropertyInfo)member, instance);
                    }

                    // Members that are null, unreadable, indexed or not fields or properties all
                    // read as null and are not yielded. The output therefore does not line up
                    // one-to-one with the member list.
                    if (value != null)
                        yield return value;
                }
            }
        }

        public static object GetMemberValue(MemberInfo member, object instance)
        {
            ///<summary>
            ///    Given MemberInfo and an Instance object determine if the MemberInfo is a Field or a Property and then fetch
            ///    the value from the MemberInfo.
            ///</summary>

            if (member.MemberType == MemberTypes.Field)
                return GetFieldValue((FieldInfo)member, instance);
            else if (member.MemberType == MemberTypes.Property)
                return GetPropertyValue((PropertyInfo)member, instance);
            else
                return null;
        }

        public static object GetFieldValue(FieldInfo field, object instance = null)
        {
            ///<summary>
            ///    Give back the Value, if any, of the specified field on the given instance. If the value cannot be read
            ///    we return null.
            ///</summary>
            
            try
            {
                // A null instance for an instance field returns null instead of letting GetValue
                // throw.
                if (!field.IsStatic && instance == null)
                    return null;

                return field.IsStatic
                    ? field.GetValue(null)
                    : field.GetValue(instance);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static object GetPropertyValue(PropertyInfo property, object instance = null)
        {
            ///<summary>
            ///    Give back the Value, if any, of the specified non-indexed property on the given instance. If the value cannot
            ///    be read we return null.
            ///</summary>

            try
            {
                // Indexed properties return null rather than throwing. Null is also returned when
                // the getter throws, so a caller cannot tell a null value from a failed read.
                if (property.GetIndexParameters().Length == 0)
                    return property.GetValue(instance, null);
            }
            catch (Exception) { }

            return null;
        }

        public static MethodInfo FindMethod(object instance, string name)
        {
            ///<summary>
            ///    Locate and return if available the requested method.
            ///<summary>

            return instance.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }

        public static MemberInfo FindMember(object instance, string name)
        {
            ///<summary>
            ///    Give back the member, if any, of the specified member on the given instance. If no field with that
            ///    name exists on the instance we return null.
            ///</summary>

            MemberInfo[] members;
            // Only instance fields and properties, public or non-public, are matched; static
            // members are not found. When a name matches several members, the first one returned
            // by reflection wins.
            members = instance.GetType().GetMember(
                name, 
                MemberTypes.Field | MemberTypes.Property,
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance
                );

            return members == null || members.Length == 0
                ? null 
                : members[0];
        }

        public static FieldInfo FindField(object instance, string name)
        {
            ///<summary>
            ///    Give back the field, if any, of the specified field on the given instance. If no field with that
            ///    name exists on the instance we return null.
            ///</summary>

            return instance.GetType().GetField(name);
        }

        public static PropertyInfo FindProperty(object instance, string name)
        {
            ///<summary>
            ///    Give back the property, if any, of the specified property on the given instance. If no property with that
            ///    name exists on the instance we return null.
            ///</summary>

            return instance.GetType().GetProperty(name);
        }

        public static Type MemberValueType(object instance, string name)
        {
            ///<summary>
            ///    Given an instance and a string name of a member we access the instance, find the member and perform type reflection
            ///    on that member. We then return to the caller the underlying member type.
            ///</summary>

            PropertyInfo property;
            FieldInfo field;

            property = FindProperty(instance, name);
            if (property != null)
                return property.PropertyType;

            field = FindField(instance, name);
            if (field != null)
                return field.FieldType;

            return null;
        }

        public static bool HasFlags(Type type)
        {
            ///<summary>
            ///    Determine if the given member has a Flags attribute.
            ///<summary>

            return HasAttribute(type, typeof(FlagsAttribute));
        }

        public static bool HasAttribute(Type type, Type attributeType)
        {
            ///<summary>
            ///    Determine if the given member has a specified attribute.
            ///<summary>

            return type.IsDefined(attributeType, true);
        }

        public static bool MemberHasAttribute(object instance, string name, Type attributeType)
        {
            ///<summary>
            ///    Given an instance and a member name determine if that member has the specified attribute.
            ///<summary>
            
            MemberInfo member;
            member = FindMember(instance, name);
            return member != null && Attribute.IsDefined(member, attributeType);
        }

        public static TAttribute EnumValueAttribute<TAttribute>(object value) where TAttribute : System.Attribute
        {
            ///<summary>
            ///    Where the value is an enum we can reverse lookup the value and then query that value for any attributes
            ///    we might have expected it to have.
            ///<summary>

            FieldInfo field;

            if (value?.GetType().IsEnum == true)
            {
                // The enum value is matched to the first field declared with it (an alias's ToString
                // can name a later field). A combined flags value or an undefined number has no
                // matching field and yields default.
                field = value.GetType().GetFields().FirstOrDefault(candidate => candidate.IsLiteral && candidate.GetValue(null).Equals(value));

                if (field != null)
                    return field
                        .GetCustomAttributes<TAttribute>()
                        .Where(attribute => attribute.GetType() == typeof(TAttribute))
                        .FirstOrDefault();
            }

            return default;
        }

        public static void Set_Member(object instance, string name, object value) { SetMemberValue(instance, name, value); }

        public static void SetMemberValue(object instance, string name, object value)
        {
            ///<summary>
            ///    Given an instance, a propertyname or field and a new value for that field, locate it and try to set it.
            ///    There does not appear to be an easy way just to know the Type so we get all available members and sift
            ///    through them one by one until we find the correct member. Once we do then we cast and set.
            ///</summary>

            MemberInfo member;
            PropertyInfo property;
            FieldInfo field;

            member = FindMember(instance, name);
            if (member == null)
                throw new AGL(IIL.ZZ(45804), instance.GetType(), name);

            property = member as PropertyInfo;
            if (property != null)
            {
                // The value is converted to the member type before it is set. A property with no
                // setter, or a conversion failure, throws from here.
                value = PZL.FZ(value, property.PropertyType);
                property.SetValue(instance, value, null);
                return;
            }

            field = member as FieldInfo;
            if (field != null)
            {
                value = PZL.FZ(value, field.FieldType);
                field.SetValue(instance, value);
                return;
            }

            throw new Exception(IIL.ZZ(45877));
        }

        public static object GetValue(object instance, string name)
        {
            ///<summary>
            ///    Given an instance and a string value that should be either a Field or Property on the instance we go gather the value
            ///    of that field or property. So if Prop1 is a string then we will return to you a string object with the value of Prop1.
            ///<summary>

            MemberInfo member;
            PropertyInfo property;
            FieldInfo field;

            member = FindMember(instance, name);
            if (member == null)
                throw new AGL(IIL.ZZ(45804), instance.GetType(), name);

            property = member as PropertyInfo;
            if (property != null)
                return PZL.FZ(property.GetValue(instance, null), property.PropertyType);

            field = member as FieldInfo;
            if (field != null)
                return PZL.FZ(field.GetValue(instance), field.FieldType);

            throw new Exception(IIL.ZZ(45877));
        }

        public static T GetValue<T>(object instance, string name)
        {
            ///<summary>
            ///    Same as GetValue but we cast the result to the requested generic.
            ///    <summary>

            object value;
            value = GetValue(instance, name);
            // A null value maps to default(T), which is zero or false for value types. A non-null
            // value of another type throws InvalidCastException.
            return value == null ? default : (T)value;
        }

        public static object InvokeMethod(object instance, string name, params object[] arguments)
        {
            ///<summary>
            ///    Given a member method (not a property), invoke it.
            ///<summary>

            MethodInfo method;
            method = FindMethod(instance, name);
            if (method == null)
                throw new AGL(IIL.ZZ(45950), instance.GetType(), name);
            // The arguments must match the method's parameters; reflection wraps exceptions thrown
            // by the method in a TargetInvocationException.
            return method.Invoke(instance, arguments);
        }

        public static PelsaRel<MemberInfo> DeclaredFields(Type type)
        {
            ///<summary>
            ///    Give back all the fields declared by the given type as MemberInfo objects. This is useful when you want to enumerate
            ///    all the fields of some instance.
            ///<summary>

            PelsaRel<MemberInfo> fields = new PelsaRel<MemberInfo>();
            foreach (MemberInfo member in type.GetMembers())
                if (member.MemberType == MemberTypes.Field)
                    if (member.DeclaringType == type && member.Name != IIL.ZZ(46023))
                        fields.Add(member);
            return fields;
        }

        public static string DebugString(string title, object instance, params string[] names)
        {
            ///<summary>
            ///    Generate a debug string of the specified instance members and values.
            ///<summary>

            MGL text;
            int width;

            text = new MGL();
            width = 0;

            // The width is the longest name, so labels are padded to line up on the right. A null
            // entry in names throws here, before the empty-name check below is reached.
            foreach (string name in names)
                if (name.Length > width)
                    width = name.Length;

            foreach (string name in names)
            {
                if (string.IsNullOrEmpty(name))
                    text.GZ();
                else
                    text.GZ(
                        name.PadLeft(width)
                        + IIL.ZZ(13963)
                        + (GetValue(instance, name)?.ToString())
                        );
            }

            return text.ToString();
        }

        public static string DebugString(object instance, params string[] names)
        {
            ///<summary>
            ///    Generate a debug string of the specified instance members and values.
            ///<summary>

            return names.Length == 0
                ? DebugString(IIL.ZZ(13618), instance)
                : DebugString(IIL.ZZ(13618), instance, names);
        }
        
        public static string DebugString(string title, object instance)
        {
            ///<summary>
            ///    Generate a debug string of all public instance fields and properties and their values.
            ///<summary>

            MultiLineText names;
            names = new MultiLineText();
            foreach (MemberInfo member in instance.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
                if (member.MemberType == MemberTypes.Field || member.MemberType == MemberTypes.Property)
                    names.Add(member.Name);

            return DebugString(title, instance, names.ToArray());
        }

        public static bool IsEnumType(Type type)
        {
            ///<summary>
            ///    Is the given type an enum?
            ///<summary>

            return IBL.CL(type);
        }

        public static IEnumerable<TAttribute> AttributesOf<TAttribute>(MemberInfo member) where TAttribute : System.Attribute
        {
            ///<summary>
            ///    Give back a list of all attributes of a given type, if any, for a given member. Give back an empty list if
            ///    no members of the type are defined on the member.
            ///<summary>

            return member.GetCustomAttributes<TAttribute>();
        }

        public static IEnumerable<TAttribute> MemberAttributes<TAttribute>(object instance, string name) where TAttribute : System.Attribute
        {
            ///<summary>
            ///    Give back a list of all attributes of a given type, if any, for a given member. Give back an empty list if
            ///    no members of the type are defined on the member.
            ///<summary>

            MemberInfo member;
            member = FindMember(instance, name);
            return member != null
                ? AttributesOf<TAttribute>(member)
                : Enumerable.Empty<TAttribute>();
        }

        public static string LabelText<TAttribute>(object value) where TAttribute : XM
        {
            ///<summary>
            ///    Give back the text of the label attribute of the given type on the given enum value, or null if there is none.
            ///<summary>

            XM attribute;
            attribute = (XM)EnumValueAttribute<TAttribute>(value);
            return attribute != null
                ? attribute.Text
                : null;
        }

        public static string ValueLabel1(this object value)
        {
            ///<summary>
            ///    Give back the first value label of the given enum value, or null if there is none.
            ///<summary>

            return LabelText<DFL>(value);
        }
        
        public static string ValueLabel2(this object value)
        {
            return LabelText<IFL>(value);
        }

        public static string DisplayName(this object value)
        {
            return LabelText<XM>(value);
        }

        public static string DisplayText(DisplayLabelAttributeSource source, object value)
        {
            ///<summary>
            /// Give back the display text label for the given source object from the label attribute selected by the source.
            ///<summary>

            string text;

            if (value == null)
                return "";

            text = null;

            try
            {
                switch (source)
                {
                    case DisplayLabelAttributeSource.DisplayName:
                        text = DisplayName(value);
                        break;
                    case DisplayLabelAttributeSource.ValueLabel1:
                        text = ValueLabel1(value);
                        break;
                    case DisplayLabelAttributeSource.ValueLabel2:
                        text = ValueLabel2(value);
                        break;
                }
            }
            catch (System.Reflection.AmbiguousMatchException)
            {
                // More than one label attribute of the same type on one enum field ends up here.
                throw new Exception(IIL.ZZ(46038));
            }

            // An empty or whitespace label falls back to the value's ToString, so an enum value
            // without a label shows its name.
            if (string.IsNullOrWhiteSpace(text))
                text = value.ToString();

            return text;
        }

        public static bool IsClosure(Delegate handler)
        {
            ///<summary>
            ///    An event handler given as a delegate is compiled into a class with methods but we need to know that the
            ///    underlying object is, in fact, a closure. Closure classes are marked with the CompilerGenerated attribute.
            ///<summary>
            
            return handler.Target != null && Attribute.IsDefined(handler.Target.GetType(), typeof(CompilerGeneratedAttribute));
        }

        public static object ClosureTarget(Delegate handler)
        {
            ///<summary>
            ///    When the given delegate is a closure, give back the target of the delegate captured inside that closure.
            ///<summary>

            if (!IsClosure(handler))
                return null;

            try
            {
                // The captured delegate is read from a fixed member name on the closure class. A
                // missing member or a non-delegate value lands in the catch and returns null.
                return (GetValue(handler.Target, IIL.ZZ(46418)) as Delegate).Target;
            }
            catch
            {
                return null;
            }
        }

        public static T CreateInstance<T>(params object[] arguments)
        {
            ///<summary>
            ///    Create an instance of the requested type with the provided ctor signature.
            ///<summary>

            IEnumerable<System.Type> argumentTypes;
            System.Type type;
            ConstructorInfo constructor;

            // Constructor lookup uses each argument's runtime type, so a null argument throws
            // here. A constructor declared with a base type or interface parameter is not matched.
            argumentTypes = arguments.Select(argument => argument.GetType());
            type = typeof(T);

            // Only public constructors are matched.
            constructor = type.GetConstructor(
                argumentTypes.ToArray()
                );

            if (constructor == null)
                throw new Exception(IIL.ZZ(46431) + type.ToString() + IIL.ZZ(46482));

            return (T)constructor.Invoke(arguments);
        }

        private static string NullOrText(object value)
        {
            ///<summary>
            ///    Return either null or String value.
            ///<summary>

            string text;

            if (value == null)
                return IIL.ZZ(3590);

            text = value.ToString();
            // An empty string gets its own placeholder, so empty and null stay distinguishable in
            // the report.
            if (text == "")
                text = IIL.ZZ(4969);

            return text;
        }

        private static Dictionary<object, List<PropertyInfo>> ValidateProperties(IEnumerable<object> instances, Func<object, PropertyInfo, bool> filter = null, params Type[] validationTypes)
        {
            Dictionary<object, List<PropertyInfo>> invalid = new Dictionary<object, List<PropertyInfo>> { };

            foreach (object instance in instances)
            {
                /// <summary>
                /// Get all public properties and skip those the filter excludes.
                /// <summary>

                Type type;
                PropertyInfo[] properties;
                ValidationAttribute validation;

                type = instance.GetType();

                properties = type.GetProperties();

                foreach (PropertyInfo property in properties)
                {
                    // A true result from the filter means the property is skipped entirely.
                    if (filter != null && filter(instance, property))
                        continue;

                    foreach (Type validationType in validationTypes)
                    {
                        validation = property.GetCustomAttribute(validationType) as ValidationAttribute;

                        // Each matching validation type can add the same property again. A
                        // property failing two attribute types appears twice in the list.
                        // GetCustomAttribute throws AmbiguousMatchException when a property has
                        // more than one attribute of a type.
                        if (validation != null && !validation.IsValid(property.GetValue(instance)))
                        {
                            if (!invalid.ContainsKey(instance))
                                invalid[instance] = new List<PropertyInfo>();

                            invalid[instance].Add(property);
                        }
                    }
                }
            }

            return invalid;
        }

        private static string PublicKeyTokenText(byte[] token)
        {
            /// <summary>
            /// Emit to the caller the given public key token as a string.
            /// <summary>

            if (token == null)
                return IIL.ZZ(3590);

            return new StrongNamePublicKeyBlob(token).ToString();
        }

        private static void EnqueueFieldValue(FieldInfo field, Queue<object> pending, HashSet<object> visited, object instance, Func<object, bool> exclude)
        {
            /// <summary>
            /// Fetch its value and enqueue it for drilling.
            /// <summary>

            Func<FieldInfo, bool> isCollection = candidate => candidate.FieldType.GetInterface(IIL.ZZ(46568)) != null
                             && candidate.FieldType != typeof(string);

            try
            {
                /// Collections are containers and so we enqueue each member object as well.

                if (isCollection(field))
                {
                    IEnumerable items;
                    object item;

                    items = field.IsStatic
                                ? (IEnumerable)field.GetValue(null)
                                : (IEnumerable)field.GetValue(instance);

                    if (items == null)
                        return;

                    foreach (object entry in items)
                    {
                        item = entry;
                        if (item == null)
                            continue;

                        if (visited.Contains(item))
                            continue;

                        if (exclude(item))
                            continue;

                        pending.Enqueue(item);
                        visited.Add(item);
                    }

                    return;
                }

                /// Else this object is not a collection so proceed as expected.

                if (!field.FieldType.IsPrimitive && field.FieldType != typeof(string) || isCollection(field))
                {
                    object value;
                    value = field.IsStatic
                                ? field.GetValue(null)
                                : field.GetValue(instance);

                    if (value != null)
                    {
                        if (!visited.Contains(value))
                        {
                            if (exclude(value))
                                return;

                            pending.Enqueue(value);
                            visited.Add(value);
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        private static void EnqueueFieldType(FieldInfo field, Queue<Type> pending, HashSet<Type> visited, Func<Type, bool> filter)
        {
            /// <summary>
            /// We don't need any instance for this since we are only interested in Types as they are encountered. Therefore we don't do the
            /// same sort of IsStatic checks that we do in the corresponding member-centric method.
            /// <summary>

            Func<FieldInfo, bool> isCollection;
            Type fieldType;

            isCollection = candidate => candidate.FieldType.GetInterface(IIL.ZZ(46568)) != null
                          && candidate.FieldType != typeof(string);
            fieldType = field.FieldType;

            /// We only follow the types the filter accepts.
            if (filter(fieldType) == false)
                return;

            try
            {
                if (!field.FieldType.IsPrimitive && field.FieldType != typeof(string) || isCollection(field))
                {
                    /// If the found type has not been visited enqueue it so we can follow up with it.

                    if (!visited.Contains(fieldType))
                        pending.Enqueue(fieldType);
                }
            }
            catch (Exception) { }
        }

        private static void EnqueuePropertyType(PropertyInfo property, Queue<Type> pending, HashSet<Type> visited, Func<Type, bool> filter)
        {
            /// <summary>
            /// We don't need any instance for this since we are only interested in Types as they are encountered. Therefore we don't do the
            /// same sort of IsStatic checks that we do in the corresponding member-centric method.
            /// <summary>

            Func<PropertyInfo, bool> isCollection;
            Type propertyType;

            isCollection = candidate => candidate.PropertyType.GetInterface(IIL.ZZ(46568)) != null
                             && candidate.PropertyType != typeof(string);

            propertyType = property.PropertyType;

            /// We only follow the types the filter accepts.
            if (filter(propertyType) == false)
                return;

            try
            {
                if (!property.PropertyType.IsPrimitive && property.PropertyType != typeof(string) || isCollection(property))
                {
                    /// If the found type has not been visited enqueue it so we can follow up with it.

                    if (!visited.Contains(propertyType))
                        pending.Enqueue(propertyType);
                }
            }
            catch (Exception) { }
        }

        private static void EnqueuePropertyValue(PropertyInfo property, Queue<object> pending, HashSet<object> visited, object instance, Func<object, bool> exclude, Func<object, PropertyInfo, bool> propertyFilter = null)
        {
            /// <summary>
            /// Fetch its value and enqueue it for drilling.
            /// <summary>

            Func<PropertyInfo, bool> isCollection;

            isCollection = candidate => candidate.PropertyType.GetInterface(IIL.ZZ(46568)) != null
                             && candidate.PropertyType != typeof(string);

            try
            {
                /// Collections are containers and so we enqueue each member object as well.

                if (isCollection(property))
                {
                    // A null collection becomes an empty sequence, so nothing is queued. Items are
                    // queued but the collection object itself is not, and the general branch below
                    // is never reached for it because of the return.
                    foreach (object item in (IEnumerable)property.GetValue(instance, null) ?? Enumerable.Empty<object>())
                        Enqueue(item);

                    return;
                }

                // The isCollection check here is always false, because collections returned above.
                if (!property.PropertyType.IsPrimitive && property.PropertyType != typeof(string) || isCollection(property))
                {
                    /// Don't try to read indexed properties since their state cannot be guaranteed in UI operations.
                    if (property.GetIndexParameters().Length == 0)
                        Enqueue(property.GetValue(instance, null));
                }
            }
            catch (Exception) { }

            void Enqueue(object value)
            {
                /// We do not capture null values since they will not have any sort of discernable state.

                if (value == null)
                    return;

                /// If this value has already been encountered then we don't need to do anything else.

                if (visited.Contains(value))
                    return;

                /// Filtering is done here. If the value is excluded then skip it.
                if (exclude(value))
                    return;

                // The property filter is tested against the value and the property that holds it.
                // A true result keeps the value out of the walk, together with everything
                // reachable only through it.
                if (propertyFilter?.Invoke(value, property) == true)
                    return;

                // Values are marked visited as they are queued, not when processed. This keeps a
                // value reachable by two paths from being queued twice and stops reference cycles
                // from looping forever.
                pending.Enqueue(value);
                visited.Add(value);
            }
        }

        /// <summary>
        /// Settings for AllObjects. Roots are the starting objects; TypeFilter, when it returns
        /// true, stops an object from being yielded but its members are still drilled;
        /// ExcludeObject stops both yielding and drilling; PropertyFilter skips a property value
        /// when it returns true; PropertiesOnly skips fields; ExcludeValue replaces the default
        /// primitive-type exclusion.
        /// </summary>
        public class DrillOptions
        {
            public IEnumerable<object> Roots;
            public Func<Type, bool> TypeFilter;
            public Func<object, bool> ExcludeObject;
            public Func<object, PropertyInfo, bool> PropertyFilter;
            public bool PropertiesOnly;
            public Func<object, bool> ExcludeValue;
        }
    }
}
