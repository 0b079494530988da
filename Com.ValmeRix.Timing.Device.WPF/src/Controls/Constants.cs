namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
    /// <summary>
    /// Texts of the frequency entry controls.
    /// </summary>
    internal static class Constants
    {
        /// <summary>The frequency-expression samples shown by the "Programming example" link: not in the source, so blank.</summary>
        internal const string Section_Samples_Text = "";
    }
}
