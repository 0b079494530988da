/*
 * Offers powers of two from 1 to 128 as a seconds picker, with each value captioned as seconds.
 */
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Misc
{
    class Si538xSecondsComboEditControl : ComboEditControl<int>
    {
        public Si538xSecondsComboEditControl()
        {
            this.Init(new[] { 1, 2, 4, 8, 16, 32, 64, 128 }, false, false, 1);
        }

        protected override string Caption_Fixed(ComboEditCaptionMode mode, int item)
        {
            // For example, 16 is shown as "16 sec".
            return item.ToString() + " sec";
        }
    }
}
