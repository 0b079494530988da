/*
 * Combo box for a format's mode. Bind refills the items with just the modes the format reports as
 * supported, each under its long label, and then binds the selection to Mode.
 */
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Outputs
{
    public class Si55xxOutputFormatModeComboBoxEdit : EnumComboEditControl<Si55xxOutputFormatModeID>
    {
        Si55xxOutputFormat config;
        public Si55xxOutputFormatModeComboBoxEdit()
        {
        }
        public void Bind(Si55xxOutputFormat config)
        {
            this.config = config;
            Clear_Items();
            foreach (Si55xxOutputFormatModeID mode in config.Supported_Formats())
                Add(mode, mode.Long_Label());
            Bind(config, nameof(Si55xxOutputFormat.Mode));
        }
    }
}
