/*
 * Ties a checkbox to the enable flag of the DCO divider at index 1. Bind copies the flag into the
 * checkbox, and later user edits write it back. Bind must run before any edit, because the handler
 * writes through the stored design.
 */
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using DevExpress.Xpf.Editors;
using System;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls {
    public partial class Si538xDCODSPLLBEnableControl : ISi538xBindDesign, IBindable<Si538xDesign> {
        Si538xDesign m_design;
        public Si538xDCODSPLLBEnableControl() {
            this.InitializeComponent();
            m_check_ena.EditValueChanged += this.Check_DCO_DSPLLB_EditValueChanged;
        }

        #region IBindable<Si538xDesign> Members

        public void Bind(Si538xDesign design) {
            m_design = design;
            m_check_ena.IsChecked = design.Config.DCO.Dividers[1].Enable;
            // Replace works on the current text, so the placeholder is substituted only on the
            // first Bind.
            m_txt_desc.Text = m_txt_desc.Text.Replace("{indep}", design.Meta.Independent_PLL_Names);
        }
        #endregion

        private void Check_DCO_DSPLLB_EditValueChanged(object sender, EditValueChangedEventArgs e) {
            // IsChecked is nullable, and comparing with true turns null into false.
            m_design.Config.DCO.Dividers[1].Enable = (m_check_ena.IsChecked == true);
        }
    }
}
