/*
 * Final wizard page confirming that a phase noise request was submitted. Show hides Previous, Next
 * and Cancel, leaving only Close. It then builds a short HTML message in a StringBuilder that
 * names the account e-mail which will receive updates, and hands it to DynamicFlowDocument. A red
 * notice about an expected error dialog is added only when advanced prefs are in use and the
 * server type is Production.
 */
using Com.ValmeRix.Timing.Device.OPN;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Wizard;
using System;
using HtmlBuilder = System.Text.StringBuilder;

namespace Com.ValmeRix.Timing.Device.WPF.PhaseNoiseRequest.WizardPages {
    public partial class SuccessPageControl : PNWizardPageControl {
        public SuccessPageControl() {
            InitializeComponent();
        }

        public override void Show(WizardShowPageMode mode) {
            base.Show(mode);

            Wizard.Set_Header(String.Empty, null);
            Wizard[WizardButtonID.Previous]    = WizardButtonState.Hidden;
            Wizard[WizardButtonID.Next]    = WizardButtonState.Hidden;
            Wizard[WizardButtonID.Cancel]  = WizardButtonState.Hidden;
            Wizard[WizardButtonID.Close]   = WizardButtonState.Enabled;

            HtmlBuilder html = new HtmlBuilder();
            html.Append("<font size='5'><b>Phase Noise request submitted!</b><br/></font>");
            html.Append("<font size='4'>You will receive an e-mail at " + Wizard2.Account_Info.Email + " once your request has been approved or if there are any questions about it.<br/></font>");
            // Both conditions must hold; Production alone, without advanced prefs in use, adds no
            // notice.
            if (Wizard2.Use_Advanced_Prevs) {
                if (Prefs.Advanced.Server_Type == ServerType.Production) {
                    html.Append("<font color='red' size='4'>In the near future an error dialog will be shown during phase noise request submitting.  This is normal and the request should be submitted successfully.");
                }
            }

            // HTML mode makes the font and bold tags render as formatting rather than as literal
            // text.
            DynamicFlowDocument.Mode = DynamicFlowDocument.ContentMode.HTML;
            DynamicFlowDocument.Markup = html.ToString();
        }
    }
}
