namespace Com.ValmeRix.Timing.Lab
{
    /// <summary>
    /// The Lab API's hidden string tables, shipped blank: every entry is empty.
    /// </summary>
    internal static class ARU
    {
        internal static string ZZ(int offset)
        {
            return string.Empty;
        }
    }

    internal static class LabStrings
    {
        internal static string Get(int offset)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// The kind of value a script method parameter takes in the script UI.
    /// </summary>
    public enum ParamType
    {
        InputFile,
        OutputFile
    }

    /// <summary>
    /// An error of the Lab API; the message is formatted from its arguments.
    /// </summary>
    public class LabAPIException : System.Exception
    {
        public LabAPIException(string format, params object[] args) : base(args.Length == 0 ? format : string.Format(format, args))
        {
        }
    }

    /// <summary>
    /// An error in a Lab project or its script.
    /// </summary>
    public class LabException : System.Exception
    {
        public LabException(string format, params object[] args) : base(args.Length == 0 ? format : string.Format(format, args))
        {
        }
    }
}
