#region namespaces
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;

using Com.ValmeRix.Timing.Misc;

using NativeInterop;
using EnumHelper = NativeInterop.EnumHelper;
#endregion

namespace Com.ValmeRix.Timing.Device.Si535x.Validation {
   /// <summary>Transforms general text to an Si535x validation-specific XML format.</summary>
   public class Si535xGeneralTransformer {
      #region -- data ---------------------------------------------------------

      /// <summary>The name of the root element of the transformed XML.</summary>
      private readonly string RootElementName;

      /// <summary>Attribute transform schema definitions applied to the root element.</summary>
      private readonly List<FieldRule> RootFieldRules;

      /// <summary>Section transform schema definitions matched against the input lines.</summary>
      private readonly List<SectionRule> SectionRules;
      #endregion

      #region -- constructors -------------------------------------------------

      /// <summary>Creates a transformer from the transform schema file at <paramref name="transform_schema_path"/>.</summary>
      /// <param name="environment">The transform environment.</param>
      /// <param name="transform_schema_path">Path to the transform schema file.</param>
      public Si535xGeneralTransformer(TransformEnvironment environment, string transform_schema_path)
         : this(environment, LoadSchema(transform_schema_path)) { }

      /// <summary>Creates a transformer from a transform schema document.</summary>
      /// <param name="environment">The transform environment.</param>
      /// <param name="transform_schema">The transform schema document.</param>
      public Si535xGeneralTransformer(TransformEnvironment environment, XmlDocument transform_schema) {
         // The path constructor passes null when the schema file does not exist, so a missing
         // schema file surfaces here as an argument error.
         if (transform_schema == null) {
            throw new ArgumentNullException(MessageText.Format(StringTable.GetString(301)));
         }
         RootElementName = XmlHelper.GetText(transform_schema, StringTable.GetString(334));

         RootFieldRules = new List<FieldRule>();
         foreach (XmlElement _FieldSchema in transform_schema.SelectNodes(StringTable.GetString(385))) {
            RootFieldRules.Add(new FieldRule(environment, _FieldSchema));
         }

         SectionRules = new List<SectionRule>();
         foreach (XmlElement _SectionSchema in transform_schema.SelectNodes(StringTable.GetString(426))) {
            SectionRules.Add(new SectionRule(environment, _SectionSchema));
         }
      }
      #endregion

      #region -- public methods -----------------------------------------------

      /// <summary>Transforms the text file at <paramref name="path"/>.</summary>
      /// <param name="path">Path to the text file.</param>
      /// <returns>The transformed XML, or null if the file does not exist.</returns>
      public XmlDocument Transform(string path) {
         XmlDocument _Result = null;
         if (File.Exists(path)) {
            FileStream _Stream = File.OpenRead(path);
            _Result = Transform(_Stream);
            // The status pass rereads the same stream from the start, so it must run while the
            // stream is still open and seekable.
            After_Transform(_Result, _Stream);
            _Stream.Close();
         }
         return _Result;
      }

      /// <summary>Transforms the text read from <paramref name="stream"/>.</summary>
      /// <param name="stream">The stream holding the text.</param>
      /// <returns>The transformed XML, or null if <paramref name="stream"/> is null.</returns>
      public XmlDocument Transform(Stream stream) {
         XmlDocument _Result = null;
         if (stream != null) {
            _Result = new XmlDocument();
            XmlElement _Root = _Result.CreateElement(RootElementName);
            _Result.AppendChild(_Root);
            uint _RootAttributeCount = FieldRule.ApplyAttributes(RootFieldRules, _Root);

            #region -- Split the input lines into sections. --

            var _Sections = new Queue<Tuple<SectionRule, List<string>>>();
            var _Reader = new StreamReader(stream);
            while (!_Reader.EndOfStream) {
               string _Line = _Reader.ReadLine().Trim();
               if (!string.IsNullOrEmpty(_Line)) {
                  // Section rules are tried in schema order and the first rule with a matching
                  // pattern wins, so an earlier rule shadows a later one whose patterns match the
                  // same line.
                  SectionRule _SectionRule = SectionRules.FirstOrDefault(_ => _.MatchesAnyPattern(_Line));
                  if (_SectionRule != null) {
                     // Each matching line opens a new section, even when the same rule matched the
                     // previous section, so repeated headers give repeated elements.
                     _Sections.Enqueue(Tuple.Create(_SectionRule, new List<string>()));
                  }
                  // A line that matches no section pattern is added to the most recently opened
                  // section; lines before the first matching line belong to no section and are
                  // dropped.
                  var _CurrentSection = _Sections.LastOrDefault();
                  if (_CurrentSection != null) {
                     _CurrentSection.Item2.Add(_Line);
                  }
               }
            }

            #endregion

            #region -- Create one element for each section. --

            // Sections are processed in input order, so a section whose condition path depends on
            // an element created by an earlier section only sees elements appended before it.
            while (_Sections.Count > 0) {
               var _Section = _Sections.Dequeue();
               SectionRule _Rule = _Section.Item1;
               List<string> _Lines = _Section.Item2;
               // The first line of a section is always the line that opened it, so the element is
               // built from the header line; the list is never empty here.
               XmlElement _Element = _Rule.ResolveFromPattern(_Lines[0], _Root);
               // A null result means the condition path of the rule is not yet present under the
               // root, and the whole section is skipped rather than failing.
               if (_Element == null) {
                  continue;
               }
               // The element is attached before its fields are applied, so field rules can resolve
               // their parent paths and condition paths against the element in the tree.
               XmlHelper.GetOrCreateElement(_Root, _Rule.ParentPath).AppendChild(_Element);
               uint _FieldCount = _Rule.ApplyFieldValues(_Lines, _Element);
            }

            #endregion
         }
         return _Result;
      }
      #endregion

