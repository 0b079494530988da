namespace Com.ValmeRix.Timing.WPF.Styles
{
    /// <summary>
    /// A call into the styles' namespace that the Lab's start and the EVB test tool's log window
    /// make so that its assembly is loaded before any window needs it; it does nothing else.
    /// </summary>
    public static class DummyClass
    {
        public static void Func()
        {
        }
    }
}
