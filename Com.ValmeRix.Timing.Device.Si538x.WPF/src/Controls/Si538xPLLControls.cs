using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
    /// <summary>
    /// A PLL's free-run check box on the free-run view (Si538xFreeRunControl): CB the check box, LB the note
    /// beside it whose tooltip tells why the box is locked.
    /// </summary>
    public class PLLFreeRunCheckEdit : UserControl
    {
        public PLLFreeRunCheckEdit()
        {
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(CB);
            panel.Children.Add(LB);
            Content = panel;
        }

        public SiCheckEdit CB { get; } = new SiCheckEdit();

        public TextBlock LB { get; } = new TextBlock { Text = "?" };
    }

    /// <summary>The OLPD gain of a PLL (Si538xPLLControl); the gains it may offer are not stated in the code, so it lists none.</summary>
    public class OLPDGainComboEditControl : ComboEditControl<int>
    {
    }

    /// <summary>The OLPD Kv of a PLL (Si538xPLLControl), bound with the values the view gives.</summary>
    public class OLPDKvComboEditControl : ComboEditControl<int>
    {
    }
}
