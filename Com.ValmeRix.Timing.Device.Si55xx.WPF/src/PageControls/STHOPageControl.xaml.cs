/*
 * A wizard page that hosts the STHO settings control for the design's inputs. It binds the control
 * to the current design and hands the base page the STHO object of each input as the
 * property-change sources for this page.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using System.Linq;

using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.WPF;
using Com.ValmeRix.Timing.Device.Si55xx.Calculators;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;

using Com.ValmeRix.Timing.Device.Si55xx.WPF.CBPro;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.STHO;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.PageControls
   {
   public
   class STHOPageControl : WizardStandardPageBaseControl <Si55xxSTHOControl>
      {

      #region public constructor(s)

      public
      STHOPageControl ()
         {
         }


      #endregion


      /// <summary>
      /// The cast assumes Design is an Si55xxDesign, and first_time does not change what happens.
      /// </summary>
      protected override
      void
      Bind (Si55xxSTHOControl control, Boolean first_time)
         {
         control.Bind ((Si55xxDesign)Design);
         }


      /// <summary>
      /// The Select is lazy, so the set of inputs is read when the base class enumerates the
      /// result. An empty input list yields an empty sequence.
      /// </summary>
      protected override
      IEnumerable <System.ComponentModel.INotifyPropertyChanged>
      Data_To_Montior ()
         {
         return Design.Config.Inputs.Items.Select (x => x.STHO);
         }


      }
   }
