/*
 * Base page and first page of the new-board wizard. Each Show copies the engine's Design into the
 * page, so subclasses can read Design only after calling base.Show. Start_Page clears the header,
 * enables only Next and sends Next straight to the firmware update page.
 */
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.Si512x.Data;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.WPF.Windows;

namespace A {
   public class Board_New_Page :
      WizardPageControl {
      protected Si512xDesign Design;

      public Board_New_Page( ) :
         base( ) {
      }

      /// <summary>
      /// Explicit cast of the generic Wizard; it throws InvalidCastException if the page is hosted
      /// by another engine type.
      /// </summary>
      protected Board_New_Wizard Wizard_Engine { get { return (Board_New_Wizard)this.Wizard; } }

      public override void Show( WizardShowPageMode mode ) {
         base.Show( mode );

         Design = Wizard_Engine.Design;
      }
   }

   public partial class Start_Page :
      Board_New_Page {
      public Start_Page( ) :
         base( ) {
         InitializeComponent( );
      }

      public override void Show( WizardShowPageMode mode ) {
         base.Show( mode );

         this.Wizard.Set_Header( "", null );
         this.Wizard[ WizardButtonID.Next ] = WizardButtonState.Enabled;
         this.Wizard[ WizardButtonID.Previous ] = WizardButtonState.Disabled;

      }

      protected override bool On_Transition( WizardTransitionType transition_type ) {
         bool result = base.On_Transition( transition_type );

         // Only Next is redirected here. Any other transition keeps the base result.
         if( transition_type == WizardTransitionType.Next ) {
            this.Wizard.Goto( Board_New_Wizard.PageID.Update_Firmware ); // Update Firmware
            result = true;
         }

         return result;
      }
   }
}
