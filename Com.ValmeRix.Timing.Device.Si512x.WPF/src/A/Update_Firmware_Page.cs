/*
 * Pressing Next runs Update_Firmware, which writes the design to the board, and the outcome picks
 * the next page. Success goes to Write. An MCUCommandException with error code 250 opens a Yes/No
 * dialog: Yes retries and No abandons the wizard. Any other MCUCommandException, and any other
 * exception, leads to Failed with the same title but a different description.
 */
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.Si512x.Data;
using Com.ValmeRix.Timing.Device.Si512x.Misc;
using Com.ValmeRix.Timing.Device.Si512x.IO;
using Com.ValmeRix.Timing.Device.IO;

using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Misc;

using Com.ValmeRix.Timing.Device;

namespace A {
   public partial class Update_Firmware_Page :
      Board_New_Page {
      public Update_Firmware_Page( ) :
         base( ) {
         InitializeComponent( );
      }
      public override void Show( WizardShowPageMode mode ) {
         base.Show( mode );

         this.Wizard.Set_Header( "", null );
         this.Wizard[ WizardButtonID.Next ] = WizardButtonState.Disabled;
         this.Wizard[ WizardButtonID.Previous ] = WizardButtonState.Disabled;
      }

      protected override bool On_Transition( WizardTransitionType transition_type ) {
         bool result = base.On_Transition( transition_type );

         if( transition_type == WizardTransitionType.Next ) {
            try {
               Update_Firmware( );
            }
            catch( Com.ValmeRix.Timing.Device.IO.MCUCommandException e ) {
               if( e.Error_Code == 250 ) {
                  var dlg = new MessageWindow {
                     Header = XUZ.ZZ(11175),
                     Markup_Mode = Com.ValmeRix.Timing.WPF.Controls.DynamicFlowDocument.ContentMode.HTML,
                     Markup = XUZ.ZZ(11246),
                     Buttons = MessageWindow.MessageButtons.YesNo
                  };
                  var dr = dlg.Show_Dialog( );

                  if( dlg.Result == MessageWindow.ResultID.Yes ) {
                     // Re-entering On_Transition repeats the base call and the whole update, so
                     // the update runs again each time the user answers Yes.
                     return On_Transition( transition_type );
                  }
                  else {
                     // Returns true after Abort, so this path never calls Goto.
                     this.Wizard_Engine.Abort();
                     return true;
                  }
               }
               else {
                  EPK.IZ( XUZ.ZZ(11373), e.Message );
                  Failed();

                  return true;
               }
            }
            catch( System.Exception e ) {
               EPK.IZ( XUZ.ZZ(11430), e.Message );
               this.Wizard_Engine.Error_Title = XUZ.ZZ(11467);
               this.Wizard_Engine.Error_Description = XUZ.ZZ(11546);

               this.Wizard.Goto( Board_New_Wizard.PageID.Failed ); // Failed
               return true;
            }

            // Reached only when the update completes in this call; the retry dialog paths return
            // before this point.
            this.Wizard.Goto( Board_New_Wizard.PageID.Write ); // Write
            result = true;
         }

         return result;
      }

      /// <summary>
      /// Sets the text Failed_Page reads in its Show, which is why it comes before Goto.
      /// </summary>
      void Failed() {
         this.Wizard_Engine.Error_Title = XUZ.ZZ(11467);
         this.Wizard_Engine.Error_Description = XUZ.ZZ(11718);

         this.Wizard.Goto( Board_New_Wizard.PageID.Failed ); // Failed
      }

      /// <summary>
      /// Runs in order: Pre_DUT_Write, Disable_514, then set the 514 frequency from the looked-up
      /// design input and its calibration to 1. Next the design is written to the device with no
      /// validation, then Enable_514 and Post_DUT_Write run. A throw at any step skips all later
      /// steps.
      /// </summary>
      private void Update_Firmware( ) {
         this.Wizard_Engine.API.CEVB.Pre_DUT_Write( Design, true );
         this.Wizard_Engine.API.CEVB.Disable_514( );
         this.Wizard_Engine.API.CEVB.Set_514_Frequency( Design.Config.Inputs[ XUZ.ZZ(43) ].Frequency );
         this.Wizard_Engine.API.CEVB.Set_514_Calibration( 1 );

         Design.Write( this.Wizard_Engine.API, Com.ValmeRix.Timing.Device.IO.DUTWriteValidationMode.None, Com.ValmeRix.Timing.Device.IO.DeviceTarget.Device );

         this.Wizard_Engine.API.CEVB.Enable_514( );
         this.Wizard_Engine.API.CEVB.Post_DUT_Write( Design );
      }

   }
}
