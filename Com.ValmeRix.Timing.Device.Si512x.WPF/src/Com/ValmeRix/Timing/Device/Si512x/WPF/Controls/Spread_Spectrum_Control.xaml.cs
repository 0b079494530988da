/*
 * Radio-button editor for the spread-spectrum modulation type; the caller picks the bound source
 * and property through BindData.
 */
namespace Com.ValmeRix.Timing.Device.Si512x.WPF.Controls
{
    using Com.ValmeRix.Timing.Device.Si512x.Data;
    using Com.ValmeRix.Timing.WPF.Controls;
    using Com.ValmeRix.Timing.WPF.Misc;
    using System.ComponentModel.Design;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for Spread_Spectrum_Control.xaml
    /// </summary>
    public partial class SpreadSpectrumSettingsControl : UserControl
    {
        private readonly RadioButtonWithTextWrapBinder<Si512xSpreadSpectrumModulationType> _radioBinder =
            new RadioButtonWithTextWrapBinder<Si512xSpreadSpectrumModulationType>();

        public SpreadSpectrumSettingsControl()
        {
            this.InitializeComponent();
            // The enum values paired here with Center, Down and Up are the ones
            // SpreadSpectrumDesignControl captions CENTER, DOWN and UP, so both tables must change
            // together.
            _radioBinder.Add(this.CenterSSModulationRadio, Si512xSpreadSpectrumModulationType.Center_Spread_Mid);
            _radioBinder.Add(this.DownSSModulationRadio, Si512xSpreadSpectrumModulationType.Center_Spread_High);
            _radioBinder.Add(this.UpSSModulationRadio, Si512xSpreadSpectrumModulationType.Center_Spread_Low);
        }

        public void BindData(object binding_source, string property_name)
        {
            // SpreadSpectrumDesignControl calls this before every popup, passing the Misc config
            // and Spread_Spectrum_Modulation_Key.
            _radioBinder.Bind(binding_source, property_name);
        }
    }
}
