/*
 * Provides reflection helpers for inspecting and changing objects by member name. GetAllChildInfo
 * prints an object's public fields as indented text, and GetWhoUseAssemblyVersion lists the loaded
 * assemblies. GetLoop walks object graphs breadth-first, and GetByType does the same over types.
 * Both push newly found values or types into a shared queue through the CheckFields and
 * CheckProperty overloads, which also update a handled set. The property validators run
 * ValidationAttributes over the objects a walk produces. The remaining methods read, write or
 * invoke members found by name and turn enum attributes into text.
 */
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Permissions;

namespace A
{
	public static partial class ZG
	{
		/// <summary>
		/// Chooses the output style of GetAllChildInfo. With H, the indent is four spaces per layer
		/// and no line suffix is added. With E, the indent is built from two LN.H strings around
		/// layer*20 (layer 2 gives 40), and scalar and heading lines get the LN.H(46165) suffix.
		/// </summary>
		public enum UG
		{
			E,
			H
		}

		/// <summary>
		/// Options for GetLoop. GetPropertyValidErrorInfo fills only Roots, PropertiesOnly and
		/// SkipProperty.
		/// </summary>
		public class QG
		{
			/// <summary>
			/// Starting objects. GetLoop enqueues each one and marks it handled before the walk, so
			/// this must not be null.
			/// </summary>
			public IEnumerable<object> Roots;

			/// <summary>
			/// When this returns true for an object's type, that object is not yielded, but its
			/// members are still followed.
			/// </summary>
			public Func<Type, bool> SkipType;

			/// <summary>
			/// When this returns true, the object is neither yielded nor expanded, so nothing
			/// reachable only through it is visited.
			/// </summary>
			public Func<object, bool> SkipObject;

			/// <summary>
			/// Called with the candidate value and the property it came from, not with the owner;
			/// true keeps that value out of the queue.
			/// </summary>
			public Func<object, PropertyInfo, bool> SkipProperty;

			/// <summary>
			/// When true, fields are not followed; properties are followed in both cases.
			/// </summary>
			public bool PropertiesOnly;

			/// <summary>
			/// Predicate on candidate values. When it is null, IsPrimitiveObj is used, so boxed
			/// primitives are never queued.
			/// </summary>
			public Func<object, bool> SkipValue;
		}

		/// <summary>
		/// Lists the public fields of obj as indented lines and recurses into complex values.
		/// Collection items are printed under their zero-based index. filterNames only applies to
		/// the top level, because nested calls pass an empty list. A value equal to one of the
		/// objects it is nested in (a back-reference, or a static field of the value's own type)
		/// is named but not entered again.
		/// </summary>
		public static string GetAllChildInfo(object obj, IEnumerable<string> filterNames, UG mode, int nestLayer = 0, bool newLineForHasMember = true, bool toExcel = false, HashSet<object> path = null)
		{
			// path is shared by every nested call and holds only the objects currently being
			// printed, so Add failing means obj is one of its own ancestors; the caller has
			// already printed the field's heading.
			path = path ?? new HashSet<object>();
			if (!path.Add(obj))
			{
				return "";
			}
			// In mode H, layer 3 gives 12 spaces.
			string Indent(int layer)
			{
				if (mode != UG.E)
				{
					return new string(' ', layer * 4);
				}
				return LN.H(47075) + (layer * 20).ToString() + LN.H(47122);
			}

			Func<FieldInfo, bool> arg = IsCollectionField;
			Func<Type, bool> arg2 = IsSimpleType;
			OV oV = new OV();
			// GetFields without flags returns public instance and public static fields.
			FieldInfo[] fields = obj.GetType().GetFields();
			// filterNames is matched against the field's code name, not its DisplayAttribute name,
			// with the default case-sensitive string comparison.
			foreach (FieldInfo fieldInfo in fields.Where(f => !filterNames.Contains(f.Name)))
			{
				object value = fieldInfo.GetValue(obj);
				string text = fieldInfo.GetCustomAttribute<DisplayAttribute>()?.Name ?? fieldInfo.Name;
				// Scalar fields take one line, built from the LN.H(46121) format with the indent,
				// the label and the value.
				if (arg2(fieldInfo.FieldType))
				{
					string text2 = string.Format(LN.H(46121), Indent(nestLayer), text, value);
					long result;
					// For a value whose text parses as a long, such as 42, another piece is
					// appended from the LN.H(46144) format with 42; the null check keeps ToString
					// from being called on null.
					if (toExcel && value != null && long.TryParse(value.ToString(), out result))
					{
						text2 += string.Format(LN.H(46144), result);
					}
					text2 = ((mode == UG.H) ? text2 : (text2 + LN.H(46165)));
					oV.J(text2);
					continue;
				}
				// Non-scalar fields get a heading line, and their content follows one or two
				// layers deeper.
				string text3 = Indent(nestLayer) + text;
				text3 = ((mode == UG.H) ? text3 : (text3 + LN.H(46165)));
				// Nested calls always pass true, so only the top level can drop the blank line
				// before headings.
				if (newLineForHasMember)
				{
					oV.J(Environment.NewLine + text3);
				}
				else
				{
					oV.J(text3);
				}
				// The field is read again here, so a collection held in the field is enumerated
				// from the current value.
				if (arg(fieldInfo))
				{
					IEnumerable enumerable = (IEnumerable)fieldInfo.GetValue(obj);
					int num = 0;
					// A null collection prints its heading and nothing else. Each item gets an
					// index line at layer+1 and its content at layer+2.
					foreach (object current in enumerable ?? Enumerable.Empty<IEnumerable>())
					{
						oV.J(string.Format(LN.H(46174), Indent(nestLayer + 1), num));
						if (arg2(current.GetType()))
						{
							// Occurrences of LN.H(46191) are removed from a scalar item's text
							// before it is indented.
							string text4 = current.ToString().Replace(LN.H(46191), "");
							string text5 = Indent(nestLayer + 2) + text4;
							if (toExcel && long.TryParse(current.ToString(), out var result2))
							{
								text5 += string.Format(LN.H(46144), result2);
							}
							oV.J(text5);
						}
						else
						{
							// toExcel is not passed on, so nested levels use its default of false.
							oV.T(GetAllChildInfo(current, Enumerable.Empty<string>(), mode, nestLayer + 2, newLineForHasMember: true, path: path));
						}
						num++;
					}
					// Adds an empty entry after the items to close the collection's block.
					oV.J();
				}
				else if (value != null)
				{
					// A non-null object one layer deeper; a null value leaves just the heading.
					oV.T(GetAllChildInfo(value, Enumerable.Empty<string>(), mode, nestLayer + 1, newLineForHasMember: true, path: path));
				}
			}
			// Removing obj once its fields are done keeps path limited to ancestors. An object
			// reached through two sibling fields is therefore printed twice, while a cycle is
			// still cut.
			path.Remove(obj);
			return oV.ToString();
		}

