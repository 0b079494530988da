/*
 * Sets up the Si5347-family clock-input panel from a design: Bind sizes the gapped-clock column,
 * hands the grid to the design for control binding, optionally attaches a ZDB helper to the third
 * input's controls, fills in help text and swaps in the DSPLL diagram that matches the PLL count.
 * The constructor must run first, since it records the XAML width of column 8 that Bind later
 * restores or collapses.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.DepProp;
using Com.ValmeRix.Timing.WPF.Misc;
using DevExpress.Xpf.Grid;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class Si5347ClockInputsControl : UserControl, ISi538xBindDesign
    {
        /// <summary>
        /// Width of grid column 8 as laid out in XAML, kept so a later Bind can restore it after an
        /// earlier design collapsed it to zero.
        /// </summary>
        private readonly int col8Width;
        private Si538xInputClockZDBControl zdbControl;

        public Si5347ClockInputsControl()
        {
            InitializeComponent();

            col8Width = (int) LayoutRoot.ColumnDefinitions[8].Width.Value;
        }

        public void Bind(Si538xDesign design)
        {
            // A width of zero hides the gapped-clock column for parts that do not support gapped
            // clocks.
            var col8WidthThis = design.Meta.Supports_Gapped_Clock ? col8Width : 0;
            UIUtils.Set_Grid_Col_Width(LayoutRoot, 8, col8WidthThis.ToString());

            design.Bind_Clock_Controls(LayoutRoot);

            if (design.Meta.Supports_ZDB)
            {
                zdbControl = new Si538xInputClockZDBControl(design.Config.ZDB.Input, in3ConfigStatePopupEdit,
                    in3GappedClockCheckEdit);
                zdbControl.Init();
            }

            HelpTooltipControl.ToolTip = Si538xUIUtils.Gapped_Clock_Tooltip;
            if (design.Arch_ID == Si538xArchID.A6)
            {
                HelpTooltipControl.ToolTip += Environment.NewLine + Environment.NewLine +
                                              Constants.STR_Demo_Board_Configured_Only_To_Provide_FPGA_Reference;
                txtblkPLLBSelectLowRate.Text = design.Meta.Is_DSPLLB_DCO_MB_Mode_Enabled
                    ? Constants.STR_DCO_DSPLLB_Freq_Calc_Caption
                    : Constants.STR_DSPLLB_Freq_Calc_Caption;
            }
            else
            {
                txtblkPLLBSelectLowRate.Visibility = Visibility.Collapsed;
            }

            UserControl diag;
            if (design.Meta.Num_PLLs_Avail == 2)
            {
                // Two available PLLs select the Si5346 diagram; any other count falls back to the
                // Si5347 one.
                diag = new Si5346InputDSPLLDiagram(design);
            }
            else
            {
                diag = new Si5347InputDSPLLDiagram(design);
            }

            // Clearing first keeps repeated Bind calls from stacking several diagrams in the host.
            dspllDiagram.Clear_Children();
            dspllDiagram.Children.Add(diag);
        }
    }
}
