namespace Com.ValmeRix.Timing.Device.Si5332.Data
{
    /// <summary>
    /// Whether a set of pin functions holds a function (Si5332PinControlledFunction is a flags set).
    /// </summary>
    public static class Si5332PinControlledFunctionExtensions
    {
        public static bool Contains(this Si5332PinControlledFunction functions, Si5332PinControlledFunction function)
        {
            return (functions & function) == function;
        }
    }
}
