/*
 * Finds the XML documentation comment for a reflected type or member by reading the .xml file that
 * sits next to the assembly, or in the runtime directory, under the same file name. The
 * constructor first swaps a property or event accessor for its owning property or event, then
 * builds an XPath query in documentation-ID form (T:, M:, P:, F:, E:) and selects the matching
 * member element. It then exposes that element's summary, param, exception and other child
 * elements. Loaded documents are cached per assembly full name, and accessor-to-owner maps are
 * cached per declaring type, both in static Hashtables guarded by locks. When nothing is found,
 * every property points at an empty XmlDocument instead of null.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Xml;

namespace Free.Misc
{
	/// <summary>
	/// Code Comment Library trick from
	///		.NET Framework using XSLT - Private/Reflection Information of .NET Library
	///		http://msdn.microsoft.com/library/en-us/dnnetfram/html/frlib.asp#frlib_sample_appa 
	///		http://msdn.microsoft.com/visualc/using/whitepapers/comment_whitepaper.aspx
	/// </summary>
	public class CodeCommentLibrary
	{
		#region .ctor / CodeCommentLibrary etc.
		/// <summary>
		/// Maps Assembly.FullName to its loaded XmlDocument; entries are never removed, and an
		/// assembly without an .xml file is not stored, so its lookup repeats each time.
		/// </summary>
		static Hashtable doc_cache = new Hashtable();
		/// <summary>
		/// Maps a declaring Type to a Hashtable from accessor MethodInfo to the PropertyInfo or
		/// EventInfo that owns it.
		/// </summary>
		static Hashtable method_declaring_type_events_cache = new Hashtable();
		/// <summary>
		/// Static and non-public members are included so that private or static property and event
		/// accessors are also mapped.
		/// </summary>
		static BindingFlags reflection_flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		
		/// <summary>
		/// Retrieves the code comments for the specified MemberInfo.
		/// </summary>
		/// <param name="mi">A MemberInfo that representing program element for which to retrieve code comment library.</param>
		public CodeCommentLibrary(MemberInfo mi)
		{
    		if(mi == null)
			{
				throw new ArgumentNullException("mi","Could not created CCL, parameter MemberInfo should not be null");
			}
			// special name 
			if(mi is MethodInfo)
			{
				// An accessor such as get_Summary is documented under its property (P:) or event
				// (E:), not as a method, so the owning member is looked up instead.
				MemberInfo declaring_event_of_method = get_attached_event((MethodInfo)mi);
				if(declaring_event_of_method != null)
				{
					mi = declaring_event_of_method;
				}
			}
			// Null when the assembly has no .xml file, the member kind is not handled, or no
			// member element has the computed name.
			doc = get_comment_library(mi);
			if(doc != null)
			{
				// SelectSingleNode takes only the first matching child, so each single-node
				// property is null when the member element lacks that child.
				summary = doc.SelectSingleNode("summary");
				returns = doc.SelectSingleNode("returns");
				// Only the first param element; Parameters below holds all of them.
				param = doc.SelectSingleNode("param");
				value = doc.SelectSingleNode("value");
				example = doc.SelectSingleNode("example");
				exceptions = doc.SelectNodes("exception");
				remarks = doc.SelectNodes("remarks");
				seeAlsos = doc.SelectNodes("seealso");
				permissions = doc.SelectNodes("permission");
				parameters = doc.SelectNodes("param");
			}
			else
			{
				// An empty document lets callers use the properties without null checks; its
				// ChildNodes list is empty, so loops over the list properties run zero times.
				doc = new XmlDocument();
				summary = returns = param = value = example = doc;
				exceptions = remarks = seeAlsos = permissions = parameters = doc.ChildNodes;
			}
		}
	
		XmlNode doc; 
		public XmlNode WholeDocument { get { return doc; } }
		XmlNode summary; 
		public XmlNode Summary { get { return summary; } }
		XmlNode param;
		public XmlNode Param { get { return param; } }
		XmlNode returns; 
		public XmlNode Returns { get { return returns; } }
		XmlNode value;
        public XmlNode Value { get { return this.value; } }
		XmlNode example;
        public XmlNode Example { get { return this.example; } }
		XmlNodeList exceptions; 
		public XmlNodeList Exceptions { get { return exceptions; } }
		XmlNodeList remarks; 
		public XmlNodeList Remarks { get { return remarks; } }
		XmlNodeList seeAlsos; 
		public XmlNodeList SeeAlsos { get { return seeAlsos; } }
		XmlNodeList permissions; 
		public XmlNodeList Permissions { get { return permissions; } }
		XmlNodeList parameters; 
		public XmlNodeList Parameters { get { return parameters; } }

		/// <summary>
		/// Returns the comment XML.
		/// </summary>
		public override string ToString()
		{
			// For the empty fallback document this is an empty string.
			return doc.OuterXml;
		}

		/// <summary>
		/// Gets current method informations.
		/// </summary>
		public static CodeCommentLibrary CurrentMethod
		{
			get
            {
				// Frame 0 is this getter itself, so frame 1 is the method that read CurrentMethod.
				return new CodeCommentLibrary((new StackTrace()).GetFrame(1).GetMethod());
			}
		}

		private static XmlNode get_comment_library(MemberInfo mi)
		{
			// Any member other than a type uses its declaring type, both to find the assembly and
			// as the name prefix.
			Type type = (mi is Type) ? (Type)mi : mi.DeclaringType;
			XmlDocument document = GetDocument(type.Assembly);
			if ( document == null ) 
            {
				return null;
			}

			// Nested types use '+' in FullName but '.' in documentation IDs, e.g. Outer+Inner
			// becomes Outer.Inner.
			string full_name = type.FullName.Replace( "+", "." ), query;
			switch (mi.MemberType)
			{				
				case MemberTypes.TypeInfo : 
				case MemberTypes.NestedType:
					// E.g. //member[@name="T:Free.Misc.CodeCommentLibrary"].
					query = "//member[@name=\"T:" + full_name + "\"]";
					break;
				case MemberTypes.Constructor:
					// Constructors are named #ctor in documentation IDs, followed by their
					// parameter list.
					query = "//member[@name=\"M:" + full_name + 
						".#ctor" + AppendParameters(((ConstructorInfo)mi).GetParameters()) + "\"]";
					break;
				case MemberTypes.Method:		
					// E.g. M:Free.Misc.CodeCommentLibrary.GetDocument(System.Reflection.Assembly)
					// for the method below.
					query = "//member[@name=\"M:" + 
						full_name + "." + mi.Name + AppendParameters(((MethodInfo)mi).GetParameters());
					if (mi.Name == "op_Explicit" || mi.Name == "op_Implicit") 
					{
						// Conversion operator
						query += " and returns/type/@ref='" + ((MethodInfo)mi).ReturnType.FullName + "'";
					}
					query += "\"]";
					break;
				case MemberTypes.Property:
					// Only indexers have index parameters; an ordinary property gets an empty
					// list, so its ID ends at the name.
					query = "//member[@name=\"P:" + 
						full_name + "." + mi.Name + AppendParameters(((PropertyInfo)mi).GetIndexParameters()) + "\"]";
					break;
				case MemberTypes.Field:
					query = "//member[@name=\"F:" + 
						full_name + "." + mi.Name + "\"]";
					break;
				case MemberTypes.Event:
					query = "//member[@name=\"E:" + 
						full_name + "." + mi.Name + "\"]";
					break;
				default:
					// Any other member kind has no documentation lookup and yields null.
					return null;
			}
			
			return document.SelectSingleNode(query);
		}	

		static MemberInfo get_attached_event(MethodInfo mi)
		{
			// Only compiler-named methods such as accessors and operators can belong to a property
			// or event, so other methods skip the cache.
			if (!mi.IsSpecialName)
				return null;
			
			Hashtable hashCache;
			// The map for a type is built while holding the lock, so it is built once and no
			// thread reads a half-filled entry.
			lock(method_declaring_type_events_cache.SyncRoot)
			{
				hashCache = (Hashtable)method_declaring_type_events_cache[mi.DeclaringType];
				if (hashCache == null)
					// It caches the event information for the object mi belongs to.
					method_declaring_type_events_cache[mi.DeclaringType] = 
						hashCache = get_events_methods_cache (mi.DeclaringType);
			}

			// Null for special-name methods that are not accessors, such as operators, so the
			// constructor keeps the method itself.
			return (MemberInfo)hashCache[mi];
		}

		static Hashtable get_events_methods_cache (Type type)
		{
			Hashtable list = new Hashtable();

			PropertyInfo [] pis = type.GetProperties (reflection_flags);
			foreach (PropertyInfo pi in pis)
			{
				// Passing true includes non-public getters and setters.
				MethodInfo[] methods = pi.GetAccessors(true);
				foreach(MethodInfo method in methods)
				{
					list[method] = pi;
				}
			}

			EventInfo[] eis = type.GetEvents (reflection_flags);
			foreach (EventInfo ei in eis)
			{
				MethodInfo add_method = ei.GetAddMethod (true);
				MethodInfo remove_method = ei.GetRemoveMethod (true);
				// Each of add, remove and raise may be absent (null); only the present ones are
				// recorded.
				MethodInfo raise_method = ei.GetRaiseMethod (true);

				if (add_method != null)
					list[add_method] = ei;

				if (remove_method != null)
					list[remove_method] = ei;

				if (raise_method != null)
					list[raise_method] = ei;
			}

			return list;
		}				

		static string AppendParameters (ParameterInfo[] parameters)
		{
			StringBuilder query = new StringBuilder();
			if (parameters.Length > 0) 
            {
                query.Append("(");
                for (int i = 0; i < parameters.Length; i++) 
                {
                    Type type = parameters[i].ParameterType;
                    // FullName can be null, e.g. for a generic type parameter, so Name is used
                    // instead.
                    string parameterName = type.FullName ?? type.Name;
                    // For arrays and nested and generic types replace characters.
                    parameterName = parameterName.Replace("+", ".");
                    // fix typed byref params: "&" => "@"
                    if (parameterName.EndsWith("&"))
					{
						// By-ref (ref/out) parameter types end in '&' in reflection but '@' in
						// IDs, e.g. System.Int32& becomes System.Int32@.
						parameterName = parameterName.Substring(0, parameterName.Length - 1) + "@";
					}
                    if (type.IsArray) 
                    {
                        if (type.GetArrayRank() > 1) 
                        {
                            // Each dimension gets a 0: lower bound: System.Int32[,] becomes
                            // System.Int32[0:,] and then System.Int32[0:,0:].
                            parameterName = parameterName.Replace(",", "0:,").Replace("]", "0:]");
                        }
                    }
                    query.Append(parameterName);
                    // Commas go only between parameters, never after the last one.
                    if (i != parameters.Length - 1) 
                    {
                        query.Append(",");
                    }
                }
                query.Append(")");
			}
			// An empty parameter array yields an empty string, so parameterless members get no
			// parentheses.
			return query.ToString();
		}
		#endregion

		#region IntelliSense Assembly File(.xml) & GetDocument()
		/// <summary>
		/// Returns null when no .xml file exists; if Load throws, nothing is cached and the
		/// exception reaches the caller.
		/// </summary>
		public static XmlDocument GetDocument(Assembly a)
		{
			XmlDocument document;

			lock(doc_cache.SyncRoot)
			{
				// The file is loaded while the lock is held, so two threads never load the same
				// assembly's documentation twice.
				if ( !doc_cache.ContainsKey( a.FullName ) ) 
				{
					string file_name = GetApplicableXmlFileName(a);
					if ( file_name == null ) 
					{
						return null;
					}
					document = new XmlDocument();
					document.Load( file_name );
					doc_cache[a.FullName] = document;
				}
				else
				{
					document = (XmlDocument)doc_cache[a.FullName];
				}
			}

			return document;
		}
		
		/// <summary>
		/// GetApplicableXmlFileName
		/// </summary>
		/// <param name="a"></param>
		/// <returns></returns>
		private static string GetApplicableXmlFileName(Assembly a)
		{
			string basedir;
			// This duplicates the IL check for whether the Assembly 
			// path will be in the shadow copy directory (if one exists)
			// or the app base directory.

			basedir = System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory();
			// Only the file name of the CodeBase URI is kept and joined to the runtime directory,
			// so framework assemblies find their .xml there.
			string codebase = System.IO.Path.GetFileName(a.CodeBase);
			string aname = basedir + codebase;

			// The loaded file's own location is tried first, so an .xml next to it takes
			// precedence.
			string[] filenames = { a.Location, aname};

			foreach(string filename in filenames) 
            {
				// E.g. a path ending in Free.dll is checked as Free.xml.
				string xmlfilename = System.IO.Path.ChangeExtension(filename, ".xml");
				if (System.IO.File.Exists(xmlfilename))
				{
					return xmlfilename;
				}
			}

			return null;
		}
		#endregion
	}
}
