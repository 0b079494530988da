/*
 * Wizard page that sizes itself to its parent and, each time it is shown, disables Next and binds
 * the metadata control to both the design and its Config.Misc section.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si5332.WPF;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.EditorsPage
{
    /// <summary>
    /// Interaction logic for Si5332MetaPage.xaml
    /// </summary>
    public partial class Si5332MetaPage : Si5332WizardPage
    {
        public Si5332MetaPage()
        {
            InitializeComponent();

            this.Sizes_To_Parent();
        }



        /// <summary>
        ///  OnShow basically. 
        /// </summary>
        /// <param name="mode"></param>
        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            // Set after base.Show returns, so this disabled state is what Next has when the page
            // opens.
            this.Wizard[WizardButtonID.Next] = WizardButtonState.Disabled;

            this.My_MetaData_Control.Bind( Design, Design.Config.Misc);
        }

    }// end class
}
