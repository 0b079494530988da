/*
 * Success page: Show hides Cancel, disables Finish and sets the engine's Result to true. No other
 * wizard page shown sets Result.
 */
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.Si512x.Data;

using Com.ValmeRix.Timing.Device.Si512x.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si512x.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.WPF.Windows;


namespace A {
   public partial class Written_Page :
      Board_New_Page {
      public Written_Page( ) :
         base( ) {
         InitializeComponent( );
      }
      public override void Show( WizardShowPageMode mode ) {
         base.Show( mode );

         this.Wizard.Set_Header( "", null );
         this.Wizard[ WizardButtonID.Cancel ] = WizardButtonState.Hidden;
         this.Wizard[ WizardButtonID.Finish ] = WizardButtonState.Disabled;

         ( this.Wizard as Board_New_Wizard ).Result = true;
      }
   }
}
