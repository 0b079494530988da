/*
 * Shows one voltage mux channel's name and, on request, its measured voltage from the bound EVB.
 * The name is refreshed after construction, after Bind and whenever Channel changes. A button
 * click or Read_Async starts a measurement, and Set_Numeric writes the result into Voltage_Label.
 */
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.WPF.Controls;
using System.Windows;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.CEVB
{
    internal partial class Si538xCEVBOneMuxChannelUserControl : Si538xCEVBUserControl
    {
        public Si538xCEVBOneMuxChannelUserControl()
        {
            InitializeComponent();
            Update_GUI();
        }

        /// <summary>
        /// Defaults to Invalid until set, and the change callback casts the sender back to this
        /// control to refresh the name.
        /// </summary>
        public static DependencyProperty Channel_Property = DependencyProperty.Register(
            nameof(Channel), typeof(Si538xCEVB.VoltageMuxChannel), typeof(Si538xCEVBOneMuxChannelUserControl),
            new FrameworkPropertyMetadata(Si538xCEVB.VoltageMuxChannel.Invalid, FrameworkPropertyMetadataOptions.None, (x, y) => ((Si538xCEVBOneMuxChannelUserControl)x).Handle_Channel_Changed(y)));

        /// <summary>
        /// What voltage channel this is for.
        /// </summary>
        [System.ComponentModel.Description("What voltage channel this is for.")]
        [System.ComponentModel.Category("ValmeRix")]
        public Si538xCEVB.VoltageMuxChannel Channel { get => (Si538xCEVB.VoltageMuxChannel)GetValue(Channel_Property); set => SetValue(Channel_Property, value); }

        /// <summary>The voltage panel's read of this channel (Force_Measurement_UpdateAsync).</summary>
        public System.Threading.Tasks.Task Read_Async() => Force_Measurement_UpdateAsync();

        public async System.Threading.Tasks.Task Force_Measurement_UpdateAsync()
        {
            // Copied before the lambda is built, so the measurement uses the channel as it stood
            // when the call began.
            Si538xCEVB.VoltageMuxChannel channel = Channel;
            await Set_Numeric(Voltage_Label, () => EVB.Measure_Voltage(channel));
        }

        public override void Bind(IEVB evb)
        {
            base.Bind(evb);
            // Run again after base.Bind so the name comes from the EVB rather than the enum.
            Update_GUI();
        }

        protected void Handle_Channel_Changed(DependencyPropertyChangedEventArgs e)
        {
            Update_GUI();
        }

        private async void ButtonWithImageControl_Click(object sender, System.EventArgs e)
        {
            await Force_Measurement_UpdateAsync();
        }

        private void Update_GUI()
        {
            // Before Bind, EVB is null, so the constructor's call shows the enum name.
            Channel_Name_Text.Text = EVB == null ? Channel.ToString() : EVB.Voltage_Channel_Name(Channel);
        }
    }
}
