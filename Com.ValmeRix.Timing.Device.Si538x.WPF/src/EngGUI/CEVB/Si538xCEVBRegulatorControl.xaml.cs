using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.IO;
using static Com.ValmeRix.Timing.Device.Si538x.IO.Si538xCEVB;
using Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.CEVB.Internal;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.WPF.Windows;

#if PEDANTIC
#pragma warning disable 1591
#endif

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.CEVB
{
   /// <summary>
   /// Control for a regulator.
   /// </summary>
   internal partial class Si538xCEVBRegulatorControl : Si538xCEVBUserControl
   {
      private Int32 Binding;
      private Object Lock = new Object();

      public Si538xCEVBRegulatorControl()
      {
         InitializeComponent();
      }

      public static DependencyProperty Regulator_ID_Property = DependencyProperty.Register(
         "Regulator_ID", typeof(RegulatorID), typeof(Si538xCEVBRegulatorControl),
         new FrameworkPropertyMetadata(RegulatorID.Isolator_Analog, FrameworkPropertyMetadataOptions.AffectsRender,
            (d, e) => ((Si538xCEVBRegulatorControl)d).OnRegulator_ID_Changed(e)));

      protected void OnRegulator_ID_Changed(DependencyPropertyChangedEventArgs e)
      {
         UI_Update_Regulator();
      }

      [System.ComponentModel.Description("Which regulator this is for.")]
      [System.ComponentModel.Category("ValmeRix")]
      public RegulatorID Regulator_ID
      {
         get { return (RegulatorID)GetValue(Regulator_ID_Property); }
         set { SetValue(Regulator_ID_Property, value); }
      }

      public RegulatorInfo Regulator => EVB.Tables.Regulators[Regulator_ID];

      public RegulatorVoltageID? Voltage => Combo_Voltage.Selection;


      public override async void Bind(IEVB evb)
      {
         base.Bind(evb);
         ++Binding;

         UIUtils.Run_Load_Unload(this, () =>
         {
            EVB.RegulatorEnableChanged += EVB_RegulatorEnableChanged;
            EVB.RegulatorLevelChanged += EVB_RegulatorLevelChanged;
         }, () =>
         {
            EVB.RegulatorEnableChanged -= EVB_RegulatorEnableChanged;
            EVB.RegulatorLevelChanged -= EVB_RegulatorLevelChanged;
         });

         Combo_Voltage.IsEnabled = Regulator.Allow_Edit(RegulatorEditType.Voltage);
         Slider_On_Off.IsEnabled = Regulator.Allow_Edit(RegulatorEditType.Enable);

         Combo_Voltage.Bind((Si538xCEVB)EVB);

         Boolean is_enabled = false;
         var id = Regulator_ID; // Get ID on UI thread for thread safety.
         await LoadEx.Run_With_Wait_Cursor(
            $"Read enable state for {id.ToString()}", () =>
            {
               is_enabled = EVB.Read_Voltage_Regulator_Enable(id);
            });
         Slider_On_Off.IsChecked = is_enabled;
         UI_Update_Regulator();
         await UI_Update_Regulator_Voltage();

         --Binding;
      }

      private void EVB_RegulatorLevelChanged(Object sender,
         RegulatorLevelChangedEventArgs<RegulatorID, RegulatorVoltageID> e)
      {
         UIUtils.Run_On_UI_Thread_Async(() =>
         {
            if (e.Regulator_ID != Regulator_ID) return;
            ++Binding;
            Combo_Voltage.Selection = e.Voltage_ID;
            --Binding;
         });
      }

      private void EVB_RegulatorEnableChanged(Object sender,
         RegulatorEnableChangedEventArgs<RegulatorID> e)
      {
         UIUtils.Run_On_UI_Thread_Async(() =>
         {
            if (e.Regulator_ID != Regulator_ID) return;
            ++Binding;
            Slider_On_Off.IsChecked = e.Is_Enabled;
            --Binding;
         });
      }

      private void UI_Update_Regulator()
      {
         if (EVB == null)
            Label.Text = Regulator_ID.ToString();
         else
         {
            String label = Regulator.Name;

            if (EVB.Board_ID == PartID.EV538x_SiGe_Phy_Board ||
                EVB.Board_ID == PartID.EV5388x_SiGe_Phy_Board ||
                EVB.Board_ID == PartID.EV538x_Phy_Board ||
                EVB.Board_ID == PartID.EV538x_SiGe_Mux_Board)
            {
               switch (Regulator_ID)
               {
                  case RegulatorID.Linear_Div_Analog_Vin: label = "LDO Vin (Analog)"; break;
                  case RegulatorID.Linear_Div_Dig_Vin: label = "LDO Vin (Digital)"; break;
               }
            }

            Label.Text = label;
         }
      }

      /// <summary>
      /// Reads and updates the state of the control to the actual hardware settings.
      /// </summary>
      public async Task<RegulatorMeasurement> Read_Async(Boolean update_UI, Boolean report_errors = true)
      {
         if (update_UI)
         {
            if (!Slider_On_Off.IsChecked)
            {
               Label_Voltage.Value_Double = Label_Current.Value_Double = null;
               return null;
            }
         }
         var id = Regulator_ID; // Get ID on UI thread for thread safety.

#pragma warning disable 168
         try
         {
            var meas = await Task.Run(() => EVB.Measure_Regulator(id));

            Label_Voltage.Value_Double = meas.Voltage_Reg;
            Label_Current.Value_Double = meas.Current;
            Label_Power.Value_Double = meas.Power;

            return meas;
         }
         catch (Exception ex)
         {
            if (report_errors)
               MessageWindow.Do_Show_Ex_Messages_Dialog(ex, "Error occured while reading regulator voltage, current, and power.", "");
            Label_Voltage.Value_Double = Label_Current.Value_Double = Label_Power.Value_Double = null;
            return null;
         }
      }


      /// <summary>Reads the regulator and shows it (the regulators panel's read), reporting a failure only when asked.</summary>
      public Task<RegulatorMeasurement> Update(Boolean Report_Errors) => Read_Async(true, Report_Errors);

      private async void Slider_On_Off_CheckChanged(Object sender, EventArgs e)
      {
         if (Binding > 0) return;

         ++Binding;
         try
         {
            var id = Regulator_ID;
            var enable = Slider_On_Off.IsChecked;

            await Task.Run(() => EVB.Set_Voltage_Regulator_Enable(id, enable, false));

            Int32 settle_time_ms = (Int32) EVB.Regulator_Settle_Time(enable);
            DateTime start_time = DateTime.Now, stop_after = start_time.Add(TimeSpan.FromMilliseconds(settle_time_ms));
            for (Int32 i = 0; i < 10; i++)
            {
               await Task.Delay(settle_time_ms/10);

               var meas = await Read_Async(false);
               if (DateTime.Now >= stop_after || (!enable && meas.Voltage_Reg < .001)) break;
            }
         }
         catch (Exception ex)
         {
            Show_Error_Message(ex, "Could not enable/disable regulator.");
            Slider_On_Off.IsChecked = !Slider_On_Off.IsChecked;
         }
         --Binding;
      }

      private async void Combo_Voltage_SelectedItemChanged(Object sender, EventArgs e)
      {
         if (Binding > 0 || !Voltage.HasValue) return;

         ++Binding;
         try
         {
            EVB.Set_Voltage_Regulator_Level(Regulator_ID, Voltage.Value, Slider_On_Off.IsChecked, false);

            await Read_Async(false);
         }
         catch (Exception ex)
         {
            Show_Error_Message(ex, "Could not set voltage level of regulator.");
            Combo_Voltage.Selection = null;
         }
         --Binding;
      }


      private async void Button_Read_Click(Object sender, EventArgs e)
      {
         var meas = await Read_Async(false);
      }


      private async Task UI_Update_Regulator_Voltage()
      {
         var id = Regulator_ID; // Get ID on UI thread for thread safety.

         RegulatorVoltageID? vlt = null;
         await LoadEx.Run_With_Wait_Cursor($"Read voltage setting for {id.ToString()}",
            () =>
            {
               vlt = EVB.Read_Voltage_Level(id);
            });
         Combo_Voltage.Selection = vlt;
      }
   }
}
