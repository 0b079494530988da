#region Using Directives
using System.Windows;

using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Controls;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.Device.Si512x.Data;

#endregion

namespace Com.ValmeRix.Timing.Device.Si512x.WPF
{
    /// <summary>
    /// Interaction logic for FQZNotesPage.xaml
    /// </summary>
    public partial class Si512xNotesPage : Si512xWizardPage
    {
        #region Constructor

        public Si512xNotesPage()
        {
            InitializeComponent();
            this.Sizes_To_Parent();
        }
        #endregion

        /// <summary>
        /// Last page of the order, so Next is disabled; base.Show runs first so this state is not
        /// overwritten.
        /// </summary>
        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            this.Wizard[WizardButtonID.Next] = WizardButtonState.Disabled;
            this.Notes.Bind(this.Design);
        }
    }
}
