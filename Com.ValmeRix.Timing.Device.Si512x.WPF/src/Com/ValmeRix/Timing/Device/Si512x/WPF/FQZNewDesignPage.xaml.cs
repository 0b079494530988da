#region Using Directives
using System.Windows;
using Com.ValmeRix.Timing.WPF.Wizard;

#endregion 

namespace Com.ValmeRix.Timing.Device.Si512x.WPF
{
    /// <summary>
    /// Interaction logic for FQZNewDesignPage.xaml
    /// </summary>
    public partial class Si512xNewDesignPage : Si512xWizardPage
    {

        #region Constructor

        /// <summary>
        /// Sized to the design target size, not to the parent like the other pages.
        /// </summary>
        public Si512xNewDesignPage()
        {
            InitializeComponent();

            this.Size_Mode_Width = WizardPageSizeMode.SizeToContents;
            this.Size_Mode_Height = WizardPageSizeMode.SizeToContents;
        }
        #endregion

        /// <summary>
        /// Start page of a new design: no header, and the user cannot go Previous from here.
        /// </summary>
        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            this.Wizard.Set_Header(string.Empty, null);
            this.Wizard[WizardButtonID.Previous] = WizardButtonState.Disabled;
            // Writing to the board is offered as optional even before any design settings are
            // made.
            this.Wizard[this.Wizard2.Write_To_EVB_Button_ID] = WizardButtonState.Enabled;

            this.QffNewDesign.Init(this.Design);
        }
    }
}
