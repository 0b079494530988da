/*
 * A wizard page that hosts the GPIO settings control. It relies on the standard base page for
 * layout and navigation and supplies two hooks. Bind passes the current design, cast to
 * Si55xxDesign, into the control. Data_To_Montior hands the base page the design's GPIO
 * configuration as the one property-change source tied to this page. Nothing else is overridden,
 * so button state and page flow come from the base class.
 */
using System.Collections.Generic;
using System.ComponentModel;

using Com.ValmeRix.Timing.Device.WPF;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.Resources;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.CBPro;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.GPIO;

using Com.ValmeRix.Timing.WPF.Configurol;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.PageControls
   {
   public class GPIOPageControl : WizardStandardPageBaseControl <Si55xxGPIOControl>
      {

      // public properties   ---------------------------------------------------------------------
      #region public types
      #endregion

      // public types   --------------------------------------------------------------------------
      #region public constructor(s)

      /// <summary>
      /// Constructor
      /// </summary>
      public
      GPIOPageControl ()
         {
         }


      #endregion

      // public operators   ----------------------------------------------------------------------
      #region public properties
      #endregion

      // public methods   ------------------------------------------------------------------------
      #region event handlers
      #endregion

      #region override methods

      protected override
      void
      Bind (Si55xxGPIOControl control, bool first_time)
         {
         control.Bind ((Si55xxDesign)Design);
         }


      /// <summary>
      /// An iterator that yields exactly one item, the GPIO section of the current configuration.
      /// It reads Design when enumerated, not when called, so it always sees the design in place at
      /// that moment.
      /// </summary>
      protected override
      IEnumerable <INotifyPropertyChanged>
      Data_To_Montior ()
         {
         yield return Design.Config.GPIO;
         }


      #endregion

      // internal methods   ----------------------------------------------------------------------
      #region internal types
      #endregion
      #region internal constructor(s)
      #endregion
      #region internal properties
      #endregion
      #region internal methods
      #endregion

      // protected properties   ------------------------------------------------------------------
      #region protected types
      #endregion
      #region protected constructor(s)
      #endregion
      #region protected properties
      #endregion
      #region protected methods
      #endregion


      // private properties   --------------------------------------------------------------------
      #region private types
      #endregion
      #region private constructor(s)
      #endregion
      #region private properties
      #endregion
      #region private methods
      #endregion
      }
   }
