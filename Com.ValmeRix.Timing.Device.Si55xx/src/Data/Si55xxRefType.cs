/*
 * Reference source types; the first five each carry a long A.IFL text and a short A.DFL text.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    [Serializable()]
    public enum Si55xxRefType
    {
        [A.IFL("XO (Oscillator) on REF_IN")]
        [A.DFL("XO (REF_IN)")]
        XO,

        [A.DFL("TCXO (REF_IN)")]
        [A.IFL("TCXO (Temperature-Controlled Oscillator) on REF_IN")]
        TCXO,

        [A.IFL("OCXO (Oven-Controlled Oscillator) on REF_IN")]
        [A.DFL("OCXO (REF_IN)")]
        OCXO,

        [A.DFL("VCXO (REF_IN)")]
        [A.IFL("VCXO (Voltage-Controlled Oscillator) on REF_IN")]
        VCXO,

        /// <summary>
        /// XTAL alone names the XA/XB pins rather than REF_IN in both of its texts.
        /// </summary>
        [A.IFL("XTAL (Crystal) on XA/XB")]
        [A.DFL("XTAL (XAXB)")]
        XTAL,

        // The reference and output-divider views' names (values of their own; Valid_Types offers none).
        SINGLE_OUTPUT,
        /// <summary>
        /// EXTERNAL and Clock, like SINGLE_OUTPUT, carry no texts.
        /// </summary>
        EXTERNAL,
        Clock,
    }
}
