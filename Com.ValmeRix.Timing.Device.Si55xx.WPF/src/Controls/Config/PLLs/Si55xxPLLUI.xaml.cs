/*
 * Builds one PLL's panel from its config: a title, a status line chosen by PLL ID and triple-loop
 * mode, and one check box per Nx output divider. The boxes write into Output_Divider_Enable but
 * never listen to the config, so Bind must be called again to show later changes. Is_Fixed is true
 * when no box is enabled, including an empty panel.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using DevExpress.Xpf.Editors;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.PLLs
{
    /// <summary>
    /// Interaction logic for Si55xxPLLUI.xaml
    /// </summary>
    internal partial class Si55xxPLLUI : UserControl
    {
        public Si55xxPLLUI()
        {
            this.InitializeComponent();
        }

        // true when none of the output divider check boxes can be changed
        public bool Is_Fixed => !StackPanel_Out.Children.Cast<SiCheckEdit>()
                       .Any(_ => _.IsEnabled);


        public void Bind(Si55xxPLLConfig config)
        {
            Si55xxDesign _design = config.Design;
            Si55xxTopologyConfig _topo = _design.Config.Topology;

            this.TextBlock_Title.Text = config.User_Name;

            // Clearing first lets Bind run repeatedly without stacking boxes, and it leaves the
            // panel empty on the early return below, which makes Is_Fixed true.
            StackPanel_Out.Children.Clear();

            var qDescription = _design.Meta.Q_Description;

            if (config.ID == Si55xxPLLID.PLL_0) // first PLL
            {
                this.TextBlock_Error.Text = _topo.Triple_Loop ? "Triple Loop" : qDescription;
                this.TextBlock_Error.Visibility =
                    Visibility.Visible;
            }
            else if (config.ID == Si55xxPLLID.A && _topo.Triple_Loop) // second PLL in triple loop
            {
                this.TextBlock_Error.Text = qDescription;
                this.TextBlock_Error.Visibility = Visibility.Visible;
            }
            else
            {
                this.TextBlock_Error.Text = "Only applicable for Triple Loop";
                // For every other PLL, whether this message shows depends on whether the PLL is
                // disabled.
                this.TextBlock_Error.SetVisible(!config.Enabled);
            }


            if (!config.Enabled)
            {
                return;
            }

            // PLL_0 in triple-loop mode gets no divider boxes at all.
            if (config.ID != Si55xxPLLID.PLL_0 || !_topo.Triple_Loop)
            {
                // Materialized once because it is scanned up to twice for each divider.
                var qOutputFixed = _design.Meta.Output_Dividers_Fixed().ToList();

                foreach (Si55xxOutputDividerID _div_id in _design.Meta.Nx_Divider_IDs())
                {
                    string _caption = _div_id.MappedString();

                    bool _enabled;
                    bool _checked;

                    if (qOutputFixed.Any(_ => _.Divider_ID == _div_id))
                    {
                        _enabled = false;
                        // A divider fixed to PLL A shows checked and locked in A's panel, and
                        // unchecked and locked in every other PLL's panel.
                        _checked = qOutputFixed.Any(_ => _.Divider_ID == _div_id && _.PLL_ID == config.ID);
                    }
                    else
                    {
                        _checked = config.Output_Divider_Enable[_div_id];
                        // A cascaded divider stays locked unless test mode is on or it is already
                        // checked, so a checked one can still be cleared.
                        _enabled = !_design.Meta.Is_Cascaded_Nx(config.ID, _div_id) ||
                                   Helper.Is_Testing() ||
                                   _checked;
                    }


                    var _chb = new SiCheckEdit();
                    _chb.Content = _caption;
                    _chb.IsChecked = _checked;
                    _chb.IsEnabled = _enabled;
                    _chb.SetMarginBottom(3);
                    // Each iteration captures its own _div_id and _chb, so a box updates only its
                    // own divider.
                    _chb.EditValueChanged += (sender, e) =>
                    {
                        config.Output_Divider_Enable[_div_id] = System.Convert.ToBoolean(_chb.IsChecked);
                    };

                    this.StackPanel_Out.Children.Add(_chb);
                }
            }
        }
    }
}
