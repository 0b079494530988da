using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si5332.UI
{
    /// <summary>
    /// The mode of one output of a bank.
    /// </summary>
    public class ClockOutputModeControl : Com.ValmeRix.Timing.Device.WPF.Controls.ClockOutputConfigModeControl
    {
    }

    /// <summary>
    /// The frequency of one output of a bank (the Si5332 output frequency control).
    /// </summary>
    public class ClockOutputFrequencyControl : A.Si5332OutputFrequencyControl
    {
    }

    /// <summary>
    /// The source of a bank: its index and the divider of its first output (none is automatic).
    /// </summary>
    public class OutputBankSourceControl : TextBlock
    {
        public void Bind(Si5332Design design, int index, params Si5332ClockOutputConfig[] outputs)
        {
            Si5332ClockOutputConfig first = outputs.FirstOrDefault();
            this.Text = "Bank " + index + ": " + (first != null && first.Divider.HasValue ? first.Divider.Value.ToString() : "Auto");
        }
    }

    /// <summary>
    /// The settings of a bank: the output clock editor of its first output.
    /// </summary>
    public class OutputBankSettingsControl : ContentControl
    {
        public void Bind(Si5332Design design, params Si5332ClockOutputConfig[] outputs)
        {
            OutputClockEditor editor = new OutputClockEditor();
            if (outputs.Length > 0)
                editor.Bind(outputs[0]);
            this.Content = editor;
        }
    }

    /// <summary>
    /// The popup of an input pin's control function: the function the pin selects.
    /// </summary>
    public class PinControlFunctionPopup : UserControl
    {
        private readonly ComboBox Selection = new ComboBox();

        public PinControlFunctionPopup()
        {
            this.Selection.ItemsSource = Enum.GetValues(typeof(Si5332PinControlledSelection)).Cast<Si5332PinControlledSelection>().Distinct().ToArray();
            this.Content = this.Selection;
        }

        public void Bind(Si5332PinConfig config)
        {
            this.Selection.SetBinding(ComboBox.SelectedItemProperty, new Binding(nameof(Si5332PinConfig.Control_Function_Selection)) { Source = config, Mode = BindingMode.TwoWay });
        }
    }
}