      #region -- protected methods --------------------------------------------

      /// <summary>Sets the status values in <paramref name="result"/> from the first status line found in <paramref name="stream"/>.</summary>
      /// <param name="result">The transformed XML.</param>
      /// <param name="stream">The stream holding the text that was transformed.</param>
      protected void After_Transform(XmlDocument result, Stream stream) {
         // The first transform pass left the stream at its end; rewinding is needed for the status
         // search to see any lines.
         stream.Position = 0L;
         // Disposing this reader also closes the stream, so the later Close call on the same
         // stream has nothing left to do.
         using (StreamReader _Reader = new StreamReader(stream)) {
            string _Line;
            Regex _StatusPattern = new Regex(StringTable.GetString(216));
            while ((_Line = _Reader.ReadLine()) != null) {
               Match _StatusMatch = _StatusPattern.Match(_Line);
               if (_StatusMatch.Success) {
                  // Only the first line that matches the status pattern is used; the method
                  // returns after it, and a log with no status line leaves all status values as
                  // the transform produced them.
                  byte _Flags = EnumHelper.ParseHexByte(_StatusMatch.Groups[1].Value);
                  bool _Flag2 = EnumHelper.IsBitSet(_Flags, 2);
                  bool _Flag3 = EnumHelper.IsBitSet(_Flags, 3);
                  XmlNodeList _Nodes = result.SelectNodes(StringTable.GetString(233));
                  if (_Nodes == null) {
                     break;
                  }
                  foreach (XmlNode _Node in _Nodes) {
                     string _Value;
                     // Nodes whose attribute holds the one chosen value take their status from
                     // flag 2; every other node takes it from flag 3.
                     if (_Node.Attributes[StringTable.GetString(258)].Value == StringTable.GetString(263)) {
                        _Value = _Flag2 ? StringTable.GetString(269) : StringTable.GetString(266);
                     } else {
                        _Value = _Flag3 ? StringTable.GetString(269) : StringTable.GetString(266);
                     }
                     XmlNode _Target = _Node.SelectSingleNode(StringTable.GetString(272));
                     // Nodes without the target child are skipped, so a status value is set only
                     // where the transform already created that child.
                     if (_Target != null) {
                        _Target.Attributes[StringTable.GetString(258)].Value = _Value;
                     }
                  }
                  return;
               }
            }
         }
      }
      #endregion

      #region -- private methods ----------------------------------------------

      /// <summary>Loads the transform schema document at <paramref name="path"/>.</summary>
      /// <param name="path">Path to the transform schema file.</param>
      /// <returns>The loaded document, or null if the file does not exist.</returns>
      private static XmlDocument LoadSchema(string path) {
         XmlDocument _Schema = null;
         if (File.Exists(path)) {
            _Schema = new XmlDocument();
            // Clearing the resolver stops the schema load from fetching external DTDs or entities.
            _Schema.XmlResolver = null;
            _Schema.Load(path);
         }
         return _Schema;
      }
      #endregion

      #region -- types --------------------------------------------------------
      #region -- private types-- ----------------------------------------------
      /// <summary>Represents one element transform schema definition.</summary>
      private abstract class TransformRule<T0> where T0 : class {
         #region -- data --
         /// <summary>
         /// These static fields are shared by every closed generic type of the rule base, not by
         /// each rule instance.
         /// </summary>
         protected static string SharedName;

         protected static string SharedValue;
         #endregion

         /// <summary>Creates a transform schema definition from its schema element.</summary>
         /// <param name="environment">The transform environment.</param>
         /// <param name="schema">The schema element.</param>
         protected TransformRule(TransformEnvironment environment, XmlElement schema) {
            Environment = environment;
            TargetPath = XmlHelper.GetText(schema, StringTable.GetString(21101));
            ConditionPath = XmlHelper.GetText(schema, StringTable.GetString(21112));

            Patterns = new List<Regex>();
            foreach (XmlElement _PatternSchema in schema.SelectNodes(StringTable.GetString(21139))) {
               Patterns.Add(CreatePattern(_PatternSchema));
            }

            var _Mappings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (XmlElement _MappingSchema in schema.SelectNodes(StringTable.GetString(21152))) {
               // Adding a second mapping with the same key, ignoring case, throws while the schema
               // is loaded.
               _Mappings.Add(XmlHelper.GetText(_MappingSchema, StringTable.GetString(21167)), XmlHelper.GetText(_MappingSchema));
            }
            Replacements = new ReplacementMap(_Mappings);

            Refiners = new List<Refiner>();
            foreach (XmlElement _RefinerSchema in schema.SelectNodes(StringTable.GetString(21174))) {
               // Refiner specifications are parsed eagerly with failures thrown, so an invalid
               // refiner in the schema fails the constructor rather than a later transform.
               Refiners.Add(Refiner.Create(XmlHelper.GetText(_RefinerSchema, StringTable.GetString(21189)), true));
            }
         }

