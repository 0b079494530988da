/*
 * Shows one Si55xxPLLUI per configured PLL above a summary for the whole design. Bind rebuilds the
 * child panels and keeps one ItemPropertyChanged subscription on the current design's PLL
 * collection. Each event reruns the summary without rebuilding the children. The summary lists
 * topology errors if there are any, and otherwise shows a fixed-outputs notice when every child
 * reports Is_Fixed.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.PLLs
{
    /// <summary>
    /// Interaction logic for Si55xxPLLsUI.xaml
    /// </summary>
    internal partial class Si55xxPLLsUI : UserControl
    {
        private Si55xxDesign design;

        public Si55xxPLLsUI()
        {
            this.InitializeComponent();
        }

        public void Bind(Si55xxDesign design)
        {
            // attach item value changed event when a different design is loaded
            if (this.design != design)
            {
                // Detaching from the old design stops its PLL changes from refreshing this view;
                // binding the same design again skips both steps, so the handler is never attached
                // twice.
                if (this.design != null)
                {
                    this.design.Config.PLLs.ItemPropertyChanged -= this.PLLs_ItemPropertyChanged;
                }
                design.Config.PLLs.ItemPropertyChanged += this.PLLs_ItemPropertyChanged;
            }

            this.design = design;

            UIUtils.Clear_Children(this.StackPanel_PLLs);

            foreach (var _pll in design.Config.PLLs.Values) // for all configured PLLs
            {
                Si55xxPLLUI _ui = new Si55xxPLLUI();
                _ui.Bind(_pll); // bind the configuration to the corresponding UI component
                // NaN sizes each child panel to its content.
                _ui.Width = double.NaN;
                _ui.Height = double.NaN;

                this.StackPanel_PLLs.Children.Add(_ui);
            }

            // after initial loading of GUI, check the topology configuration for errors
            this.Update_Output_Fixed_Error_Display();
        }

        private void PLLs_ItemPropertyChanged(object sender, EventArgs e)
        {
            this.Update_Output_Fixed_Error_Display();
        }

        private void Update_Output_Fixed_Error_Display()
        {
            var _design = this.design;

            // Both areas start hidden so nothing from the previous check stays on screen.
            CustomGroupBox_Error.Visibility = Grid_Fixed.Visibility = Visibility.Collapsed;

            DesignCheckResult _r = _design.Meta.Check_Output_Divider_Topology();

            if (_r.Has_Error)
            {
                this.TextBlock_Error.Text = _r.Errors().LZ("\n");
                this.CustomGroupBox_Error.Visibility = Visibility.Visible;
                // Returning here keeps Grid_Fixed hidden while errors exist.
                return;
            }

            // Is_Fixed reflects the enabled state from each child's last Bind; with no children,
            // All returns true and the notice shows.
            var all_input_configred = this.StackPanel_PLLs.Children.Cast<Si55xxPLLUI>().All(_ => _.Is_Fixed);

            if (all_input_configred == true)
            {
                this.Grid_Fixed.Visibility = Visibility.Visible;
            }
        }
    }
}
