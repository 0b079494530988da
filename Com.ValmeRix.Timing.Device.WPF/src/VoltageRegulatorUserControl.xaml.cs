/*
 * Hosts a panel for one voltage regulator: an on/off checkbox, a combo of supported levels, a name
 * label and read-outs for measured voltage and current. Setup attaches a regulator, subscribes to
 * its enable and level events and fills the controls from the device. User edits go back to the
 * device, and device events update the controls on the UI thread. The Changing counter is shared
 * state: while it is above zero, control-change handlers ignore events so that programmatic
 * updates are not written back to the regulator.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.WPF
{
    /// <summary>
    /// Interaction logic for VoltageRegulatorUserControl.xaml
    /// </summary>
    internal partial class VoltageRegulatorUserControl : EVBUserControl
    {
        /// <summary>
        /// The change callback casts the dependency object back to this control and forwards to an
        /// instance method that reapplies button and label visibility.
        /// </summary>
        public static DependencyProperty Show_Read_Button_Property = DependencyProperty.Register("Show_Read_Button", typeof(Boolean), typeof(VoltageRegulatorUserControl),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback((d, e) => ((VoltageRegulatorUserControl)d).Show_Read_Button_Changed(e))));
        [Category("ValmeRix")]
        [Description("Allows to show/hide Read button")]
        public Boolean Show_Read_Button
        {
            get { return (Boolean)GetValue(Show_Read_Button_Property); }
            set { SetValue(Show_Read_Button_Property, value); }
        }
        /// <summary>
        /// Default null, so the name label falls back to the regulator label until a custom name is
        /// set.
        /// </summary>
        public static DependencyProperty Custom_Name_Property = DependencyProperty.Register("Custom_Name", typeof(String), typeof(VoltageRegulatorUserControl),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback((d, e) => ((VoltageRegulatorUserControl)d).Custom_Name_Changed(e))));
        [Category("ValmeRix")]
        [Description("Custom name to be displayed instead of the Regulator_ID.ToString()")]
        public String Custom_Name
        {
            get { return (String)GetValue(Custom_Name_Property); }
            set { SetValue(Custom_Name_Property, value); }
        }
        /// <summary>
        /// Shares the visibility routine with Show_Read_Button, so either property change
        /// recomputes both controls.
        /// </summary>
        public static DependencyProperty Show_Current_Label_Property = DependencyProperty.Register("Show_Current_Label", typeof(Boolean), typeof(VoltageRegulatorUserControl),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback((d, e) => ((VoltageRegulatorUserControl)d).Show_Current_Label_Changed(e))));
        [Category("ValmeRix")]
        [Description("Allows to show/hide the current label")]
        public Boolean Show_Current_Label
        {
            get { return (Boolean)GetValue(Show_Current_Label_Property); }
            set { SetValue(Show_Current_Label_Property, value); }
        }


        public VoltageRegulatorUserControl()
        {
            InitializeComponent();
            // Both flags are set to true here even though their metadata default is false, so a
            // new control shows the Read button and current label unless markup sets them
            // otherwise.
            Show_Read_Button = true;
            Show_Current_Label = true;
            // No regulator is attached yet, so the name shows the placeholder text unless
            // Custom_Name is already set.
            OnCustom_Name_Changed();
            Control_Visibility();
        }
        
        /// <summary>
        /// Re-entrancy counter rather than a flag, because nested code paths each increment and
        /// decrement it; a handler acts only when it is zero.
        /// </summary>
        private Int32 Changing = 0;

        IVoltageRegulator VR;
        /// <summary>
        /// The setter is private, so only Setup replaces the regulator.
        /// </summary>
        public IVoltageRegulator Regulator
        {
            get { return VR; }
            private set { VR = value; }
        }
        public async void Setup(IVoltageRegulator vr)
        {
            Regulator = vr;
            Regulator.EnableChanged += Regulator_EnableChanged;
            Regulator.LevelChanged += Regulator_LevelChanged;

            // Held above zero for all of Setup, so binding the combo, setting the checkbox and
            // selecting the initial level do not fire writes back to the device.
            Changing++;
            Combo_Voltage.Bind(vr);
            OnCustom_Name_Changed();
            // Stays null if Read_Enable throws inside the wrapped task, which Show_Enable displays
            // as an unknown state.
            Nullable<Boolean> enable = null;
            var vec = Utils.TaskWithException(string.Concat("Getting current level and enable status on Voltage Regulator ", vr.Label), () =>
             {
                 enable = vr.Read_Enable();
             });
            Exception exp = await vec;
            Show_Enable(enable);
            // Runs after Show_Enable but before Control_Visibility, which sets the current label
            // from Show_Current_Label and keeps it hidden when current cannot be read.
            if (!Regulator.Supports_Current_Read)
            {
                TextBlock_Current.Visibility = Visibility.Collapsed;
            }
            await Initialize_Combo();
            Control_Visibility();
            Changing--;
        }
        /// <summary>
        /// Detaches the event handlers attached in Setup; it does nothing when Setup never ran.
        /// </summary>
        public void Unsetup()
        {
            if (Regulator != null)
            {
                Regulator.EnableChanged -= Regulator_EnableChanged;
                Regulator.LevelChanged -= Regulator_LevelChanged;
            }
        }
        /// <summary>
        /// Callers in this control pass false, which always refreshes both read-outs. Passing true
        /// while the checkbox is off clears both displays instead of reading.
        /// </summary>
        public async Task Set_Enable(Boolean enable)
        {
            if(enable && !Checkbox_OnOff.IsChecked)
            {
                Numeric_Voltage.Value_Double = TextBlock_Current.Value_Double = null;
                return;
            }
            await Call_Read_Voltage_or_Limit();
            await Call_Read_Current_or_Status();
        }
        private void Show_Enable(Nullable<Boolean> enable)
        {
            // A null (unknown) state leaves the box unchecked but uses different unchecked text
            // from a known off state.
            Checkbox_OnOff.IsChecked = enable == true;
            Checkbox_OnOff.UncheckedText = !enable.HasValue ? "[unknown state text]" : "[off state text]";
        }
        /// <summary>
        /// This is an event handler for when the checkbox indicaing Is_On state of regulator.
        /// This will turns on/off voltage regulator base on checkbox is_check
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Slider_On_Off_CheckChanged(object sender, EventArgs e)
        {
            if(Changing>0)
            {
                return;
            }
            Changing++;
            Boolean check = Checkbox_OnOff.IsChecked;
            try
            {
                // The device call runs on a worker thread so the UI stays responsive; the checkbox
                // value is captured first on the UI thread.
                await Task.Run(() => Regulator.Set_Enable(check, true));
                await Set_Enable(false);
            }
            catch (Exception exp)
            {
                Show_Error_Message(exp, "The voltage regulator is not enabled");
                // This toggle raises the check-changed event again, but Changing is still above
                // zero, so the handler returns without writing to the device.
                Checkbox_OnOff.IsChecked = !Checkbox_OnOff.IsChecked; //reset the button to the previous state.
            }
            Changing--;
        }
        /// <summary>
        /// Returns null when nothing is selected or the selection holds no item, which makes the
        /// combo handler skip the device write.
        /// </summary>
        private Nullable<Double> Current_Voltage()
        {
            var selection = Combo_Voltage.Selection;
            if (selection == null)
            {
                return null;
            }
            ISupportedRegulatorVoltage item = selection.Item;
            if (item == null)
            {
                return null;
            }
            return item.Value;
        }
        /// <summary>
        /// Whenever voltage regulator comboccombo changed this function will call.
        /// This will set voltage regulator level to the selected combobox value.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Combo_Voltage_SelectedItemChanged(Object sender, EventArgs e)
        {
            Nullable<Double> vlev = Current_Voltage();
            if (Changing>0 || vlev == null)
            {
                return;
            }
            Changing++;
            try
            {
                // Unlike the enable path, this call runs on the UI thread.
                Regulator.Set_Level(vlev.Value, false, true);
                await Set_Enable(false);
            }
            catch (Exception exp)
            {
                Show_Error_Message(exp, "Could not set the voltage");
                // Clearing the selection happens while Changing is above zero, and the null
                // selection also makes Current_Voltage return null, so no second write is
                // attempted.
                Combo_Voltage.Select(null);
            }
            Changing--;
        }
        /// <summary>
        /// This function will set voltage regulator combo when this event
        /// will call.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Regulator_LevelChanged(object sender, VoltageRegulatorLevelChangedEventArgs e)
        {
            // Device events may arrive on another thread, so the update is marshalled to the UI
            // thread. The Changing wrap keeps the resulting combo selection from calling Set_Level
            // again.
            UIUtils.Run_On_UI_Thread_Async(() =>
            {
                Changing++;
                Combo_Voltage.Select(Regulator.Supported_Level(e.Level));
                Changing--;
            });
        }
        void Regulator_EnableChanged(object sender, VoltageRegulatorEnableChangedEventArgs e)
        {
            // Same pattern as the level event: checkbox updates from the device are kept from
            // re-triggering Set_Enable on the regulator.
            UIUtils.Run_On_UI_Thread_Async(() =>
            {
                Changing++;
                Show_Enable(e.Is_Enabled);
                Changing--;
            });
        }
        private void Control_Visibility()
        {
            Button_Read.Visibility = Show_Read_Button ? Visibility.Visible : Visibility.Collapsed;
            // With no regulator attached, only Show_Current_Label decides; after Setup, a
            // regulator without current reads always keeps the label collapsed.
            TextBlock_Current.Visibility = Show_Current_Label && (Regulator == null || Regulator.Supports_Current_Read) ? Visibility.Visible : Visibility.Collapsed;
        }
        private void OnCustom_Name_Changed()
        {
            // Shows Custom_Name when set, otherwise the regulator label,
            // or the placeholder text when Setup has not run.
            TextBlock_Name.Text = !String.IsNullOrEmpty(Custom_Name) ? Custom_Name : Regulator != null ? Regulator.Label : "No Voltage Regulator";
        }
       
        private async Task Initialize_Combo()
        {
            ISupportedRegulatorVoltage sv = null;
            // A failed level read leaves sv null, so the combo ends up with no selection rather
            // than a stale one.
            await Utils.TaskWithException(string.Concat("Updating the current voltage level displayed for Voltage Regulator ", Regulator.Label),
                () =>
                {
                    // The raw level read from the device is mapped to the matching supported-level
                    // entry, which the combo can select.
                    sv = Regulator.Supported_Level(Regulator.Read_Level());
                });
            Combo_Voltage.Select(sv);
        }
        protected void Custom_Name_Changed(DependencyPropertyChangedEventArgs e)
        {
            OnCustom_Name_Changed();
        }
        protected void Show_Read_Button_Changed(DependencyPropertyChangedEventArgs e)
        {
            Control_Visibility();
        }
        protected void Show_Current_Label_Changed(DependencyPropertyChangedEventArgs e)
        {
            Control_Visibility();
        }
        Double Measure_Voltage()
        {
            return Regulator.Measure_Voltage();
        }

        Double Measure_Current()
        {
            return Regulator.Measure_Current();            
        }
        /// <summary>
        /// Measure_Voltage is passed as a delegate, so the device read happens inside Set_Numeric
        /// rather than here.
        /// </summary>
        public async Task Call_Read_Voltage_or_Limit()
        {
            await Set_Numeric(Numeric_Voltage, Measure_Voltage);
        }
        public async Task Call_Read_Current_or_Status()
        {
            // Uses the label's visibility as the gate, so regulators without current support, or a
            // hidden label, are never asked to measure current.
            if (TextBlock_Current.GetVisible())
                await Set_Numeric(TextBlock_Current, Measure_Current);
        }
        /// <summary>
        /// Reads voltage first, then current, in sequence, the same order Set_Enable uses.
        /// </summary>
        private async void Button_Read_Click(object sender, EventArgs e)
        {
            await Call_Read_Voltage_or_Limit();
            await Call_Read_Current_or_Status();
        }
        
    }
}
