/*
 * Combo for choosing a spread-spectrum mode: callers bind it to a provider member, it lists only
 * down-spread and center-spread, and it shows readable captions for those two values.
 */
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si535x.WPF.Controls
{
    public class SSCModeCombo : ComboEditControl<SpreadSpectrumMode>
    {

        public SSCModeCombo() { }

        /// <summary>
        /// Offers only down-spread and center-spread; both trailing false flags go to the base
        /// Bind.
        /// </summary>
        public void Bind(object provider, string member)
        {
            Bind(provider, member, new[] { SpreadSpectrumMode.Down, SpreadSpectrumMode.Center }, false, false);
        }

        protected override string Caption_Fixed(ComboEditCaptionMode mode, SpreadSpectrumMode item)
        {
            if (item == SpreadSpectrumMode.Down) return "Down Spread";
            if (item == SpreadSpectrumMode.Center) return "Center Spread";

            // Mode values other than Down and Center fall back to the base control's caption.
            return base.Caption_Fixed(mode, item);
        }

    }
}