         /// <summary>Name of the element in question.</summary>
         internal virtual string ElementName

         {
            get {
               // The element name is the last segment of the target path; for a path with no slash
               // it is the whole path.
               return TargetPath.Split('/').Last();
            }
         }

         /// <summary>XPath to the parent of the element in question.</summary>
         internal string ParentPath

         {
            get {
               var _Parts = TargetPath.Split('/');
               // The parent path is every segment but the last, joined again; for a single-segment
               // target path this is empty and is replaced by a fixed default path.
               string _ParentPath = string.Join(StringTable.GetString(21010), _Parts.Take(_Parts.Length - 1));
               if (string.IsNullOrEmpty(_ParentPath)) {
                  _ParentPath = StringTable.GetString(15401);
               }
               return _ParentPath;
            }
         }

         /// <summary>Does the element match the element name regular expression(s)?</summary>
         /// <param name="text">The element name to evaluate.</param>
         /// <returns>True if any <see cref="Patterns"/> is a match; false if there are no <see cref="Patterns"/> or if none match <paramref name="text"/>.</returns>
         internal bool MatchesAnyPattern(string text) {

            // A rule with no patterns never matches, and empty text never matches any rule.
            return !string.IsNullOrEmpty(text) && Patterns.Any(_ => _.IsMatch(text));
         }

         /// <summary>Creates the output from the first pattern matching <paramref name="text"/>, provided the condition path (if any) exists below <paramref name="context"/>.</summary>
         /// <param name="text">The text to match.</param>
         /// <param name="context">The element the output is created for.</param>
         /// <returns>The created output, or null if nothing matches.</returns>
         internal T0 ResolveFromPattern(string text, XmlElement context) {
            T0 _Result = null;
            if (!string.IsNullOrEmpty(text)) {
               // Patterns are tried in schema order and only the first successful match is used to
               // build the output.
               Match _FirstMatch = Patterns.Select(_ => _.Match(text)).FirstOrDefault(_ => _.Success);
               if (_FirstMatch != null) {
                  // When a condition path is given, output is only built once that path resolves
                  // under the context element; otherwise the rule matches but yields null.
                  if (ConditionPath == null || context.SelectSingleNode(ConditionPath) != null) {
                     _Result = BuildOutput(_FirstMatch, context);
                  }
               }
            }
            return _Result;
         }
         #region -- protected methods --

         /// <summary>Creates and returns an instance of type <typeparamref name="T0"/> from a <see cref="Match"/> and <see cref="XmlElement"/> representing the element.</summary>
         /// <param name="match">The successful match of one of the <see cref="Patterns"/>.</param>
         /// <param name="parent">The <see cref="XmlElement"/> the output is created for.</param>
         protected abstract T0 BuildOutput(Match match, XmlElement parent);

         /// <summary>Maps a candidate value through the replacements and passes it through the refiners.</summary>
         /// <param name="_CandidateName">The value to map.</param>
         /// <param name="_IsFullPath">Flag passed on to the refiners.</param>
         /// <returns>The mapped and refined value.</returns>
         protected string MapAndRefine(string _CandidateName, bool _IsFullPath) {

            #region -- Map the file name to a mapped name and pass it through the refiners. --

            // Lookup is case-insensitive because the mapping dictionary uses an ordinal
            // ignore-case comparer.
            string _MappedName = Replacements[_CandidateName];
            if (_MappedName == null) {
               // When the value has no mapping of its own, a fallback mapping key is tried before
               // keeping the value unchanged.
               _MappedName = Replacements[StringTable.GetString(21013)];
               if (_MappedName == null) {
                  _MappedName = _CandidateName;
               }
            }
            // The environment step runs before every refiner, and refiners then run in schema
            // order, each on the previous result, so their order in the schema matters.
            string _RefinedName = _MappedName;
            if (Environment != null) {
               _RefinedName = Environment.Expand(_RefinedName);
            }
            foreach (Refiner refiner in Refiners) {
               _RefinedName = refiner.Refine(_RefinedName, _IsFullPath);
            }

            #endregion

            return _RefinedName;
         }

