/*
 * Builds a popup editor for the ramp mode setting. The constructor sets the popup width and then
 * registers each of the three ramp modes with a title, a description and a delay sensitivity text,
 * so all the mode data lives in this one constructor.
 */
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.Si538x.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
    public class Si538xRampModePopupEditControl : EnumRadioPopupEditControl<Si538xRampMode>
    {
        #region Constructors

        public Si538xRampModePopupEditControl()
        {
            // The width is set before the entries are added, so it is in place before any entry
            // exists.
            this.Popup_Width = 350;

            // Each Add pairs one ramp mode value with its title, a longer explanation and a text
            // giving how much delay shifts per volt in that mode.
            this.Add(Si538xRampMode.REGULATED, "Regulated", "Internal compensated oscillator sets the pace of the ramp, resulting in a voltage ramp characteristic which is nearly linear, and largely invariant with voltage, temperature, and supply variations. This is the best mode for most users.", "Several ns/V from REF Clock to PDELAY output, plus oscillator jitter");

            this.Add(Si538xRampMode.UNREGULATED_INTERNAL, "Unregulated, Internal Threshold", "Unregulated ramp with internal threshold generation uses the supply as a reference source, avoiding the internal compensated oscillator.", "12 to 27 ns/V from REF Clock to PDELAY output (depends on vddd), plus oscillator jitter");

            this.Add(Si538xRampMode.UNREGULATED_EXTERNAL, "Unregulated, External Threshold", "Unregulated ramp with external threshold generation uses the supply as a reference source, avoiding the internal compensated oscillator.  Any differences between BUFOUTx and VIT (such as due DC offset) will result in a small additional delay mismatch.", "8 ns/V from REF Clock to REF output, plus oscillator jitter");

        }

        #endregion





    }
}
