/*
 * Output-enable page: Bind hands the inherited Design to Si55xxOutputSelectsControl and ignores
 * first_time, so repeated binds repeat the same call.
 */
using System;

using Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.OutputSelects;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.PageControls
   {
   /// <summary>
   /// Wizard page for the output selects (OE).
   /// </summary>
   public
   class OutputSelectsPageControl : WizardStandardPageBaseControl <Si55xxOutputSelectsControl>
      {

      protected override
      void
      Bind (Si55xxOutputSelectsControl control, Boolean first_time)
         {
         control.Bind (Design);
         }


      }
   }
