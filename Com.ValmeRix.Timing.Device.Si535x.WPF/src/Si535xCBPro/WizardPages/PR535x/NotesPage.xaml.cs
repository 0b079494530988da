using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Wizard;
using System.Windows;
using System.Windows.Controls;

namespace Si535xCBPro.WizardPages.PR535x
{
    /// <summary>
    /// Interaction logic for NotesPage.xaml
    /// </summary>
    public partial class NotesPage : PR535xCBProPartWizardPageControl
    {
        public NotesPage()
        {
            InitializeComponent();

            this.Sizes_To_Parent();
        }

        /// <summary>
        /// The notes editor is bound directly to the design.
        /// </summary>
        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            this._userNotes.Bind(base.Design);
        }
    }
}
