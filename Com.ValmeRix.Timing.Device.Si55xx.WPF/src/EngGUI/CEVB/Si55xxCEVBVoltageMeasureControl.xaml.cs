/*
 * A panel that measures one voltage multiplexer channel on a Si55xx CEVB and shows its name and
 * the measured reading. The Channel dependency property chooses the channel. Every path that can
 * change the label text ends in Set_Captions: the constructor, Bind and a change to Channel.
 * Set_Captions shows the board's name for the channel once an EVB is bound, and the enum name
 * before that. Read_Async, triggered by the button click, measures through the bound EVB, so Bind
 * must run before a measurement.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.Si55xx.IO;

using CEVBTables = Com.ValmeRix.Timing.Device.Common1.IO.CommonCEVB1WithTables<Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxCEVB, Com.ValmeRix.Timing.Device.Si55xx.Data.Si55xxDesign, Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxCEVB.InfoTables, Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxCEVB.BoardInfo, Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxCEVB.I2CDevice, Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxCEVB.RegulatorID, Com.ValmeRix.Timing.Device.Common1.IO.CEVBRegulatorVoltageID, Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxCEVB.RegulatorInfo, Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxCEVB.RegulatorInfoDictionary, Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxCEVB.VoltageMuxChannel, Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxCEVB.VoltageMuxInfo, Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxCEVB.MCUSignalID, Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxPinID, Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxDUTSignal, Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxDUTSignalDictionary>;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.EngGUI.CEVB
{
  /// <summary>
  /// A control that measures and shows the voltage on a multiplexor channel.
  /// </summary>
    internal partial class Si55xxCEVBVoltageMeasureControl : Si55xxCEVBUserControl
    {
        #region Constructors
        public Si55xxCEVBVoltageMeasureControl()
        {
            InitializeComponent();
            // WPF does not call the property-changed callback for a default value, so the label
            // for the default channel 0 is filled here.
            this.Set_Captions();
            return;
        }
        #endregion

        #region Dependency properties
        #region Property: Channel
        /// <summary>
        /// <c>Channel</c> <c>DependencyProperty</c>.
        /// </summary>
        public static DependencyProperty Channel_Property =
            DependencyProperty.Register
            ( "Channel", typeof(Si55xxCEVB.VoltageMuxChannel), typeof(Si55xxCEVBVoltageMeasureControl),
              new FrameworkPropertyMetadata( (Si55xxCEVB.VoltageMuxChannel) 0,
                                             FrameworkPropertyMetadataOptions.None,
                                             (obj, ev) => ((Si55xxCEVBVoltageMeasureControl)obj).Handle_Property_Channel_Modified(ev) ) ) ;
        #endregion
        #endregion

        #region Properties
        #region Channel
        /// <summary>
        /// The mutltiplexor channel to measure.
        /// </summary>
        /// <value>
        /// This is of type <see cref="Si55xxCEVB.VoltageMuxChannel"/> and can be get and set.
        /// </value>
        [ System.ComponentModel.Description ( "What voltage channel this is for." ) ]
        [ System.ComponentModel.Category("ValmeRix") ]
        public Si55xxCEVB.VoltageMuxChannel Channel
        {
          get
          { return ( (Si55xxCEVB.VoltageMuxChannel) this.GetValue ( Si55xxCEVBVoltageMeasureControl.Channel_Property ) ) ; }

          set
          { this.SetValue ( Si55xxCEVBVoltageMeasureControl.Channel_Property , value ) ; return ; }
        }
        #endregion
        #endregion
        #region Methods
        #region Public

        #region Read_Async
        /// <summary>
        /// Measures the voltage.
        /// </summary>
        public async System.Threading.Tasks.Task Read_Async()
        {
            // Channel is copied into a local so the lambda does not read the dependency property.
            // A DependencyObject's values can only be read on the thread that owns the control,
            // and the lambda is handed to Set_Numeric, which may run it later.
            Si55xxCEVB.VoltageMuxChannel channel = this.Channel;
            // The bound EVB must be a CEVB tables board: the cast fails for any other IEVB.
            // Set_Numeric receives the target label and the function that performs the
            // measurement.
            await this.Set_Numeric(this.Voltage_Label, () => ((CEVBTables) this.EVB).Measure_Voltage(channel));
            return;
        }
        #endregion

        #region Bind
        /// <summary>
        /// Binds the voltage measure device.
        /// </summary>
        /// <param name="evb">The EVB.</param>
        public override void Bind(IEVB evb)
        {
            base.Bind(evb);
            // Channel names come from the bound board, so the label is recomputed after binding
            // replaces the fallback text.
            this.Set_Captions();
            return;
        }
        #endregion
        #endregion
        #region Handling
        #region Handle_Property_Channel_Modified
        /// <summary>
        /// Handles when the channel is modified.
        /// </summary>
        /// <param name="property_Change_EV">The event data.</param>
        protected void Handle_Property_Channel_Modified(DependencyPropertyChangedEventArgs property_Change_EV)
        {
            // Keeps the label in step with a Channel set from XAML or code.
            Set_Captions();
            return;
        }
        #endregion
        #region ButtonWithImageControl_Click
        /// <summary>
        /// Handles the <see cref="E:ButtonWithImageControl.Click" /> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private async void ButtonWithImageControl_Click(object sender, EventArgs e)
        {
            // The click has no result of its own. It only starts the same measurement a caller
            // could start through Read_Async.
            await this.Read_Async();
            return;
        }
        #endregion
        #region Set_Captions
        private void Set_Captions()
        {
            // Before Bind, the label falls back to the enum name. For example, channel 0 shows the
            // name of enum value 0, or "0" if no member has that value. After Bind, the board's
            // Voltage_Channel_Name supplies the text.
            this.Channel_Label.Text = EVB == null ? Channel.ToString() : ((CEVBTables) EVB).Voltage_Channel_Name(Channel);
            return;
        }
        #endregion
        #endregion
        #endregion
        }
}
