/*
 * A wizard page for the input-clock settings. It gates the Next button on whether the input
 * configuration is valid. Show subscribes to the configuration's change events, binds or rebinds
 * the hosted control, and sets the button state. Leaving_Page removes the subscription, so the two
 * must stay paired. While the page is showing, changes to the inputs or PLL sections re-evaluate
 * the Next button. part_last_bound remembers the package that the control was last bound for, so a
 * return visit with the same package only rebinds.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Calculators;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.WPF;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.CBPro;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Inputs;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.PageControls
   {
   /// <summary>
   /// Interaction logic for InputClocksPageControl.xaml
   /// </summary>
   public
   partial class InputClocksPageControl : WizardPageBaseControl
      {

      // public types   --------------------------------------------------------------------------
      #region public types
      #endregion

      // public fields   -------------------------------------------------------------------------
      #region public fields
      #endregion

      // public properties   ---------------------------------------------------------------------
      #region public properties
      #endregion

      // public static properties   --------------------------------------------------------------
      #region public static properties
      #endregion

      // public constructor(s)   -----------------------------------------------------------------
      #region public constructor(s)

      /// <summary>
      /// Constructor
      /// </summary>
      public
      InputClocksPageControl ()
         {
         this.InitializeComponent ();
         this.Sizes_To_Parent ();
         }


      #endregion

      // public operators   ----------------------------------------------------------------------
      #region public operators
      #endregion

      // public methods   ------------------------------------------------------------------------
      #region public methods
      #region event handlers
      #endregion
      #region override methods

      public override
      void
      Show (WizardShowPageMode mode)
         {
         // The subscription below adds a handler on every Show. Leaving_Page removes it, and
         // without that removal each visit would stack another copy of the handler.
         base.Show (mode);

         ((NotifyPropertyChanged)Config).PropertyChanged += Config_PropertyChanged;

         // The first visit has no stored package, so it does a full Bind. A later visit with the
         // same package calls Rebind. If the package has changed since the last visit, for example
         // another part was picked on an earlier page, the control is bound from scratch.
         if (part_last_bound.HasValue && part_last_bound.Value == Design.Config.Package)
            {
            Control.Rebind ();
            }
         else
            {
            Control.Bind ((Si55xxDesign)Design);
            }

         // Recorded after binding, so the next Show compares against the package that the control
         // now reflects.
         part_last_bound = Design.Config.Package;

         // Sets the initial Next state, because no change event may fire while the page is shown.
         Update_Wizard_Buttons ();
         }


      /// <summary>
      /// Detaches the handler added in Show, so configuration changes made elsewhere no longer
      /// touch this page's wizard buttons.
      /// </summary>
      protected override
      void
      Leaving_Page ()
         {
         base.Leaving_Page ();

         ((NotifyPropertyChanged)Config).PropertyChanged -= Config_PropertyChanged;
         }


      #endregion
      #region override properties
      /// <summary>
      /// True only when the input section reports itself valid. This also drives whether Next is
      /// enabled.
      /// </summary>
      public override
      Boolean
      Ready_For_Calculation
         {
         get
            {
            return Config.Inputs.Is_Valid;
            }
         }
      #endregion
      #endregion

      // protected constructor(s)   --------------------------------------------------------------
      #region protected constructor(s)
      #endregion

      // protected methods   ---------------------------------------------------------------------
      #region protected methods
      #endregion

      // internal constructor(s)   ---------------------------------------------------------------
      #region internal constructor(s)
      #endregion

      // internal methods   ----------------------------------------------------------------------
      #region internal methods
      #endregion

      // private fields   ------------------------------------------------------------------------
      #region private fields

      Si55xxPackageID? part_last_bound = null;


      #endregion

      // private static properties   -------------------------------------------------------------
      #region private static properties
      #endregion

      // private properties   --------------------------------------------------------------------
      #region private properties
      #endregion

      // private methods   -----------------------------------------------------------------------
      #region private methods
      #region event handlers

      private
      void
      Config_PropertyChanged (object sender, PropertyChangedEventArgs e)
         {
         // Only changes to the inputs or PLL sections re-check the button. Other configuration
         // properties are ignored here, although readiness itself reads only the input section.
         if (e.PropertyName == Si55xxConfig.Inputs_Key || e.PropertyName == Si55xxConfig.PLLs_Key)
            {
            // The update is run through the UI-thread helper and waits for it to finish before the
            // handler returns.
            UIUtils.Run_On_UI_Thread_Sync (() => Update_Wizard_Buttons ());
            }
         }
      #endregion
      #region private properties
      #endregion
      #region private methods
      #endregion

      /// <summary>
      /// Enables Next exactly when Ready_For_Calculation is true, and disables it otherwise.
      /// </summary>
      private
      void
      Update_Wizard_Buttons ()
         {
         Wizard.Set_Button_Enable (WizardButtonID.Next, Ready_For_Calculation);
         }


      #endregion


      }
   }
