/*
 * Builds the tools menu shown from a wizard and rebuilds its items on every open, so entries
 * reflect the current wizard and design. The design debugger entry appears only when the design's
 * meta supports it, and the installer entry only under a build check. The fraction calculator,
 * preferences and about entries are always added, and each goes through MyApp. Debugger windows
 * share one static tracker across all menus: a new window is created only when the tracker does
 * not report one shown, and it closes when its wizard completes.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using A;
using Com.ValmeRix.Timing.ClockBuilderApp.Windows;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Common
{
    /// <summary>
    /// Context menu offering the debug and utility tools from a wizard.
    /// </summary>
    internal class WizardToolsContextMenu : ContextMenu
    {
        /// <summary>
        /// May not be an IPartWizardEngine; in that case the debugger entry is simply left out.
        /// </summary>
        private readonly IWizard Wizard;

        internal WizardToolsContextMenu(IWizard wizard)
        {
            this.Wizard = wizard;
        }

        private static readonly ModelessWindowsTracker Debug_Windows = new ModelessWindowsTracker();

        protected override void OnOpened(RoutedEventArgs e)
        {
            // OnOpened runs on every open; without clearing, items would pile up each time.
            this.Items.Clear();

            var engine = this.Wizard as IPartWizardEngine;
            MenuItem item;

            // The comparison with true treats a null engine, design or meta as unsupported.
            if (engine?.Design_Common?.Meta.Supports_CBPro_Debugger == true)
            {
                item = new MenuItem() { Header = GQ.ZZ(29421) };
                item.InputGestureText = GQ.ZZ(29466);
                item.Click += (sender, args) => Show_Design_Debugger(engine);
                this.Items.Add(item);
            }

            if ((int)ZRL.IZ == 2096895)
            {
                // The version is read once per open and used by both the header and the click
                // handler.
                var version = ((WindowedAppEngine)SiApp.Engine).App_Version;
                item = new MenuItem() { Header = String.Format(GQ.ZZ(29477), version) };
                item.Click += (sender, args) => Show_LabAPI_Installer(version);
                this.Items.Add(item);
            }

            item = new MenuItem() { Header = GQ.ZZ(29584) };
            item.Click += (sender, args) => Show_Rational_Fraction_Calculator(this.Wizard);
            this.Items.Add(item);

            item = new MenuItem() { Header = GQ.ZZ(28839) };
            item.Click += (sender, args) => MyApp.Show_Preferences(this.Wizard);
            this.Items.Add(item);

            this.Items.Add(new Separator());

            item = new MenuItem() { Header = GQ.ZZ(29641) };
            item.Click += (sender, args) => Show_About(this.Wizard);
            this.Items.Add(item);

            // Called after the items are in place, so the base opens the menu with the full list.
            base.OnOpened(e);
        }

        internal static void Show_Design_Debugger(IPartWizardEngine engine)
        {
            // Designs with a plan get the Python debugger window; every other design gets
            // DesignDebugWindow.
            if (engine.Design_Common is IPySingleDeviceDesignWithPlan)
            {
                if (!Debug_Windows.Show_If_Registered(typeof(PythonDebugWindow), null))
                {
                    var window = new PythonDebugWindow(engine);
                    window.Show();
                    Debug_Windows.Register(window);
                    // Ties the window's lifetime to the wizard, so it closes when the wizard
                    // completes.
                    engine.Completed += (wizard, hint) => window.Close();
                }
            }
            else if (!Debug_Windows.Show_If_Registered(typeof(DesignDebugWindow), null))
            {
                var window = new DesignDebugWindow(engine);
                window.Show();
                Debug_Windows.Register(window);
                engine.Completed += (wizard, hint) => window.Close();
            }
        }

        private static void Show_Rational_Fraction_Calculator(IWizard wizard)
        {
            MyApp.Show_Rational_Fraction_Calculator(null);
        }

        private static void Show_About(IWizard wizard)
        {
            // The about box is owned by the wizard's host window, or by nothing when there is no
            // wizard.
            MyApp.Show_About(wizard?.Host_Window);
        }

        private static void Show_Memory_Leak_Helper(IWizard wizard)
        {
            MyApp.Memory_Leak_Helper?.Show_Window();
        }

        private static void Show_LabAPI_Installer(Version version)
        {
            if (!MyApp.Prefs.Dont_Show_LabAPI_Installer_Explorer_Notice)
            {
                var notice = new MessageWindow();
                notice.Picture = DialogPictureID.Info;
                notice.Buttons = MessageWindow.MessageButtons.OK;
                notice.Display_Dont_Show_Next_Time_Checkbox = true;
                notice.Dont_Show_Next_Time_Text = GQ.ZZ(38462);
                notice.Header = notice.Title = GQ.ZZ(38521);
                notice.Markup = GQ.ZZ(38568);
                notice.Show_Dialog();
                // The or-assignment keeps the flag set once the user has ticked the box.
                MyApp.Prefs.Dont_Show_LabAPI_Installer_Explorer_Notice |= notice.Dont_Show_Next_Time;
            }

            try
            {
                string installer = EMK.UZ(version);
                // A null or empty result shows an error naming the version, and nothing is
                // launched.
                if (String.IsNullOrEmpty(installer))
                {
                    MessageWindow.Do_Show_Error_Dialog(String.Format(GQ.ZZ(38936), version), "", "");
                }
                else
                {
                    IBL.UZ(installer);
                }
            }
            catch (Exception ex)
            {
                // Any failure while locating or starting the installer is shown in a dialog rather
                // than propagated.
                MessageWindow.Do_Show_Ex_Messages_Dialog(ex, GQ.ZZ(1928), "");
            }
        }
    }

    /// <summary>The wizard pages' tools menu under the name the welcome page gives it.</summary>
    internal class CBProWizardPageContextMenu : WizardToolsContextMenu
    {
        internal CBProWizardPageContextMenu(IWizard wizard) : base(wizard)
        {
        }
    }
}
