using System;

using Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.OOF;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.PageControls
   {
   /// <summary>
   /// Wizard page for the out-of-frequency monitor of each input.
   /// </summary>
   public
   class OOFPageControl : WizardStandardPageBaseControl <Si55xxOOFControl>
      {

      protected override
      void
      Bind (Si55xxOOFControl control, Boolean first_time)
         {
         control.Bind (Design);
         }


      }
   }
