using System;
using System.Linq;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Data.SpreadSpectrum;
using Com.ValmeRix.Timing.Device.Si5332.WPF.Controls;
using Com.ValmeRix.Timing.Device.Si5332.WPF.UI.ConfigPanes.SpreadSpectrum;

namespace A
{
    /// <summary>
    /// One spread profile of the frequency select description: its direction and modulation.
    /// </summary>
    public class SpreadProfileText : TextBlock
    {
        public void Show_Profile(Si5332Design design, Si5332SpreadSpectrumProfile profile)
        {
            this.Text = profile.Direction + " " + profile.Modulation;
        }
    }

    /// <summary>
    /// The popup of the output source: the input source of the outputs it edits, set on all of
    /// them.
    /// </summary>
    public class BankInputSourceComboBox : ComboBox
    {
        private Si5332ClockOutputConfig[] Outputs = new Si5332ClockOutputConfig[0];

        public BankInputSourceComboBox()
        {
            this.ItemsSource = ((Si5332InputSource[])Enum.GetValues(typeof(Si5332InputSource))).Distinct();
            this.SelectionChanged += (sender, args) =>
            {
                if (this.SelectedItem is Si5332InputSource source)
                    foreach (Si5332ClockOutputConfig output in this.Outputs)
                        output.Input_Source = source;
            };
        }

        public void Set_Outputs(Si5332ClockOutputConfig[] outputs)
        {
            this.Outputs = new Si5332ClockOutputConfig[0];
            this.SelectedItem = outputs.Length > 0 ? (object)outputs[0].Input_Source : null;
            this.Outputs = outputs;
        }
    }
}
