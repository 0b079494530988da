using System.Linq;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.Generic.Internal
{
    /// <summary>
    /// The output settings panel of the EVB's outputs view (Si538xEVBClockOutputsControl): Bind
    /// binds the output editors it holds to the design (Si538xUIUtils.Bind_Output_Controls).
    /// </summary>
    internal class Si538xEVBOutputSettingsControl : Grid
    {
        public void Bind(Si538xDesign design)
        {
            Si538xUIUtils.Bind_Output_Controls(design, this);
        }
    }

    /// <summary>
    /// The P divider of the EVB's outputs view (Si538xEVBClockOutputsControl): the design's two
    /// settings, multiplier over denominator ("mult / den"); a setting the design does not hold
    /// shows blank.
    /// </summary>
    internal class Si538xEVBPDividerControl : TextBlock
    {
        public void Bind(Si538xDesign design, string mult_setting, string den_setting)
        {
            Text = Setting_Text(design, mult_setting) + " / " + Setting_Text(design, den_setting);
        }

        private static string Setting_Text(Si538xDesign design, string setting_name)
        {
            var setting = design.Settings?.FirstOrDefault(s => s.Name == setting_name);
            return setting == null ? "" : setting.Value.ToString();
        }
    }
}
