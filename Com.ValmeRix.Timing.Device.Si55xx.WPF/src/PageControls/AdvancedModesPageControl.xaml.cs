/*
 * A wizard page that hosts the advanced-modes settings control and hands it the current design
 * when the base page asks it to bind.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.WPF;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.CBPro;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.AdvancedModes;

using Com.ValmeRix.Timing.WPF.Configurol;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.PageControls
   {
   public
   class AdvancedModesPageControl : WizardStandardPageBaseControl <Si55xxAdvancedModesControl>
      {
      #region public constructor(s)

      public
      AdvancedModesPageControl ()
         {
         }


      #endregion


      /// <summary>
      /// Binds the same way whether or not first_time is set. The cast throws InvalidCastException
      /// if Design is not an Si55xxDesign.
      /// </summary>
      protected override
      void
      Bind (Si55xxAdvancedModesControl control, Boolean first_time)
         {
         control.Bind ((Si55xxDesign)Design);
         }


      }
   }
