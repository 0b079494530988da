using System;

using Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.PHRD;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.PageControls
   {
   /// <summary>
   /// Wizard page for the phase read back pairs.
   /// </summary>
   public
   class PHRDPageControl : WizardStandardPageBaseControl <Si55xxPHRDControl>
      {

      protected override
      void
      Bind (Si55xxPHRDControl control, Boolean first_time)
         {
         control.Bind (Design);
         }


      }
   }
