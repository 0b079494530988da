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
        /// Last page of the order: Next, as the wizard sets it, leads on to the dashboard.
        /// </summary>
        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            this.Notes.Bind(this.Design);
        }
    }
}
