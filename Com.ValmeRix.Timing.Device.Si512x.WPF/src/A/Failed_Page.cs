/*
 * Error page. It shows the title and description stored on the wizard engine, hides Cancel,
 * disables Finish and adds a disabled custom button; a custom click opens the application's
 * support URL.
 */
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.Si512x.Data;

using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.WPF.Misc;

namespace A {
   public partial class Failed_Page :
      Board_New_Page {
      public Failed_Page( ) :
         base( ) {
         InitializeComponent( );
      }
      public override void Show( WizardShowPageMode mode ) {
         base.Show( mode );

         this.Wizard.Set_Header( string.Empty, null );
         this.Wizard[ WizardButtonID.Next ] = WizardButtonState.Enabled;
         this.Wizard[ WizardButtonID.Previous ] = WizardButtonState.Enabled;
         this.Wizard[ WizardButtonID.Cancel ] = WizardButtonState.Hidden;
         this.Wizard[ WizardButtonID.Finish ] = WizardButtonState.Disabled;

         this.Wizard.Set_Custom_Button( WizardButtonID.CustomLeft2, XUZ.ZZ(10933), double.NaN, WizardButtonState.Disabled, "" );

         // These are read on every Show, so the engine's error fields must be set before the jump
         // to Failed.
         Error_Hdr.Text = Wizard_Engine.Error_Title;
         Error_Desc.Text = Wizard_Engine.Error_Description;
      }

      public override bool Custom_Clicked( WizardButtonID id ) {
         // Every custom button id takes this same path and returns true.
         UIUtils.Launch_URL( ( (WindowedAppEngine)SiApp.Engine ).Support_URL, XUZ.ZZ(10962) );
         return true;
      }

   }
}
