/*
 * Fills this editor from a design: the design goes to the output controls and the clock output
 * selector, grid rows with no matching output are collapsed, and a diagram chosen by part ID is
 * placed in the outputs view. The visibility update runs last, after the rows and the diagram are
 * in place.
 */
using Com.ValmeRix.Timing.Core.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using DevExpress.Xpf.Core;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal {
    /// <summary>
    /// Si534x product editor, for Si5342, Si5344.
    /// </summary>
    [DesignTimeVisible(false)]
    partial class Si5342_Si5344_MainConfigEditor_P : UserControl, ISi538xBindDesign {

        public Si5342_Si5344_MainConfigEditor_P() {
            this.InitializeComponent();
        }

        #region IBindable<Si538xDesign> Members

        public void Bind(Si538xDesign design) {
            Si538xUIUtils.Bind_Output_Controls(design, m_stacker_otputs);
            clock_out_sel.Bind(design);
            int i;
            // Loop index i maps to grid row i + 2, so rows 2 to 11 cover ten output slots; with
            // four outputs, rows 6 to 11 are collapsed.
            for (i = 0; i <= 9; ++i) {
                // Rows for outputs the part lacks are collapsed to a height of 0 so no empty
                // gaps remain.
                if (i >= design.Config.Outputs.Count)
                    UIUtils.Set_Grid_Row_Height(m_grid_op_ctrl, i + 2, "0");
            }
            Control uc;
            switch (design.Part_ID) {
                case PartID.Si5342_A_Engineering_Samples:
                    uc = new Si5342ClockOutputsDiagram();
                    break;
                case PartID.Si5344_A_Engineering_Samples:
                    uc = new Si5344ClockOutputsDiagram();
                    break;
                // Other parts get no diagram, but the grid is still cleared below, so no diagram
                // from an earlier bind stays on screen.
                default:
                    uc = null;
                    break;
            }
            UIUtils.Clear_Children(m_outputs_view_grid);
            if (uc != null) {
                uc.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                // NaN width and height make WPF size the diagram automatically instead of at a
                // fixed size.
                uc.Width = double.NaN;
                uc.Height = double.NaN;
                m_outputs_view_grid.Children.Add(uc);
            }
            Si538xUIUtils.Update_P_Like_Output_Editor_Visibility(design, m_grp_box_op_viewer, m_op_misses_pll, m_grid_op_ctrl, 12);
        }
        #endregion
    }
}
