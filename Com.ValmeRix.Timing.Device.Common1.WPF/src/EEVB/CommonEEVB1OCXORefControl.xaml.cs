/*
 * A WPF control that labels itself with the name of one current-mux channel and shows a measured
 * current for that channel in its Numeric display. The Channel dependency property drives both.
 * Changing it relabels the control through Channel_Property_Changed and Update_Display. Read, or
 * the Read button, measures whichever channel is set at that moment.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Common1.API;
using static Com.ValmeRix.Timing.Device.Common1.IO.CommonEEVB1;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB
{

    internal partial class CommonEEVB1OCXORefControl : CommonEEVB1UserControl
    {

        #region Dependency Properties

        /// <summary>
        /// Register the Channel_Property dependency property
        /// </summary>
        public static DependencyProperty Channel_Property = DependencyProperty.Register("Channel", typeof(CurrentMuxChannel),
        typeof(CommonEEVB1OCXORefControl), new FrameworkPropertyMetadata(CurrentMuxChannel.OCXO_Power_Current, FrameworkPropertyMetadataOptions.None, (d, e) => ((CommonEEVB1OCXORefControl)d).Channel_Property_Changed(e)));

        #endregion

        #region Constructor(s)

        public CommonEEVB1OCXORefControl()
        {
            this.InitializeComponent();
            // The label must be set here because the default channel, OCXO_Power_Current, never
            // raises the property-changed callback. InitializeComponent has to run first so that
            // Channel_Label exists.
            this.Update_Display();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets what current channel this control is for
        /// </summary>
        [System.ComponentModel.Category("ValmeRix")]
        [System.ComponentModel.Description("What current channel this is for.")]
        public CurrentMuxChannel Channel
        {
            get
            {
                return (CurrentMuxChannel)this.GetValue(CommonEEVB1OCXORefControl.Channel_Property);
            }

            set
            {
                this.SetValue(CommonEEVB1OCXORefControl.Channel_Property, value);
            }
        }

        #endregion

        #region Public Methods

        public async Task Read()
        {
            // The channel is read once, on the calling thread, so the delegate handed to
            // Set_Numeric works with a plain value instead of touching the dependency property
            // when it runs.
            var channel = this.Channel;
            await this.Set_Numeric(this.Numeric, () => this.EVB.Measure_Internal_Current(channel));
        }

        #endregion

        #region Protected Methods

        protected void Channel_Property_Changed(DependencyPropertyChangedEventArgs e)
        {
            this.Update_Display();
        }

        #endregion

        #region Private Methods

        private async void Button_Read_Click(object sender, EventArgs e)
        {
            // The click handler awaits Read, so the measurement is started from the UI event
            // without blocking it.
            await this.Read();
        }

        private void Update_Display()
        {
            var name = this.Channel.ToString();
            // The enum member name is shown as it stands, for example OCXO_Power_Current.
            this.Channel_Label.Text = name;
        }

        #endregion

    }

}