         /// <summary>Converts a regular expression <see cref="XmlElement"/> to a <see cref="Regex"/>.</summary>
         /// <param name="_XmlElement">The element holding the regular expression.</param>
         protected static Regex CreatePattern(XmlElement _XmlElement) {

            #region -- Convert the regular expression. --

            // The replacements run in this order because each one works on the output of the one
            // before; reordering them changes the resulting expression.
            string _RegularExpression = XmlHelper.GetText(_XmlElement);
            _RegularExpression = _RegularExpression.Replace(StringTable.GetString(21042), StringTable.GetString(21045));
            _RegularExpression = _RegularExpression.Replace(StringTable.GetString(21050), StringTable.GetString(21053));
            _RegularExpression = _RegularExpression.Replace(StringTable.GetString(21058), string.Format(StringTable.GetString(21061), StringTable.GetString(21076)));
            _RegularExpression = _RegularExpression.Replace(StringTable.GetString(21087), StringTable.GetString(21050));
            // The converted expression is finally wrapped in a fixed format before it is compiled.
            _RegularExpression = string.Format(StringTable.GetString(21090), _RegularExpression);

            #endregion

            return new Regex(_RegularExpression);
         }
         #endregion

         #region -- private/protected fields --

         /// <summary>The transform environment.</summary>
         private readonly TransformEnvironment Environment;
         #endregion

         #region -- protected fields --

         /// <summary>The path of the <see cref="XmlElement"/> to create.</summary>
         protected readonly string TargetPath;

         ///<summary>XPath to a child element that must exist (if specified) before we create this element in the transformed XML.</summary>
         protected readonly string ConditionPath;

         /// <summary>The regular expressions matched elementwise to the element being transformed.</summary>
         protected readonly List<Regex> Patterns;

         /// <summary>The mappings from selected elements.</summary>
         protected readonly ReplacementMap Replacements;

         /// <summary>A list of direct refiners that follow the mappings.</summary>
         protected readonly List<Refiner> Refiners;
         #endregion
      }

      /// <summary>Represents a transform schema definition for one section of the input text.</summary>
      private class SectionRule : TransformRule<XmlElement> {
         #region --- constructor ---

         /// <summary>Creates a section transform schema definition.</summary>
         /// <param name="_Environment">The transform environment.</param>
         /// <param name="_Schema">The schema element.</param>
         internal SectionRule(TransformEnvironment _Environment, XmlElement _Schema)
            : base(_Environment, _Schema) {

            #region -- Collect the list of field definitions. --

            FieldRules = new List<FieldRule>();
            foreach (XmlElement _ElementSchema in _Schema.SelectNodes(StringTable.GetString(21204))) {
               FieldRules.Add(new FieldRule(_Environment, _ElementSchema));
            }

            #endregion
         }
         #endregion

         internal uint ApplyFieldValues(IEnumerable<string> lines, XmlElement element) {
            uint _ElementMappingCount = 0;
            if (lines != null && element != null) {
               foreach (var _AttributeComponent in FieldRules) {
                  // For each field rule only the first line producing a value is used; later lines
                  // that would also match are ignored.
                  string _FileName = lines.Select(_ => _AttributeComponent.ResolveFromPattern(_, element)).FirstOrDefault(_ => _ != null);
                  if (_FileName != null) {
                     // Field values found in the section lines are written after the
                     // header-derived values, so a line value replaces one set earlier under the
                     // same name.
                     XmlHelper.SetAttribute(XmlHelper.GetOrCreateElement(element, _AttributeComponent.ParentPath), _AttributeComponent.ElementName, _FileName);
                     _ElementMappingCount++;
                  }
               }
            }
            return _ElementMappingCount;
         }

         protected override XmlElement BuildOutput(Match match, XmlElement parent) {
            XmlElement _File = null;
            if (match != null && match.Success) {
               if (parent != null) {
                  _File = parent.OwnerDocument.CreateElement(ElementName);
                  // The path attribute is only written when the named group captured non-empty
                  // text; patterns without that group leave it absent.
                  string _Path = match.Groups[StringTable.GetString(21076)].Value;
                  if (!string.IsNullOrEmpty(_Path)) {
                     XmlHelper.SetAttribute(_File, StringTable.GetString(12982), _Path);
                  }
                  // Field rules with a fixed source value are applied to the new element before it
                  // is attached to the document.
                  uint _CpttMappingCount = FieldRule.ApplyAttributes(FieldRules, _File);
               }
            }
            return _File;
         }
         #region -- private fields --

         /// <summary>List of XML attribute transform schema definitions.</summary>
         private readonly List<FieldRule> FieldRules;
         #endregion
      }

      /// <summary>Represents a transform schema definition for a generic XML attribute.</summary>
      private class FieldRule : TransformRule<string> {

         internal override string ElementName

         {
            get {
               return XmlHelper.ElementPathOf(base.ElementName);
            }
         }

         private string AttributeName

         {
            get {
               return XmlHelper.AttributeNameOf(base.ElementName);
            }
         }

