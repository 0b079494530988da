/*
 * Drives a WPF panel for an Si535x design's spread spectrum settings: it binds the panel's editors
 * to the design's config, then keeps their visibility, enablement and amplitude limits in step
 * with that config and its inputs. Set_Design must run first, because every handler reads the
 * Design field it stores, and it is also where the config and input change handlers are attached.
 * Config changes go to Enable_Pin_Clock, Handle_SS_Feature_Enable, Handle_SS_Enable and
 * Handle_Direction, while input changes recount the accepting inputs and then refresh feature
 * enablement. Disable_Source_Controls is the shared flag the source-visibility logic consults.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Device.Si535x.IO;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Validation;
using RangeAndResolution = Com.ValmeRix.Timing.WPF.Misc.MinMaxRange;

namespace Com.ValmeRix.Timing.Device.Si535x.WPF.Controls.Feature
{
    /// <summary>
    /// Interaction logic for Si535xSpreadSpectrumExpandedControl.xaml
    /// </summary>
    [Serializable]
    internal partial class Si535xSpreadSpectrumExpandedControl : UserControl
    {

        #region Fields
        /// <summary>
        /// Set while fewer than two inputs qualify; while it is set, Handle_SS_Feature_Enable
        /// leaves the source combo and its placeholder collapsed, except on grade B parts.
        /// </summary>
        private bool Disable_Source_Controls;
        private Si535xDesign Design;
        /// <summary>
        /// The amplitude editor is bound to Null_Property_Key on this control while spread spectrum
        /// is off, which detaches it from the config's deviation value.
        /// </summary>
        public object Null_Property;
        public static string Null_Property_Key;
        #endregion

        #region Construction
        public Si535xSpreadSpectrumExpandedControl()
        {
            InitializeComponent();
            // Tells the source combo which clock output feature it picks a source for.
            Feature_Source_Combo_Edit.Feature = ClockOutputFeature.SpreadSpectrum;
        }

        // The name the input select control calls Set_Design by (Si535xInputSelectControl's SetDesign).
        public void SetDesign(Si535xDesign design) { Set_Design(design); }

        /// <summary>
        /// Order matters here: bindings come first, then the initial collapse by input count, then
        /// the change handlers, and finally a sync pass so the panel matches the current config.
        /// </summary>
        public void Set_Design(Si535xDesign design)
        {
            Design = design;

            var help_string = "Si535x_Spread_Spectrum_Help";
            // Grade B parts get their own header and a source combo that stays enabled;
            // Handle_SS_Feature_Enable also forces the source controls visible for this grade.
            if (design.Part_Grade_Fixed == PartGrades.B)
            {
                Textblock_Header.Text = "Si535x_Spread_Spectrum_B";
                Feature_Source_Combo_Edit.Always_Enabled = true;
            }
            else
            {
                Textblock_Header.Text = "Si535x_Spread_Spectrum";
            }
            // Replaces the "<1>" placeholder with the part ID.
            Help_Tooltip.ToolTip = help_string.Replace("<1>", design.Part_ID.ToString());

            Always_Enabled_Checkbox.Bind(design.Config, Si535xConfig.Spread_Spectrum_Feature_Enabled_Key);
            Feature_Source_Combo_Edit.Set_Design(design, Si535xConfig.Spread_Spectrum_Source_Key);
            SS_Direction_Combo_Edit.Set_Design(design.Config, Si535xConfig.Spread_Spectrum_Mode_Key);

            // Once a null value disables the editor, the null that Handle_Direction assigns while
            // spread spectrum is off also greys the editor out.
            SS_Amplitud_Combo_Edit.Disable_When_Value_Is_Null = true;

          
            // This count includes every input whatever its mode; Handle_Input_Source_Enable below
            // recomputes the flag from Accept-mode inputs only, so three inputs with one accepting
            // end up collapsed.
            Disable_Source_Controls = design.Config.Inputs.Count < 2;
            if (Disable_Source_Controls)
            {
                Feature_Source_Combo_Edit.Visibility = Visibility.Collapsed;
                Feature_Source_NA_Combo_Edit.Visibility = Visibility.Collapsed;
                Input_Source_TextBlock.Visibility = Visibility.Collapsed;
            }

            // Any property change on an input re-evaluates whether the source selector is shown.
            foreach (var input in design.Config.Inputs)
                input.Add_PropertyChanged_Weak_Handler(Input_PropertyChanged);

            design.Config.Add_PropertyChanged_Weak_Handler(Config_PropertyChanged);

            // The initial sync follows the event path: pin state first, then input source, which
            // also runs Handle_SS_Feature_Enable, then the amplitude range.
            Enable_Pin_Clock();
            Handle_Input_Source_Enable();
            Handle_Direction();
        }
        #endregion

        #region Event Handlers
        private void Config_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Toggling the feature re-evaluates control enablement, the direction combo's
            // Input_Needed flag and the amplitude range.
            if (args.PropertyName == Si535xConfig.Spread_Spectrum_Feature_Enabled_Key)
            {
                Handle_SS_Feature_Enable();
                Handle_SS_Enable();
                Handle_Direction();
            }
            else if (args.PropertyName == Si535xConfig.Spread_Spectrum_Mode_Key)
            {
                Handle_SS_Enable();
                Handle_Direction();
            }
            else if (args.PropertyName == Si535xConfig.Inputs_Key || args.PropertyName == Si535xConfig.Meta_Design_Key || args.PropertyName == Si535xConfig.Spread_Spectrum_B_Key
                || args.PropertyName == Si535xConfig.Spread_Spectrum_Source_Key || args.PropertyName == Si535xConfig.Spread_Spectrum_Mode_Key)
            {
                // For input, meta design, grade B or source changes, the pin state and feature
                // enablement are refreshed before the range.
                Enable_Pin_Clock();
                Handle_SS_Feature_Enable();
                Handle_Direction();
            }
        }

        private void Input_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            Handle_Input_Source_Enable();
        }
        #endregion

        #region Private Methods
        private void Enable_Pin_Clock()
        {
            // When the SS pin enables spread spectrum, the checkbox is cleared and locked; the
            // feature still counts as on through Is_SS_Pin_Enabled.
            if (Design.Meta.Is_SS_Pin_Enabled)
            {
                Always_Enabled_Checkbox.IsEnabled = false;
                Always_Enabled_Checkbox.IsChecked = false;
            }
            else
            {
                Always_Enabled_Checkbox.IsEnabled = true;
            }
        }

        private void Handle_Input_Source_Enable()
        {
            // Only Accept-mode inputs count, because with fewer than two there is nothing to
            // choose between.
            var enabled_inputs = Design.Config.Inputs.Items.Count(x => x.Mode == ClockConfigMode.Accept);
            if (enabled_inputs < 2)
            {
                Feature_Source_Combo_Edit.Visibility = Visibility.Collapsed;
                Input_Source_TextBlock.Visibility = Visibility.Collapsed;
                Disable_Source_Controls = true;
            }
            else
            {
                Feature_Source_Combo_Edit.Visibility = Visibility.Visible;
                Input_Source_TextBlock.Visibility = Visibility.Visible;
                Disable_Source_Controls = false;
            }

            Handle_SS_Feature_Enable();
        }

        private void Handle_SS_Feature_Enable()
        {
            var ss_feature_enable = Design.Config.Spread_Spectrum_Feature_Enabled || Design.Meta.Is_SS_Pin_Enabled;

            Input_Source_TextBlock.IsEnabled = ss_feature_enable;
            SS_Direction_Combo_Edit.IsEnabled = ss_feature_enable;
            SS_Amplitud_Combo_Edit.IsEnabled = ss_feature_enable;

            // The amplitude editor is rebound to the deviation key, and the NA placeholders give
            // way to the real editors; the source combo appears only when Disable_Source_Controls
            // is clear.
            if (ss_feature_enable)
            {
                SS_Amplitud_Combo_Edit.Bind(Design.Config, Si535xConfig.Spread_Spectrum_Deviation_Ppm_Key);

                Feature_Source_NA_Combo_Edit.Visibility = Visibility.Collapsed;
                Direction_NA_Combo_Edit.Visibility = Visibility.Collapsed;
                SS_Direction_Combo_Edit.Visibility = Visibility.Visible;

                if (!Disable_Source_Controls)
                {
                    Feature_Source_Combo_Edit.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // In the off state the NA placeholders replace the real editors and the amplitude
                // editor is rebound away from the config.
                Direction_NA_Combo_Edit.Visibility = Visibility.Visible;
                if (!Disable_Source_Controls)
                {
                    Feature_Source_NA_Combo_Edit.Visibility = Visibility.Visible;
                }
                SS_Amplitud_Combo_Edit.Bind(this, Null_Property_Key);
                Feature_Source_Combo_Edit.Visibility = Visibility.Collapsed;
                SS_Direction_Combo_Edit.Visibility = Visibility.Collapsed;
            }

            // For grade B this overrides both branches above, so the source combo and its label
            // stay visible and enabled even with the feature off or fewer than two inputs.
            if (Design.Part_Grade_Fixed == PartGrades.B)
            {
                Feature_Source_Combo_Edit.Always_Enabled = true;
                Feature_Source_Combo_Edit.Visibility = Visibility.Visible;
                Feature_Source_NA_Combo_Edit.Visibility = Visibility.Collapsed;
                Input_Source_TextBlock.Visibility = Visibility.Visible;
                Input_Source_TextBlock.IsEnabled = true;
            }
        }

        private void Handle_Direction()
        {
            // Returns early while no design has been set.
            if (Design == null)
                return;

            // The amplitude is editable only with the feature on and a direction other than None.
            var enable_ssc = (Design.Config.Spread_Spectrum_Feature_Enabled || Design.Meta.Is_SS_Pin_Enabled) && Design.Config.Spread_Spectrum_Mode != SpreadSpectrumMode.None;
            SS_Amplitud_Combo_Edit.IsEnabled = enable_ssc;

            var min = 0.0;
            var max = 0.0;

            // Center allows 0.001 to 0.015 and Down allows 0.001 to 0.025; any other mode keeps 0
            // to 0.
            switch (Design.Config.Spread_Spectrum_Mode)
            {
                case SpreadSpectrumMode.Center:
                    min = 0.001;
                    max = 0.015;

                    break;
                case SpreadSpectrumMode.Down:
                    min = 0.001;
                    max = 0.025;

                    break;
            }

            // With spread spectrum off, the range collapses to 0..0 and the value is cleared,
            // which disables the editor through Disable_When_Value_Is_Null.
            if (!enable_ssc)
            {
                min = 0;
                max = 0;
                SS_Amplitud_Combo_Edit.Value = null;
            }

            SS_Amplitud_Combo_Edit.Set_Range_And_Resolution(new RangeAndResolution(min, max, 0));

            // An existing value outside the new range gets one spin step toward it; for example,
            // 0.02 under Down exceeds Center's 0.015, so switching to Center spins down. A null
            // value compares false both ways and is left alone.
            if (SS_Amplitud_Combo_Edit.Value > max)
                SS_Amplitud_Combo_Edit.Do_Spin_Down();

            else if (SS_Amplitud_Combo_Edit.Value < min)
                SS_Amplitud_Combo_Edit.Do_Spin_Up();
        }

        private void Handle_SS_Enable()
        {
            var enable_ssc = (Design.Config.Spread_Spectrum_Feature_Enabled || Design.Meta.Is_SS_Pin_Enabled);
            // Flags the direction combo as needing input when the feature is on but the mode is
            // still None.
            SS_Direction_Combo_Edit.Input_Needed = (Design.Config.Spread_Spectrum_Mode == SpreadSpectrumMode.None) && enable_ssc;
        }
        #endregion

    }
}
