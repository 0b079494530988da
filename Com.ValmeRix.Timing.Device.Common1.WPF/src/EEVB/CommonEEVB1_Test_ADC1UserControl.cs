using static Com.ValmeRix.Timing.Device.Common1.IO.CommonEEVB1;
using Com.ValmeRix.Timing.Device.WPF;
using Com.ValmeRix.Timing.WPF.Controls;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB
{
    internal partial class CommonEEVB1_Test_ADC1UserControl: CommonEEVB1UserControl
    {
        /// <summary>
        /// The default channel is Voltage_1_8v, so the label shows that name until Channel or
        /// Custom_Channel_Name is set.
        /// </summary>
        public static DependencyProperty Channel_Property = DependencyProperty.Register(
            "Channel",
            typeof(VoltageMuxChannel),
            typeof(CommonEEVB1_Test_ADC1UserControl),
            new FrameworkPropertyMetadata(
                VoltageMuxChannel.RAIL_1P8V,
                FrameworkPropertyMetadataOptions.None,
                (o, args) => ((CommonEEVB1_Test_ADC1UserControl)o).OnChannelPropertyChange(args)
                ));

        /// <summary>
        /// A null or empty custom name falls back to the channel's enum name.
        /// </summary>
        public static DependencyProperty Custom_Channel_Name_Property = DependencyProperty.Register(
            "Custom_Channel_Name",
            typeof(string),
            typeof(CommonEEVB1_Test_ADC1UserControl),
            new FrameworkPropertyMetadata(
                null,
                FrameworkPropertyMetadataOptions.None,
                (o, args) => ((CommonEEVB1_Test_ADC1UserControl)o).OnCustomChannelNamePropertyChange(args)
                ));

        [Category("ValmeRix")]
        [Description("What voltage channel this is for.")]
        public VoltageMuxChannel Channel
        {
            get
            {
                return (VoltageMuxChannel)GetValue(Channel_Property);
            }

            set
            {
                SetValue(Channel_Property, value);
            }
        }

        [Category("ValmeRix")]
        [Description("Custom channel name to use for the label")]
        public string Custom_Channel_Name
        {
            get
            {
                return (string)GetValue(Custom_Channel_Name_Property);
            }

            set
            {
                SetValue(Custom_Channel_Name_Property, value);
            }
        }

        public CommonEEVB1_Test_ADC1UserControl()
        {
            InitializeComponent();

            // Property-changed callbacks do not fire for the default value, so the label is filled
            // here once after the named parts exist.
            OnChannelPropertyChange();
        }

        /// <summary>
        /// Either property can change the label, so both route to the same update.
        /// </summary>
        protected void OnCustomChannelNamePropertyChange(DependencyPropertyChangedEventArgs args)
        {
            OnChannelPropertyChange();
        }

        /// <summary>
        /// Executed when the channel dependency property is changed. Updates
        /// the text block label.
        /// </summary>
        /// <param name="args">The event args.</param>
        protected void OnChannelPropertyChange(DependencyPropertyChangedEventArgs args)
        {
            OnChannelPropertyChange();
        }

        /// <summary>
        /// Can be called by constructor to initialize the text.
        /// </summary>
        private void OnChannelPropertyChange()
        {
            // A non-empty custom name always wins over the channel name.
            if (!string.IsNullOrEmpty((string)Custom_Channel_Name))
            {
                TB_Name.Text = (string)Custom_Channel_Name;
            }
            else
            {
                string name = Channel.ToString();
                TB_Name.Text = name;
            }
        }

        /// <summary>
        /// Reads the ADC and fills in the voltage text.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event args.</param>
        private async void ButtonWithImageControl_Click(object sender, EventArgs e)
        {
            await Read();
        }

        /// <summary>
        /// Reads the values via ADC. The read can take multiple seconds,
        /// so do it out of the updating thread.
        /// </summary>
        /// <returns>The awaitable (no return value)</returns>
        public async System.Threading.Tasks.Task Read()
        {
            // Channel is read here on the calling thread, because the lambda below may run
            // elsewhere and dependency properties must be read on their owning thread.
            VoltageMuxChannel channel = Channel;
            await Set_Numeric(NumericControl,
                () => EVB.Measure_Internal_Voltage(channel));
        }
    }
}
