/*
 * A final wizard page that shows its XAML content sized to its parent. Each time it is shown, it
 * turns the wizard's Next button into a Finish button.
 */
using System.Windows;
using System.Windows.Controls;


using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.WPF;
using Com.ValmeRix.Timing.Device.Si55xx.Calculators;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;

using Com.ValmeRix.Timing.Device.Si55xx.WPF.CBPro;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.STHO;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.PageControls
   {
   /// <summary>
   /// Interaction logic for INTRPageControl.xaml
   /// </summary>
   public
   partial class INTRPageControl : WizardPageBaseControl
      {

      #region public constructor(s)

      public
      INTRPageControl ()
         {
         InitializeComponent ();
         this.Sizes_To_Parent ();
         }


      #endregion

      /// <summary>
      /// The button change comes after base.Show, so within this method it is the last word on the
      /// Next button's state for this page.
      /// </summary>
      public override
      void
      Show (WizardShowPageMode mode)
         {
         base.Show (mode);
         Wizard[WizardButtonID.Next] = WizardButtonState.Finish;
         }

      }
   }
