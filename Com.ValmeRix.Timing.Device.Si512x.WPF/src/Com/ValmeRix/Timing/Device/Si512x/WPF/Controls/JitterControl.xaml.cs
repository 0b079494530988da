/*
 * Edits the PLL jitter mode of an Si512xConfig with three radio buttons and a recommended-jitter
 * checkbox. The constructor maps each radio to a jitter mode. BindData binds the radios to
 * Pll_Jitter_Mode and the checkbox to Use_Recommended_Jitter, then watches the config so the
 * radios are disabled whenever the recommended setting is on.
 */
using System.ComponentModel;
using Com.ValmeRix.Timing.Device.Si512x.Data;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si512x.WPF.Controls
{
    using Com.ValmeRix.Timing.Device.Misc;
    using Com.ValmeRix.Timing.Device.Si512x.Misc;
    using Com.ValmeRix.Timing.WPF.Controls;
    using DevExpress.Xpf.Editors;
    using System.ComponentModel.Design;
    using System.Windows;
    using System.Windows.Controls;
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Device.Si512x.IO;

    /// <summary>
    /// Interaction logic for JitterControl.xaml
    /// </summary>
    public partial class JitterControl : UserControl
    {
        private Si512xConfig _config;
        private readonly RadioButtonWithTextWrapBinder<Si512xJitterMode> _radioBinder =
            new RadioButtonWithTextWrapBinder<Si512xJitterMode>();

        public JitterControl()
        {
            this.InitializeComponent();
            // FastJitter selects Low, MediumJitter selects Mid and SlowJitter selects High; each
            // radio's checked state follows the bound mode through this table.
            _radioBinder.Add(this.FastJitter,                 Si512xJitterMode.Low);
            _radioBinder.Add(this.MediumJitter,               Si512xJitterMode.Mid);
            _radioBinder.Add(this.SlowJitter,                 Si512xJitterMode.High);
        }

        private Si512xConfig Config
        {
            get { return _config; }
            set { _config = value; }
        }
        public void BindData(Si512xConfig configuration)
        {
            this.Config = configuration;
            _radioBinder.Bind(this.Config, nameof(Si512xConfig.Pll_Jitter_Mode));

            this.Config.Add_PropertyChanged_Weak_Handler(this.Config_OnPropertyChanged);

            this.RecommendedJitterCheckbox.Bind(this.Config, nameof(Si512xConfig.Use_Recommended_Jitter));
            // Sets the initial enabled state, because the handler only runs on later changes.
            this.Refresh_Widgets();
        }

        private void Config_OnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Only the recommended-jitter flag affects widget state; a Pll_Jitter_Mode change is
            // left to the radio binder.
            if (args.PropertyName == nameof(Si512xConfig.Use_Recommended_Jitter))
            {
                this.Refresh_Widgets();
            }
        }

        private void Refresh_Widgets()
        {
            // While Use_Recommended_Jitter is true, all three radios are disabled together, so no
            // mode can be picked by hand.
            this.FastJitter.IsEnabled    = !this.Config.Use_Recommended_Jitter;
            this.MediumJitter.IsEnabled  = !this.Config.Use_Recommended_Jitter;
            this.SlowJitter.IsEnabled    = !this.Config.Use_Recommended_Jitter;
        }
    }
}
