using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;

using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.PTPModule.Data;

namespace Com.ValmeRix.Timing.Device.PTPModule.WPF.CBPro.Pages
{
    /// <summary>
    /// Interaction logic for NotesPageControl.xaml
    /// </summary>
    public partial class NotesPageControl : PTPModuleWizardPageControl
    {
        public NotesPageControl()
        {
            InitializeComponent();

            this.Sizes_To_Parent();
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            // The notes are rebound to the current design each time the page is shown.
            Notes_Control.Bind(Design);
        }
    }
}
