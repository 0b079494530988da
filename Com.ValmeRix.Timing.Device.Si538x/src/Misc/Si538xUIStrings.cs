/*
 * Holds UI labels and explanations for the three XA/XB modes, and one Si5381 architecture
 * explanation.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    // Inside the namespace, so that this alias doesn't clash with the global namespace A.
    using A = Com.ValmeRix.Timing.ComponentModel;

    public static class Si538xUIStrings
    {
        #region Architecture Labels

        /// <summary>
        /// These are static fields, not const, so they can be reassigned at run time, and every
        /// read returns the current value.
        /// </summary>
        public static string XAXB_Mode_Label_41_Unused = "Unused";
        public static string XAXB_Mode_Label_41_XTAL = "XO=Xtal";
        public static string XAXB_Mode_Label_41_XO = "XO=Buffer/ClkDoubler";
        /// <summary>
        /// Each Explain string pairs with the Label string of the same suffix: Unused, XTAL or XO.
        /// </summary>
        public static string XAXB_Mode_Explain_41_Unused = "XO unused, XA and XB pins should be left unconnected, XB should be driven with oscillating signal up to 0.150 kHz and not higher than 1 MHz.";
        public static string XAXB_Mode_Explain_41_XTAL = "This mode allows inserting a crystal resonator to be used as reference for internal oscillator. Recommended for all new designs.";
        public static string XAXB_Mode_Explain_41_XO = "XA functions as input to the internal IO buffer, XB pin should be left unconnected, do not use for single ended oscillators.";

        /// <summary>
        /// The explanation text for the Si5381 architecture that uses PLLB as a pre-processor.
        /// </summary>
        public static string Si5381_Arch_Explain_Cascade_PLLB = "This architecture uses PLLB as pre-processor. This is recommended when you need to do a low-noise low out-of-band clock-doubling operation instead of multiply separately.";

        #endregion
    }
}
