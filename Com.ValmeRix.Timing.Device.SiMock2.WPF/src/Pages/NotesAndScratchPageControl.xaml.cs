/*
 * A wizard page that fills the parent and binds the design-ID and notes control to the design and
 * its Config.Misc settings. Next is always enabled here.
 */
using Com.ValmeRix.Timing.WPF.Wizard;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.SiMock2.WPF.CBPro.Pages
{
    /// <summary>
    /// Interaction logic for NotesAndScratchPageControl.xaml
    /// </summary>
    public partial class NotesAndScratchPageControl : SiMock2WizardPageControl
    {
        public NotesAndScratchPageControl()
        {
            InitializeComponent();
            this.Sizes_To_Parent();
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            this.Wizard[WizardButtonID.Next] = WizardButtonState.Enabled;
            this.DesignIDAndNotes.Bind(this.Design, this.Design.Config.Misc);
        }
    }
}
