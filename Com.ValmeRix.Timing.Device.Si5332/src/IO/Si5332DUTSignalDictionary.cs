/*
 * Supplies display labels for the Si5332 signal dictionary. The generic base is specialized on
 * Si5332PinID and Si5332DUTSignal, and GUI_Label maps each known pin ID to a fixed description for
 * the GUI.
 */
using System;

using Com.ValmeRix.Timing.Device.Common1.IO;

namespace Com.ValmeRix.Timing.Device.Si5332.IO
{
    public class Si5332DUTSignalDictionary : DUTSignalDictionary<Si5332PinID, Si5332DUTSignal>
    {
        public Si5332DUTSignalDictionary()
            : base()
        {
        }

        /// <summary>
        /// Twenty-two pin IDs have explicit labels. No two cases share a label, so each text names
        /// exactly one pin.
        /// </summary>
        protected override string GUI_Label(Si5332PinID id)
        {
            switch (id)
            {
                case Si5332PinID.I2C_ADDRX_SEL: return "I2C_ADDRX Select";
                case Si5332PinID.INPUT_DIVSEL: return "Input Frequency Range Selection";
                case Si5332PinID.DIVSEL_D: return "Output CLOCKD Frequency Range Selection";
                // Several control pins affect more than one output, so their labels name every
                // output they configure.
                case Si5332PinID.LVCMOS_CTRL: return "Output OUTB1/OUT_D LVCMOS Type and Power State Configuration";
                case Si5332PinID.DIVSEL_B: return "Output CLOCKB Frequency Range Selection";
                case Si5332PinID.OUT_D_CTRL: return "Output OUT_D and A4/A5/C4/C5 Output State Configuration";
                case Si5332PinID.OUT_B1_CTRL: return "Output OUTB1 and A2/A3 Output State Configuration";
                case Si5332PinID.SLEW_LVCMOS: return "OUTB0/OUTD Slew Rate Configuration";
                case Si5332PinID.OUT_B0_CTRL: return "Output OUTB0 Power State and C0/C1 Output State Configuration";
                case Si5332PinID.OUT_A_CTRL: return "Output OUTA Type and Power State Configuration";
                case Si5332PinID.DIVSEL_A: return "Output CLOCKA Frequency Range Selection";
                case Si5332PinID.OUT_C_CTRL: return "Output OUTC Type and Power State Configuration";
                case Si5332PinID.DIVSEL_C: return "Output CLOCKC Frequency Range Selection";
                case Si5332PinID.IN_SEL: return "Input Clock Selection";
                case Si5332PinID.PLL_BYPASS: return "PLL Bypass Configuration";
                case Si5332PinID.IN0: return "Input Clock IN0";
                case Si5332PinID.IN1: return "Input Clock IN1";
                case Si5332PinID.IN2: return "Input Clock IN2";
                case Si5332PinID.IN3: return "Input Clock IN3";
                case Si5332PinID.IN4: return "Input Clock IN4";
                case Si5332PinID.IN5: return "Input Clock IN5";
                case Si5332PinID.IN6: return "Input Clock IN6";
                // Any pin ID without a case falls back to its enum member name. The method
                // therefore never returns null, and an unlisted pin still gets a usable, if terse,
                // label.
                default: return id.ToString();
            }
        }
    }
}
