using System;
using System.Collections.Generic;
using System.Linq;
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
    /// the fields it names; the others go to the command-line parser (A.QW: --name or --name=value
    /// sets one field, anything else goes to Args). An unknown option or a value that does not fit
    /// its field is refused.
    /// </summary>
    public class JsonOptionParser<T> where T : CommandLineProgramOptions, new()
    {
        public T Parse(IEnumerable<string> arguments)
        {
            var opts = new T();
            var args = (arguments ?? Enumerable.Empty<string>()).ToArray();
            opts.Original_Args = args;
            foreach (string json in args.Where(a => a.TrimStart().StartsWith("{")))
                JsonConvert.PopulateObject(json, opts);

            A.QW parser = A.LW.E(opts);
            string error = null;
            parser.O += (sender, e) => { if (error == null) error = e.H; };
            opts.Args = parser.SM(args.Where(a => !a.TrimStart().StartsWith("{")).ToArray());
            if (error != null)
                throw new FormattedException("{0}", error);
            return opts;
        }
    }
}
