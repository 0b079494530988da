using System.Windows.Controls;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    /// <summary>
    /// A line of text that the Si538x LOL and free-run panels place in their markup and fill from
    /// code (Text); enabling and hiding it go through UIUtils as for the other controls.
    /// </summary>
    public class TextBlockControl : TextBlock
    {
    }
}
