using System;

using Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.PHMON;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.PageControls
   {
   /// <summary>
   /// Wizard page for the phase monitor of each input.
   /// </summary>
   public
   class PHMONPageControl : WizardStandardPageBaseControl <Si55xxPHMONControl>
      {

      protected override
      void
      Bind (Si55xxPHMONControl control, Boolean first_time)
         {
         control.Bind (Design);
         }


      }
   }
