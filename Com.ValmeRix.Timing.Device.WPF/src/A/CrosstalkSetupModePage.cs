/*
 * Wizard page for crosstalk setup that chooses between manual and automatic mode through a radio
 * button. Showing the page sets the header, disables Finish, enables Cancel and starts
 * asynchronous test-equipment detection. The warning text is hidden at run time and shown once
 * detection reports false. Leaving forward in automatic mode asks a CrosstalkWizardEngine to
 * refine the outputs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Crosstalk;

namespace A {
    internal partial class CrosstalkSetupModePage : WizardPageControl {
        #region constructors
        public CrosstalkSetupModePage() {
            this.InitializeComponent();

            // Hidden only when Is_Run_Time is true, so the warning stays visible at design time.
            if(UIUtils.Is_Run_Time(this)) {
                this.Everest_Side_by_Side_Warning_TB.Visibility = Visibility.Hidden;
            }
        }
        #endregion constructors

        #region properties
        /// <summary>
        /// An indeterminate (null) IsChecked counts as automatic mode.
        /// </summary>
        internal bool Manual_Mode { get { return this.Manual_Mode_RB.IsChecked ?? false; } }
        #endregion properties


        #region methods
        public override void Show(WizardShowPageMode mode) {
            base.Show(mode);
            this.Wizard.Set_Header(JEK.BHJ("KKOE", "RCEJ", "JLID", "KLID", new byte[] { 200, 24, 200, 8, 191, 35 }), null);

            this.Wizard[WizardButtonID.Finish] = WizardButtonState.Disabled;
            this.Wizard[WizardButtonID.Cancel] = WizardButtonState.Enabled;

            this.Auto_Detect_Setup();
        }
        protected override void Leaving_Page() {
            base.Leaving_Page();

            // Refinement happens only on a forward move out of automatic mode. A wizard that is
            // not a CrosstalkWizardEngine skips it.
            if(!this.Manual_Mode && this.Wizard.Goto_Direction == WizardDirection.Forward) {
                CrosstalkWizardEngine wiz = this.Wizard as CrosstalkWizardEngine;
                if(wiz != null) {
                    wiz.Refine_Outputs();
                }
            }
        }

        /// <summary>
        /// Declared async void, so Show returns before detection finishes. The warning's visibility
        /// is updated after the await completes.
        /// </summary>
        private async void Auto_Detect_Setup() {
            CrosstalkWizardEngine wiz = this.Wizard as CrosstalkWizardEngine;
            if(wiz != null) {
                bool test_equip_detected = await wiz.Can_Improve_Crosstalk(true);

                this.Everest_Side_by_Side_Warning_TB.SetVisible(!test_equip_detected, false);
            }
        }
        #endregion methods

    }
}
