using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si512x.Data;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.Si512x.WPF
{
    /// <summary>
    /// Define Output Clock: one pin panel (A.Si512xPinPanel) per pin of the design, built once per design, as on the
    /// second page set's PinClockConfigurationPage.
    /// </summary>
    public class Si512xOutputPage : Si512xWizardPage
    {
        private readonly StackPanel Pins = new StackPanel();
        private Si512xDesign Bound_Design;

        public Si512xOutputPage()
        {
            this.Content = new ScrollViewer { Content = this.Pins, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            this.Sizes_To_Parent();
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);
            if (this.Bound_Design != this.Design)
            {
                this.Bound_Design = this.Design;
                Com.ValmeRix.Timing.Device.Si512x.WPF.Wizard.PinClockConfigurationPage.Show_Pins(this.Pins, this.Design);
            }
        }
    }
}
