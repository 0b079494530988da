/*
 * Fills the Si5382 editor from a design: the output controls get the design, the layout diagram
 * label is hidden, and a diagram chosen by part ID replaces the outputs grid's children. Both
 * Si5381 revisions share one diagram type.
 */
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using DevExpress.Xpf.Core;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Core.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal {
    /// <summary>
    /// Si5382 editor.
    /// </summary>
    [DesignTimeVisible(false)]
    partial class Si5382_MainConfigEditor_P : UserControl, ISi538xBindDesign {
        public Si5382_MainConfigEditor_P() {
            this.InitializeComponent();
        }

        #region IBindable<Si538xDesign> Members

        public void Bind(Si538xDesign design) {
            Si538xUIUtils.Bind_Output_Controls(design, m_stacker_otputs);
            //Hide op layout diag.
            m_l_op_layout_diag.Visibility = System.Windows.Visibility.Collapsed;
            UserControl uc;
            switch (design.Part_ID) {
                case PartID.Si5381_A_Engineering_Samples:
                case PartID.Si5381_B_Engineering_Samples:
                    uc = new Si5382_Si5387ClockOutputsDiagram_P();
                    break;
                case PartID.Si5382_A_Engineering_Samples:
                    uc = new Si5382ClockOutputsDiagram();
                    break;
                // Any other part throws here, before the grid is cleared, so the previously shown
                // diagram is left untouched.
                default:
                    throw new NotImplementedException();
            }
            // Clearing first ensures each bind leaves exactly one diagram in the grid.
            UIUtils.Clear_Children(m_outputs_view_grid);
            m_outputs_view_grid.Children.Add(uc);
        }
        #endregion
    }
}
