/*
 * Holds an EVB window's preferences: the window and its bounds, and one read-only preferences
 * object for each of these: the SPI, I2C and C1 read/write controls, the settings editor, the
 * generic API call, the status registers and the status snapshot. It also offers property change
 * notification. The Bind overloads attach a window, optionally with a parent window and then a
 * WindowPrefs.RestoreMode.
 */
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Generic;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using A;
using System;
using System.ComponentModel;
using System.Windows;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc
{
    public interface IEVBGUIPrefs
    {
        Window     Window        { get; set; }
        Rect       Window_Bounds { get; set; }
        void Enable_Standard_Warnings();

        SPIReadWriteControl.UserPrefs             SPI              { get; }
        I2CReadWriteControl.UserPrefs             I2C              { get; }
        C1ReadWriteControl.UserPrefs              C1               { get; }
        SettingsEditorControl.SettingsEditorControlPrefs Settings_Editor { get; }
        HGL<GenericAPICallControlPrefs>                  Generic_API_Call { get; }
        StatusRegisterFieldControlHelperUserPrefs Status_Registers { get; }
        StatusSnapshotControl.UserPrefs           Status_Snapshot  { get; }

        void Bind(Window window);
        void Bind(Window window, Window parent_window);
        void Bind(Window window, Window parent_window, WindowPrefs.RestoreMode restore_mode);

        event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Subscribes with an EventHandler&lt;PropertyChangedEventArgs&gt;, a different delegate
        /// type from the PropertyChanged event above.
        /// </summary>
        void Add_PropertyChanged_Weak_Handler(EventHandler<PropertyChangedEventArgs> handler);
    }
}
