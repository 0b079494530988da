using System;

using Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Topology;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.PageControls
   {
   /// <summary>
   /// Wizard page for the topology; internal as its control is.
   /// </summary>
   internal
   class TopologyPageControl : WizardStandardPageBaseControl <Si55xxTopologyConfigControl>
      {

      protected override
      void
      Bind (Si55xxTopologyConfigControl control, Boolean first_time)
         {
         control.Bind (Design);
         }


      }
   }
