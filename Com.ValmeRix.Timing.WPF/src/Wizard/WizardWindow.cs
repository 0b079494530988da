/*
 * Window that hosts a wizard engine. Binding through IWizardControl registers the engine with the
 * pages control and subscribes to its Completed event, and the buttons control is returned to the
 * caller. Closing the window asks the ActionsAllowed object whether Close can be done. The engine
 * is registered there on bind and unregistered on rebind or completion. When the engine completes,
 * the window unregisters it and closes itself. The page-swap and enable hooks are empty so
 * subclasses can override them.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;

namespace Com.ValmeRix.Timing.WPF.Wizard
{
   public partial class WizardWindow : Window, IWizardControl
   {
      protected   IWizard Wizard_Engine;
      private readonly ActionsAllowed<WindowAction> Actions_Allowed_private;

      public WizardWindow()
      {
         Wizard_Engine        = null;
         Actions_Allowed_private = new ActionsAllowed<WindowAction>();

         InitializeComponent();

         // Host_Window is this window itself, so this handler watches the window's own closing.
         Host_Window.Closing += Host_Window_Closing;
      }

      public void Set_Header(string title, string subtitle)
      {
         // The header label is hidden when the title is null or empty.
         Label_Header.SetVisible(!string.IsNullOrEmpty(title));
         Label_Header.Content = title;
      }

      public Window Host_Window { get { return this; } }

      public virtual void Page_Swap_Starting(object new_page_id, bool first_time_for_page)
      {   
      }

      public virtual void Page_Ready_To_Swap_In(object new_page_id, bool genuine_swap, bool first_time_for_page, bool use_alternate_banner)
      {
      }

      public virtual void Page_Swapped_In(object page_id)
      {
      }

      public virtual void Set_Content_And_Buttons_Enable(bool enabled)
      {
      }

      WizardButtonsControl IWizardControl.Bind(IWizard wizard, bool flag)
      {
         // Rebinding first unregisters the previous engine and detaches its Completed handler, so
         // only the current engine can close this window.
         if (Wizard_Engine != null)
         {
            Actions_Allowed_private.Disallow(Wizard_Engine);
            Wizard_Engine.Completed -= Wizard_Engine_Completed;
         }

         Wizard_Engine = wizard;

         Actions_Allowed_private.Allow(wizard);

         Control_Pages.Init(wizard);
         wizard.Completed += Wizard_Engine_Completed;

         return Control_Buttons; // A Wizard is required to have a buttons control.
      }

      public WizardPagesControl Get_Pages_Control(IWizard wizard)
      {
         // Only the currently bound engine gets the pages control; any other caller gets null.
         if (wizard != Wizard_Engine)
         {
            return null;
         }

         return Control_Pages;
      }

      void Wizard_Engine_Completed(IWizard wizard, WizardExitHint exit_hint)
      {
         // The engine is unregistered before Close, so Host_Window_Closing checks the gate without
         // it.
         Actions_Allowed_private.Disallow(wizard);

         Host_Window.Close();
      }

      private void Host_Window_Closing(object sender, CancelEventArgs e)
      {
         // Closing is cancelled whenever Can_Do refuses Close.
         e.Cancel = !Actions_Allowed_private.Can_Do(WindowAction.Close);
      }

      /// <summary>
      /// These explicit interface members forward directly to the window's own size and cursor
      /// properties.
      /// </summary>
      double IWizardControl.MinHeight
      {
         get { return this.MinHeight; }
         set { this.MinHeight = value; }
      }

      double IWizardControl.MaxHeight
      {
         get { return this.MaxHeight; }
         set { this.MaxHeight = value; }
      }

      double IWizardControl.MinWidth
      {
         get { return this.MinWidth; }
         set { this.MinWidth = value; }
      }

      double IWizardControl.MaxWidth
      {
         get { return this.MaxWidth; }
         set { this.MaxWidth = value; }
      }

      Cursor IWizardControl.Cursor
      {
         get { return this.Cursor; }
         set { this.Cursor = value; }
      }
   }
}
