namespace Com.ValmeRix.Timing.WPF.Styles
{
    /// <summary>
    /// Callers touch the styles before a window opens so that the assembly that holds the shared
    /// styles is loaded; here the styles build into this assembly, which is loaded already.
    /// </summary>
    public static class DummyClass
    {
        public static void Func()
        {
        }
    }
}
