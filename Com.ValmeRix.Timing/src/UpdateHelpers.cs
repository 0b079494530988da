using System;
using System.IO;
using Com.ValmeRix.Timing.Misc;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Com.ValmeRix.Timing
{
    /// <summary>A failure of one step, with a formatted message and the exception behind it.</summary>
    [Serializable]
    public class LocalException : FormattedException
    {
        public LocalException(string format, params object[] args) : base(format, args) { }
        public LocalException(Exception innerException, string format, params object[] args) : base(innerException, format, args) { }
    }

    /// <summary>
    /// Reads a YAML document into an object of type T: its mappings fill the members of the same
    /// name (any case), its sequences the lists; a text member of type Version takes "major.minor".
    /// </summary>
    public class YamlParser<T>
    {
        readonly bool Dispose_Input_On_Eof;

        public YamlParser(bool dispose_input_on_eof)
        {
            Dispose_Input_On_Eof = dispose_input_on_eof;
        }

        public T Parse(string data) { return Parse(new StringReader(data)); }

        public T Parse(TextReader input)
        {
            try
            {
                object tree = new YamlDotNet.Serialization.DeserializerBuilder().Build().Deserialize(input);
                string json = JsonConvert.SerializeObject(tree);
                return JsonConvert.DeserializeObject<T>(json, new VersionConverter(), new StringEnumConverter());
            }
            finally
            {
                if (Dispose_Input_On_Eof)
                    input.Dispose();
            }
        }
    }
}
