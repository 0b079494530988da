namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB.Internal
{
    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using Com.ValmeRix.Timing.Device.Common1.API;
    using Com.ValmeRix.Timing.WPF.Windows;

    /// <summary>
    /// The board's frequency counter (its FGTM) as a sub-control: the reading, in Hz, is left in
    /// Label_Frequency, null when the count failed.
    /// </summary>
    public partial class CommonEEVB1FrequencyCounterControl : UserControl
    {
        private ICommonEEVBAPI1 API;

        public CommonEEVB1FrequencyCounterControl()
        {
            this.InitializeComponent();
        }

        public void Bind(ICommonEEVBAPI1 api)
        {
            this.API = api;
        }

        /// <summary>
        /// Counts with the selected reference; a failure is shown only when show_errors is set,
        /// otherwise the caller sees the null reading.
        /// </summary>
        public async Task MeasureFrequency(bool show_errors)
        {
            var reference = this.Selector_Reference.Selection.Item;
            double? frequency = null;
            try
            {
                frequency = await Task.Run(() => this.API.EEVB.FGTM.Count_Frequency(reference));
            }
            catch (Exception ex)
            {
                if (show_errors)
                    MessageWindow.Do_Show_Error_Dialog(ex.Message, "", "");
            }
            this.Label_Frequency.Value_Double = frequency;
        }

        private async void Button_Measure_Click(object sender, RoutedEventArgs e)
        {
            await this.MeasureFrequency(true);
        }
    }
}
