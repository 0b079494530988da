/*
 * Hosts a stack of wizards in one fixed-size window and switches the shared page transition area
 * between them. Bind wraps each wizard in a WizardContext (buttons, pages panel and, for part
 * engines, a lazily built dashboard) and Show_Wizard pushes it and shows its start content. When a
 * wizard raises Completed, Wizard_Completed pops it, disposes it and re-shows the context below
 * it, or closes the window once the stack is empty. After pages change, status-bar links for
 * frequency plan overrides, setting overrides and custom planner code are recomputed from the
 * current Design, and the window's closing is vetoed unless every stacked wizard agrees.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Com.ValmeRix.Timing.ClockBuilderApp.Common;
using Com.ValmeRix.Timing.ClockBuilderApp.Wizard.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Wizard;
using WpfPageTransitions;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Wizard {

    public partial class PartWizardWindow : Window, IWizardControl, IPartWizardWindow {
        /// <summary>
        /// Holds one context per wizard that is shown; Buttons_Control, Wizard, Design and
        /// Show_Content all read through A.ZVK.OZ on this stack, so a wizard not in it is never the
        /// one these members describe.
        /// </summary>
        private readonly Stack<WizardContext> wizard_stack = new Stack<WizardContext>();

        /// <summary>The design status bar (Design_Status), which shows the plan, under the name the dashboard gives it.</summary>
        internal DesignStatusControl Design_Plan_Viewer { get { return Design_Status; } }

        internal PartWizardWindow(PartWizardEngineOptions options) {
            InitializeComponent();
            // The version label is a fixed prefix followed by the engine's Version, which needs
            // MyApp.Engine to be an A.WindowedAppEngine or the cast throws.
            Text_Version.Text = A.GQ.ZZ(4183) + ((A.WindowedAppEngine)MyApp.Engine).Version;
            // Starts with the busy overlay hidden, which also makes Is_Freq_Plan_Calc_Busy start
            // as false.
            Freq_Plan_Calc_Busy(false);
            MyApp.Engine.Register_Window(this);
            A.ZRL.WZ += TimingAPI_ProtectedFeatureEnableChanged;
            // Setting MinWidth and MaxWidth equal to Width, and the same for height, fixes the
            // window at 900 by 715 so the user cannot resize it.
            Width = Host_Window.MinWidth = Host_Window.MaxWidth = 900d;
            Height = Host_Window.MinHeight = Host_Window.MaxHeight = 715d;
            Image_Preferences.MouseDown += UIUtils.Show_Context_Menu_On_Left_Click;
            Host_Window.Closing += Host_Window_Closing;
            // Only the embedded Profile editor mode swaps the banner background for a resource
            // image; every other mode keeps the default banner.
            if (options.Embedded.Enabled && options.Embedded.Opts.Mode == CBProModalDesignEditorMode.Profile) {
                Grid_Banner.Background = new ImageBrush(UIUtils.Get_Bitmap_Source_From_Resource(A.GQ.ZZ(4186)));
            }
        }

        public WizardButtonsControl Buttons_Control {
            get {
                WizardContext context;
                // Yields null when A.ZVK.OZ reports no context, so callers must handle a window
                // with no wizard bound.
                return A.ZVK.OZ(wizard_stack, out context) ? context.Buttons_Control : null;
            }
        }

        public Window Host_Window {
            get { return this; }
        }

        public IWizard Wizard {
            get {
                WizardContext context;
                return A.ZVK.OZ(wizard_stack, out context) ? context.Wizard : null;
            }
        }

        public ISingleDeviceDesignWithPlan Design {
            get {
                // Design exists only for wizards that are part engines; any other wizard, or none,
                // gives null, which the override status methods below check for.
                IPartWizardEngine engine = Wizard as IPartWizardEngine;
                return engine != null ? engine.Design_Common : null;
            }
        }

        public bool Is_Freq_Plan_Calc_Busy {
            // The busy state is read back from the overlay's visibility instead of a separate
            // flag, so it always matches what Freq_Plan_Calc_Busy last set.
            get { return Grid_Freq_Plan_Busy.Visibility == Visibility.Visible; }
        }

        private bool Override_Detail_Is_Factory_Only {
            // Designs of the Py kind are treated as factory-only, which
            // Update_Setting_Override_Status uses to disable the setting overrides link.
            get { return Design is IPySingleDeviceDesignWithPlan; }
        }

        WizardButtonsControl IWizardControl.Bind(IWizard wizard, bool show_dashboard) {
            WizardButtonsControl buttons = null;
            WizardContext context = null;
            if (wizard != null) {
                // Reuses the existing context when this wizard is already stacked, so binding it
                // again keeps its controls and does not subscribe Completed twice.
                context = wizard_stack.FirstOrDefault(c => c.Wizard == wizard);
                if (context == null) {
                    context = new WizardContext(wizard, show_dashboard, Show_Content);
                }
                buttons = context.Buttons_Control;
            }
            // A null wizard leaves context null, and Show_Wizard then clears the page area; the
            // returned buttons are null in that case.
            Show_Wizard(context);
            return buttons;
        }

        private void Show_Wizard(WizardContext context) {
            // Clears the status bar first so a failed or invalid context does not leave the
            // previous engine's plan shown.
            Design_Status.Init(null);
            if (context != null && context.Is_Valid) {
                bool in_stack = wizard_stack.Contains(context);
                bool not_on_top = context != A.ZVK.OZ(wizard_stack);
                // A context that is stacked but is not the one A.ZVK.OZ yields would be buried
                // under another wizard, so showing it is refused with an exception.
                if (in_stack && not_on_top) {
                    throw new A.AGL(A.GQ.ZZ(2673));
                }
                MyApp._wa_lock.Add(context.Wizard);
                if (not_on_top) {
                    wizard_stack.Push(context);
                }
                // Completed is hooked only on the first show; a context re-shown by
                // Wizard_Completed is already in the stack and already subscribed.
                if (!in_stack) {
                    context.Wizard.Completed += Wizard_Completed;
                }
                // Show_Content checks that the context equals what A.ZVK.OZ yields, so the push
                // above must happen before this call.
                Show_Content(context, context.Start_Content, PageTransitionType.Fade);
                Image_Preferences.ContextMenu = new WizardToolsContextMenu(context.Wizard);
                IPartWizardEngine engine = context.Wizard as IPartWizardEngine;
                if (engine != null) {
                    Panel_Banner.SetVisible(true);
                    Grid_Alternate_Banner.SetVisible(false);
                }
                Design_Status.Init(engine);
                return;
            }
            // Reached for a null or invalid context: the page is removed without animation and
            // nothing is pushed.
            Page_Transition.RemovePageNotAnimated();
        }

        public WizardPagesControl Get_Pages_Control(IWizard wizard) {
            // Yields null when the wizard has no context in the stack.
            return wizard_stack.Where(c => c.Wizard == wizard).Select(c => c.Pages_Control).FirstOrDefault();
        }

        public void Set_Header(string title, string subtitle) {
            if (!string.IsNullOrEmpty(title)) {
                // The navigation control is updated only for a non-empty title; an empty or null
                // title hides it instead.
                Navigation_Control.Update(Wizard, title, Wizard is IPartWizardEngine);
            }
            Navigation_Control.SetVisible(!string.IsNullOrEmpty(title));
            Label_Subtitle.Content = subtitle;
        }

        public void Page_Swap_Starting(object new_page_id, bool first_time_for_page) {
            // The loading overlay is shown only on a page's first visit; Page_Swapped_In and
            // Show_Content hide it again.
            if (first_time_for_page) {
                Grid_Page_Loading.Visibility = Visibility.Visible;
                UIUtils.Do_Events();
            }
        }

        public void Page_Ready_To_Swap_In(object new_page_id, bool genuine_swap, bool first_time_for_page, bool use_alternate_banner) {
            // Exactly one of the two banners is visible at any time.
            Panel_Banner.SetVisible(!use_alternate_banner);
            Grid_Alternate_Banner.SetVisible(use_alternate_banner);
            // Only a genuine swap changes the background; a wizard that is not a brush provider
            // sets it to null rather than keeping the previous page's brush.
            if (genuine_swap) {
                Brush background = null;
                IBrushProvider provider = A.ZVK.OZ(wizard_stack).Wizard as IBrushProvider;
                if (provider != null) {
                    background = provider.BackgroundBrush;
                }
                Page_Transition.Background = background;
            }
        }

        public void Page_Swapped_In(object new_page_id) {
            // Once the new page is in place the header, override links and overlays are refreshed,
            // and the disabled overlay is lifted.
            Refresh_Header();
            Set_Override_Status();
            Set_Content_And_Buttons_Enable(true);
            Grid_Page_Loading.Visibility = Visibility.Hidden;
        }

        public void Freq_Plan_Calc_Busy(bool busy) {
            // The busy state is passed to A.EPK.BZ before the overlay is toggled.
            A.EPK.BZ(A.GQ.ZZ(2845), new object[] { busy });
            Grid_Freq_Plan_Busy.SetVisible(busy);
        }

        public void Set_Content_And_Buttons_Enable(bool enabled) {
            Grid_Disabled_Overlay.SetVisible(!enabled);
        }

        private void Wizard_Completed(IWizard wizard, WizardExitHint hint) {
            (Design as IDisposable)?.Dispose();
            // Stack.Pop removes the newest context; a Completed event from any other wizard has
            // already lost its entry here and then throws.
            WizardContext context = wizard_stack.Pop();
            if (context.Wizard != wizard) {
                throw new A.AGL(A.GQ.ZZ(2900));
            }
            MyApp._wa_lock.Remove(context.Wizard);
            (wizard as IDisposable)?.Dispose();
            WizardContext previous;
            if (A.ZVK.OZ(wizard_stack, out previous)) {
                CBProWizardEngine engine = previous.Wizard as CBProWizardEngine;
                // When the completing wizard was abandoned, the engine underneath is sent back to
                // its Welcome page before it is shown again.
                if (engine != null && hint == WizardExitHint.Abandon) {
                    engine.Simple_Goto(CBProWizardPageID.Welcome);
                }
                Show_Wizard(previous);
                if (engine != null) {
                    // Going to the engine's own current page re-runs its page display after
                    // Show_Wizard swapped its content back in.
                    engine.Goto(engine.Current_Page_ID);
                }
            } else {
                // With no wizard left the window closes, which runs Host_Window_Closing and then
                // OnClosed.
                Host_Window.Close();
            }
        }

        protected override void OnInitialized(EventArgs e) {
            MyApp.Start_EVB_Monitoring();
            MyApp.Close_Splash();
            base.OnInitialized(e);
        }

        protected override void OnClosed(EventArgs e) {
            // Each wizard still stacked when the window closes is released from MyApp._wa_lock and
            // disposed; the stack itself is not cleared.
            foreach (WizardContext context in wizard_stack) {
                MyApp._wa_lock.Remove(context.Wizard);
                (context.Wizard as IDisposable)?.Dispose();
            }
            (Design as IDisposable)?.Dispose();
            // Removes the handler added in the constructor, so a closed window no longer receives
            // these events.
            A.ZRL.WZ -= TimingAPI_ProtectedFeatureEnableChanged;
            MyApp.Stop_EVB_Monitoring();
            base.OnClosed(e);
        }

        protected override void OnActivated(EventArgs e) {
            MyApp.Last_Active_Window = this;
            base.OnActivated(e);
        }

        private void Host_Window_Closing(object sender, CancelEventArgs e) {
            // Every stacked wizard is asked through WindowAction.Close; if Poll returns false the
            // close is cancelled and the window stays open.
            A.ActionHandlerList<WindowAction> actions = new A.ActionHandlerList<WindowAction>(wizard_stack.Select(c => c.Wizard));
            e.Cancel = !actions.Poll(WindowAction.Close);
        }

        private void TimingAPI_ProtectedFeatureEnableChanged(object sender, A.ZRL.VBL e) {
            Set_Override_Status();
            IPartWizardEngine engine = Wizard as IPartWizardEngine;
            // The header is refreshed only for part engines whose current header matches the
            // pattern, while the override links are updated for every change.
            if (engine != null && Regex.IsMatch(Wizard.Header, A.GQ.ZZ(2983))) {
                Refresh_Header();
            }
        }

        private void Button_Contact_Click(object sender, RoutedEventArgs e) {
            UIUtils.Launch_URL(A.GQ.ZZ(2998), A.GQ.ZZ(1928));
        }

        private void Button_Help_Click(object sender, RoutedEventArgs e) {
            UIUtils.Launch_URL(A.GQ.ZZ(3071), A.GQ.ZZ(1928));
        }

        private void Text_Preferences_MouseEnter(object sender, MouseEventArgs e) {
            Image_Preferences.Cursor = Cursors.Hand;
        }

        private void Text_Preferences_MouseLeave(object sender, MouseEventArgs e) {
            Image_Preferences.Cursor = Cursors.Arrow;
        }

        private void Text_Freq_Plan_Overrides_MouseUp(object sender, MouseButtonEventArgs e) {
            // The dialog runs modally, so the status is recomputed only after it closes.
            FreqPlannerConfigWindow.Show_Dialog(this, Design);
            Update_Freq_Plan_Override_Status();
        }

        private void Text_Freq_Plan_Overrides_MouseEnter(object sender, MouseEventArgs e) {
            Text_Freq_Plan_Overrides.TextDecorations = TextDecorations.Underline;
        }

        private void Text_Freq_Plan_Overrides_MouseLeave(object sender, MouseEventArgs e) {
            Text_Freq_Plan_Overrides.TextDecorations = null;
        }

        private void Text_Setting_Overrides_MouseUp(object sender, MouseButtonEventArgs e) {
            // Py designs open their own variables editor; every other design, including a null
            // one, goes to the generic SettingOverridesWindow.
            IPySingleDeviceDesignWithPlan py_design = Design as IPySingleDeviceDesignWithPlan;
            if (py_design != null) {
                Window window = new PyVariablesOverridesWindow(py_design);
                window.Owner = this;
                window.ShowDialog();
            } else {
                Window window = new SettingOverridesWindow(Design);
                window.Owner = this;
                window.ShowDialog();
            }
            // Recomputes every status link, since the dialog may have changed the count of
            // overrides.
            Set_Override_Status();
        }

        private void Text_Custom_Py_Code_MouseEnter(object sender, MouseEventArgs e) {
            Text_Custom_Py_Code.TextDecorations = TextDecorations.Underline;
        }

        private void Text_Custom_Py_Code_MouseLeave(object sender, MouseEventArgs e) {
            Text_Custom_Py_Code.TextDecorations = null;
        }

        private void Text_Custom_Py_Code_MouseUp(object sender, MouseButtonEventArgs e) {
            MyApp.Show_Preferences(Wizard);
        }

        private void Text_Setting_Overrides_MouseEnter(object sender, MouseEventArgs e) {
            Text_Setting_Overrides.TextDecorations = TextDecorations.Underline;
        }

        private void Text_Setting_Overrides_MouseLeave(object sender, MouseEventArgs e) {
            Text_Setting_Overrides.TextDecorations = null;
        }

        private void WizardNavigationControl_StepClicked(object sender, EventArgs e) {
            // Clicking a step returns from the dashboard to the wizard pages of the context that
            // A.ZVK.OZ yields, if any.
            WizardContext context = A.ZVK.OZ(wizard_stack);
            if (context != null) {
                context.Show_Pages();
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e) {
            // WPF reports Alt key chords as Key.System with the real key in SystemKey, so this
            // matches Alt+D.
            if (!e.Handled && e.Key == Key.System && e.SystemKey == Key.D) {
                // A null Design or Meta counts as no support; the key then goes on unhandled.
                if (Design?.Meta.Supports_CBPro_Debugger ?? false) {
                    e.Handled = true;
                    WizardToolsContextMenu.Show_Design_Debugger(Wizard as IPartWizardEngine);
                }
            }
            base.OnPreviewKeyDown(e);
        }

        public void Set_Override_Status() {
            Update_Freq_Plan_Override_Status();
            Update_Setting_Override_Status();
            Update_Custom_Py_Code_Status();
            // The note appears only when both override links are hidden, the A.ZRL.CZ check passes
            // and the design is a master; any other case collapses it.
            if (Text_Freq_Plan_Overrides.Visibility == Visibility.Collapsed
                && Text_Setting_Overrides.Visibility == Visibility.Collapsed
                && A.ZRL.CZ((A.WXK)1)
                && (Design?.Is_Master ?? false)) {
                Text_Status_Note.Text = A.GQ.ZZ(3130);
                Text_Status_Note.ToolTip = A.GQ.ZZ(3241);
                Text_Status_Note.Visibility = Visibility.Visible;
                return;
            }
            Text_Status_Note.Visibility = Visibility.Collapsed;
        }

        private void Update_Freq_Plan_Override_Status() {
            // Master designs and designs without plan override support never show this link, and
            // neither does a null Design.
            if ((Design?.Supports_Frequency_Plan_Overrides ?? false) && !Design.Is_Master) {
                bool has_overrides = Design.Has_Frequency_Plan_Overrides;
                Text_Freq_Plan_Overrides.Text = has_overrides ? A.GQ.ZZ(3474) : A.GQ.ZZ(3417);
                // With no overrides the link stays hidden unless the A.ZRL.CZ check passes;
                // existing overrides are always shown.
                Text_Freq_Plan_Overrides.SetVisible(has_overrides || A.ZRL.CZ((A.WXK)1));
                return;
            }
            Text_Freq_Plan_Overrides.SetVisible(false);
        }

        private void Update_Setting_Override_Status() {
            // A design whose part lacks setting overrides hides the link at once; a null Design
            // passes this test and is hidden below.
            if (Design != null && !Design.Part.Supports_Setting_Overrides) {
                Text_Setting_Overrides.SetVisible(false);
                return;
            }
            // Comparing to false treats a null Design like a master, since null == false is false,
            // so both fall through to hiding the link.
            if (Design?.Is_Master == false) {
                IPySingleDeviceDesignWithPlan py_design = Design as IPySingleDeviceDesignWithPlan;
                // For example, two Py overrides give count 2 and the Py noun, so the text is built
                // with A.HYL.JZ; zero overrides use the other text with the bare noun.
                int count = py_design != null ? py_design.Py_Overrides.Count : Design.Setting_Overrides.Count;
                string noun = py_design != null ? A.GQ.ZZ(3560) : A.GQ.ZZ(3527);
                Text_Setting_Overrides.Text = count > 0
                    ? A.GQ.ZZ(3591) + A.HYL.JZ(count, noun, true) + A.GQ.ZZ(3594)
                    : A.GQ.ZZ(3577) + noun + A.GQ.ZZ(3586);
                Text_Setting_Overrides.SetVisible(count > 0 || A.ZRL.CZ((A.WXK)1));
                // For Py designs the link is clickable only when the A.ZRL.CZ check passes; other
                // designs always keep it enabled.
                Text_Setting_Overrides.IsEnabled = !Override_Detail_Is_Factory_Only || A.ZRL.CZ((A.WXK)1);
                return;
            }
            Text_Setting_Overrides.SetVisible(false);
        }

        private void Update_Custom_Py_Code_Status() {
            IPySingleDeviceDesignWithPlan py_design = Design as IPySingleDeviceDesignWithPlan;
            // Null-conditional access gives false for non-Py designs and for a null Py object, so
            // the link is hidden in those cases.
            bool uses_custom_code = py_design?.Py?.Source_Type == PyFreqPlannerCodeSource.Custom;
            Text_Custom_Py_Code.SetVisible(uses_custom_code);
            if (uses_custom_code) {
                // The cast assumes the Py object also implements A.IPlannerSourceDir; the tooltip
                // is its source folder followed by a fixed suffix.
                Text_Custom_Py_Code.ToolTip = ((A.IPlannerSourceDir)py_design.Py).Source_Dir + A.GQ.ZZ(3597);
            }
        }

        public void Refresh_Header() {
            IPartWizardEngine engine = Wizard as IPartWizardEngine;
            if (engine != null) {
                engine.Refresh_Header();
            }
        }

        private void Show_Content(WizardContext context, FrameworkElement content, PageTransitionType transition_type) {
            if (context == null) {
                throw new ArgumentNullException(A.GQ.ZZ(3845));
            }
            if (content == null) {
                throw new ArgumentNullException(A.GQ.ZZ(3852));
            }
            // Content may only be shown for the context that A.ZVK.OZ yields for the stack; any
            // other context throws rather than showing a page for a hidden wizard.
            if (A.ZVK.OZ(wizard_stack) != context) {
                throw new A.AGL(A.GQ.ZZ(3867));
            }
            Grid_Page_Loading.Visibility = Visibility.Hidden;
            // Content is sized to the transition area so every page and dashboard fills the same
            // space.
            content.Width = Page_Transition.Width;
            content.Height = Page_Transition.Height;
            Brush background = null;
            // A brush from the content wins over the wizard's brush; with neither, the background
            // is null.
            IBrushProvider provider = (content as IBrushProvider) ?? (context.Wizard as IBrushProvider);
            if (provider != null) {
                background = provider.BackgroundBrush;
            }
            Page_Transition.ShowPage(content, false, transition_type, background);
            Set_Override_Status();
        }

        /// <summary>
        /// Bundles one wizard with the controls built for it, so returning to a stacked wizard
        /// reuses its pages, buttons and dashboard.
        /// </summary>
        private class WizardContext {
            internal readonly IWizard Wizard;
            internal readonly WizardPagesControl Pages_Control;
            internal readonly WizardButtonsControl Buttons_Control;
            internal readonly bool Is_Valid;
            private readonly DockPanel wizard_panel;
            private readonly DockPanel dashboard_panel;
            /// <summary>
            /// Left null for wizards that are not part engines; Start_Content and Show_Dashboard
            /// test for that.
            /// </summary>
            private readonly Lazy<DashboardControl> dashboard;
            private readonly ShowContentHandler show_content;
            private readonly bool show_dashboard;

            internal WizardContext(IWizard wizard, bool show_dashboard, ShowContentHandler show_content) {
                Wizard = wizard;
                this.show_dashboard = show_dashboard;
                this.show_content = show_content;
                // A null wizard or handler makes the context invalid, and then no controls are
                // built and Show_Wizard only clears the page area.
                Is_Valid = wizard != null && show_content != null;
                if (Is_Valid) {
                    Buttons_Control = new WizardButtonsControl();
                    Buttons_Control.Margin = new Thickness(3d, 9d, 3d, 2d);
                    // Buttons are added first and docked to the bottom, so the pages control added
                    // after them fills the remaining space.
                    DockPanel.SetDock(Buttons_Control, Dock.Bottom);
                    Pages_Control = new WizardPagesControl(wizard);
                    Pages_Control.UseLayoutRounding = true;
                    wizard_panel = new DockPanel();
                    wizard_panel.Children.Add(Buttons_Control);
                    wizard_panel.Children.Add(Pages_Control);
                    dashboard_panel = new DockPanel();
                    IPartWizardEngine engine = wizard as IPartWizardEngine;
                    if (engine != null) {
                        dashboard = new Lazy<DashboardControl>(Create_Dashboard);
                        // The engine can ask for the dashboard at any time through this event,
                        // which builds it on first use.
                        engine.DashboardRequested += Show_Dashboard;
                    }
                }
            }

            internal FrameworkElement Start_Content {
                get {
                    FrameworkElement content = wizard_panel;
                    // The dashboard is the start page only when it was requested at bind time and
                    // the wizard is a part engine; otherwise pages show first.
                    if (show_dashboard && dashboard != null) {
                        content = dashboard_panel;
                    }
                    return content;
                }
            }

            private bool Dashboard_Navigate(bool return_to_intro, string page_id) {
                bool handled = false;
                IPartWizardEngine engine = Wizard as IPartWizardEngine;
                if (engine != null) {
                    if (return_to_intro) {
                        // The header is reset only when the return succeeds and the dashboard has
                        // been built; the request counts as handled either way.
                        if (engine.Attempt_Return_To_Intro(WizardExitHint.Abandon) && dashboard.IsValueCreated) {
                            Wizard.Set_Header(A.GQ.ZZ(33710), null);
                        }
                        handled = true;
                    } else {
                        // Any other request jumps to the named page and swaps from the dashboard
                        // back to the wizard pages.
                        Wizard.Goto(page_id);
                        Show_Pages();
                        handled = true;
                    }
                }
                return handled;
            }

            private DashboardControl Create_Dashboard() {
                DashboardControl dashboard_control = null;
                IPartWizardEngine engine = Wizard as IPartWizardEngine;
                if (engine != null) {
                    dashboard_control = new DashboardControl(engine);
                    // NaN width and height let WPF size the dashboard from its panel instead of
                    // fixed values.
                    dashboard_control.Width = dashboard_control.Height = double.NaN;
                    dashboard_panel.Children.Add(dashboard_control);
                    dashboard_control.Navigate += Dashboard_Navigate;
                }
                return dashboard_control;
            }

            private Control Show_Dashboard() {
                Control result = null;
                if (dashboard != null) {
                    // Reading Value builds the dashboard on first call through Create_Dashboard;
                    // later calls reuse it and only refresh it.
                    result = dashboard.Value;
                    dashboard.Value.Refresh();
                    show_content(this, dashboard_panel, PageTransitionType.Fade);
                }
                return result;
            }

            internal void Show_Pages() {
                // Always fades back to the wizard panel, whichever content was shown before.
                show_content(this, wizard_panel, PageTransitionType.Fade);
            }

            internal delegate void ShowContentHandler(WizardContext context, FrameworkElement content, PageTransitionType transition_type);
        }
    }
}
