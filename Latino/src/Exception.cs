namespace Latino
{
    /// <summary>
    /// The exception that the part-family UI registry throws (<c>new Latino.Exception(format, args)</c>):
    /// a message built from a format string and its arguments.
    /// </summary>
    [System.Serializable]
    public class Exception : Com.ValmeRix.Timing.Misc.FormattedException
    {
        public Exception(string format, params object[] args) : base(format, args) { }
    }
}
