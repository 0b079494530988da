/*
 * Provides a WPF panel that shows one control per voltage regulator of an evaluation board, plus a
 * combo box for choosing a voltage level. Bind must run before any button or combo handler,
 * because it fills Regulators, the list every handler walks. It keeps only the regulator controls
 * that are allowed, hides the rest and binds those kept. The handlers then read every regulator
 * and total the power, set one voltage level on all of them, switch them on or off in the board's
 * order, or write the current levels to non-volatile memory.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Threading;

using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device;


using Com.ValmeRix.Timing.Device.WPF;
namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB
{
   /// <summary>
   /// Interaction logic for CommonEEVB1RegulatorsControl.xaml
   /// </summary>
   public partial class CommonEEVB1RegulatorsControl : CommonEEVB1UserControl, IRegulatorsControl
   {
      /// <summary>
      /// Null until Bind runs; after that, holds the regulator controls that are shown and bound.
      /// </summary>
      private IEnumerable<CommonEEVB1RegulatorControl>            Regulators;

      public CommonEEVB1RegulatorsControl()
      {
         InitializeComponent();
      }


      /// <summary>
      /// Chains to the parameterless constructor so the XAML children exist before Bind searches
      /// for them.
      /// </summary>
      public CommonEEVB1RegulatorsControl( IEEVBGUIHelper helper , ICommonEEVBAPI1 api ) : this()
      {
         Bind( helper , api );
      }


      public  void  Bind( IEEVBGUIHelper helper , ICommonEEVBAPI1 api )
      {
         // Runs first so that this.API and EVB are set before the board revision and the voltage
         // table are read below.
         base.Bind( api );

         Write_Log_Begin_Subentry( "Binding UI" );
         var children               = UIUtils.Find_Logical_Children<CommonEEVB1RegulatorControl>( this );
         // ToList fixes the helper's choice at this point, so the later revision filter is the
         // only part that is evaluated again.
         Regulators                 = children.Where( reg => helper.Show_Regulator( reg.Regulator_ID ) ).ToList();
         // Starting with board revision 3, the REG_3_3 and REG_1_8 regulators are dropped from the
         // list, so they are hidden below and never bound, read or switched. This filter runs
         // lazily, so each pass over Regulators re-runs it.
         if ( this.API.EEVB.Board_Revision >= 3 )
         {
            // Can't control the 3.3 or 1.8 regulators, always on
            Regulators                 = Regulators.Where( reg => reg.Regulator_ID != CommonEEVB1.RegulatorID.REG_3_3 && reg.Regulator_ID != CommonEEVB1.RegulatorID.REG_1_8 );
         }
         // Walks every found child, not just the kept ones, so each control dropped by either
         // filter is collapsed and never bound.
         foreach ( var reg in children )
         {
            if ( !Regulators.Contains( reg ) ) reg.Visibility = Visibility.Collapsed;
         }
         foreach ( var reg in Regulators ) reg.Bind( api );

         Combo_EVB_Voltages.Bind( EVB );
         // The helper's note is shown only on boards before revision 3.
         TB_Note.Text               = this.API.EEVB.Board_Revision >= 3 ? "" : helper.Regulator_Note;
      }


      /// <summary>
      /// Gives every progress overlay on this panel the standard overlay options.
      /// </summary>
      public override IndeterminateProgressOverlay Create_Progress()
      {
         var   pi_Progress    = base.Create_Progress();
         pi_Progress.Overlay_Options = OverlayAdorner.Option.Standard;
         return pi_Progress;
      }


      private async void  Button_Read_All_Click( object sender , RoutedEventArgs e )
      {
         // Both buttons stay disabled while the reads run, and the finally block turns them back
         // on even if a read throws.
         Button_Read_All.IsEnabled  = false;
         Button_Set_Digipot_NVM.IsEnabled = false;

         try
         {
            double      sum            = 0;
            foreach ( var reg in Regulators )
            {
               await reg.Read();
               // A regulator adds to the total only if both its current and its voltage were read;
               // for example, 150 mA at 1.8 V adds 270.
               if ( reg.Measured_mA.Value_Double.HasValue && reg.Voltage.Value_Double.HasValue ) 
               {
                  sum      += reg.Measured_mA.Value_Double.Value * reg.Voltage.Value_Double.Value;
               }
            }
            NBL_Power.Value_Double     = sum;
         }
         finally
         {
            Button_Read_All.IsEnabled  = true;
            Button_Set_Digipot_NVM.IsEnabled = true;
         }
      }


      private void  Button_All_On_Click( object sender , RoutedEventArgs e )
      {
         Turn_All_On_Off( true );
      }


      private void  Button_All_Off_Click( object sender , RoutedEventArgs e )
      {
         Turn_All_On_Off( false );
      }


      private async void  Combo_All_Voltages_SelectedItemChanged( object sender , EventArgs e )
      {
         // The "Not In Sync" entry has no info, so choosing it changes nothing.
         if ( Combo_EVB_Voltages.Selection_Info == null ) return;

         using ( var   pi_Progress    = Create_Progress() )
         {
            var   regVoltage     = Combo_EVB_Voltages.Selection_Info;
            pi_Progress.Message1       = $"Setting All Regulators To {regVoltage.Voltage} Volts";
            pi_Progress.Show_Cancel    = true;
            pi_Progress.Show();

            foreach ( var ctl in Regulators )
            {
               var   id    = ctl.Regulator_ID;
               pi_Progress.Message2    = id.ToString();
               // Sets the level without turning the regulator on or verifying it. If cancel is
               // requested, the loop stops after the current regulator, and the rest keep their
               // old level.
               await AsyncUtils.Run_With_Catch( "Regulator Set Voltage" , () => EVB.Set_Voltage_Regulator_Level( id , regVoltage.ID , do_turn_on:false , verify:false ) );
               if ( pi_Progress.Is_Cancel_Requested ) return;
            }

            // Blocks for the board's settle time, using the same argument as turning on, so the
            // readback below shows the new levels.
            System.Threading.Thread.Sleep( EVB.Regulator_Settle_Time( true ) );

            pi_Progress.Message1 = "Reading Levels And Enables";
            foreach ( var ctl in Regulators )
            {
               var   id    = ctl.Regulator_ID;
               pi_Progress.Message2 = id.ToString();
               await ctl.Read();
               if ( pi_Progress.Is_Cancel_Requested ) return;
            }
         }
      }


      private async void  Button_Set_Digipot_NVM_Click( object sender , RoutedEventArgs e )
      {
         using ( var   pi_Progress    = Create_Progress() )
         {
            pi_Progress.Message1       = "Writing current levels to non-volatile memory";
            pi_Progress.Show_Message2  = false;
            pi_Progress.Show();

            // The exception returned here is not used.
            var   ex             = await WindowAsyncUtils.Run_With_Catch( "Regulator write to flash" , "Something went wrong while writing regulator levels to non-volatile memory" , Write_To_Flash );
         }
      }


      private void Write_To_Flash()
      {
         EVB.Write_Regulator_Levels_And_Enables_To_Non_Volatile_Memory();
      }


      /// <summary>
      /// The sequence comes from the board's power-on or power-off order, not from Regulators. Both
      /// buttons leave do_both_sequences false, so the overlay is not shown and the readback is
      /// skipped.
      /// </summary>
      private async void Turn_All_On_Off( bool on_or_off , bool do_both_sequences = false )
      {
         using ( var   pi_Progress    = Create_Progress() )
         {
            string                                    upDown   = on_or_off ? "on" : "off";
            pi_Progress.Message1 = $"Turning {upDown} regulators";
            pi_Progress.Show_Cancel = true;
            if ( do_both_sequences ) pi_Progress.Show();
            var                                       sequence = on_or_off ? EVB.Regulator_Power_On_Order : EVB.Regulator_Power_Off_Order;
            foreach ( var id in sequence )
            {
               pi_Progress.Message2    = id.ToString();
               // Each enable is set without verification, and cancel is checked only after each
               // step.
               var   ex                = await AsyncUtils.Run_With_Catch( "Regulator Set Enable" , () => EVB.Set_Voltage_Regulator_Enable( id , on_or_off , verify:false ) );
               if ( pi_Progress.Is_Cancel_Requested ) return;
            }
            if ( do_both_sequences ) 
            {
               // Waits for the settle time that matches the direction, then reads each regulator
               // in the same order.
               System.Threading.Thread.Sleep( EVB.Regulator_Settle_Time( on_or_off ) );
               pi_Progress.Message1 = "Reading Levels And Enables";
               foreach ( var id in sequence )
               {
                  var   ctl   = Regulators.FirstOrDefault( reg => { return reg.Regulator_ID == id; } );
                  pi_Progress.Message2 = id.ToString();
                  await ctl.Read();
                  if ( pi_Progress.Is_Cancel_Requested ) return;
               }
            }
         }
      }
   }



   public class CommonEEVB1RegulatorVoltageLevelEnumComboEdit : EnumComboEditControl<CommonEEVB1.RegulatorVoltageID?>
   {
      private ICommonEEVB1          EVB;


      public CommonEEVB1RegulatorVoltageLevelEnumComboEdit()
      {
         this.Loaded    += Handle_Loaded;
      }


      /// <summary>
      /// Hides the base Selection so that the "Not In Sync" entry reads as null.
      /// </summary>
      public new CommonEEVB1.RegulatorVoltageID? Selection
      {
         get => base.Selection.Is_None ? null : base.Selection.Item;
         set => Select( value );
      }

      public bool Is_None_Selected => base.Selection.Is_None;


      /// <summary>
      /// Looks up the chosen level in the board's voltage table, or returns null when nothing real
      /// is chosen.
      /// </summary>
      public CommonEEVB1.RegulatorVoltageInfo Selection_Info => !Selection.HasValue ? null : EVB.Tables.Regulator_Voltages[ Selection.Value ];


      public  void  Bind( ICommonEEVB1 eevb )
      {
         EVB            = eevb;
         // The none entry is added before the table entries, so it comes first in the list.
         Add_None( default( CommonEEVB1.RegulatorVoltageID? ) , "Not In Sync" );
         foreach ( var rv in eevb.Tables.Regulator_Voltages.Values ) 
         {
            Add( rv.ID , rv.Description );
         }
         // Called once every entry has been added.
         Finished_Adding();
      }


      #region private functions --------------------------------------------------------------------------------------------------------------------------

      private void  Handle_Loaded( object sender , RoutedEventArgs e )
      {
         // Gives the designer one sample entry; at run time the list comes only from Bind.
         if ( this.Is_Design_Time() )
         {
            Add( CommonEEVB1.RegulatorVoltageID.V3P30 , "3.3 V" );
         }
      }
      #endregion private functions
   }
}
