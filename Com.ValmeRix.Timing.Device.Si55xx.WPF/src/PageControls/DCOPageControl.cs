/*
 * Binds the page's Si55xxDCOControl to the inherited Design. Bind ignores first_time, so every
 * bind is identical.
 */
using System;

using Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.DCO;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.PageControls
   {
   /// <summary>
   /// Wizard page for the DCO settings.
   /// </summary>
   public
   class DCOPageControl : WizardStandardPageBaseControl <Si55xxDCOControl>
      {

      protected override
      void
      Bind (Si55xxDCOControl control, Boolean first_time)
         {
         control.Bind (Design);
         }


      }
   }
