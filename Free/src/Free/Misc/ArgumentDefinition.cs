using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace Free.Misc
{
	/// <summary>
	/// An option's names, value kind and type, plus two stored values: KeyValue, used for equality,
	/// and DefaultValue, the assigned value.
	/// </summary>
	public class ArgumentDefinition : IComparable<ArgumentDefinition>
	{
		private OptionValueEnum _optionValueType;
		internal Type _valueType;

		private Object _value;
		private Object _defaultValue;
		private string _description;
		private string _cmdLinePattern;
		internal char[] _shortOptionLs;
		internal String[] _longOptionLs;
		private String _extraDescription;


		/// <summary>
		/// Creates the definition from an option specification.
		/// </summary>
		/// <param name="argument">Argument definition</param>
		public ArgumentDefinition(String argument)
		{
			// The names are the whole text before the modifier, split at "|" with any leading
			// dashes dropped; a specification that does not match gives no names and is rejected
			// below. The Modifier group holds the prefix and type letter, or "!".
			Match match = Regex.Match(argument, @"^(?<Names>(((?<Short>[a-zA-Z0-9])|((?<LongPrefix>--)(?<Long>.+?))|((?<KeyPrefix>-)(?<Key>.+?)))\|?)+)(?<Modifier>[=:]{1}(?<Type>[sifd])(?<Cp2>[=:]{1}(?<Type2>[sifd]))*|\!)?(=(?<MarshalDirValue>.*))?$");
			string type;

			//get grouped item
			String[] LongOptions = match.Success ? match.Groups["Names"].Value.Split(new char[] { '|' }) : new String[0];
			for (int i = 0; i < LongOptions.Length; i++) LongOptions[i] = LongOptions[i].TrimStart('-');
			type = match.Groups["Modifier"].Success ? match.Groups["Modifier"].Value : null;

			if (LongOptions == null || LongOptions.Length == 0)
			{
				throw new System.ArgumentException("Bad option: " + argument);
			}

			if (type != null && type.Length > 1)
			{
				if (type.StartsWith("="))
					this._optionValueType = OptionValueEnum.OptionalValue;
				else if (type.StartsWith(":"))
					this._optionValueType = OptionValueEnum.RequiredValue;
				else
					this._optionValueType = OptionValueEnum.CategorisedValue;

				switch (type[1])
				{
					case 's': this._valueType = typeof(string); break;
					case 'i': this._valueType = typeof(int); break;
					case 'f': this._valueType = typeof(float); break;
					case 'd': this._valueType = typeof(double); break;
					default: break;
				}
			}
			else if (type != null)
			{
				// "!" alone marks a mandatory option, stored as an int.
				if (type.StartsWith("!"))
				{
					this._optionValueType = OptionValueEnum.Mandatory;
					this._valueType = typeof(int);
				}
				else
				{
					throw new System.ArgumentException("Bad option: " + argument);
				}
			}
			else
			{
				this._optionValueType = OptionValueEnum.Unknown;
				this._valueType = typeof(bool);
			}

			ArrayList shortOptionLs = new ArrayList();
			ArrayList longOptionLs = new ArrayList();

			// Names of exactly one character become short options. All others become long options.
			foreach (String member in LongOptions)
			{
				if (member.Length == 0)
				{
					throw new System.ArgumentException("Bad option: " + argument);
				}
				if (member.Length == 1)
				{
					shortOptionLs.Add((Char)member[0]);
				}
				else
				{
					longOptionLs.Add((String)member);
				}
			}

			this._shortOptionLs = (char[])shortOptionLs.ToArray(typeof(char));
			this._longOptionLs = (String[])longOptionLs.ToArray(typeof(String));
		}

		public ArgumentDefinition(object defaultValue, OptionValueEnum valueType, Type type, String description, char key) :
			this(defaultValue, valueType, type, description, new char[] { key }, null)
		{ }

		public ArgumentDefinition(object defaultValue, OptionValueEnum valueType, Type type, String description, char[] key) :
			this(defaultValue, valueType, type, description, key, null)
		{ }

		public ArgumentDefinition(object defaultValue, OptionValueEnum valueType, Type type, String description, String key) :
			this(defaultValue, valueType, type, description, null, new String[] { key })
		{ }

		public ArgumentDefinition(object defaultValue, OptionValueEnum valueType, Type type, String description, String[] key) :
			this(defaultValue, valueType, type, description, null, key)
		{ }

		public ArgumentDefinition(object defaultValue, OptionValueEnum valueType, Type type,
			String description, char[] key, String[] longKey) :
			this(defaultValue,valueType,type,null,description, key, longKey, "")
		{}

		public ArgumentDefinition(object defaultValue, OptionValueEnum valueType, Type type, String cmdLinePattern,
			String description, char[] key, String[] longKey, string extraDescription)
		{
			this._defaultValue = defaultValue;
			this._description = description;
			this._optionValueType = valueType;
			this._cmdLinePattern = cmdLinePattern;
			this._shortOptionLs = key;
			this._longOptionLs = longKey;
			this._valueType = type;
			this._extraDescription = extraDescription;

			// The kind overrides the passed type: Unknown forces bool and Mandatory forces int.
			if (_optionValueType != OptionValueEnum.Unknown)
			{
				if (_optionValueType == OptionValueEnum.Mandatory)
					_valueType = typeof(int);
			}
			else
				_valueType = typeof(bool);

			// At least one short or long name is required.
			if ((this._shortOptionLs == null || this._shortOptionLs.Length == 0) &&
				(this._longOptionLs == null || this._longOptionLs.Length == 0))
			{
				throw new System.ArgumentException("there is no option for the parameter");
			}
		}

		public static ArgumentDefinition[] Create(string[] argument)
		{
			ArgumentDefinition[] argLs = new ArgumentDefinition[argument.Length];

			for (int i = 0; i < argument.Length; i++)
			{
				argLs[i] = new ArgumentDefinition(argument[i]);
			}

			return argLs;
		}


		/// <summary>
		/// return the default/assigned value passing by command line
		/// </summary>
		public Object DefaultValue
		{
			get { return this._value; }
			set { this._value = value; }
		}

		/// <summary>
		/// returns description;
		/// </summary>
		public String Description
		{
			get { return this._description; }
			set { this._description = value; }
		}

		/// <summary>
		/// returns the type of assigned value
		/// </summary>
		public Type Type
		{
			get { return this._valueType; }
		}

		/// <summary>
		/// returns the option-value enumeration of assigned value
		/// </summary>
		public OptionValueEnum OptionValueType
		{
			get { return this._optionValueType; }
		}

		/// <summary>
		/// returns shortOptions;
		/// </summary>
		public Char[] ShortOptionLs
		{
			get { return this._shortOptionLs; }
		}

		/// <summary>
		/// returns the value for key.
		/// </summary>
		public Object KeyValue
		{
			get { return this._defaultValue; }
		}

		/// <summary>
		/// returns long options;
		/// </summary>
		public string[] LongOptionLs
		{
			get { return this._longOptionLs; }
		}

		public String ExtraDescription
		{
			get { return this._extraDescription; }
			set { this._extraDescription = value; }
		}

		public String CommandLinePattern
		{
			get
			{
				// Falls back to KeyValue, or to the short names when it is null, when there are no
				// long names, as for options built from short keys only.
				if (_longOptionLs == null || _longOptionLs.Length == 0)
				{
					return KeyValue == null ? new String(_shortOptionLs) : KeyValue.ToString().Replace(Environment.NewLine, "");
				}
				else
				{
					return _longOptionLs[0];
				}
			}
			set
			{
				// With zero or one name the list is replaced. Otherwise only the first name is
				// overwritten.
				if (this._longOptionLs == null || this._longOptionLs.Length <= 1)
				{
					this._longOptionLs = new String[] { value };
				}
				else
				{
					this._longOptionLs[0] = value;
				}
			}
		}

		public String OperandSynopsis
		{
			get { return this._cmdLinePattern; }
			set { this._cmdLinePattern = value; }
		}

		/// <summary>
		/// returns the casted value to it's type
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public Object Cast(String value)
		{
			try
			{
				Type catType = this._valueType;
				// if it is nullable type, we must get the inner type -- for int it will return int anyway.....
				if (catType.IsGenericType && catType.GetGenericTypeDefinition().Equals(typeof(Nullable<>)))
				{
					catType = Nullable.GetUnderlyingType(catType);
				}
				return Convert.ChangeType(value, catType);
			}
			catch (Exception ex)
			{
				// Wraps any conversion failure in this namespace's ArgumentException.
				throw new ArgumentException("Invalid value \"" + value + "\" supplied for argument \"" + (_longOptionLs != null && _longOptionLs.Length > 0 ? _longOptionLs[0] : new String(_shortOptionLs)), ex);
			}
		}

		/// <summary>
		/// returns the char representation of the type.
		/// </summary>
		/// <returns></returns>
		private char CommandTypeToChar()
		{
			if (this._valueType == null)
				return '?';
			else if (typeof(Int32) == this._valueType)
				return 's';
			else if (typeof(float) == this._valueType)
				return 'f';
			else if (typeof(double) == this._valueType)
				return 'd';
			else if (typeof(string) == this._valueType)
				return 's';
			else
				return '?';
		}

		/// <summary>
		/// two Arguments are equal if they have the same value for key.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(Object obj)
		{
			if (obj == this) { return true; }

			ArgumentDefinition arg = obj as ArgumentDefinition;

			if (arg == null) { return false; }

			// Equality and hashing use only KeyValue, so two definitions with equal keys collide
			// as dictionary keys. A definition with a null key, as from a specification, equals
			// only itself.
			return this._defaultValue != null && this._defaultValue.Equals(arg.KeyValue);
		}

		public override int GetHashCode()
		{
			return this._defaultValue == null ? base.GetHashCode() : this._defaultValue.GetHashCode();
		}

		public override String ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			// Long names come first, then short ones, joined by "|". Null lists are skipped.
			sb.Append(String.Join("|", _longOptionLs ?? new String[0]));
			foreach (Char option in _shortOptionLs ?? new char[0])
			{
				if (sb.Length > 0)
				{
					sb.Append("|");
				}
				sb.Append(option);
			}

			switch (this._optionValueType)
			{
				case OptionValueEnum.Mandatory:
					sb.Append("!");
					break;
				case OptionValueEnum.CategorisedValue:
					sb.Append("!").Append(this.CommandTypeToChar());
					break;
				case OptionValueEnum.OptionalValue:
					sb.Append("=").Append(this.CommandTypeToChar());
					break;
				case OptionValueEnum.RequiredValue:
					sb.Append(":").Append(this.CommandTypeToChar());
					break;
				case OptionValueEnum.Unknown:
					break;
				default:
					break;
			}

			return sb.ToString();
		}

		#region IComparable<ArgumentDefinition> Members

		public int CompareTo(ArgumentDefinition other)
		{
			// Orders definitions by the string form of KeyValue, using culture-sensitive
			// comparison.
			return this.KeyValue.ToString().CompareTo(other.KeyValue.ToString());
		}

		#endregion
	}

	/// <summary>
	/// Data item with "marshalled" value
	/// </summary>
	public class ArgumentValue
	{
		private ArrayList values;
		private ArgumentDefinition argument;
		private int count = 0;

		public ArgumentValue(ArgumentDefinition argument)
		{
			this.argument = argument;
		}

		public ArgumentDefinition Argument
		{
			get { return this.argument; }
		}

		public int Count
		{
			get { return this.count; }
			set { this.count = value; }
		}

		public bool Found
		{
			get { return this.count > 0; }
		}

		public Object Value
		{
			get
			{
				// Value is the first stored value, or null when none has been stored.
				if (this.values == null || this.values.Count == 0)
				{
					return null;
				}
				else
				{
					return values[0];
				}
			}
			set
			{
				ValidateValue(value);
				if (this.values == null)
				{
					AddValue(value);
				}
				else
				{
					this.values[0] = value;
				}
			}
		}

		public ArrayList Values
		{
			get { return this.values; }
		}

		public void AddValue(Object value)
		{
			ValidateValue(value);
			if (this.values == null)
			{
				this.values = new ArrayList();
			}
			this.values.Add(value);
		}

		/// <summary>
		/// Checks supplied value is assignable to Argument.Type to catch errors early
		/// </summary>
		private void ValidateValue(Object value)
		{
			if (value == null)
			{
				return;
			}
			// Values must be assignable to the argument's Type. Null skips the check.
			if (!argument.Type.IsAssignableFrom(value.GetType()))
			{
				throw new ArgumentException("Supplied value not assignable to Type property of Argument object");
			}
		}
	}

	public class ArgumentDefinitionAndValue : DictionaryBase
	{
		/// <summary>
		/// Secondary index from KeyValue to ArgumentValue, used by the object indexer.
		/// </summary>
		private Hashtable shortDict = new Hashtable();

		public ArgumentDefinitionAndValue()
		{ }

		public void Add(ArgumentDefinition arg, ArgumentValue value)
		{
			this.Dictionary.Add(arg, value);
		}

		/// <summary>
		/// Returns the value of the argument from the datamap
		/// </summary>
		public ArgumentValue this[ArgumentDefinition arg]
		{
			get
			{
				return (ArgumentValue)this.Dictionary[arg];
			}

			set
			{
				this.Dictionary[arg] = value;
			}
		}
		/// <summary>
		/// Returns the value of the argument from the datamap
		/// </summary>
		public ArgumentValue this[object key]
		{
			get
			{
				return (ArgumentValue)this.shortDict[key];
			}
		}
		protected override void OnValidate(object key, object value)
		{
			if (!(key is ArgumentDefinition))
			{
				throw new System.ArgumentException("Error occurred while validating key type");
			}
			else if (!(value is ArgumentValue))
			{
				throw new System.ArgumentException("Error occurred while validating data type");
			}
			base.OnValidate(key, value);
		}
		protected override void OnClearComplete()
		{
			this.shortDict.Clear();
			base.OnClearComplete();
		}
		protected override void OnInsertComplete(object key, object value)
		{
			base.OnInsert(key, value);
			// The lookup by KeyValue is kept in step with the dictionary. A removal drops the
			// entry; a null KeyValue has no entry.
			if (((ArgumentDefinition)key).KeyValue != null)
				this.shortDict[((ArgumentDefinition)key).KeyValue] = value;
		}
		protected override void OnRemoveComplete(object key, object value)
		{
			base.OnRemoveComplete(key, value);
			if (((ArgumentDefinition)key).KeyValue != null)
				this.shortDict.Remove(((ArgumentDefinition)key).KeyValue);
		}
		protected override void OnSetComplete(object key, object oldValue, object new_value)
		{
			base.OnSetComplete(key, oldValue, new_value);
			if (((ArgumentDefinition)key).KeyValue != null)
				this.shortDict[((ArgumentDefinition)key).KeyValue] = new_value;
		}
	}

	public class ArgumentManager : IArgumentDefinitionLookup, IArgument
	{
		private Hashtable arg_mappingLs;
		private Hashtable lowerCaseArg_mappingLs ;
		private IDictionary containedArgMapping;
		/// <summary>
		/// Sets Specs and initialises Data stores
		/// </summary>
		public ArgumentManager(ArgumentDefinition[] pArgumentLs, IDictionary pContainedArgMapping)
		{
			arg_mappingLs = new Hashtable();
			lowerCaseArg_mappingLs = new Hashtable();
			foreach (ArgumentDefinition arg in pArgumentLs)
			{
				if (arg.LongOptionLs != null)
				{
					foreach (string s in arg.LongOptionLs)
					{
						// Hashtable.Add throws when a name is already registered. The lowercase
						// map instead lets the last definition win.
						arg_mappingLs.Add(s, arg);
						lowerCaseArg_mappingLs[s.ToLower()] = arg;
					}
				}
				if (arg.ShortOptionLs != null)
				{
					foreach (char s in arg.ShortOptionLs)
					{
						arg_mappingLs.Add(s,arg);
						lowerCaseArg_mappingLs[Char.ToLower(s)]= arg;
					}
				}
			}
			this.containedArgMapping = pContainedArgMapping;

		}
		public ArgumentDefinition[] GetArguments()
		{
			ArgumentDefinition[] arg = new ArgumentDefinition[this.containedArgMapping.Count];
			this.containedArgMapping.Keys.CopyTo(arg, 0);
			return arg;
		}

	
		/// <summary>
		/// Returns the value of the argument from the datamap
		/// </summary>
		public ArgumentValue this[ArgumentDefinition arg]
		{
			get {
				return (ArgumentValue)this.containedArgMapping[arg];
			}

			set {
				this.containedArgMapping[arg] = value;
			}
		}

		public ArgumentDefinition getArgumentDefinition(char arg, bool match_case )
		{
			if (match_case == true)
				return (ArgumentDefinition)this.arg_mappingLs[arg];
			// Case-insensitive lookup goes through the map filled with lowercased names.
			return (ArgumentDefinition)this.lowerCaseArg_mappingLs[Char.ToLower(arg)];
		}

		public ArgumentDefinition getArgumentDefinition(string arg, bool match_case)
		{
			if (match_case == true)
				return (ArgumentDefinition)this.arg_mappingLs[arg];
			else
				return (ArgumentDefinition)this.lowerCaseArg_mappingLs[arg.ToLower()];
		}
	}
}
