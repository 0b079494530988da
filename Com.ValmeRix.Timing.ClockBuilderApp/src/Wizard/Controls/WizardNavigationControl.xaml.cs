/*
 * Clickable wizard caption that opens a popup list of the wizard's steps and navigates to the one
 * picked. Update supplies the wizard, caption and whether the popup is allowed, and a click
 * toggles the popup through PopupManager. The manager creates a WizardNavigationStepsControl,
 * subscribes to its StepClicked, and refreshes it from the wizard before each showing. While the
 * popup is open the wizard's content and buttons may be disabled; the Clicked_OK and Hide_Wizard
 * flags let the handlers decide when to re-enable them.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.WPF;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Wizard.Controls
{
    public partial class WizardNavigationControl : UserControl
    {
        public event EventHandler StepClicked;

        readonly PopupManager<WizardNavigationStepsControl> Popup_Manager;
        /// <summary>
        /// Reset in BeforePopup and set when a step is chosen, so PopupClosed can tell a dismissed
        /// popup from a picked step.
        /// </summary>
        bool Clicked_OK;
        bool Enable_Popup_Menu;
        IWizard Wizard_Control;
        bool Hide_Wizard;

        static readonly SolidColorBrush Hover_Brush = new SolidColorBrush(Color.FromArgb(255, 249, 240, 38));
        static readonly System.Windows.TextDecorationCollection Underline = new System.Windows.TextDecorationCollection { TextDecorations.Underline };

        public WizardNavigationControl()
        {
            this.InitializeComponent();

            Popup_Manager = new PopupManager<WizardNavigationStepsControl>();
            Popup_Manager.CreateControl += this.Popup_Manager_CreateControl;
            Popup_Manager.BeforePopup += this.Popup_Manager_BeforePopup;
            Popup_Manager.PopupClosed += this.Popup_Manager_PopupClosed;
            Popup_Manager.CreatedControl += this.Popup_Manager_CreatedControl;

            // At runtime the caption starts blank until Update supplies one; in the designer the
            // placeholder text stays.
            if (!UIUtils.Is_Design_Time(this)) Caption_TextBlock.Text = string.Empty;
        }

        #region Public and internal members

        /// <summary>
        /// Popups open only when enable_popup_menu is true, and their handlers use wizard without a
        /// null check. The same flag drives the arrow, the hand cursor and the hover styling.
        /// </summary>
        public void Update(IWizard wizard, string caption, bool enable_popup_menu)
        {
            Wizard_Control = wizard;
            Enable_Popup_Menu = enable_popup_menu;
            Caption_TextBlock.Text = caption;
            Arrow_Polygon.SetVisible(enable_popup_menu);
            Cursor = enable_popup_menu ? Cursors.Hand : Cursors.Arrow;
        }

        #endregion

        #region Popup helpers

        void Toggle_Popup(FrameworkElement element, bool hide_wizard)
        {
            if (Enable_Popup_Menu)
            {
                if (Popup_Manager.Is_Shown) Hide_Popup();
                else Show_Popup(element, hide_wizard);
            }
        }

        void Show_Popup(FrameworkElement element, bool hide_wizard)
        {
            Hide_Wizard = hide_wizard;
            Popup_Manager.Show(element);
        }

        void Hide_Popup()
        {
            Popup_Manager.Hide();
        }

        #endregion

        #region Event handlers

        void Control_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Toggle_Popup(this, true);
        }

        void Control_MouseEnter(object sender, MouseEventArgs e)
        {
            Change_Color(true);
        }

        void Control_MouseLeave(object sender, MouseEventArgs e)
        {
            Change_Color(false);
        }

        void Navigation_Steps_Control_StepClicked(object sender, WizardNavigationStepsControl.StepClickedEventArgs e)
        {
            // Set before hiding so PopupClosed leaves re-enabling to this handler, which decides
            // it below.
            Clicked_OK = true;
            Hide_Popup();

            //  See if click results in no navigation
            bool no_navigation = Wizard_Control.Simulate_Goto(e.Step.Page_ID_Token).GetValueOrDefault() == 0;
            // When the wizard also implements IPartWizardEngineBaggage, its step-aware
            // Simulate_Goto replaces the first result. A null result counts as no navigation,
            // because GetValueOrDefault gives 0.
            IPartWizardEngineBaggage pwe2 = Wizard_Control as IPartWizardEngineBaggage;
            if (pwe2 != null) no_navigation = pwe2.Simulate_Goto(e.Step).GetValueOrDefault() == 0;

            if (no_navigation)
            {
                // With no page change there is no Goto, so a wizard disabled when the popup opened
                // is re-enabled here.
                if (Hide_Wizard) Wizard_Control.Wizard_Control.Set_Content_And_Buttons_Enable(true);
            }
            else
            {
                //  Set the PLL_Tag
                if (pwe2 != null) pwe2.Wizard_Data.PLL_Tag = e.Step.PLL_Tag;
                //  Set the page            
                Wizard_Control.Goto(e.Step.Page_ID_Token);
            }

            // Forwarded with the steps control as sender and the original StepClickedEventArgs,
            // after navigation has started.
            EventHandler handler = StepClicked;
            if (handler != null) handler(sender, e);
        }

        void Popup_Manager_CreateControl(object sender, PopupManager<WizardNavigationStepsControl>.CreateControlEventArgs e)
        {
            e.Control = new WizardNavigationStepsControl();
        }

        void Popup_Manager_CreatedControl(object sender, EventArgs e)
        {
            Popup_Manager.Control.StepClicked += this.Navigation_Steps_Control_StepClicked;
        }

        void Popup_Manager_BeforePopup(object sender, EventArgs e)
        {
            Clicked_OK = false;

            if (Hide_Wizard) Wizard_Control.Wizard_Control.Set_Content_And_Buttons_Enable(false);

            Popup_Manager.Control.Update(Wizard_Control);
        }

        void Popup_Manager_PopupClosed(object sender, EventArgs e)
        {
            // Runs on every close. When no step was chosen it re-enables the wizard, even if
            // Hide_Wizard was false and nothing had been disabled.
            if (!Clicked_OK) Wizard_Control.Wizard_Control.Set_Content_And_Buttons_Enable(true);
        }

        void Change_Color(bool hover)
        {
            SolidColorBrush brush = Brushes.White;
            System.Windows.TextDecorationCollection underline = null;

            // Hover styling applies only when the popup is enabled, so otherwise the caption stays
            // white with no underline.
            if (Enable_Popup_Menu && hover)
            {
                brush = Hover_Brush;
                underline = Underline;
            }

            Caption_TextBlock.TextDecorations = underline;
            Caption_TextBlock.Foreground = brush;
            Arrow_Polygon.Fill = brush;
        }

        #endregion
    }
}
