using System;

using Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.InputSelect;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.PageControls
   {
   /// <summary>
   /// Wizard page for the input clock selection of one PLL, repeated per PLL (PLL_Tag).
   /// </summary>
   public
   class InputClockSelectionPageControl : WizardStandardPageBaseControl <Si55xxInputClockSelectionControl>
      {

      protected override
      void
      Bind (Si55xxInputClockSelectionControl control, Boolean first_time)
         {
         control.Bind (PLL);
         }


      }
   }
