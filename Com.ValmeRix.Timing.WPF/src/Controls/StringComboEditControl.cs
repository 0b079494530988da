/*
 * Closes the generic ComboEditControl over string, adding nothing of its own.
 */
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    public class StringComboEditControl : ComboEditControl<string>
    {
    }
}
