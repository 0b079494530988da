namespace Com.ValmeRix.Timing.ComponentModel
{
    /// <summary>
    /// The display text of an enum value or a member under its readable name: a label attribute
    /// (A.XM), so ReflectionHelper.DisplayName and ZG.GetText read it.
    /// </summary>
    public class DisplayLabelAttribute : global::A.XM
    {
        public DisplayLabelAttribute(string text) : base(text) { }
    }
}
