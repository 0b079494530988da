/*
 * Binds the page's Si55xxHostInterfaceControl to the inherited Design. Bind never reads
 * first_time, so every bind, first or later, makes the same call.
 */
using System;

using Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.HostInterface;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.PageControls
   {
   /// <summary>
   /// Wizard page for the host interface (Si55xxWizardPageID.Communication).
   /// </summary>
   public
   class CommunicationPageControl : WizardStandardPageBaseControl <Si55xxHostInterfaceControl>
      {

      protected override
      void
      Bind (Si55xxHostInterfaceControl control, Boolean first_time)
         {
         control.Bind (Design);
         }


      }
   }
