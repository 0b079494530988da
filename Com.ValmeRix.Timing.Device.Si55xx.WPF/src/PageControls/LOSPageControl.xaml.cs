/*
 * A wizard page for loss-of-signal settings. It binds its control on every Show and enables Next
 * only when every input's loss-of-signal settings are valid. Show subscribes to configuration
 * changes and Leaving_Page unsubscribes. In between, any change to the inputs section re-evaluates
 * the Next button.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.WPF;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.CBPro;
using Com.ValmeRix.Timing.WPF.Configurol;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.LOS;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.PageControls
   {
   /// <summary>
   /// Interaction logic for LOSPageControl.xaml
   /// </summary>
   public
   partial class LOSPageControl : WizardPageBaseControl
      {


      #region public constructor(s)

      public
      LOSPageControl ()
         {
         this.InitializeComponent ();
         this.Sizes_To_Parent ();
         }


      #endregion


      /// <summary>
      /// Subscribes, binds, then sets the button. Unlike the input-clocks page, it binds fully on
      /// every visit and keeps no memory of the last package.
      /// </summary>
      public override
      void
      Show (WizardShowPageMode mode)
         {
         base.Show (mode);

         ((NotifyPropertyChanged)Config).PropertyChanged += Config_PropertyChanged;

         Control.Bind ((Si55xxDesign)Design);

         Update_Wizard_Buttons ();
         }


      /// <summary>
      /// Must undo the subscription made in Show. Otherwise repeated visits would attach duplicate
      /// handlers that keep updating the wizard after the page is left.
      /// </summary>
      protected override
      void
      Leaving_Page ()
         {
         base.Leaving_Page ();

         ((NotifyPropertyChanged)Config).PropertyChanged -= Config_PropertyChanged;
         }


      #region override properties
      public override
      Boolean
      Ready_For_Calculation
         {
         get
            {
            // Enumerable.All returns true for an empty sequence, so a configuration with no inputs
            // counts as ready. A single invalid entry makes it false.
            return Config.Inputs.Items.All (x => x.LOS.Is_Valid);
            }
         }
      #endregion


      #region event handlers

      private
      void
      Config_PropertyChanged (object sender, PropertyChangedEventArgs e)
         {
         // Loss-of-signal settings live under the inputs, so only the inputs key triggers a
         // re-check.
         if (e.PropertyName == Si55xxConfig.Inputs_Key)
            {
            UIUtils.Run_On_UI_Thread_Sync (() => Update_Wizard_Buttons ());
            }
         }
      #endregion


      #region private methods

      private
      void
      Update_Wizard_Buttons ()
         {
         Wizard.Set_Button_Enable (WizardButtonID.Next, Ready_For_Calculation);
         }


      #endregion


      }
   }
