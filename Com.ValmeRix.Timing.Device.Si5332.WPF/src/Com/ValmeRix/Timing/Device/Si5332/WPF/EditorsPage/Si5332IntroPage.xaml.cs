using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si5332.WPF;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.EditorsPage
{
    /// <summary>
    /// Interaction logic for Si5332IntroPage.xaml
    /// </summary>
    public partial class Si5332IntroPage : Si5332WizardPage
    {
        public Si5332IntroPage()
        {
            InitializeComponent();

            this.Size_Mode_Width = WizardPageSizeMode.SizeToContents;
            this.Size_Mode_Height = WizardPageSizeMode.SizeToContents;
        }



        /// <summary>
        ///  OnShow basically. 
        /// </summary>
        /// <param name="mode"></param>
        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            // The intro page shows no header text.
            this.Wizard.Set_Header(string.Empty);

            // This is the first page, so Back has nowhere to go; Next stays as the wizard sets it.
            this.Wizard[WizardButtonID.Previous] = WizardButtonState.Disabled;

            // The EVB write button is hidden here; its identifier comes from the engine, not a
            // fixed button ID.
            this.Wizard[((IPartWizardEngine)this.Wizard2).Write_To_EVB_Button_ID] = WizardButtonState.Hidden;



            this.NewDesignIntro.Init( Design );

        }

    }// end class
}
