using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
    /// <summary>
    /// The hitless switching page's editor: a row per PLL of the design's
    /// HSW_Helper with its enable and custom range; the page checks the helper itself.
    /// </summary>
    public class Si538xHSWHelperControl : UserControl
    {
        readonly StackPanel Rows = new StackPanel();

        public Si538xHSWHelperControl() { Content = Rows; }

        public void Bind(Si538xDesign design)
        {
            Rows.Children.Clear();
            foreach (Si538xHitlessSwitchingHelper.PLLConfig pll in design.Config.HSW_Helper.PLLs)
            {
                var row = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(4) };
                var enable = new SiCheckEdit { Content = pll.PLL.Name, Width = 180 };
                enable.Bind(pll, nameof(Si538xHitlessSwitchingHelper.PLLConfig.Enable));
                var range = new SpinEditControl { Width = 120 };
                range.Bind(pll, nameof(Si538xHitlessSwitchingHelper.PLLConfig.Custom_Range));
                row.Children.Add(enable);
                row.Children.Add(range);
                Rows.Children.Add(row);
            }
        }
    }

    /// <summary>
    /// The IO delay page's editor: a row per PLL with its IO delay enable and
    /// desired delay; the page checks each PLL's Is_IO_Delay_Valid.
    /// </summary>
    public class Si538xIODelayControl : UserControl
    {
        readonly StackPanel Rows = new StackPanel();

        public Si538xIODelayControl() { Content = Rows; }

        public void Bind(Si538xDesign design)
        {
            Cleanup();
            foreach (Si538xPLLConfig pll in design.Config.PLLs)
            {
                var row = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(4) };
                var enable = new SiCheckEdit { Content = pll.Name, Width = 180 };
                enable.Bind(pll, nameof(Si538xPLLConfig.IO_Delay_Enable));
                var delay = new SpinEditControl { Width = 120 };
                delay.Bind(pll, nameof(Si538xPLLConfig.IO_Delay_Desired));
                row.Children.Add(enable);
                row.Children.Add(delay);
                Rows.Children.Add(row);
            }
        }

        /// <summary>Releases the rows' bindings.</summary>
        public void Cleanup()
        {
            foreach (StackPanel row in Rows.Children)
                foreach (UIElement editor in row.Children)
                    (editor as SiCheckEdit)?.Unbind();
            Rows.Children.Clear();
        }
    }

    /// <summary>
    /// The revision page's editor: the design's device revision and, where the
    /// design has firmware, its firmware release; the page checks both before Next.
    /// </summary>
    public class Si538xRevisionControl : UserControl
    {
        readonly Si538xDeviceRevisionComboEditControl Device_Revision_Combo = new Si538xDeviceRevisionComboEditControl { Margin = new Thickness(4) };
        readonly Config.Internal.Si538xFirmwareRevisionComboEditControl Firmware_Release_Combo = new Config.Internal.Si538xFirmwareRevisionComboEditControl { Margin = new Thickness(4) };

        public Si538xRevisionControl()
        {
            var rows = new StackPanel();
            rows.Children.Add(Device_Revision_Combo);
            rows.Children.Add(Firmware_Release_Combo);
            Content = rows;
        }

        public void Bind(Si538xDesign design)
        {
            Device_Revision_Combo.Bind(design, nameof(Si538xDesign.Device_Revision));
            Firmware_Release_Combo.Visibility = design.Config.FW != null ? Visibility.Visible : Visibility.Collapsed;
            if (design.Config.FW != null)
                Firmware_Release_Combo.Bind(design.Config.FW);
        }
    }
}
