/*
 * A WPF user control for one voltage regulator on a bound board API, with a name label, an on/off
 * slider, a voltage-level combo, voltage and current readbacks and a Read button. Bind subscribes
 * to the API's regulator enable and level events, reads the enable state and voltage level, and
 * fills the controls; Unbind removes those subscriptions. When the user changes the slider or
 * combo, the new value is written to the device and fresh readbacks follow, while device events
 * update the same controls on the UI thread. The inBindApi counter is raised around every change
 * made from code, so the slider and combo handlers return early instead of writing that value back
 * to the device. Dependency properties choose the regulator, whether the Read button and current
 * label are shown, and an optional name that replaces the default label.
 */
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls; 
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.Win32;
using RegulatorID = Com.ValmeRix.Timing.Device.Common1.IO.CommonEEVB1.RegulatorID;
using RegulatorVoltageID = Com.ValmeRix.Timing.Device.Common1.IO.CommonEEVB1.RegulatorVoltageID;

using Com.ValmeRix.Timing.Device.WPF;
namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB
{
    /// <summary>
    /// A User Control for controlling the regulators
    /// 
    /// The EVB must be bound to the control.
    /// </summary>
    internal partial class CommonEEVB1RegulatorUserControl : CommonEEVB1UserControl
    {
        /// <summary>
        /// Counter to suppress UI callbacks while values are set from code
        /// </summary>
        private int inBindApi;

        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// C'tor
        /// </summary>
        public CommonEEVB1RegulatorUserControl() : base()
        {
	        // This must run first, because the property sets below trigger callbacks that touch
	        // named elements such as Button_Read.
	        InitializeComponent();

            // Both flags default to false, so setting them to true fires their change callbacks,
            // which call Refresh_Controls.
            this.Show_Read_Button = true;
            this.Show_Current_Label = true;

            // Sets the label from Custom_Name or Regulator_ID before any API is bound; Bind runs
            // it again once EVB is available.
            this.On_Regulator_ID_Changed();
            this.Refresh_Controls();
        }

        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

        public static DependencyProperty Regulator_ID_Property = DependencyProperty.Register("Regulator_ID", 
                                                                                   typeof(RegulatorID),
                                                                                   typeof(CommonEEVB1RegulatorUserControl),
                                                                                   new FrameworkPropertyMetadata(RegulatorID.None, FrameworkPropertyMetadataOptions.AffectsRender,
                                                                                                                 (d, e) => ((CommonEEVB1RegulatorUserControl)d).On_Regulator_ID_Changed(e)));
        /// <summary>
        /// Which regulator this is for.
        /// </summary>
        [Category("ValmeRix"), Description("Which regulator this is for.")]
        public RegulatorID Regulator_ID
        {
            get
            {
                // Defaults to RegulatorID.None until it is set.
                return (RegulatorID)this.GetValue(Regulator_ID_Property);
            }

            set
            {
                this.SetValue(Regulator_ID_Property, value);
            }
        }

        /// <summary>
        /// Regulator_ID dependancy property callback
        /// </summary>
        /// <param name="e"></param>
        protected void On_Regulator_ID_Changed(DependencyPropertyChangedEventArgs e)
        {
            // Only the label follows a new ID here; the slider, combo and readbacks are reread for
            // the new regulator only when Bind runs again.
            this.On_Regulator_ID_Changed();
        }

        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

        public static DependencyProperty Show_Read_Button_Property = DependencyProperty.Register("Show_Read_Button",
                                                                                   typeof(Boolean),
                                                                                   typeof(CommonEEVB1RegulatorUserControl),
                                                                                   new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None,
                                                                                                                 (d, e) => ((CommonEEVB1RegulatorUserControl)d).On_Show_Read_Button_Changed(e)));
        /// <summary>
        /// Allows to show/hide Read button
        /// </summary>
        [Category("ValmeRix"), Description("Allows to show/hide Read button")]
        public Boolean Show_Read_Button
        {
            get
            {
                return (Boolean)this.GetValue(Show_Read_Button_Property);
            }

            set
            {
                this.SetValue(Show_Read_Button_Property, value);
            }
        }

        /// <summary>
        /// Show_Read_Button dependancy property callback
        /// </summary>
        /// <param name="e"></param>
        protected void On_Show_Read_Button_Changed(DependencyPropertyChangedEventArgs e)
        {
            // Refresh_Controls rereads both visibility flags, so either flag's callback updates
            // both the button and the current label.
            this.Refresh_Controls();
        }

        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

        public static DependencyProperty Show_Current_Label_Property = DependencyProperty.Register("Show_Current_Label",
                                                                                   typeof(Boolean),
                                                                                   typeof(CommonEEVB1RegulatorUserControl),
                                                                                   new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None,
                                                                                                                 (d, e) => ((CommonEEVB1RegulatorUserControl)d).On_Show_Current_Label_Changed(e)));
        /// <summary>
        /// Allows to show/hide the current label
        /// </summary>
        [Category("ValmeRix"), Description("Allows to show/hide the current label")]
        public Boolean Show_Current_Label
        {
            get
            {
                return (Boolean)this.GetValue(Show_Current_Label_Property);
            }

            set
            {
                this.SetValue(Show_Current_Label_Property, value);
            }
        }

        /// <summary>
        /// Show_Current_Label dependency property callback; works the same way as the
        /// Show_Read_Button callback.
        /// </summary>
        protected void On_Show_Current_Label_Changed(DependencyPropertyChangedEventArgs e)
        {
            this.Refresh_Controls();
        }

        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

        public static DependencyProperty Custom_Name_Property = DependencyProperty.Register("Custom_Name",
                                                                                   typeof(string),
                                                                                   typeof(CommonEEVB1RegulatorUserControl),
                                                                                   new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None,
                                                                                                                 (d, e) => ((CommonEEVB1RegulatorUserControl)d).On_Custom_Name_Changed(e)));
        /// <summary>
        /// Custom name to be displayed instead of the Regulator_ID.ToString()
        /// </summary>
        [Category("ValmeRix"), Description("Custom name to be displayed instead of the Regulator_ID.ToString()")]
        public string Custom_Name
        {
            get
            {
                return (string)this.GetValue(Custom_Name_Property);
            }

            set
            {
                this.SetValue(Custom_Name_Property, value);
            }
        }


        /// <summary>
        /// Custom_Name dependancy property callback
        /// </summary>
        /// <param name="e"></param>
        protected void On_Custom_Name_Changed(DependencyPropertyChangedEventArgs e)
        {
            // Reuses the label logic, so clearing the name to null or whitespace falls back to the
            // EVB label or the ID text.
            On_Regulator_ID_Changed();
        }

        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Voltage in the combo
        /// </summary>
        private RegulatorVoltageID? Voltage
        {
            get
            {
                // Null when the combo has no selection; the combo handler returns early in that
                // case, so nothing is written.
                return SPI_Programs_Voltage_Level_Combo.Selection;
            }
        }

        /// <summary>
        /// Declared async void, so the caller cannot await it or see its errors; failures inside
        /// the try are shown with Show_Error_Message instead.
        /// </summary>
        public override async void Bind(ICommonEEVBAPI1 api)
        {
            // The code below uses EVB, so the base binding runs first.
            base.Bind(api);
            EVB.RegulatorEnableChanged += EVB_RegulatorEnableChanged;
            EVB.RegulatorLevelChanged += EVB_RegulatorLevelChanged;
            // The counter stays raised across every await below, so slider and combo changes made
            // by this code, or by the user while a read is pending, are not sent to the device.
            this.inBindApi++;

            try
            {
            SPI_Programs_Voltage_Level_Combo.Bind(EVB);
            // Runs again now that EVB is set, so without a Custom_Name the label comes from
            // EVB.Regulator_Label instead of the raw ID text.
            On_Regulator_ID_Changed();

            bool b = false;
            RegulatorID regulator_id = Regulator_ID;
            // The ID is copied to a local first, so the lambda never reads the dependency property
            // itself. b starts false, so the slider shows off unless the read sets it.
            Exception ex = await TaskUtils.Run_Exception_Aware("" + regulator_id.ToString(), () => { b = EVB.Read_Voltage_Regulator_Enable(regulator_id); });

            // If this raises Slider_On_Off_CheckChanged, that handler returns early because
            // inBindApi is above zero.
            SPI_Programs_Voltage_Level_On_Off_Slider.IsChecked = b;
            this.On_Voltage_Level_Combo_Changed();

            if (!EVB.Tables.Regulators[Regulator_ID].Has_Current_Sense)
            {
                // This hides the current label, and clearing Show_Current_Label keeps the
                // Refresh_Controls call below from showing it again.
                this.Show_Current_Label = false;
                // Hidden keeps the label's layout space. The Refresh_Controls call at the end of
                // Bind then replaces it with Collapsed, because Show_Current_Label is now false.
                spiPrograms_Voltage_Level_Current.Visibility = Visibility.Hidden;
            }

            // Selects the device's voltage level in the combo. The counter is still raised, so
            // Combo_Voltage_SelectedItemChanged does not write the level back.
            await SPI_Programs_Read_Voltage_Level_And_Display();

            this.Refresh_Controls();
            }
            catch (Exception err)
            {
                // A failure ends Bind early, and the event subscriptions added above stay in
                // place.
                this.Show_Error_Message(err, "Failed to bind regulator");
            }
            finally
            {
                // The counter is lowered whether or not anything above throws.
                this.inBindApi--;
            }
        }

        /// <summary>
        /// Detaches the two device event handlers that Bind added. When EVB is null there is
        /// nothing to detach.
        /// </summary>
        public override void Unbind()
        {
            if (EVB != null)
            {
                EVB.RegulatorEnableChanged -= EVB_RegulatorEnableChanged;
                EVB.RegulatorLevelChanged -= EVB_RegulatorLevelChanged;
            }
        }

        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Updates the readbacks; clears them instead when asked to check the enable and the regulator is off
        /// </summary>
        /// <param name="check_enable"></param>
        public async Task On_Selected_Regulator_Enable_Changed(Boolean check_enable)
        {
            // With check_enable true and the slider off, both readbacks are cleared to empty
            // without measuring. Both callers in this class pass false, so they always measure,
            // even right after the regulator is switched off.
            if (check_enable && !SPI_Programs_Voltage_Level_On_Off_Slider.IsChecked)
            {
                this.spiPrograms_Voltage_Level_Voltage.Value_Double = null;
                this.spiPrograms_Voltage_Level_Current.Value_Double = null;
                return;
            }

            // The two measurements run one after the other, voltage first, then current.
            await this.Update_Voltage_Readback();
            await this.Update_Current_Readback();
        }

        /// <summary>
        /// Called to justify controls
        /// </summary>
        private void Refresh_Controls()
        {
            // Collapsed, unlike Hidden, frees the element's layout space.
            Button_Read.Visibility = Show_Read_Button ? Visibility.Visible : Visibility.Collapsed;
            spiPrograms_Voltage_Level_Current.Visibility = Show_Current_Label ? Visibility.Visible : Visibility.Collapsed;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Regulator Voltage Level combo changed callback
        /// </summary>
        private void On_Voltage_Level_Combo_Changed()
        {
            if (SPI_Programs_Voltage_Level_Combo.Is_None_Selected)
            {

            }
        }

        /// <summary>
        /// All because can't bind UI resource string text
        /// </summary>
        private void On_Regulator_ID_Changed()
        {
            // Order of precedence: Custom_Name, then the ID's ToString when no EVB is bound, then
            // EVB.Regulator_Label. For example, a Custom_Name of "  " is treated as unset.
            if (!String.IsNullOrWhiteSpace(Custom_Name))
            {
                this.spiPrograms_Voltage_Level_Label.Text = Custom_Name;
            }
            else if (EVB == null)
            {
                spiPrograms_Voltage_Level_Label.Text = Regulator_ID.ToString();
            }
            else
            {
                spiPrograms_Voltage_Level_Label.Text = EVB.Regulator_Label(Regulator_ID);
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Measures the regulator voltage and displays it
        /// </summary>
        /// <returns></returns>
        public async Task Update_Voltage_Readback()
        {
            RegulatorID regulator_id = Regulator_ID;
            // The ID is copied to a local so the lambda does not read a dependency property, which
            // WPF allows only on the control's own thread.
            await this.Set_Numeric(spiPrograms_Voltage_Level_Voltage, () => { return EVB.Measure_Regulator_Voltage(regulator_id); });
        }

        /// <summary>
        /// Measures the regulator current and displays it, if the current label is visible
        /// </summary>
        /// <returns></returns>
        public async Task Update_Current_Readback()
        {
            // When the label is not visible, no current measurement is made. This covers
            // Show_Current_Label being false and regulators that Bind found without current sense.
            if (spiPrograms_Voltage_Level_Current.GetVisible())
            {
                RegulatorID regulator_id = Regulator_ID;
                await this.Set_Numeric(spiPrograms_Voltage_Level_Current, () => { return EVB.Measure_Regulator_Current(regulator_id); });
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Read button was clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Button_Read_Click(object sender, EventArgs e)
        {
            // Measures both values whatever the slider state, unlike
            // On_Selected_Regulator_Enable_Changed with check_enable true.
            await Update_Voltage_Readback();
            await Update_Current_Readback();
        }

        /// <summary>
        /// Checkbox check changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Slider_On_Off_CheckChanged(object sender, EventArgs e)
        {
            // The change came from code (Bind, a device event, or the revert below), so it is not
            // written to the device.
            if (inBindApi > 0)
            {
                return;
            }

            // Raised while writing, so the revert in the catch block does not re-enter this
            // handler and write again.
            this.inBindApi++;

            try
            {
                RegulatorID regulator_id = Regulator_ID;
                Boolean checkbox_state = SPI_Programs_Voltage_Level_On_Off_Slider.IsChecked;
                // The ID and state are read on the UI thread before Task.Run, because the
                // background lambda must not touch the controls or dependency properties.
                await Task.Run(() => { EVB.Set_Voltage_Regulator_Enable(regulator_id, checkbox_state, true); });
                // Passing false refreshes the readbacks even when the regulator was just switched
                // off.
                await On_Selected_Regulator_Enable_Changed(false);
            }
            catch (Exception err)
            {
                this.Show_Error_Message(err, "Failed to set Voltage Regulator Enable");
                // Puts the slider back to its previous state. The counter is still raised, so this
                // does not send another write.
                this.SPI_Programs_Voltage_Level_On_Off_Slider.IsChecked = !SPI_Programs_Voltage_Level_On_Off_Slider.IsChecked;
            }

            // Reached after success and after a handled failure, which returns the counter to its
            // earlier value.
            this.inBindApi--;
        }

        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Combo change callback
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Combo_Voltage_SelectedItemChanged(object sender, EventArgs e)
        {
            if (inBindApi > 0)
            {
                return;
            }

            // With no selection there is no level to write. This also covers the selection being
            // cleared in the catch block below.
            if (this.Voltage == null)
            {
                return;
            }

            inBindApi++;

            try
            {
                // Unlike the slider write, this call runs directly on the UI thread. It passes the
                // slider's current state along with the new level.
                EVB.Set_Voltage_Regulator_Level(Regulator_ID, this.Voltage.Value, SPI_Programs_Voltage_Level_On_Off_Slider.IsChecked, false);
                this.On_Voltage_Level_Combo_Changed();

                await On_Selected_Regulator_Enable_Changed(false);
            }
            catch (Exception err)
            {
                Show_Error_Message(err, "Set voltage level");
                // Clears the combo after a failed write. The counter is still raised, so this does
                // not trigger another write.
                this.SPI_Programs_Voltage_Level_Combo.Selection = null;
            }

            inBindApi--;
        }

        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Regulator voltage changed, event from device
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EVB_RegulatorLevelChanged(object sender, Timing.Device.IO.RegulatorLevelChangedEventArgs<RegulatorID, RegulatorVoltageID> e)
        {
            // Device events are marshalled to the UI thread before touching controls. Events for
            // other regulators are ignored, and the counter is raised so the new selection is not
            // sent back to the device.
            UIUtils.Run_On_UI_Thread_Async(() =>
            {
                // Regulator_ID is read inside the UI-thread lambda, where reading a dependency
                // property is allowed.
                if (e.Regulator_ID != this.Regulator_ID) return;
                this.inBindApi++;
                this.SPI_Programs_Voltage_Level_Combo.Selection = e.Voltage_ID;
                this.inBindApi--;
            });
        }


        /// <summary>
        /// Regulator enable changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EVB_RegulatorEnableChanged(object sender, Timing.Device.IO.RegulatorEnableChangedEventArgs<RegulatorID> e)
        {
            // Same pattern as the level event: runs on the UI thread, filters by regulator, and
            // raises the counter so Slider_On_Off_CheckChanged does not write the state back.
            UIUtils.Run_On_UI_Thread_Async(() =>
            {
                if (e.Regulator_ID != this.Regulator_ID) return;
                this.inBindApi++;
                this.SPI_Programs_Voltage_Level_On_Off_Slider.IsChecked = e.Is_Enabled;
                this.inBindApi--;
            });
        }

    }
}