         protected override string BuildOutput(Match match, XmlElement parent) {
            string _AttributeValue = null;
            if (match != null) {
               if (match.Success) {
                  string _AttributeValueComponent = match.Value;
                  // When the pattern defines the named group and it matched, only that group is
                  // used; otherwise the whole match text is taken.
                  Group _CG = match.Groups[StringTable.GetString(21076)];
                  if (_CG.Success) {
                     _AttributeValueComponent = _CG.Value;
                  }
                  // Values from input text are refined with the full-path flag set, while fixed
                  // source values pass false, which changes how some refiners act.
                  _AttributeValue = MapAndRefine(_AttributeValueComponent, true);
               }
            }
            return _AttributeValue;
         }
         #region --- constructor ---

         /// <summary>Represents one <see cref="XmlAttribute"/> transform schema definition.</summary>
         /// <param name="_Environment">The transform environment.</param>
         /// <param name="_Schema">The schema element.</param>
         internal FieldRule(TransformEnvironment _Environment, XmlElement _Schema)
            : base(_Environment, _Schema) {
            SourceValue = XmlHelper.GetText(_Schema, StringTable.GetString(21223));
         }
         #endregion

         internal static uint ApplyAttributes(IEnumerable<FieldRule> rules, XmlElement element) {
            uint _AttributeMappingCount = 0;
            if (rules != null) {
               if (element != null) {
                  foreach (var _Cptt in rules) {
                     // Only rules that declare a fixed source value are applied here; rules with
                     // an empty source value are left to match input lines.
                     if (!string.IsNullOrEmpty(_Cptt.SourceValue)) {
                        XmlAttribute _XmlAttribute = XmlHelper.SetAttribute(XmlHelper.GetOrCreateElement(element, _Cptt.ParentPath), _Cptt.AttributeName, _Cptt.MapAndRefine(_Cptt.SourceValue, false));
                        ++_AttributeMappingCount;
                     }
                  }
               }
            }
            return _AttributeMappingCount;
         }
         #region -- private fields --

         /// <summary>The value that is mapped and refined before it is set on the target <see cref="XmlAttribute"/>.</summary>
         private readonly string SourceValue;
         #endregion
      }

