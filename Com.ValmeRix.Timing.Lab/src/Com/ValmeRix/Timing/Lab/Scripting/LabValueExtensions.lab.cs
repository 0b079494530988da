namespace Com.ValmeRix.Timing.Lab
{
    using Com.ValmeRix.Timing.Lab.Scripting;

    public static class LabValueExtensions
    {
        /// <summary>A project variable's value as a literal of the generated script.</summary>
        public static string ToVarStr(this object value)
        {
            return ScriptEngine.ToLiteral(value);
        }
    }
}