		/// <summary>
		/// For each loaded assembly, taken in order of full name (Array.Sort with the default
		/// string comparer), writes its simple name, version, informational version, code base and
		/// public key token.
		/// </summary>
		public static string GetWhoUseAssemblyVersion()
		{
			OV oV = new OV();
			FO<string, Assembly> fO = new FO<string, Assembly>();
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			foreach (Assembly assembly in assemblies)
			{
				fO[assembly.FullName] = assembly;
			}
			string[] array = new string[fO.Keys.Count];
			fO.Keys.CopyTo(array, 0);
			Array.Sort(array);
			string[] array2 = array;
			foreach (string key in array2)
			{
				Assembly assembly2 = fO[key];
				oV.J(assembly2.GetName().Name);
				oV.J(LN.H(46194) + assembly2.GetName().Version?.ToString());
				object[] customAttributes = assembly2.GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), inherit: false);
				oV.J(LN.H(46219));
				// Only the first AssemblyInformationalVersionAttribute is used. Without one,
				// CheckNullObj("") gives the LN.H(4969) text.
				if (customAttributes.Length >= 1)
				{
					oV.J(CheckNullObj(((AssemblyInformationalVersionAttribute)customAttributes[0]).InformationalVersion));
				}
				else
				{
					oV.J(CheckNullObj(""));
				}
				oV.J(LN.H(46254) + CheckNullObj(assembly2.GetName().CodeBase));
				// A null token becomes the same LN.H(3590) text that CheckNullObj uses for null.
				oV.J(LN.H(46281) + GetPublicKeyToken(assembly2.GetName().GetPublicKeyToken()));
			}
			return oV.ToString();
		}

		/// <summary>
		/// GetMember without flags searches public instance and static members of every kind, and
		/// only the first match counts. A nested type or an event with that name gives null, as
		/// does an unknown name.
		/// </summary>
		public static Type GetPropertyTypeSafety(object obj, string propertyName)
		{
			MemberInfo[] member2 = obj.GetType().GetMember(propertyName);
			if (member2 == null || member2.Length == 0)
			{
				return null;
			}
			if (member2[0] is PropertyInfo propertyInfo)
			{
				return propertyInfo.PropertyType;
			}
			FieldInfo fieldInfo = member2[0] as FieldInfo;
			if (fieldInfo != null)
			{
				return fieldInfo.FieldType;
			}
			MethodInfo methodInfo = member2[0] as MethodInfo;
			if (methodInfo != null)
			{
				return methodInfo.ReturnType;
			}
			return null;
		}

		/// <summary>
		/// Because this is an iterator, the ArgumentException for two nulls is raised only when
		/// enumeration starts. When assignableTypeFilter is given, it replaces obj's type and obj
		/// is not read.
		/// </summary>
		public static IEnumerable<MemberInfo> GetMembersInfo(object obj, Type assignableTypeFilter = null)
		{
			if (obj == null && assignableTypeFilter == null)
			{
				throw new ArgumentException(LN.H(47167));
			}
			Type type = assignableTypeFilter ?? obj.GetType();
			BindingFlags bindingAttr = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
			// Keeps public fields and properties that IsDelegateMember accepts, plus every public
			// event.
			foreach (MemberInfo memberInfo in type.GetMembers(bindingAttr).Where(IsDelegateMember))
			{
				yield return memberInfo;
			}
		}

		/// <summary>
		/// Walks types breadth-first from each object's runtime type and maps each visited type to
		/// its chosen public members. Only field and property types that pass IsOwnNamespace are
		/// followed.
		/// </summary>
		public static Dictionary<Type, List<MemberInfo>> GetByType(IEnumerable<object> objs, Func<Type, bool> filter = null)
		{
			Func<Type, bool> func = IsOwnNamespace;
			Dictionary<Type, List<MemberInfo>> dictionary = new Dictionary<Type, List<MemberInfo>>();
			HashSet<Type> hashSet = new HashSet<Type>();
			// A type can be queued more than once, because it enters hashSet only after its
			// members are scanned; hashSet2 keeps its members from being listed twice.
			HashSet<MemberInfo> hashSet2 = new HashSet<MemberInfo>();
			Queue<Type> queue = new Queue<Type>();
			foreach (object obj in objs)
			{
				queue.Enqueue(obj.GetType());
			}
			while (queue.Count > 0)
			{
				Type type = queue.Dequeue();
				MemberInfo[] members = type.GetMembers();
				foreach (MemberInfo memberInfo in members)
				{
					bool flag = false;
					bool flag2 = false;
					// For members that are neither fields nor properties, type2 stays the
					// reflection object's own type, and that is what filter receives.
					Type type2 = memberInfo.GetType();
					if (memberInfo.MemberType == MemberTypes.Field)
					{
						flag2 = true;
						type2 = ((FieldInfo)memberInfo).FieldType;
					}
					else if (memberInfo.MemberType == MemberTypes.Property)
					{
						flag = true;
						type2 = ((PropertyInfo)memberInfo).PropertyType;
					}
					// A member is kept when there is no filter or when filter returns false for
					// its type; with t => t == typeof(string), every member except string-typed
					// ones is kept.
					if ((filter != null && !filter(type2)) || filter == null)
					{
						if (hashSet2.Add(memberInfo))
						{
							if (!dictionary.ContainsKey(type))
							{
								dictionary[type] = new List<MemberInfo>();
							}
							dictionary[type].Add(memberInfo);
						}
					}
					if (flag2)
					{
						CheckFields((FieldInfo)memberInfo, queue, hashSet, func);
					}
					else if (flag)
					{
						CheckProperty((PropertyInfo)memberInfo, queue, hashSet, func);
					}
				}
				hashSet.Add(type);
			}
			return dictionary;
		}

		/// <summary>
		/// Takes each public instance member of obj, looks up its type by name through
		/// GetPropertyType (which gives null for methods and events), and yields the member's value
		/// when QB.KA accepts that type with T. Nothing runs until enumeration starts.
		/// </summary>
		public static IEnumerable<T> GetAllObj<T>(object obj)
		{
			if (obj == null)
			{
				yield break;
			}
			MemberInfo[] members = obj.GetType().GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetField | BindingFlags.GetProperty);
			foreach (MemberInfo memberInfo in members)
			{
				if (QB.KA(GetPropertyType(obj, memberInfo.Name), typeof(T)))
				{
					yield return (T)GetMemberValue(memberInfo, obj);
				}
			}
		}

		/// <summary>
		/// Validates obj and every object reachable from it through properties, with fields not
		/// followed. skipFunc is used twice: during the walk it receives the candidate value, and
		/// during validation it receives the owning object.
		/// </summary>
		public static Dictionary<object, List<PropertyInfo>> GetPropertyValidErrorInfo(object obj, Func<object, PropertyInfo, bool> skipFunc = null, params Type[] validationTypes)
		{
			QG qG = new QG();
			qG.Roots = new object[1]
			{
				obj
			};
			qG.PropertiesOnly = true;
			qG.SkipProperty = skipFunc;
			// ToArray finishes the walk before any getter is called for validation.
			return Object_GetPropertyValidErrorInfo(GetLoop(qG).ToArray(), skipFunc, validationTypes);
		}

		/// <summary>
		/// Validates only the given objects; no walk is made.
		/// </summary>
		public static Dictionary<object, List<PropertyInfo>> GetPropertyValidErrorInfo(IEnumerable<object> objs, Func<object, PropertyInfo, bool> skipFunc = null, params Type[] validationTypes)
		{
			return Object_GetPropertyValidErrorInfo(objs, skipFunc, validationTypes);
		}

		/// <summary>
		/// Breadth-first traversal that yields objects. An object is marked handled when it is
		/// queued, so it is queued only once. Because HashSet uses Equals and GetHashCode, objects
		/// that compare equal are treated as one.
		/// </summary>
		public static IEnumerable<object> GetLoop(QG reflectionParams)
		{
			Func<object, bool> skipFunc = reflectionParams.SkipValue ?? new Func<object, bool>(IsPrimitiveObj);
			HashSet<object> handled = new HashSet<object>();
			Queue<object> loopObj = new Queue<object>();
			foreach (object item in reflectionParams.Roots)
			{
				loopObj.Enqueue(item);
				handled.Add(item);
			}
			while (loopObj.Count > 0)
			{
				object current = loopObj.Dequeue();
				// SkipObject stops both the yield and the expansion of current.
				if (current == null || (reflectionParams.SkipObject?.Invoke(current) ?? false))
				{
					continue;
				}
				Type type = current.GetType();
				MemberInfo[] members = type.GetMembers();
				Func<Type, bool> skipType = reflectionParams.SkipType;
				// Objects whose type has no public members are not yielded, but the loop below
				// still runs.
				if (!((skipType != null && skipType(type)) || members.Length == 0))
				{
					yield return current;
				}
				foreach (MemberInfo memberInfo in members)
				{
					if (!reflectionParams.PropertiesOnly && memberInfo.MemberType == MemberTypes.Field)
					{
						CheckFields((FieldInfo)memberInfo, loopObj, handled, current, skipFunc);
					}
					if (memberInfo.MemberType == MemberTypes.Property)
					{
						CheckProperty((PropertyInfo)memberInfo, loopObj, handled, current, skipFunc, reflectionParams.SkipProperty);
					}
				}
			}
		}

		/// <summary>
		/// Without a DefaultValueAttribute, the property is left unchanged. Otherwise the
		/// attribute's value is set as is, and SetValue throws when its type does not fit the
		/// property.
		/// </summary>
		public static void ResetPropertyToDefaultValue(object itemObj, PropertyInfo itemPropertyInfo)
		{
			DefaultValueAttribute customAttribute = itemPropertyInfo.GetCustomAttribute<DefaultValueAttribute>();
			if (customAttribute != null)
			{
				itemPropertyInfo.SetValue(itemObj, customAttribute.Value);
			}
		}

		/// <summary>
		/// Returns null both when the attribute is missing and when its value is null.
		/// </summary>
		public static object GetPropertyDefaultValue(PropertyInfo itemPropertyInfo)
		{
			DefaultValueAttribute customAttribute = itemPropertyInfo.GetCustomAttribute<DefaultValueAttribute>();
			if (customAttribute == null)
			{
				return null;
			}
			return customAttribute.Value;
		}

		/// <summary>
		/// cache is expected to come from GetByType. The Dictionary indexer throws
		/// KeyNotFoundException for an object whose type is not a key. Only fields and properties
		/// are read, and null values, including reads that failed, are skipped.
		/// </summary>
		public static IEnumerable<object> SearchDataType(Dictionary<Type, List<MemberInfo>> cache, IEnumerable<object> objs)
		{
			foreach (object obj in objs)
			{
				foreach (MemberInfo memberInfo in cache[obj.GetType()])
				{
					object value = null;
					if (memberInfo.MemberType == MemberTypes.Field)
					{
						value = GetMemberValue((FieldInfo)memberInfo, obj);
					}
					if (memberInfo.MemberType == MemberTypes.Property)
					{
						value = GetMemberValue((PropertyInfo)memberInfo, obj);
					}
					if (value != null)
					{
						yield return value;
					}
				}
			}
		}

		public static object GetMemberValue(MemberInfo info, object obj)
		{
			if (info.MemberType == MemberTypes.Field)
			{
				return GetMemberValue((FieldInfo)info, obj);
			}
			if (info.MemberType == MemberTypes.Property)
			{
				return GetMemberValue((PropertyInfo)info, obj);
			}
			return null;
		}

		/// <summary>
		/// Every exception is swallowed, so null can mean a null value or a failed read. An
		/// instance field read with a null obj fails and therefore gives null.
		/// </summary>
		public static object GetMemberValue(FieldInfo info, object obj = null)
		{
			try
			{
				if (info.IsStatic || obj == null)
				{
					return info.GetValue(null);
				}
				return info.GetValue(obj);
			}
			catch (Exception)
			{
			}
			return null;
		}

		/// <summary>
		/// Indexed properties give null. Exceptions from the getter are swallowed, and a null obj
		/// works for static properties.
		/// </summary>
		public static object GetMemberValue(PropertyInfo info, object obj = null)
		{
			try
			{
				if (info.GetIndexParameters().Length == 0)
				{
					return info.GetValue(obj, null);
				}
			}
			catch (Exception)
			{
			}
			return null;
		}

		/// <summary>
		/// Finds instance methods only, public or not; static methods are not found. Overloads with
		/// the same name make GetMethod throw AmbiguousMatchException.
		/// </summary>
		public static MethodInfo GetMethod(object obj, string name)
		{
			return obj.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		}

		/// <summary>
		/// Includes non-public instance fields and properties, but not static ones; the first match
		/// wins.
		/// </summary>
		public static MemberInfo GetMember(object obj, string name)
		{
			MemberInfo[] member = obj.GetType().GetMember(name, MemberTypes.Field | MemberTypes.Property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (member == null || member.Length == 0)
			{
				return null;
			}
			return member[0];
		}

		public static FieldInfo GetField(object obj, string name)
		{
			return obj.GetType().GetField(name);
		}

		public static PropertyInfo GetProperty(object obj, string name)
		{
			return obj.GetType().GetProperty(name);
		}

		/// <summary>
		/// A property takes precedence over a field of the same name. Both lookups see only public
		/// members.
		/// </summary>
		public static Type GetPropertyType(object obj, string name)
		{
			PropertyInfo property = GetProperty(obj, name);
			if (property != null)
			{
				return property.PropertyType;
			}
			FieldInfo field = GetField(obj, name);
			if (field != null)
			{
				return field.FieldType;
			}
			return null;
		}

		public static bool IsEnumHasFlag(Type type)
		{
			return IsDefinedAttribute(type, typeof(FlagsAttribute));
		}

		public static bool IsDefinedAttribute(Type type, Type attr)
		{
			return type.IsDefined(attr, inherit: true);
		}

		/// <summary>
		/// Uses GetMember, so non-public instance members count but static ones do not.
		/// </summary>
		public static bool IsDefinedPropertyWithAttr(object obj, string propertyName, Type attrType)
		{
			MemberInfo member = GetMember(obj, propertyName);
			if (member != null)
			{
				return Attribute.IsDefined(member, attrType);
			}
			return false;
		}

		public static T GetTypeAttribute<T>(object obj) where T : Attribute
		{
			// Only enum values are looked up, by the first field declared with the value (an alias
			// can print as a later one). A combination of flags has no such field, so it yields default(T).
			if (obj?.GetType().IsEnum ?? false)
			{
				FieldInfo fieldInfo = obj.GetType().GetFields().FirstOrDefault(f => f.IsLiteral && f.GetValue(null).Equals(obj));
				if (fieldInfo != null)
				{
					// GetCustomAttributes<T> also returns subclasses of T; this filter keeps only
					// attributes whose type is exactly T.
					return fieldInfo.GetCustomAttributes<T>().Where(attr => attr.GetType() == typeof(T)).FirstOrDefault();
				}
			}
			return default(T);
		}

		/// <summary>
		/// For properties, a failed BU.Q conversion is ignored and the original val is set. For
		/// fields, a failed conversion propagates before anything is written.
		/// </summary>
		public static void SetMemberValue(object obj, string name, object val)
		{
			MemberInfo member = GetMember(obj, name);
			if (member == null)
			{
				// An unknown name throws IO with the object's type and the name as arguments.
				throw new IO(LN.H(46324), new object[] { obj.GetType(), name });
			}
			if (member is PropertyInfo propertyInfo)
			{
				try
				{
					val = BU.Q(val, propertyInfo.PropertyType);
				}
				catch
				{
				}
				propertyInfo.SetValue(obj, val, null);
				return;
			}
			if (!(member is FieldInfo fieldInfo))
			{
				throw new Exception(LN.H(46397));
			}
			val = BU.Q(val, fieldInfo.FieldType);
			fieldInfo.SetValue(obj, val);
		}

		/// <summary>
		/// Unlike the MemberInfo overloads, this overload lets reflection exceptions propagate, and
		/// it passes the value through BU.Q with the member's type.
		/// </summary>
		public static object GetMemberValue(object obj, string name)
		{
			MemberInfo member = GetMember(obj, name);
			if (member == null)
			{
				throw new IO(LN.H(46324), new object[] { obj.GetType(), name });
			}
			if (member is PropertyInfo propertyInfo)
			{
				return BU.Q(propertyInfo.GetValue(obj, null), propertyInfo.PropertyType);
			}
			if (!(member is FieldInfo fieldInfo))
			{
				throw new Exception(LN.H(46397));
			}
			return BU.Q(fieldInfo.GetValue(obj), fieldInfo.FieldType);
		}

		public static T GetMemberValue<T>(object obj, string name)
		{
			object memberValue = GetMemberValue(obj, name);
			if (memberValue == null)
			{
				return default(T);
			}
			// Unboxing requires the exact type: a boxed int read as GetMemberValue<long> throws
			// InvalidCastException.
			return (T)memberValue;
		}

		/// <summary>
		/// Exceptions thrown by the invoked method arrive wrapped in TargetInvocationException, as
		/// MethodInfo.Invoke wraps them.
		/// </summary>
		public static object InvokeFunction(object obj, string name, params object[] parameters)
		{
			MethodInfo method = GetMethod(obj, name);
			if (method == null)
			{
				throw new IO(LN.H(46470), new object[] { obj.GetType(), name });
			}
			return method.Invoke(obj, parameters);
		}

		/// <summary>
		/// Collects public fields declared directly on type, so inherited fields are left out,
		/// except the one named LN.H(46543). Each field is added wrapped in a one-element array.
		/// </summary>
		public static PelsaRel<MemberInfo> GetFiledsMemberList(Type type)
		{
			PelsaRel<MemberInfo> list = new PelsaRel<MemberInfo>();
			MemberInfo[] members = type.GetMembers();
			foreach (MemberInfo memberInfo in members)
			{
				if (memberInfo.MemberType == MemberTypes.Field && !(memberInfo.DeclaringType != type) && !(memberInfo.Name == LN.H(46543)))
				{
					list.Add(new MemberInfo[] { memberInfo });
				}
			}
			return list;
		}

		/// <summary>
		/// Names are right-aligned to the longest one: with Id and Count, Id becomes three spaces
		/// followed by Id. A null or empty name adds an empty entry. An unknown name throws through
		/// GetMemberValue, and a null value prints as empty.
		/// </summary>
		public static string Info(string title, object obj, params string[] names)
		{
			OV oV = new OV();
			int num = 0;
			foreach (string text in names)
			{
				if (text?.Length > num)
				{
					num = text.Length;
				}
			}
			foreach (string text2 in names)
			{
				if (string.IsNullOrEmpty(text2))
				{
					oV.J();
				}
				else
				{
					oV.J(text2.PadLeft(num) + LN.H(14099) + GetMemberValue(obj, text2)?.ToString());
				}
			}
			return oV.ToString();
		}

		/// <summary>
		/// With no names, every public instance field and property is listed.
		/// </summary>
		public static string Info(object obj, params string[] names)
		{
			if (names.Length != 0)
			{
				return Info("", obj, names);
			}
			return Info("", obj);
		}

		/// <summary>
		/// Names are collected in the order GetMembers returns them. Each name is then resolved
		/// again by GetMember, where the first field or property with that name wins.
		/// </summary>
		public static string Info(string title, object obj)
		{
			UZ uZ = new UZ();
			MemberInfo[] members = obj.GetType().GetMembers(BindingFlags.Instance | BindingFlags.Public);
			foreach (MemberInfo memberInfo in members)
			{
				if (memberInfo.MemberType == MemberTypes.Field || memberInfo.MemberType == MemberTypes.Property)
				{
					uZ.Add(new string[] { memberInfo.Name });
				}
			}
			return Info(title, obj, uZ.ToArray());
		}

		public static bool IsNumericType(Type type)
		{
			return QB.EA(type);
		}

		public static IEnumerable<T> GetAttributes<T>(MemberInfo propertyInfo) where T : Attribute
		{
			return propertyInfo.GetCustomAttributes<T>();
		}

		public static IEnumerable<T> GetPropertyAttributes<T>(object obj, string name) where T : Attribute
		{
			MemberInfo member = GetMember(obj, name);
			if (member != null)
			{
				return GetAttributes<T>(member);
			}
			// An unknown name gives an empty sequence, not null.
			return Enumerable.Empty<T>();
		}

		/// <summary>
		/// Returns null when obj is not an enum value or the field carries no attribute of exactly
		/// type T.
		/// </summary>
		public static string GetTypeAttributeText<T>(object obj) where T : XM
		{
			XM xM = GetTypeAttribute<T>(obj);
			if (xM == null)
			{
				return null;
			}
			return xM.Text;
		}

		/// <summary>
		/// GetTooltip, GetTypeAttributeLabel, GetEnglishLanguge and GetText differ only in the
		/// attribute type they pass to GetTypeAttributeText.
		/// </summary>
		public static string GetTooltip(this object self)
		{
			return GetTypeAttributeText<KT>(self);
		}

		public static string GetTypeAttributeLabel(this object self)
		{
			return GetTypeAttributeText<AT>(self);
		}

		public static string GetEnglishLanguge(this object self)
		{
			return GetTypeAttributeText<HT>(self);
		}

		public static string GetText(this object self)
		{
			return GetTypeAttributeText<XM>(self);
		}

		/// <summary>
		/// Null gives an empty string. A TK value other than E, H or K, or null or whitespace text,
		/// falls back to obj.ToString().
		/// </summary>
		public static string ToText(TK textType, object obj)
		{
			if (obj == null)
			{
				return "";
			}
			string text = null;
			try
			{
				switch (textType)
				{
				case TK.E:
					text = GetText(obj);
					break;
				case TK.H:
					text = GetTooltip(obj);
					break;
				case TK.K:
					text = GetTypeAttributeLabel(obj);
					break;
				}
			}
			catch (AmbiguousMatchException)
			{
				// The AmbiguousMatchException is replaced by a plain Exception carrying the
				// LN.H(46558) message.
				throw new Exception(LN.H(46558));
			}
			if (string.IsNullOrWhiteSpace(text))
			{
				text = obj.ToString();
			}
			return text;
		}

		/// <summary>
		/// Returns true only when the delegate has a target whose class carries
		/// CompilerGeneratedAttribute; delegates to static methods have a null Target and give
		/// false.
		/// </summary>
		public static bool IsMemberClosure(Delegate source)
		{
			if (source.Target != null)
			{
				return Attribute.IsDefined(source.Target.GetType(), typeof(CompilerGeneratedAttribute));
			}
			return false;
		}

		public static object GetMemberClosureCurrentObj(Delegate source)
		{
			if (!IsMemberClosure(source))
			{
				return null;
			}
			try
			{
				// Reads the member named by LN.H(46938) on the closure object and returns the
				// target of the delegate it holds. A missing member, or a value that is not a
				// delegate, ends in the catch and gives null.
				return (GetMemberValue(source.Target, LN.H(46938)) as Delegate).Target;
			}
			catch
			{
				return null;
			}
		}

		public static T CreateInstance<T>(params object[] parameters)
		{
			// The runtime types of the arguments select a public constructor, so every argument
			// must be non-null. Select runs lazily, at ToArray.
			IEnumerable<Type> values = parameters.Select(p => p.GetType());
			Type type = typeof(T);
			ConstructorInfo constructor = type.GetConstructor(values.ToArray());
			if (constructor == null)
			{
				throw new Exception(LN.H(46951) + type.ToString() + LN.H(47002));
			}
			return (T)constructor.Invoke(parameters);
		}

		/// <summary>
		/// Null gives LN.H(3590), an empty string gives LN.H(4969), and any other value gives its
		/// ToString().
		/// </summary>
		private static string CheckNullObj(object obj)
		{
			string result = null;
			if (obj == null)
			{
				return LN.H(3590);
			}
			result = obj.ToString();
			if (result == "")
			{
				result = LN.H(4969);
			}
			return result;
		}

		private static string GetPublicKeyToken(byte[] b)
		{
			if (b == null)
			{
				return LN.H(3590);
			}
			// The token bytes are formatted through StrongNamePublicKeyBlob.ToString.
			return new StrongNamePublicKeyBlob(b).ToString();
		}

		/// <summary>
		/// Checks every public property of every object against each type in validationTypes.
		/// Objects with no failing property are absent from the result, and a property that fails
		/// under two types is listed twice. With no validationTypes, the result is empty. Getter
		/// exceptions are not caught.
		/// </summary>
		private static Dictionary<object, List<PropertyInfo>> Object_GetPropertyValidErrorInfo(IEnumerable<object> objs, Func<object, PropertyInfo, bool> skipFunc = null, params Type[] validationTypes)
		{
			Dictionary<object, List<PropertyInfo>> dictionary = new Dictionary<object, List<PropertyInfo>>();
			foreach (object item in objs)
			{
				Type type = item.GetType();
				PropertyInfo[] properties = type.GetProperties();
				foreach (PropertyInfo propertyInfo in properties)
				{
					if (skipFunc != null && skipFunc(item, propertyInfo))
					{
						continue;
					}
					foreach (Type type2 in validationTypes)
					{
						// GetCustomAttribute with a type throws AmbiguousMatchException when the
						// property has more than one matching attribute.
						if (propertyInfo.GetCustomAttribute(type2) is ValidationAttribute validationAttribute && !validationAttribute.IsValid(propertyInfo.GetValue(item)))
						{
							if (!dictionary.ContainsKey(item))
							{
								dictionary[item] = new List<PropertyInfo>();
							}
							dictionary[item].Add(propertyInfo);
						}
					}
				}
			}
			return dictionary;
		}

		/// <summary>
		/// Type-walk helper. Primitives and strings fail the collection test, so they are never
		/// queued; a collection field queues the collection type itself, not its element type. The
		/// handled set is only read here, because GetByType marks a type after scanning it.
		/// </summary>
		private static void CheckFields(FieldInfo nextInfo, Queue<Type> allType, HashSet<Type> handled, Func<Type, bool> filter)
		{
			Type fieldType = nextInfo.FieldType;
			Func<FieldInfo, bool> func = IsCollectionField;
			if (!filter(fieldType))
			{
				return;
			}
			try
			{
				if ((nextInfo.FieldType.IsPrimitive || nextInfo.FieldType == typeof(string)) && !func(nextInfo))
				{
					return;
				}
				if (!handled.Contains(fieldType))
				{
					allType.Enqueue(fieldType);
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Object-walk helper. Items of a collection field, or the value of any other
		/// non-primitive, non-string field, are queued and marked handled together. Static fields
		/// are read without an instance. Any exception is swallowed, so one failing field does not
		/// stop the walk.
		/// </summary>
		private static void CheckFields(FieldInfo nextInfo, Queue<object> loopObj, HashSet<object> handled, object currObj, Func<object, bool> skipFunc)
		{
			Func<FieldInfo, bool> func = IsCollectionField;
			try
			{
				if (func(nextInfo))
				{
					IEnumerable enumerable;
					if (nextInfo.IsStatic)
					{
						enumerable = (IEnumerable)nextInfo.GetValue(null);
					}
					else
					{
						enumerable = (IEnumerable)nextInfo.GetValue(currObj);
					}
					if (enumerable == null)
					{
						return;
					}
					foreach (object item in enumerable)
					{
						object obj = item;
						if (obj != null && !handled.Contains(obj) && !skipFunc(obj))
						{
							loopObj.Enqueue(obj);
							handled.Add(obj);
						}
					}
				}
				else if ((!nextInfo.FieldType.IsPrimitive && nextInfo.FieldType != typeof(string)) || func(nextInfo))
				{
					object obj2;
					if (nextInfo.IsStatic)
					{
						obj2 = nextInfo.GetValue(null);
					}
					else
					{
						obj2 = nextInfo.GetValue(currObj);
					}
					if (obj2 != null && !handled.Contains(obj2) && !skipFunc(obj2))
					{
						loopObj.Enqueue(obj2);
						handled.Add(obj2);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Same rules as the type-walk CheckFields, applied to a property's type.
		/// </summary>
		private static void CheckProperty(PropertyInfo nextInfo, Queue<Type> allType, HashSet<Type> handled, Func<Type, bool> filter)
		{
			Type propertyType = nextInfo.PropertyType;
			Func<PropertyInfo, bool> func = IsCollectionProperty;
			if (!filter(propertyType))
			{
				return;
			}
			try
			{
				if ((nextInfo.PropertyType.IsPrimitive || nextInfo.PropertyType == typeof(string)) && !func(nextInfo))
				{
					return;
				}
				if (!handled.Contains(propertyType))
				{
					allType.Enqueue(propertyType);
				}
			}
			catch (Exception)
			{
			}
		}

		private static void CheckProperty(PropertyInfo nextInfo, Queue<object> loopObj, HashSet<object> handled, object currObj, Func<object, bool> skipFunc, Func<object, PropertyInfo, bool> shouldBeSkipped = null)
		{
			// shouldBeSkipped is checked last and only stops a value when it returns true; a null
			// predicate lets every value through.
			void CheckValue(object value)
			{
				if (value != null && !handled.Contains(value) && !skipFunc(value) && shouldBeSkipped?.Invoke(value, nextInfo) != true)
				{
					loopObj.Enqueue(value);
					handled.Add(value);
				}
			}

			Func<PropertyInfo, bool> func = IsCollectionProperty;
			try
			{
				if (func(nextInfo))
				{
					IEnumerable enumerable = (IEnumerable)nextInfo.GetValue(currObj, null);
					foreach (object item in enumerable ?? Enumerable.Empty<IEnumerable>())
					{
						CheckValue(item);
					}
				}
				else if ((!nextInfo.PropertyType.IsPrimitive && nextInfo.PropertyType != typeof(string)) || func(nextInfo))
				{
					// Indexed properties are not read for a single value.
					if (nextInfo.GetIndexParameters().Length == 0)
					{
						CheckValue(nextInfo.GetValue(currObj, null));
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// The type must implement the interface named by LN.H(47131), and string is excluded
		/// explicitly.
		/// </summary>
		private static bool IsCollectionField(FieldInfo f)
		{
			if (f.FieldType.GetInterface(LN.H(47131)) != null)
			{
				return f.FieldType != typeof(string);
			}
			return false;
		}

		private static bool IsCollectionProperty(PropertyInfo p)
		{
			if (p.PropertyType.GetInterface(LN.H(47131)) != null)
			{
				return p.PropertyType != typeof(string);
			}
			return false;
		}

		/// <summary>
		/// Counts as simple when YV.K accepts the type, when it is an enum, string, DateTime, or
		/// when it is any Nullable&lt;T&gt;, whatever T is.
		/// </summary>
		private static bool IsSimpleType(Type type)
		{
			if (!YV.K(type))
			{
				if (!type.IsEnum && !(type == typeof(string)))
				{
					if (Nullable.GetUnderlyingType(type) == null)
					{
						return type == typeof(DateTime);
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Events always count. Fields and properties count when QB.KA accepts their type together
		/// with Delegate.
		/// </summary>
		private static bool IsDelegateMember(MemberInfo member)
		{
			MemberTypes memberType = member.MemberType;
			bool result = false;
			if (memberType == MemberTypes.Field)
			{
				result = QB.KA(((FieldInfo)member).FieldType, typeof(Delegate));
			}
			else if (memberType == MemberTypes.Property)
			{
				result = QB.KA(((PropertyInfo)member).PropertyType, typeof(Delegate));
			}
			else if (memberType == MemberTypes.Event)
			{
				result = true;
			}
			return result;
		}

		private static bool IsOwnNamespace(Type type)
		{
			// The namespace is lowercased first, so the LN.H(47154) text is matched without regard
			// to the case of the namespace.
			if (type.Namespace.ToLower().Contains(LN.H(47154)))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Only runtime primitive types such as int, bool or double qualify. Decimal, string and
		/// DateTime are not primitive, so the default skip in GetLoop lets them through.
		/// </summary>
		private static bool IsPrimitiveObj(object obj)
		{
			if (!obj.GetType().IsPrimitive)
			{
				return false;
			}
			return true;
		}
	}
}