      /// <summary>Used to decorate any class that inherits <see cref="Refiner"/>. It accepts and serializes a single System.String in the constructor to RegularExpression, meant to be a regular expression.</summary>
      [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
      private class RefinerPatternAttribute : System.Attribute {
         /// <summary>Contains the regular expression supplied to the attribute constructor.</summary>
         internal readonly Regex Regular_Expression;

         /// <summary>Creates and returns an instance of type <see cref="RefinerPatternAttribute"/>.</summary>
         /// <param name="pattern">The regular expression.</param>
         internal RefinerPatternAttribute(string pattern) {
            // Each refiner pattern is compiled once when the attribute is read, and an invalid
            // expression throws at that point.
            Regular_Expression = new Regex(pattern);
         }
      }

      /// <summary>Used to decorate any class that inherits <see cref="Refiner"/>. It accepts and serializes a single System.String in the constructor to HelpText, which is meant to include a human-readable definition of how to use the attribute in question.</summary>
      [AttributeUsage(AttributeTargets.Class)]
      private class RefinerHelpAttribute : System.Attribute {
         /// <summary>Contains the help text supplied to the attribute constructor.</summary>
         internal readonly string Help_Text;

         /// <summary>Creates and returns an instance of type <see cref="RefinerHelpAttribute"/>.</summary>
         /// <param name="helpText">The help text.</param>
         internal RefinerHelpAttribute(string helpText) {
            Help_Text = helpText;
         }

      }

      /// <summary>The Refiner class, as well as its child classes, constitute a hard-coded set of tools for refining a specific string of characters into something else. It largely wraps/implements the default string methods, and plugs in to the MapAndRefine method provided by the TransformRule class and its child classes.</summary>
      private abstract class Refiner {
         #region -- member data --

         /// <summary>Contains the match of the specification string against the refiner's regular expression.</summary>
         protected readonly Match Match;

         /// <summary>Contains a reference to all constructed Refiner instances, which are normally created using the static Create method, accessible from anywhere in the program. Within this collection, the string keys correspond to the supplied specification argument.</summary>
         private static readonly Dictionary<string, Refiner> Instances = new Dictionary<string, Refiner>();

         /// <summary>Contains a list of regular expressions for every child class in this file. Each regex string is supplied as the argument to the class' RefinerPatternAttribute - which it is required to declare. The idea is to ensure that the assumptions made by the static Create method are all valid within the child classes, and to contruct regular expressions used to match the functions that said classes encapsulate/represent.</summary>
         private static readonly Dictionary<Type, List<Regex>> RefinerTypes = new Dictionary<Type, List<Regex>>();
         #endregion

         /// <summary>Performs a type of character-set refinement given the input string <paramref name="value"/>, and returns a string after those derived actions take place.</summary>
         /// <param name="value">The input string being operated on, that is to be refined. This string can be null.</param>
         /// <param name="isFullPath">Flag that indicates the input string refers to a system path.</param>
         internal abstract string Refine(string value, bool isFullPath);

         /// <param name="match">Specifies the argument the child class is going to understand.</param>
         protected Refiner(Match match) {
            if (match == null || !match.Success) {
               throw new ArgumentException(string.Format(StringTable.GetString(21395), MessageText.Format(StringTable.GetString(21518))));
            }
            this.Match = match;
         }

         /// <summary>The constructor that finds all Refiner children (using reflection) and adds them to RefinerTypes.</summary>
         static Refiner() {
            // Every non-abstract refiner type in this assembly is registered, including those that
            // declare no pattern attribute; such types are listed with an empty list and can never
            // be created.
            foreach (Type _Type in Assembly.GetAssembly(typeof(Refiner)).GetTypes()) {
               if (!_Type.IsAbstract) {
                  if (typeof(Refiner).IsAssignableFrom(_Type)) {
                     var _RegularExpressionAttributes = _Type.GetCustomAttributes<RefinerPatternAttribute>(false).Select(_ => _.Regular_Expression);
                     RefinerTypes.Add(_Type, _RegularExpressionAttributes.ToList());
                  }
               }
            }
         }
         #region -- protected methods --

         /// <summary>Class constructors call this to retrieve named group match results. For example, supplying a name of “SEARCH_TOKEN” (like the one in the valid regular expression for “Replace”) to the indexer retrieves the value of the first match group with that name.</summary>
         /// <param name="groupName">The named match group whose value to retrieve.</param>
         protected Group this[string groupName]

         {
            get {
               return this.Match.Groups[groupName];
            }
         }
         #endregion

         /// <summary>Constructs a Refiner instance from the specified specification string using reflection to determine the type of the refiner.</summary>
         /// <param name="specification">The specification string of the refiner instance to return.</param>
         /// <param name="throwOnFailure">Specifies whether to throw an exception if the specification string cannot be parsed into a refiner.</param>
         internal static Refiner Create(string specification, bool throwOnFailure) {
            if (specification == null)
               throw new ArgumentNullException(MessageText.Format(StringTable.GetString(21240)));

            Refiner _Result = null;
            lock (Instances) {
               // Refiners are cached by their exact specification string, so equal specifications
               // share one instance; refiners therefore must not keep per-call state.
               if (!Instances.TryGetValue(specification, out _Result)) {
                  // Type iteration follows dictionary order, so if two refiner patterns match one
                  // specification, which type wins is not fixed by the schema.
                  var _FirstMatch = (from kvp in RefinerTypes
                                     from re in kvp.Value
                                     let match = re.Match(specification)
                                     where match.Success
                                     select new { Type = kvp.Key, Match = match }).FirstOrDefault();
                  if (_FirstMatch != null) {
                     _Result = RefinerFactory.Create<Refiner, Match>(_FirstMatch.Type, _FirstMatch.Match);
                     Instances.Add(specification, _Result);
                  }
               }
            }
            // When failing is requested, the message comes from the help text of the first
            // registered type whose name starts the specification, ignoring case; otherwise a
            // general message is used.
            if (throwOnFailure && _Result == null) {
               string _ThrowMessage = string.Format(StringTable.GetString(21259), specification);
               foreach (var _RefinerType in RefinerTypes.Keys) {
                  if (specification.StartsWith(_RefinerType.Name, StringComparison.OrdinalIgnoreCase)) {
                     var _HelpTextAttribute = _RefinerType.GetCustomAttribute<RefinerHelpAttribute>(false);
                     if (_HelpTextAttribute != null) {
                        _ThrowMessage = _HelpTextAttribute.Help_Text;
                     }
                     break;
                  }
               }
               throw new ArgumentException(_ThrowMessage);
            }
            return _Result;
         }
      }

      [RefinerHelp("A ConvertToBoolean refiner does not take any parameters.")][RefinerPattern("^ConvertToBoolean$")]
      private class ConvertToBooleanRefiner : Refiner {
         /// <summary>Initializes a new instance of the <see cref="ConvertToBooleanRefiner"/> refiner class.</summary>
         /// <param name="match">The <see cref="Match"/> result of applying the <see cref="RefinerPatternAttribute"/> to the specification string.</param>
         [ConstructorBinding(true)]
         private ConvertToBooleanRefiner(Match match)
            : base(match) { }

         internal override string Refine(string value, bool isFullPath) {
            // Any value the helper rejects maps to one fixed string and everything else maps to
            // the other, so the input text itself is never returned.
            if (!AppHelpers.IsTrueText(value)) {
               return StringTable.GetString(21529);
            } else {
               return StringTable.GetString(21540);
            }
         }
      }

      [RefinerPattern("^ConvertDecimalSeparator$"), RefinerHelp("A ConvertDecimalSeparator refiner does not take any parameters.")]
      private class ConvertDecimalSeparatorRefiner : Refiner {

         /// <summary>Initializes a new instance of the <see cref="ConvertDecimalSeparatorRefiner"/> refiner class.</summary>
         /// <param name="match">The <see cref="Match"/> result of applying the <see cref="RefinerPatternAttribute"/> to the specification string.</param>
         [ConstructorBinding(true)]
         private ConvertDecimalSeparatorRefiner(Match match)
            : base(match) { }

         internal override string Refine(string value, bool isFullPath) {
            string _WhatToReturn = value;
            if (!string.IsNullOrEmpty(_WhatToReturn)) {
               // Only commas are replaced, so a value with both separators such as "1.234,5"
               // becomes "1.234.5".
               _WhatToReturn = _WhatToReturn.Replace(',', '.');
            }
            return _WhatToReturn;
         }
      }

      [RefinerHelp("A ComputeLog refiner must be specified as follows:  ComputeLog(##) (where ## is the logarithm base)."), RefinerPattern("^ComputeLog\\((?<BASE>\\d+)\\)$")]
      private class ComputeLogRefiner : Refiner {
         /// <summary>Contains the logarithm base.</summary>
         private readonly double LogBase;

         /// <summary>Initializes a new instance of the <see cref="ComputeLogRefiner"/> refiner class.</summary>
         /// <param name="match">The <see cref="Match"/> result of applying the <see cref="RefinerPatternAttribute"/> to the specification string.</param>
         [ConstructorBinding(true)]
         private ComputeLogRefiner(Match match)
            : base(match) {
            // Base digits that fail to parse leave the base at zero, which makes every logarithm
            // NaN.
            bool _ = Double.TryParse(match.Groups[StringTable.GetString(21549)].Value, out LogBase);
         }

         internal override string Refine(string value, bool isFullPath) {
            double _Exponent = Double.NaN;
            double _Value;
            // Unparsable input gives NaN; for example ComputeLog(10) turns "1000" into "3".
            if (Double.TryParse(value, out _Value)) {
               _Exponent = Math.Log(_Value, LogBase);
            }
            // The number is formatted with the current culture, so the decimal separator in the
            // output follows the machine setting.
            return _Exponent.ToString();
         }
      }

      [RefinerHelp("A Scale refiner must be specified as follows:  Scale(###) (where ### is the numeric scale factor)."), RefinerPattern("^Scale\\((?<SCALE_FACTOR>[\\+\\-\\d\\.Ee]+)\\)$")]
      private class ScaleRefiner : Refiner {

         /// <summary>Contains the <see cref="RationalFraction"/> scale factor.</summary>
         private readonly RationalFraction ScaleFactor;

         /// <summary>Initializes a new instance of the <see cref="ScaleRefiner"/> refiner class.</summary>
         /// <param name="match">The <see cref="Match"/> result of applying the <see cref="RefinerPatternAttribute"/> to the specification string.</param>
         [ConstructorBinding(true)]
         private ScaleRefiner(Match match)
            : base(match) {
            ScaleFactor = new RationalFraction(this[StringTable.GetString(21558)].Value);
         }

         internal override string Refine(string value, bool isFullPath) {
            // The input is parsed as a rational fraction and multiplied by the scale factor; for
            // example Scale(1000) turns "0.5" into "500".
            return RationalFraction.MZ(new RationalFraction(value), ScaleFactor).LF();
         }
      }

      [RefinerHelp("A Replace refiner must be specified as follows:  Replace('find', 'replace')."), RefinerPattern("^Replace\\('(?<SEARCH_TOKEN>[^']+)',\\s*'(?<REPLACE_TOKEN>[^']*)'\\)$")]
      private class ReplaceRefiner : Refiner {

         /// <summary>Initializes a new instance of the <see cref="ReplaceRefiner"/> refiner class.</summary>
         /// <param name="match">The <see cref="Match"/> result of applying the <see cref="RefinerPatternAttribute"/> to the specification string.</param>
         [ConstructorBinding(true)]
         private ReplaceRefiner(Match match)
            : base(match) { }

         internal override string Refine(string value, bool isFullPath) {
            string _OutputValue = value;
            if (_OutputValue != null) {
               // The search token is always at least one character because the pattern requires
               // it; the replacement may be empty, which deletes each occurrence.
               _OutputValue = _OutputValue.Replace(this[StringTable.GetString(21583)].Value, this[StringTable.GetString(21608)].Value);
            }
            return _OutputValue;
         }
      }

      [RefinerHelp("A Constant refiner must be specified as follows:  Constant('constant')."), RefinerPattern("^Constant\\('(?<CONSTANT>[^']+)'\\)$")]
      private class ConstantRefiner : Refiner {

         /// <summary>Initializes a new instance of the <see cref="ConstantRefiner"/> refiner class.</summary>
         /// <param name="match">The <see cref="Match"/> result of applying the <see cref="RefinerPatternAttribute"/> to the specification string.</param>
         [ConstructorBinding(true)]
         private ConstantRefiner(Match match)
            : base(match) { }

         internal override string Refine(string value, bool isFullPath) {
            string _ConstantValue = value;
            // The constant is only applied to values taken from input text; fixed source values,
            // refined with the flag false, pass through unchanged.
            if (isFullPath) {
               _ConstantValue = this[StringTable.GetString(21635)].Value;
            }
            return _ConstantValue;
         }
      }

      [RefinerHelp("A BitwiseOr refiner must be specified as follows:  BitwiseOr('delimiter')."), RefinerPattern("^BitwiseOr\\('(?<DELIMITER>[^']+)'\\)$")]
      private class BitwiseOrRefiner : Refiner {
         /// <summary>Contains the delimiter separating the set of integers in the input to <see cref="Refine"/> that shall be bit-OR'ed.</summary>
         private readonly string[] Delimiters;

         /// <summary>Performs the bit-wise OR on a set of integers separated by <see cref="Delimiters"/>.</summary>
         /// <param name="value">A set of integers separated by <see cref="Delimiters"/>.</param>
         /// <param name="isFullPath">Not used.</param>
         /// <returns>The bit-wise OR of the integers.</returns>
         internal override string Refine(string value, bool isFullPath) {
            // Null input yields a fixed default string rather than zero.
            var _Result = StringTable.GetString(21652);
            if (value != null) {
               // Empty pieces are removed before parsing, so "1||4" with delimiter "|" gives 5;
               // any other non-integer piece throws a format error.
               _Result = value.Split(Delimiters, StringSplitOptions.RemoveEmptyEntries).Aggregate<string, Int64>(0, (_, _A) => _ | Int64.Parse(_A)).ToString();
            }
            return _Result;
         }

         /// <summary>Initializes a new instance of the <see cref="BitwiseOrRefiner"/> refiner class.</summary>
         /// <param name="match">The <see cref="Match"/> result of applying the <see cref="RefinerPatternAttribute"/> to the specification string.</param>
         [ConstructorBinding(true)]
         private BitwiseOrRefiner(Match match)
            : base(match) {
            Delimiters = new string[1];
            Delimiters[0] = this[StringTable.GetString(21655)].Value;
         }
      }

      [RefinerHelp("A SetDifference refiner must be specified as follows:  SetDifference('member0', 'member1', ..., 'memberN')."), RefinerPattern("^SetDifference\\((?<ALL_PARAMS>'(?<PARAM_VALUE>[^']+)'[,\\s]*)+\\)$")]
      private class SetDifferenceRefiner : Refiner {
         /// <summary>Contains the character delineating the elements of the input that shall be split into an ordered scalar array.</summary>
         private readonly char[] Separators;

         /// <summary>Contains the non-differential set of strings.</summary>
         private readonly List<string> Members;

         /// <summary>Initializes a new instance of the <see cref="SetDifferenceRefiner"/> refiner class.</summary>
         /// <param name="match">The <see cref="Match"/> result of applying the <see cref="RefinerPatternAttribute"/> to the specification string.</param>
         [ConstructorBinding(true)]
         private SetDifferenceRefiner(Match match)
            : base(match) {
            Separators = new char[1];
            Separators[0] = ',';
            // Every captured quoted member is kept in order, so SetDifference('a', 'b', 'c') keeps
            // "a", "b" and "c" as members.
            Members = new List<string>(from Capture _LP_ in this[StringTable.GetString(21674)].Captures select _LP_.Value);
         }

         internal override string Refine(string value, bool isFullPath) {
            string _Result = string.Empty;
            if (value != null) {
               var _In = from _OP_ in value.Split(Separators, StringSplitOptions.RemoveEmptyEntries) select _OP_.Trim();
               // The result lists the members missing from the comma-separated input, in member
               // order and without duplicates; for members a, b, c and input "b, x" the result is
               // a and c joined.
               _Result = string.Join(StringTable.GetString(4761), Members.Except(_In));
            }
            return _Result;
         }
      }

      [RefinerHelp("An ExtractFileName refiner must be specified as follows:  ExtractFileName(boolean) (specify true to include the file extension)."), RefinerPattern("^ExtractFileName\\((?<INCLUDE_FILE_EXTENSION>\\w+)\\)$")]
      private class ExtractFileNameRefiner : Refiner {
         /// <summary>Contains a flag that indicates the extension is explicitly wanted.</summary>
         private readonly bool IncludeExtension;

         /// <summary>Initializes a new instance of the <see cref="ExtractFileNameRefiner"/> refiner class.</summary>
         /// <param name="match">The <see cref="Match"/> result of applying the <see cref="RefinerPatternAttribute"/> to the specification string.</param>
         [ConstructorBinding(true)]
         private ExtractFileNameRefiner(Match match)
            : base(match) {
            // A flag word that does not parse as a boolean leaves the extension excluded.
            bool _Parsed = bool.TryParse(this[StringTable.GetString(21697)].Value, out IncludeExtension);
         }

         internal override string Refine(string value, bool isFullPath) {
            // remove path:
            Func<string, string> _TakeFileName = Path.GetFileNameWithoutExtension;

            //  explicitly keep file extension:
            if (IncludeExtension == true) {
               _TakeFileName = Path.GetFileName;
            }

            // With the extension kept, "dir/log.txt" gives "log.txt"; without it, it gives "log".
            return _TakeFileName(value);
         }
      }
      #endregion
      #endregion
   }
}
