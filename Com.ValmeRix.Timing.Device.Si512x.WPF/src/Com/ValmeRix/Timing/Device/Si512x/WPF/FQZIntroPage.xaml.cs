/*
 * Wizard page that binds its input control to the current design each time it is shown, and leaves
 * Next enabled. When the design recommends a crystal, the page always counts as ready for
 * calculation. Otherwise readiness follows whether the configured inputs are valid.
 */
#region Using Directives
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.Device.Si512x.Misc;
using Com.ValmeRix.Timing.Device.Si512x.IO;
using Com.ValmeRix.Timing.Device.Si512x.Data;
#endregion

namespace Com.ValmeRix.Timing.Device.Si512x.WPF
{
    /// <summary>
    /// Interaction logic for FQZIntroPage.xaml
    /// </summary>
    public partial class Si512xInputPage : Si512xWizardPage
    {
        #region Constructor
        public Si512xInputPage()
        {
            InitializeComponent();
            this.Sizes_To_Parent();
        }
        #endregion

        #region Show
        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);
            this.InputControl.Bind(this.Design);

            this.Update_Buttons();
        }
        #endregion

        #region Value

        public override bool Ready_For_Calculation
        {
            get
            {
                // With Recommend_Crystal set, input validity is never checked, so the page reports
                // ready even when the inputs are invalid.
                if (!this.Design.Meta.Recommend_Crystal)
                    return this.Config.Inputs.Is_Valid;
                else
                    return true;
            }
        }

        #endregion

        #region Handlers

        /// <summary>
        /// Next is enabled without consulting Ready_For_Calculation.
        /// </summary>
        private void Update_Buttons()
        {
            //This will always be available when parent window is shown
            this.Wizard.Set_Button_Enable(WizardButtonID.Next, true);
        }
        #endregion

    }
}
