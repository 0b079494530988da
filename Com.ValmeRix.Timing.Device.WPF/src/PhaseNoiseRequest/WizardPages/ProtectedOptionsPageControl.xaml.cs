/*
 * Wizard page for the advanced server options. Each time it is shown, it sets the header and
 * enables Previous. It binds the production and test radio buttons to the server-type preference
 * and a checkbox to the Enable preference of Wizard2.Prefs.Advanced. Update___ shows the options
 * panel only while Enable is set, and a PropertyChanged handler on those prefs reruns it whenever
 * any of them changes.
 */
using Com.ValmeRix.Timing.Device.OPN;
using Com.ValmeRix.Timing.Device.WPF.Services.Common;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using System.ComponentModel;

namespace Com.ValmeRix.Timing.Device.WPF.PhaseNoiseRequest.WizardPages {
    public partial class ProtectedOptionsPageControl : PNWizardPageControl {
        public ProtectedOptionsPageControl() {
            InitializeComponent();
        }

        private ServicePrefs.AdvancedPrefs Adv_Prefs { get { return Wizard2.Prefs.Advanced; }}

        public override void Show(WizardShowPageMode mode) {
            base.Show(mode);

            Wizard.Set_Header("Report is always generated w/o custom classification.  If you need more details please enable 'project-decoupling'.", null);
            Wizard[WizardButtonID.Previous] = WizardButtonState.Enabled;

            RadioButton_Production.Bind(Adv_Prefs, ServicePrefs.AdvancedPrefs.Server_Type_Key, ServerType.Production);
            RadioButton_Test.Bind(Adv_Prefs, ServicePrefs.AdvancedPrefs.Server_Type_Key, ServerType.TEST);
            Enable.Bind(Adv_Prefs, ServicePrefs.AdvancedPrefs.Enable_Key);

            Update___();
            // Subscribed after the first Update___ so the panel already matches the current prefs
            // before any change arrives.
            Adv_Prefs.PropertyChanged += Adv_Prefs_PropertyChanged;
        }
        private void Adv_Prefs_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            Update___();
        }

        private void Update___() {
            StackPanel.SetVisible(Adv_Prefs.Enable);
            // Next stays enabled whether the options are shown or hidden, so this page never
            // blocks advancing.
            Wizard.Set_Button_Enable(WizardButtonID.Next, true);
        }
    }
}
