using Com.ValmeRix.Timing.Device.Si535x.Data;

namespace Com.ValmeRix.Timing.Device.Si535x.WPF.Controls
{
    /// <summary>
    /// The clock input combo (Si535xClockInputEdit) under the name the spread-spectrum panel
    /// uses for its input source; Set_Design is its Bind.
    /// </summary>
    public class Si535xFeatureSourceComboEdit : Si535xClockInputEdit
    {
        public void Set_Design(Si535xDesign design, string property_name)
        {
            this.Bind(design, property_name);
        }
    }

    /// <summary>
    /// The down/center spread combo (SSCModeCombo) under the name the spread-spectrum panel
    /// uses for its direction; Set_Design is its Bind.
    /// </summary>
    public class Si535xSpreadSpectrumModeComboEdit : SSCModeCombo
    {
        public void Set_Design(object provider, string member)
        {
            this.Bind(provider, member);
        }
    }
}
