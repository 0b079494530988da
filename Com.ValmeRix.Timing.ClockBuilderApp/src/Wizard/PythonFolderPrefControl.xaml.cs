/*
 * Edits a part family's Python custom source preference, which is an enable flag and a folder, and
 * warns on unload when a restart is needed. Bind records the initial path and platform flag, binds
 * both controls to the preference and listens for its changes. Those changes keep the folder
 * control enabled only while the option is on. Unloading unsubscribes and compares against the
 * recorded values.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Com.ValmeRix.Timing.ClockBuilderApp.Common;
using Com.ValmeRix.Timing.Device.Device;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Platform.Win;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Wizard {
    internal partial class PythonFolderPrefControl {
        private PythonCustomSourcePref _pref;
        private string _initial_path;
        private bool _initial_enable;
        private string _part;

        public PythonFolderPrefControl() {
            InitializeComponent();
            Unloaded += PythonFolderPrefControl_Unloaded;
        }

        public void Bind(string part, PartFamilyID family) {
            _part = part;
            // The preference is per family, so the folder applies to every part of that family.
            _pref = MyApp.Prefs.Python_Custom_Source(family);
            _initial_path = _pref.ToString();
            _initial_enable = PlatformWin.Is_Platform_Windows;
            Enable.Bind(_pref, nameof(_pref.Enable));
            // The *PART* placeholder in the checkbox text becomes the part name.
            Enable.Content = Enable.Content.Replace("*PART*", part);
            PythonFolder.Bind(_pref, nameof(_pref.Path));
            Refresh();
            // Subscribed after the first Refresh; the Unloaded handler removes this subscription.
            _pref.PropertyChanged += Pref_PropertyChanged;
        }

        private void Pref_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            Refresh();
        }

        private void PythonFolderPrefControl_Unloaded(object sender, RoutedEventArgs e) {
            _pref.PropertyChanged -= Pref_PropertyChanged;
            // Example: a folder that differs from the recorded path, as read through ToString,
            // triggers the restart warning.
            if (_initial_path != _pref.ToString() || (_initial_enable != PlatformWin.Is_Platform_Windows && _pref.Enable))
                MessageWindow.Do_Show_Warning_Dialog($"The python folder preference for {_part} has changed which requires restarting the application.", "Restart App Required", "");
        }

        private void Refresh() {
            PythonFolder.IsEnabled = _pref.Enable;
        }
    }
}
