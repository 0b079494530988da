/*
 * Page reached after a successful firmware update. Show disables Previous and Cancel, so the user
 * can only go forward, and Next jumps to the Written page.
 */
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.Si512x.Data;

using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.Device.Si512x.IO;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.Device.Si512x.Misc;
using Com.ValmeRix.Timing.Device.IO;

namespace A {
   public partial class Write_Page :
      Board_New_Page {
      public Write_Page( ) :
         base( ) {

         InitializeComponent( );
      }

      public override void Show( WizardShowPageMode mode ) {
         base.Show( mode );

         this.Wizard.Set_Header( "", null );
         this.Wizard[ WizardButtonID.Previous ] = WizardButtonState.Disabled;
         this.Wizard[ WizardButtonID.Cancel ] = WizardButtonState.Disabled;
      }

      protected override bool On_Transition( WizardTransitionType transition_type ) {
         bool result = base.On_Transition( transition_type );

         if( transition_type == WizardTransitionType.Next ) {
            // For Next, true replaces whatever the base transition returned. Other transition
            // types keep the base value.
            this.Wizard.Goto( Board_New_Wizard.PageID.Written ); // Written
            result = true;
         }

         return result;
      }

      private bool Enable_Output() {
         try {
            this.Wizard_Engine.API.CEVB.Pre_DUT_Write( Design, false );

            this.Wizard_Engine.API.CEVB.Enable_514( );

            this.Wizard_Engine.API.CEVB.Post_DUT_Write( Design );
         }
         catch( Com.ValmeRix.Timing.Device.IO.MCUCommandException e ) {
            if( e.Error_Code == 250 ) {
               this.Wizard_Engine.API.CEVB.Disable_I2C_Mode( );
               return true;
            }
         }

         return false;
      }

   }
}
