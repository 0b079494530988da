/*
 * Base class for one wizard page. It holds the layout and button settings read by the wizard,
 * tracks whether it is the current page, and keeps the IWizard it was bound to. Show sets the
 * current-page flag and Leaving_Page clears it, so overrides need to call the base versions to
 * keep the flag correct. The other virtual hooks do nothing by default; they return false, or a
 * task that has already completed.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Windows;

namespace Com.ValmeRix.Timing.WPF.Wizard
{
   public class WizardPageControl : UserControl
   {
      public WizardPageSizeMode Size_Mode_Width;
      public WizardPageSizeMode Size_Mode_Height;
      public bool Place_In_Scroll_View;
      /// <summary>
      /// Both button modes default to RestoreState, and the animation defaults to Mimic.
      /// </summary>
      public WizardButtonMode Prev_Button_Mode = WizardButtonMode.RestoreState;
      public WizardButtonMode Next_Button_Mode = WizardButtonMode.RestoreState;
      public AnimateTo Animate_To = AnimateTo.Mimic;

      private bool Is_Current_Page_private;
      private IWizard Wizard_private;


      public WizardPageControl()
      {
      }

      public           bool       Is_Current_Page
      { get { return Is_Current_Page_private; } private set { Is_Current_Page_private = value; } }
      protected internal virtual Visibility Wizard_Buttons_Visibility   { get { return Visibility.Visible; } } // Default
      /// <summary>
      /// Set only through Bind, and null until then.
      /// </summary>
      protected                  IWizard    Wizard                      { get { return Wizard_private; } private set { Wizard_private = value; } }




      public virtual bool Copy_To_Clipboard_Clicked()
      {
         return false;
      }

      public virtual bool Custom_Clicked(WizardButtonID id)
      {
         return false;
      }

      protected internal virtual void Leaving_Page()
      {
         Is_Current_Page = false;
      }

      public virtual void Show(WizardShowPageMode mode)
      {
         Is_Current_Page = true;
      }

      public virtual void Shown(WizardShowPageMode mode)
      {

      }

      public virtual Task Shown_Async(WizardShowPageMode mode)
      {
         return Task.FromResult(0);
      }

      private void InitializeComponent()
      {
         Name   = "WizardPageControl";
         Width  = 542;
         Height = 571;
      }

      /// <summary>
      /// Internal, so only code in this assembly can attach a page to a wizard.
      /// </summary>
      internal void Bind(IWizard wizard)
      {
         Wizard = wizard;
      }

      protected internal virtual bool On_Transition(WizardTransitionType transition_type)
      {
         // Default is false. Implementors override this to respond to forward/back 'real transitions', not simple "launch" transitions.

         return false;
      }

      /// <summary>
      /// Called by derived pages to fill the parent in both directions. It also turns off placement
      /// in a scroll view.
      /// </summary>
      protected void Sizes_To_Parent()
      {
         Size_Mode_Width   = WizardPageSizeMode.SizeToParent;
         Size_Mode_Height  = WizardPageSizeMode.SizeToParent;
         Place_In_Scroll_View = false;
      }
   }
}
