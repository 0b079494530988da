using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
    /// <summary>
    /// A combo of fixed frequencies bound to a RationalFraction member: each frequency shows with at most
    /// Decimal_Paces decimals (a negative count: up to 16); nothing selected shows Caption_None_Inline.
    /// </summary>
    public class RationalFractionFrequencyComboEditControl : NoneCaptionedComboEditControl<RationalFraction>
    {
        public int Decimal_Paces { get; set; } = -1;

        protected override string Caption_Fixed(ComboEditCaptionMode mode, RationalFraction item)
        {
            return item.ToFreqString(RationalFraction.FormatMode.Verbose, RationalFraction.HOL.Limit_To_Max_Decimal_Places, Decimal_Paces);
        }
    }
}
