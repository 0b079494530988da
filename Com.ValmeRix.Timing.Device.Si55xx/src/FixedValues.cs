namespace Com.ValmeRix.Timing.Device.Si55xx
{
    /// <summary>
    /// A setting's value forced by the rest of the design, with the reason shown to the user; a
    /// setting with no forced value has none (null).
    /// </summary>
    public class FixedValue<T> : A.INK
    {
        public FixedValue(T value, string reason)
        {
            Value = value;
            Reason = reason;
        }

        public T Value { get; private set; }

        public string Reason { get; private set; }
    }

    /// <summary>
    /// A forced on/off value (FixedValue of bool) under the name the input monitors use.
    /// </summary>
    public class Bool3 : FixedValue<bool>
    {
        public Bool3(bool value, string reason) : base(value, reason) { }
    }

    public static class FixedValues
    {
        /// <summary>
        /// The value of the first condition that holds, with its reason; null when neither holds.
        /// </summary>
        public static FixedValue<T> First<T>(bool condition1, T value1, string reason1, bool condition2, T value2, string reason2)
        {
            if (condition1)
                return new FixedValue<T>(value1, reason1);
            if (condition2)
                return new FixedValue<T>(value2, reason2);
            return null;
        }
    }

    public static class Bool3Helper
    {
        /// <summary>
        /// The value of the first condition that holds, with its reason; null when neither holds.
        /// </summary>
        public static Bool3 To_Bool3(bool condition1, bool value1, string reason1, bool condition2, bool value2, string reason2)
        {
            if (condition1)
                return new Bool3(value1, reason1);
            if (condition2)
                return new Bool3(value2, reason2);
            return null;
        }
    }
}
