/*
 * Keeps the output checks' message pieces as compile-time constants, some ending in a space or a
 * colon and space so a value can follow them directly.
 */
namespace Com.ValmeRix.Timing.Device.Si535x.Data
{
    /// <summary>
    /// The texts of the output checks, as the checks' comments tell them.
    /// </summary>
    public partial class Si535xClockOutputConfigList
    {
        /// <summary>
        /// A bare line feed, the same on every platform, unlike Environment.NewLine.
        /// </summary>
        const string NEWLINE = "\n";
        const string ERROR_UsesThree = "The outputs ask for more than two distinct feature sets; PLLA and PLLB serve two. Outputs on neither PLL: ";
        const string WARNING = "Warning: ";
        const string SecondConfiguration = " is shared by the outputs without features and runs from input ";
        const string ERROR_NoInputs = "Outputs without features run from one input, but more than one input is enabled.";
        const string ERROR_NOCLK_SP = "Spread spectrum is enabled, but no output uses PLLA.";
        const string ERROR_NOCLK_X = "VCXO is enabled, but no output uses PLLB.";
        /// <summary>
        /// Its {0} slot is filled by string.Format; used as-is, the braces show literally.
        /// </summary>
        const string ERROR_PIN_CONTROLLED = "An output uses control pin {0}, whose pin-controlled functions are not enabled.";
    }
}
