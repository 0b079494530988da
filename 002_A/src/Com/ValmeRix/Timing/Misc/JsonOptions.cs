using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>How many values an option takes.</summary>
    public enum ArgumentRange
    {
        None,
        ZeroOrOneArgument,
        OneArgument,
    }

    /// <summary>Marks a class whose public fields are options that JsonOptionParser fills.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class JsonOptionClassAttribute : Attribute
    {
    }

    /// <summary>An option field and its description for the help.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class JsonOptionFieldAttribute : Attribute
    {
        public string Description { get; private set; }

        public JsonOptionFieldAttribute(string description)
        {
            Description = description;
        }
    }

    /// <summary>How many values an option field takes.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class OptionArgumentsAttribute : Attribute
    {
        public ArgumentRange Range { get; private set; }

        public OptionArgumentsAttribute(ArgumentRange range)
        {
            Range = range;
        }
    }

    /// <summary>The name the help gives an option's value.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class ValueNameAttribute : Attribute
    {
        public string Name { get; private set; }

        public ValueNameAttribute(string name)
        {
            Name = name;
        }
    }

    /// <summary>
    /// Fills the public fields of T from launch arguments: an argument that is a JSON object sets
    /// the fields it names; --name or --name=value sets one field (a flag with no value is true; an
    /// option that takes a value may take it from the next argument); anything else goes to Args.
    /// An unknown option or a value that does not fit its field is refused.
    /// </summary>
    public class JsonOptionParser<T> where T : CommandLineProgramOptions, new()
    {
        public T Parse(IEnumerable<string> arguments)
        {
            var opts = new T();
            var args = (arguments ?? Enumerable.Empty<string>()).ToArray();
            var rest = new List<string>();
            opts.Original_Args = args;

            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i];
                if (arg.TrimStart().StartsWith("{"))
                {
                    JsonConvert.PopulateObject(arg, opts);
                    continue;
                }
                if (!arg.StartsWith("-"))
                {
                    rest.Add(arg);
                    continue;
                }

                string name = arg.TrimStart('-');
                string value = null;
                int eq = name.IndexOf('=');
                if (eq >= 0)
                {
                    value = name.Substring(eq + 1);
                    name = name.Substring(0, eq);
                }

                FieldInfo field = typeof(T).GetField(name.Replace('-', '_'), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (field == null)
                    throw new FormattedException("Unknown option: {0}", arg);

                var range = field.GetCustomAttribute<OptionArgumentsAttribute>();
                if (value == null && field.FieldType != typeof(bool) && range != null && range.Range != ArgumentRange.None
                    && i + 1 < args.Length && !args[i + 1].StartsWith("-"))
                {
                    value = args[++i];
                }

                field.SetValue(opts, Convert_Value(field, value, arg));
            }

            opts.Args = rest.ToArray();
            return opts;
        }

        private static object Convert_Value(FieldInfo field, string value, string arg)
        {
            Type type = field.FieldType;
            try
            {
                if (type == typeof(bool))
                    return value == null || bool.Parse(value);
                if (value == null)
                    throw new FormattedException("Option {0} needs a value", arg);
                if (type.IsEnum)
                    return Enum.Parse(type, value, true);
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            catch (FormatException ex)
            {
                throw new FormattedException(ex, "Bad value for option {0}", arg);
            }
        }
    }
}
