/*
 * Shows and edits the spread-spectrum settings of an Si512xDesign. BindData stores the design,
 * binds the nested modulation editor, binds a two-way checkbox to Misc.Spread_Spectrum_Enabled,
 * and subscribes to every IO pin. Design metadata decides whether the whole control is enabled.
 * NonEssentialSettingsPanel is enabled when the checkbox is on or when any pin is in SS_On mode.
 * The checkbox handler and the pin handler both recompute the panel this way, so BindData must run
 * first to set Design.
 */
using Com.ValmeRix.Timing.Core;

namespace Com.ValmeRix.Timing.Device.Si512x.WPF.Controls
{
    using Com.ValmeRix.Timing.Device.Si512x.Data;
    using Com.ValmeRix.Timing.Device.Si512x.Misc;
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Device.Si512x.IO;

    /// <summary>
    /// Interaction logic for Fixed_Control.xaml
    /// </summary>
    internal partial class SpreadSpectrumControl : UserControl
    {
        private Si512xDesign _design;
        public SpreadSpectrumControl()
        {
            this.InitializeComponent();
        }

        public Si512xDesign Design
        {
            get { return _design; }
            private set { _design = value; }
        }

        public void BindData(Si512xDesign design)
        {
            if (design == null) throw new ArgumentNullException(nameof(design));
            // Design must be set before the calls below, because each of those helpers reads
            // this.Design.
            this.Design = design;
            this.SpreadSpectrumModulationEdit.BindData(design);
            // When the metadata says the part cannot do spread spectrum, this disables the whole
            // control, including the checkbox.
            this.IsEnabled = this.Design.Meta.Can_Perform_Sread_Spectrum;

            this.BindSpreadSpectrumSettingsControl();
            this.BindSpreadSpectrumCheckbox();
            // Metadata sets the initial panel state; after that, only the checkbox and pin
            // handlers change it.
            this.NonEssentialSettingsPanel.IsEnabled =
                this.Design.Meta.Is_SSON_Enabled();
        }

        private void Spread_Spectrum_OnChecked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox != null && checkBox.IsChecked.HasValue)
            {
                // Moves keyboard focus to the next element in tab order before the panel state is
                // recomputed.
                checkBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                this.NonEssentialSettingsPanel.IsEnabled =
                   this.SpreadSpectrumCheckbox.IsChecked.Value ||
                   this.Design.Config.IO_Pins.Any(pin => pin.Pin_Mode == Si512xIOPinMode.SS_On);
            }
        }

        private void BindSpreadSpectrumSettingsControl()
        {
            foreach (Si512xIOPin pin in this.Design.Config.IO_Pins)
            {
                // From here on, a change to any pin raises Pin_PropertyChanged, which re-evaluates
                // the panel.
                pin.Add_PropertyChanged_Weak_Handler(this.Pin_PropertyChanged);
            }
        }

        private void BindSpreadSpectrumCheckbox()
        {
            var binding = new Binding();
            binding.Source = this.Design.Config.Misc;
            // The path is a string, so renaming Spread_Spectrum_Enabled breaks this binding
            // without a compile error; WPF only reports it in its binding trace.
            binding.Path = new PropertyPath("Spread_Spectrum_Enabled");
            // Two-way: ticking the box writes the config flag, and setting the flag elsewhere
            // updates the box.
            binding.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(SpreadSpectrumCheckbox, CheckBox.IsCheckedProperty, binding);
        }

        /// <summary>
        /// Every pin is checked here, as in the checkbox handler, so the panel stays enabled while
        /// any pin is still in SSCLK mode.
        /// </summary>
        private void Pin_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to other pin properties are ignored.
            if (e.PropertyName == nameof(Si512xIOPin.Pin_Mode))
            {
                this.NonEssentialSettingsPanel.IsEnabled = this.SpreadSpectrumCheckbox.IsChecked.Value ||
                                                           this.Design.Config.IO_Pins.Any(pin => pin.Pin_Mode == Si512xIOPinMode.SS_On);
            }
        }
    }
}
