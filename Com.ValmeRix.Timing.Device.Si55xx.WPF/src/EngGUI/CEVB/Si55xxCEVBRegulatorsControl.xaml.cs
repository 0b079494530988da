/*
 * A WPF panel for the regulators of an evaluation board: binding gathers the regulator combo
 * editors among its logical children and shows only those present in the board's tables, apart
 * from VDDXO. The All On, All Off and all-voltages controls walk the board's VDDO regulator list.
 * Each editable regulator is changed by a call run as a separate task, then the panel waits the
 * board's settle time and reads each changed regulator back through its combo, with a cancellable
 * progress overlay throughout. While loaded, the panel listens for regulator measurements and
 * shows the summed current and power.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows;
using DevExpress.Xpf.Editors.Validation;
using DevExpress.Xpf.Editors;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.EngGUI.CEVB.Internal;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.EngGUI.CEVB
   {
   /// <summary>
   /// Interaction logic for Si55xxCEVBRegulatorsControl.xaml
   /// </summary>
   public partial class Si55xxCEVBRegulatorsControl : Si55xxCEVBUserControl , IRegulatorsControl , IDesignWritten
      {
      //=========================================================
      IEnumerable<Si55xxCEVBRegulatorComboEdit> Regulator_Combos;
      /// <summary>
      /// Holds the most recent design handed to Design_Written.
      /// </summary>
      Si55xxDesign Last_Design;

      //=========================================================
      // CONSTRUCTORS
      //=========================================================
      public Si55xxCEVBRegulatorsControl() : base()
         {
         // Builds the XAML tree, so the named children used by Bind exist; this constructor alone
         // leaves the control unbound.
         this.InitializeComponent();
         }

      public Si55xxCEVBRegulatorsControl(ICommonEEVBAPI1 api) : this()
         {
         // Binds right after construction, so this overload yields a ready control.
         this.Bind(api);
         }

      public override void Bind(ICommonEEVBAPI1 api)
         {
         // Runs before the steps below, which read this.EVB and its tables.
         base.Bind(api);

         //==============================================
         UIUtils.Run_Load_Unload(this,Load,Unload);

         //==============================================
         // Find regulators within Combos
         this.Regulator_Combos = UIUtils.Find_Logical_Children<Si55xxCEVBRegulatorComboEdit>(this);
         // Bind must run before Read_All, Set or the all-voltages handler, since they enumerate
         // Regulator_Combos.
         foreach(Si55xxCEVBRegulatorComboEdit combo in this.Regulator_Combos)
            {
            Si55xxCEVBRegulatorComboEdit compact_combo = combo;

            // A combo is shown only when the board's table has its regulator and it is not VDDXO;
            // a combo for VDDXO stays hidden even if the table lists it.
            compact_combo.SetVisible(
               (this.EVB.Tables.Has_Regulator(combo.Regulator_ID))
               && (combo.Regulator_ID != Si55xxCEVB.RegulatorID.VDDXO)
               );
            }

         //==============================================
         this.Bind_Children(this,this.EVB);
         // The all-voltages combo gets its own bind call, separate from Bind_Children.
         this.Combo_All_Voltages.Bind(this.EVB);

         //==============================================
         this.Update();
         }

      /// <summary>
      /// From IDesignWritten
      /// </summary>
      public void Design_Written(ISingleDeviceDesignWithPlan design)
         {
         // The cast throws InvalidCastException for any design that is not an Si55xxDesign.
         this.Last_Design = (Si55xxDesign)design;
         }

      /// <summary>
      /// Reads the visible combos one after another, each awaited before the next, so hardware
      /// reads never overlap; hidden combos are skipped.
      /// </summary>
      public async Task Read_All()
         {
         foreach(Si55xxCEVBRegulatorComboEdit combo in this.Regulator_Combos)
            {
            if(combo.Visibility == Visibility.Visible)
               {
               await combo.Read_From_Hardware(false);
               }
            }
         }

      //****************************************************************************************
      void TimingAPI_LockedFeatureEnableChanged(object sender,LockedFeatures.EnableChangedEventArgs e)
         {
         // A change in locked features only reruns Update.
         this.Update();
         }

      //****************************************************************************************
      void EVB_MeasuredRegulator(object sender,MeasuredRegulatorEventArgs<Si55xxCEVB.RegulatorID> e)
         {
         // The measurement event may come from a non-UI thread, so the label refresh is posted to
         // the UI thread.
         UIUtils.Run_On_UI_Thread_Async(new Action( Update_Totals ));
         }

      //****************************************************************************************
      async void Button_Read_All_Click(object sender,RoutedEventArgs e)
         {
         // An async void handler, so an exception from Read_All reaches the UI dispatcher instead
         // of a caller.
         await this.Read_All();
         }
      //****************************************************************************************
      void Button_All_On_Click(object sender,RoutedEventArgs e)
         {
         this.Set(true);
         }
      //****************************************************************************************
      void Button_All_Off_Click(object sender,RoutedEventArgs e)
         {
         this.Set(false);
         }

      //****************************************************************************************
      async void Combo_All_Voltages_SelectedItemChanged(object sender,EventArgs e)
         {
         // A cleared selection does nothing.
         if(this.Combo_All_Voltages.Selection_Info != null)
            {
            //--------------------------------------------
            // get selection
            Si55xxCEVB.RegulatorVoltageInfo selection = this.Combo_All_Voltages.Selection_Info;

            //--------------------------------------------
            // Start Progress
            using(IndeterminateProgressOverlay progress = this.Create_Progress())
               {
               // The overlay is disposed when the using block ends, on every path, including the
               // early return on cancel.
               progress.Message1 = "Setting all Vdd and Vddo to "+selection.Voltage+" Volts ...";
               progress.Show_Cancel = true;
               progress.Show();

               //--------------------------------------------
               List<Si55xxCEVB.RegulatorID> successful_regulators = new List<Si55xxCEVB.RegulatorID>();

               // Regulators whose table entry forbids voltage edits are skipped; each other one is
               // recorded before its set call, so the read-back list covers every attempted
               // regulator. The exception from Run_Catching is held in result but not checked
               // here.
               foreach(Si55xxCEVB.RegulatorID regulator in this.EVB.VDDO_Regulators)
                  {
                  //------------------------------
                  if(((Si55xxCEVB.RegulatorInfoBase)this.EVB.Tables.Regulators[regulator]).Allow_Edit(RegulatorEditType.Voltage) == true)
                     {
                     successful_regulators.Add(regulator);

                     // Indicate next cell
                     progress.Message2 =  regulator.ToString();

                     // Create locally scoped variables for lambda expression
                     Si55xxCEVB.RegulatorID compact_regulator = regulator;
                     // Per-iteration copies for the lambda passed to Run_Catching.
                     Si55xxCEVB.RegulatorVoltageInfo compact_voltage =  selection;

                     //----------------------------------------
                     // Set Device
                     Exception result = await Run_Catching(() => this.EVB.Set_Voltage_Regulator_Level(compact_regulator,compact_voltage.ID,false,false));

                     //----------------------------------------
                     if(progress.Is_Cancel_Requested == true)
                        {
                        // Cancelling during the set loop skips the settle wait and the whole
                        // read-back, so combos keep showing their older readings.
                        return;
                        }
                     }
                  }//for

               //--------------------------------------------
               progress.Message1 = "Settling ...";
               progress.Message2 = "";
               // Waits the board's settle time for the enabled case before any read-back, so
               // readings are taken after the change has had that time to settle.
               await Task.Delay(this.EVB.Regulator_Settle_Time(true));

               //--------------------------------------------
               progress.Message1 = "Read back from Hardware ...";

               // Each regulator is matched to its combo with Single, which throws if no combo or
               // more than one combo carries that Regulator_ID.
               foreach(Si55xxCEVB.RegulatorID regulator in successful_regulators)
                  {
                  //Find combo with Regulator_ID
                  Si55xxCEVBRegulatorComboEdit combo = Regulator_Combos.Where((item) => item.Regulator_ID == regulator).Single();

                  // The name shown during read-back comes from the combo's regulator info, while
                  // the set loop showed the regulator ID's ToString.
                  progress.Message2 =  ((Si55xxCEVB.RegulatorInfoBase)combo.Regulator).Name;

                  // Reads one regulator at a time, awaiting each before the next.
                  RegulatorMeasurement result = await combo.Read_From_Hardware(false);

                  if(progress.Is_Cancel_Requested == true)
                     {// break the loop
                     // Cancelling here just stops further reads; those already done stay shown.
                     break;
                     }
                  }
               }
            }
         }//Combo_All_Voltages_SelectedItemChanged

      //****************************************************************************************
      async void Button_Compare_Est_Power_To_Actual_Click(object sender,RoutedEventArgs e)
         {
         // Hands the comparison to the board GUI object, passing this panel.
         await this.EVB_GUI.Compare_Estimated_To_Actual_Power(this);
         }
      #region Privates

      //****************************************************************************************
      async void Set(bool enabled)
         {
         //--------------------------------------------
         // Start Progress
         using(IndeterminateProgressOverlay progress = this.Create_Progress())
            {
            //--------------------------------------------
            String message = (enabled == true) ? "Enabling":"Disabling";

            // Set follows the same set, settle and read-back flow as the all-voltages handler, but
            // filters on the Enable edit right and takes the shown name from Regulator_Name. As an
            // async void method, callers cannot await it and its exceptions go to the dispatcher.
            progress.Message1 = message +   " all Vdd and Vddo voltage regulators ...";
            progress.Show_Cancel = true;
            progress.Show();

            //--------------------------------------------
            List<Si55xxCEVB.RegulatorID> successful_regulators = new List<Si55xxCEVB.RegulatorID>();

            foreach(Si55xxCEVB.RegulatorID regulator in this.EVB.VDDO_Regulators)
               {
               if(((Si55xxCEVB.RegulatorInfoBase)EVB.Tables.Regulators[regulator]).Allow_Edit(RegulatorEditType.Enable) == true)
                  {
                  successful_regulators.Add(regulator);

                  // Indicate next cell
                  progress.Message2 =  this.EVB.Regulator_Name(regulator);

                  // Create locally scoped variables for lambda expression
                  Si55xxCEVB.RegulatorID compact_regulator = regulator;

                  //----------------------------------------
                  // Set Device
                  Exception result = await Run_Catching(() => this.EVB.Set_Voltage_Regulator_Enable(compact_regulator,enabled,false));

                  //----------------------------------------
                  if(progress.Is_Cancel_Requested == true)
                     {
                     // Cancelling mid-loop skips the settle wait and read-back, as in the voltage
                     // handler.
                     return;
                     }
                  }
               }

            //--------------------------------------------
            progress.Message1 = "Settling ...";
            progress.Message2 = "";
            // The settle time depends on the direction, e.g. Set(false) asks
            // Regulator_Settle_Time(false).
            await Task.Delay(this.EVB.Regulator_Settle_Time(enabled));
            progress.Message1 = "Read back from Hardware ...";

            foreach(Si55xxCEVB.RegulatorID regulator in successful_regulators)
               {
               //Find combo with Regulator_ID
               Si55xxCEVBRegulatorComboEdit combo = Regulator_Combos.Where((item) => item.Regulator_ID == regulator).Single();

               progress.Message2 =  ((Si55xxCEVB.RegulatorInfoBase)combo.Regulator).Name;

               RegulatorMeasurement result = await combo.Read_From_Hardware(false);

               if(progress.Is_Cancel_Requested == true)
                  {// break the loop
                  break;
                  }
               }
            }
         }

      //*********************************************************
      static Task<Exception> Run_Catching(Action action)
         {
         // Runs the action as a new task and returns any exception as the task result instead of
         // faulting the task, so awaiting it never throws from the action; null means the action
         // finished.
         return Task.Factory.StartNew<Exception>(() =>
            {
            try
               {
               action();
               return null;
               }
            catch(Exception ex)
               {
               return ex;
               }
            });
         }

      //*********************************************************
      public override IndeterminateProgressOverlay Create_Progress()
         {
         // Same overlay as the base class, with bold overlay text added.
         IndeterminateProgressOverlay progress = base.Create_Progress();
         progress.Overlay_Options = OverlayAdorner.Option.Bold;
         return progress;

         }

      //*********************************************************
      IEnumerable<Si55xxCEVBRegulatorComboEdit> Visible_Regulator_Combos()
         {
         // Where is deferred, so visibility is checked again each time the result is enumerated.
         return this.Regulator_Combos.Where((item) => item.Visibility == Visibility.Visible);
         }
      #endregion

      #region Dynamic Enable

      void Load()
         {
         // Load and Unload are paired through Run_Load_Unload in Bind, so each subscription here
         // is removed when the control unloads.
         LockedFeatures.LockedFeatureEnableChanged += this.TimingAPI_LockedFeatureEnableChanged;
         this.EVB.MeasuredRegulator += this.EVB_MeasuredRegulator;
         }

      void Unload()
         {
         //==============================================
         LockedFeatures.LockedFeatureEnableChanged -= this.TimingAPI_LockedFeatureEnableChanged;
         // Removes the same handlers Load added, so no measurement or lock events reach this panel
         // after it unloads.
         this.EVB.MeasuredRegulator -= this.EVB_MeasuredRegulator;
         }

      private void Update()
         {
         // Update only hides the compare button; no path shown here makes it visible.
         this.Button_Compare_Est_Power_To_Actual.SetVisible(false);
         }

      private void Update_Totals()
         {
         // Totals are computed from the board's last stored measurements, not from the event
         // arguments, so every measurement event refreshes both labels from the full set.
         var total = this.EVB.Last_Regulator_Measurements.Total();

         // The current total goes to the Ivdd label and the power total to the Pvdd label.
         this.Ivdd_Total_Measurement_Label.Value_Double = total.Current;
         this.Pvdd_Total_Measurement_Label.Value_Double = total.Power;
         }
      #endregion
      }//CLASS
   }//NAMESPACE
