/*
 * A WPF user control that shows and drives one regulator on the Si533x evaluation board, with a
 * voltage combo, an enable checkbox and voltage, current and power readouts. Setup binds it to an
 * Si533xAPI, subscribes to the board's regulator enable and level events through the subscription
 * helper, fills the combo and reads the present enable state and voltage. A user change to the
 * combo or checkbox is written to the board and then re-measured, while board events push new
 * values back into the controls. The shared Inhibit_Eventing counter is raised around programmatic
 * changes to the combo and checkbox so they do not re-enter the user handlers and write back to
 * the board.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using System.ComponentModel;

using Com.ValmeRix.Timing.Core.Data;

using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;

using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.Device.Si533x.IO;
using Si533x = Com.ValmeRix.Timing.Device.Si533x;
using Com.ValmeRix.Timing.Device.Si533x.Misc;

using Ext = Com.ValmeRix.Timing.Device.Si533x.WPF.Extensions;

using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.IO;

using Com.ValmeRix.Timing.Misc.Logging;
using LegacyEVB = Com.ValmeRix.Timing.Device.Common1.IO.CommonLegacyEVB1<Com.ValmeRix.Timing.Device.Si533x.Data.Si533xDesign, Com.ValmeRix.Timing.Device.Si533x.IO.Si533xCEVBMCU, Com.ValmeRix.Timing.Device.Si533x.IO.Si533xCEVB.RegulatorID, Com.ValmeRix.Timing.Device.Si533x.IO.Si533xCEVB.SignalID>;

namespace Com.ValmeRix.Timing.Device.Si533x.WPF.EngGUI.Test.Supply
{
    /// <summary>
    /// Interaction logic for Si533xWPFEngGUITestSupplyV.xaml
    /// </summary>
    internal partial class Si533xWPFEngGUITestSupplyV : EVBUserControl
    {
        #region Private members

        /// <summary>
        /// Null until Setup runs; every board access goes through its CEVB.
        /// </summary>
        private Si533xAPI Si533x;

        /// <summary>
        /// A counter rather than a flag, so nested raises stay inhibited until the outermost one is
        /// undone; for example Setup raises it to 1, Read_Voltage to 2 and back to 1, and Setup's
        /// finally returns it to 0. The user handlers return early while it is above zero.
        /// </summary>
        private int Inhibit_Eventing = 0;

        private EventSubscriptionHelper<Si533xAPI> Subscribe_Helper;
                
        #endregion

        public Si533xWPFEngGUITestSupplyV()
        {
            InitializeComponent();
            Subscribe_Helper = new EventSubscriptionHelper<Si533xAPI>(this);
            // Both delegates must be assigned before Setup calls Wireup, which uses them to attach
            // the board event handlers.
            Subscribe_Helper.Wire = Wire_Events;
            Subscribe_Helper.Unwire = Unwire_Events;
        }

        #region Public properties

        //- Regulator_ID
        public static DependencyProperty Regulator_ID_Property = DependencyProperty.Register(
            "Regulator_ID", typeof(Si533xCEVB.RegulatorID), typeof(Si533xWPFEngGUITestSupplyV),
            new FrameworkPropertyMetadata(Si533xCEVB.RegulatorID.AUXOUT,
                FrameworkPropertyMetadataOptions.AffectsRender,
                (d, e) => ((Si533xWPFEngGUITestSupplyV)d).Regulator_ID_Changed(e)));

        /// <summary>
        /// Defaults to AUXOUT. A change only refreshes the name label; it neither refills the combo
        /// nor re-reads the board, so it should be set before Setup.
        /// </summary>
        [Description("Which regulator this is for.")]
        [Category("ValmeRix")]
        public Si533xCEVB.RegulatorID Regulator_ID {
            get { return (Si533xCEVB.RegulatorID)GetValue(Regulator_ID_Property); }
            set         { SetValue(Regulator_ID_Property, value); }
        }

        /// <summary>
        /// Null when nothing is selected, a case the combo handler ignores.
        /// </summary>
        public Si533xCEVB.VoltageType? Voltage {
            get                                                             { return Voltage_Combo.Selection;                                                                                                                                                     }
        }

        #endregion

        #region Public interface

        /// <summary>
        /// The regulator id is captured once so that every read here uses the same regulator. At
        /// design time the board reads are skipped. A failure is shown in a message and the counter
        /// is still released in finally.
        /// </summary>
        public async void Setup(Si533xAPI Si533x)                           
        {
            this.Si533x = Si533x;
            Subscribe_Helper.Wireup(Si533x);
            // The counter stays raised across the awaits, so setting the checkbox and combo here
            // does not write back to the board.
            Inhibit_Eventing++;
            try
            {
                Fill_Voltage_Combo();
                bool Is_Enabled = false;
                var Regulator = Regulator_ID;

                if (!this.Is_Design_Time())
                {
                    await Log_Context_Keeper.Execute_Async_Context("Read the regulator enable" + Regulator.ToString(), () => {
                        Is_Enabled = this.Si533x.CEVB.Read_Voltage_Regulator_Enable(Regulator);
                    });
                    Enable_Checkbox.IsChecked = Is_Enabled;
                    await Read_Voltage();
                }
                Update_UI();
            }
            catch (Exception exc)
            {
                Show_Error_Message(exc, "Could not read the regulator state");
            }
            finally
            {
                Inhibit_Eventing--;
            }
        }

        public async Task<RegulatorMeasurement> Update_Measurement(bool Do_Settle_Time)  
        {
            // Only when settling is requested and the checkbox is unchecked are the voltage and
            // current readouts cleared and null returned without measuring; the power readout
            // keeps its last value.
            if (Do_Settle_Time)
                if (!Enable_Checkbox.IsChecked)
                {
                    Voltage__Value.Value_Double = null;
                    Current__Value.Value_Double = null;
                    return null;
                }


            var Regulator = Regulator_ID;
            try
            {
                // The cast requires CEVB to be the legacy EVB type; if it is not, the
                // InvalidCastException lands in the catch below like any other measurement
                // failure.
                var Measurement = await Log_Context_Keeper.Execute_Async_Context_With_Result(
                                                                        () => ((LegacyEVB)Si533x.CEVB).Measure_Regulator(Regulator));

                Voltage__Value.Value_Double = Measurement.Voltage_Reg;
                Current__Value.Value_Double = Measurement.Current;
                Power__Value  .Value_Double = Measurement.Power;

                // Read_Voltage sets the combo under the raised counter, so this refresh does not
                // trigger the combo handler.
                if (!this.Is_Design_Time())
                    await Read_Voltage();
                
                return Measurement;
            }
            catch (Exception exc)
            {
                MessageWindow.Do_Show_Ex_Messages_Dialog(exc, "Could not update measurement", "");

                Voltage__Value.Value_Double = null;
                Current__Value.Value_Double = null;
                Power__Value  .Value_Double = null;
            }

            // Reached only after a failure, with all three readouts cleared.
            return null;
        }

        #endregion Public interface

        #region Private eventing

        private async void Button_Read_Click(object sender, EventArgs e)        // Formerly update_measurement_button_click
        {
            await Update_Measurement(
                Do_Settle_Time:false);
        }

        /// <summary>
        /// The level is written before the enable, with the enable taken from the checkbox as it
        /// stands, and then the regulator is re-measured.
        /// </summary>
        private async void Combo_Voltage_SelectedItemChanged(object sender, EventArgs e)
        {
            if (this.Is_Design_Time())
                return;
            if (Inhibit_Eventing > 0)
                return;
            if (!Voltage.HasValue)
                return;

            Inhibit_Eventing++;
            try
            {
                Si533x.CEVB.Set_Voltage_Regulator_Level(Regulator_ID, Voltage.Value, false);
                Si533x.CEVB.Set_Voltage_Regulator_Enable(Regulator_ID, Enable_Checkbox.IsChecked);

                RegulatorMeasurement Y = await Update_Measurement(false);
            }
            catch(Exception exc)
            {
                Show_Error_Message(exc, "Could not set new voltage");
                // Resetting the selection happens while the counter is still raised, so it does
                // not cause another write.
                Voltage_Combo.Selection = 0;
            }

            Inhibit_Eventing--;
        }

        #endregion

        #region Private functions
        #region Event Handlers

        /// <summary>
        /// Writes the new enable state, then polls the measurement while the output settles.
        /// </summary>
        private async void Slider_CheckChanged(object sender, EventArgs e)
        {
            if (Inhibit_Eventing > 0)
                return;

            Inhibit_Eventing++;
            try
            {
                var Regulator = Regulator_ID;
                bool Is_Enabled = Enable_Checkbox.IsChecked;
                // The id and checkbox state are captured first because the lambda runs on a
                // thread-pool thread, which also keeps the UI responsive during the write.
                await Task.Run(() => Si533x.CEVB.Set_Voltage_Regulator_Enable(Regulator, Is_Enabled));

                // Poll the measurement until the regulator output has settled
                int Settle_Time = ((LegacyEVB)Si533x.CEVB).Regulator_Settle_Time(Is_Enabled);
                DateTime Settle_Deadline = DateTime.Now.Add(TimeSpan.FromMilliseconds(Settle_Time));
                // For example, a settle time of 500 ms gives ten 50 ms waits. The loop stops early
                // on a failed measurement, once the deadline passes, or when disabling and the
                // voltage has dropped below 1 mV.
                for (int Attempt = 0; Attempt < 10; Attempt++)
                {
                    await Task.Delay(Settle_Time / 10);
                    RegulatorMeasurement Measurement = await Update_Measurement(false);
                    if (Measurement == null || DateTime.Now >= Settle_Deadline || !Is_Enabled && Measurement.Voltage_Reg < 0.001)
                        break;
                }
            }
            catch (Exception exc)
            {
                Show_Error_Message(exc, "Could not change the regulator enable");
                // Flips the checkbox back while the counter is raised, so the undo does not
                // trigger another write.
                Enable_Checkbox.IsChecked = !Enable_Checkbox.IsChecked;
            }

            Inhibit_Eventing--;
        }

        #endregion
        #region Event Handling - Private helper functions

        private void Wire_Events(Si533xAPI Si533x)
        {
            Si533x.CEVB.RegulatorEnableChanged += EVB_RegulatorEnableChanged;
            Si533x.CEVB.RegulatorLevelChanged  += EVB_RegulatorLevelChanged;
        }

        private void Unwire_Events(Si533xAPI Si533x)
        {
            Si533x.CEVB.RegulatorEnableChanged -= EVB_RegulatorEnableChanged;
            Si533x.CEVB.RegulatorLevelChanged  -= EVB_RegulatorLevelChanged;
        }

        private void EVB_RegulatorLevelChanged(object sender, RegulatorLevelChangedEventArgs<Si533x.IO.Si533xCEVB.RegulatorID, Si533x.IO.Si533xCEVB.VoltageType> e)
        {
            // The work is marshalled onto the UI thread before the controls are touched. Events
            // for other regulators are ignored, and the combo is set under the counter so the
            // change does not echo back to the board.
            UIUtils.Run_On_UI_Thread_Async(() => {
                if (this.Is_Design_Time())
                    return;

                if (e.Regulator_ID != this.Regulator_ID)
                    return;
                Inhibit_Eventing++;
                Voltage_Combo.Selection = e.Voltage_ID.Value;
                Inhibit_Eventing--;
            });
        }

        private void EVB_RegulatorEnableChanged(object sender, RegulatorEnableChangedEventArgs<Si533x.IO.Si533xCEVB.RegulatorID> e)
        {
            // Same pattern as the level handler, applied to the enable checkbox.
            UIUtils.Run_On_UI_Thread_Async(() => {
                if (this.Is_Design_Time())
                    return;

                if (e.Regulator_ID != this.Regulator_ID)
                    return;
                Inhibit_Eventing++;
                Enable_Checkbox.IsChecked = e.Is_Enabled;
                Inhibit_Eventing--;
            });
        }
        #endregion
        #region Private helpers
        private void Fill_Voltage_Combo()
        {
            Inhibit_Eventing++;
            Voltage_Combo.Clear_Items();
            // The second argument is true for every regulator except AUXOUT.
            Voltage_Combo.Fill_Items(Si533x.CEVB, Regulator_ID != Si533xCEVB.RegulatorID.AUXOUT);
            Inhibit_Eventing--;
        }

        private void Update_UI()
        {
            // Each occurrence of "AUXOUT" in the enum name gets a following space, which separates
            // it from any suffix in the label.
            Regulator_Name.Text         = Regulator_ID.ToString().Replace("AUXOUT","AUXOUT ");
        }

        /// <summary>
        /// Contains no await, so the board read runs synchronously on the caller's thread; the
        /// counter guards the combo update.
        /// </summary>
        private async Task Read_Voltage()
        {
            var Regulator = Regulator_ID;
            Inhibit_Eventing++;
            try
            {
                Voltage_Combo.Selection = Si533x.CEVB.Read_Voltage(Regulator);
            }
            finally
            {
                Inhibit_Eventing--;
            }
        }

        protected void Regulator_ID_Changed(DependencyPropertyChangedEventArgs e)
        {
            Update_UI();
        }

        #endregion
        #endregion
    }
}
