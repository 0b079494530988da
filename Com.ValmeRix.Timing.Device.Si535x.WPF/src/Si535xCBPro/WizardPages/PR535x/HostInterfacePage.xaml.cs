/*
 * Edits the configuration's I2C_Address through a text box bound two-way to it.
 */
using System.Windows.Controls;
using System.Windows.Data;

using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.Device.Si535x.Data;

namespace Si535xCBPro.WizardPages.PR535x
{
    /// <summary>
    /// The host interface page: the part's I2C address (0x60 to 0x6F), which the configuration checks.
    /// </summary>
    public partial class HostInterfacePage : PR535xCBProPartWizardPageControl
    {
        public HostInterfacePage()
        {
            InitializeComponent();

            this.Sizes_To_Parent();
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            // Runs on every Show, replacing any earlier binding. ValidatesOnExceptions turns an
            // exception from the setter into a validation error on the box instead of letting it
            // escape.
            this._i2cAddress.SetBinding(TextBox.TextProperty, new Binding(nameof(Si535xConfig.I2C_Address))
            {
                Source = this.Config,
                Mode = BindingMode.TwoWay,
                ValidatesOnExceptions = true,
            });

            // Enabled whatever the box holds at the time.
            this.Wizard.Set_Button_Enable(WizardButtonID.Next, true);
        }
    }
}
