using Com.ValmeRix.Timing.Device.Misc;
using System.CodeDom.Compiler;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace A
{
	/// <summary>
	/// Frequency field whose caption reflects the clock's entry state.
	/// </summary>
	public class Si512xFrequencyPopupEdit : Com.ValmeRix.Timing.Device.WPF.Controls.FrequencyTextEntryAndDisplayPopupEdit
	{

		public Si512xFrequencyPopupEdit()
		{
		}

        /// <summary>
        /// There are three states. If the clock is not ready, the field is disabled with a fixed
        /// caption. If the clock is ready and the user value passes HYL.WA, the field is enabled
        /// and flagged as needing input. Otherwise the field stays enabled, so the frequency can be
        /// edited again, and the caption shows the frequency.
        /// </summary>
        protected override void Update_Custom_Caption()
        {
            if (!base.Clock.Is_Ready_For_Frequency_Entry)
            {
                base.Caption = XUZ.ZZ(6094);
                base.IsEnabled = false;
                base.Input_Needed = false;
            }
            else if (HYL.WA(base.Clock.Frequency_User))
            {
                base.IsEnabled = true;
                base.Input_Needed = true;
                base.Caption = XUZ.ZZ(8237);
            }
            else
            {
                base.IsEnabled = true;
                base.Input_Needed = false;
                // Roughly how many characters fit, taken from the width divided by the font size,
                // then limited to the range 4 to 16. For example, 120 px at size 12 gives 10
                // digits, and 400 px at size 12 gives 33, which is cut to 16.
                int maxDigit = (int)(base.ActualWidth / base.Combo.FontSize);
                maxDigit = KOL.OZ<int>(4, maxDigit, 16);
                base.Caption = base.Clock.Frequency.ToFreqString(Com.ValmeRix.Timing.Misc.RationalFraction.FormatMode.Units_On_Even_Thousands, Com.ValmeRix.Timing.Misc.RationalFraction.HOL.No_Limit, maxDigit);
            }
        }
    }
}
