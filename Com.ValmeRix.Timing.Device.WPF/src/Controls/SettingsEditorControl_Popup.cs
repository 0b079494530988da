namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
    /// <summary>
    /// The settings editor's name for its preferences popup (A.SettingsEditorControlPrefsEditorControl),
    /// with the popup's names for binding and unbinding.
    /// </summary>
    internal class SettingsEditorControl_Popup : A.SettingsEditorControlPrefsEditorControl
    {
        public void Set_Outside_Bindings(SettingsEditorControl.SettingsEditorControlPrefs prefs)
        {
            Bind(prefs);
        }

        public void Finish_Binding()
        {
            Unbind();
        }
    }
}
