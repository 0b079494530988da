using System;

using Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.PhaseLOL;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.PageControls
   {
   /// <summary>
   /// Wizard page for the phase loss of lock of each PLL.
   /// </summary>
   public
   class PhaseLOLPageControl : WizardStandardPageBaseControl <Si55xxPhaseLOLControl>
      {

      protected override
      void
      Bind (Si55xxPhaseLOLControl control, Boolean first_time)
         {
         control.Bind (Design);
         }


      }
   }
