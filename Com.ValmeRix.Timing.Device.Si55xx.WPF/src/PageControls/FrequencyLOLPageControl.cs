using System;

using Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.LOL;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.PageControls
   {
   /// <summary>
   /// Wizard page for the frequency loss of lock of each PLL.
   /// </summary>
   public
   class FrequencyLOLPageControl : WizardStandardPageBaseControl <Si55xxFrequencyLOLControl>
      {

      protected override
      void
      Bind (Si55xxFrequencyLOLControl control, Boolean first_time)
         {
         control.Bind (Design);
         }


      }
   }
