/*
 * Presents three checkboxes for a settings editor's preferences. Bind ties each checkbox to one
 * boolean property of the prefs object, named by a string constant: respecting hide-in-GUI
 * exclusions, respecting read-only flags, and whether toggling off shows a reset. Unbind detaches
 * the same three checkboxes that Bind attaches.
 */
namespace A
{
    using System.Linq.Expressions;
    using System.Windows;
    using System.Windows.Controls;

    using Com.ValmeRix.Timing.WPF.Controls;

    using Com.ValmeRix.Timing.Device.Misc;
    using Com.ValmeRix.Timing.Device.Strings;
    using Com.ValmeRix.Timing.Device.WPF.Controls;
    using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;

    using Com.ValmeRix.Timing.Device.Misc.SettingsIO;
    using Com.ValmeRix.Timing.Device.WPF.Misc;
    using Com.ValmeRix.Timing.WPF.Misc;

    /// <summary>
    /// Interaction logic for SettingsEditorControlPrefsEditorControl.xaml
    /// </summary>
    internal partial class SettingsEditorControlPrefsEditorControl : UserControl
    {
        public SettingsEditorControlPrefsEditorControl()
        {
            this.InitializeComponent();
        }
        
        public void Bind(Com.ValmeRix.Timing.Device.WPF.Controls.SettingsEditorControl.SettingsEditorControlPrefs prefs)
        {
            this.Check_Respect_Exclusions.Bind(prefs, Strings.SettingsEditorControlPrefs_Respect_Hide_In_GUI);
            this.Check_Respect_Readonly.Bind(prefs, Strings.SettingsEditorControlPrefs_Respect_Readonly);
            this.Check_Toggle_Off_Shows_Reset.Bind(prefs, Strings.SettingsEditorControlPrefs_Toggle_Off_Shows_Reset);
        }

        /// <summary>
        /// Keep this in step with Bind: each checkbox bound there is unbound here.
        /// </summary>
        public void Unbind()
        {
            this.Check_Respect_Exclusions.Unbind();
            this.Check_Respect_Readonly.Unbind();
            this.Check_Toggle_Off_Shows_Reset.Unbind();
        }
    }
}
