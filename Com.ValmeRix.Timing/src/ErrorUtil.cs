/*
 * Raises TimingException with a format string and its arguments, so callers get the program's own
 * exception type.
 */
namespace Com.ValmeRix.Timing
{
    /// <summary>Throws the program's formatted exception.</summary>
    public static class ErrorUtil
    {
        public static void Throw(string format, params object[] args)
        {
            // Always throws, so this call never returns normally.
            throw new TimingException(format, args);
        }
    }
}
