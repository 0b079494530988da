using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
    /// <summary>
    /// A combo edit of frequencies, each shown scaled in Hz with Decimal_Paces decimals (-1: as many as needed).
    /// </summary>
    public class RationalFractionFrequencyComboEditControl : ComboEditControl<RationalFraction>
    {
        public int Decimal_Paces = -1;

        protected override string Caption_Fixed(ComboEditCaptionMode mode, RationalFraction item)
        {
            return UnitUtils.Auto_Scale(item == null ? (double?)null : (double)item, this.Decimal_Paces, UnitUtils.UnitID.Hertz);
        }
    }
}
