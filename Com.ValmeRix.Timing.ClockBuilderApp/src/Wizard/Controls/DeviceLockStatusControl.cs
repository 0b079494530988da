using System;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Wizard.Controls
{
    /// <summary>
    /// The dashboard's field-programmer status: which target the programmer is set to (wired or
    /// the socket it holds) and the interface settings it writes the design's part with. Bound once
    /// (Show_Lock_Status); the text follows the programmer's socket changes.
    /// </summary>
    public class DeviceLockStatusControl : UserControl
    {
        /// <summary>What the status is shown for.</summary>
        public class LockStatusSource
        {
            public FieldProgrammerInterfacePrefs Prefs;
            public FieldProgrammerEVB Programmer;
            public ISingleDeviceDesignWithPlan Design;
            public FrameworkElement Dashboard;
        }

        readonly TextBlock Text_Status = new TextBlock { TextWrapping = TextWrapping.Wrap };
        LockStatusSource Source;

        public DeviceLockStatusControl()
        {
            Content = Text_Status;
            Unloaded += (sender, e) => Unbind();
        }

        public bool Is_Bound { get { return Source != null; } }

        public void Show_Lock_Status(LockStatusSource source)
        {
            Unbind();
            Source = source;
            if (Source.Programmer != null) Source.Programmer.SocketChanged += Programmer_SocketChanged;
            Update_Text();
        }

        void Unbind()
        {
            if (Source != null && Source.Programmer != null) Source.Programmer.SocketChanged -= Programmer_SocketChanged;
            Source = null;
        }

        void Programmer_SocketChanged(object sender, FieldProgrammer.SocketChangedEventArgs e)
        {
            UIUtils.Run_On_UI_Thread_Async(Update_Text);
        }

        void Update_Text()
        {
            if (Source == null) return;
            string text = "";
            if (Source.Design != null) text += Source.Design.Part_Number + ": ";
            if (Source.Programmer != null) text += Source.Programmer.Target_Label;
            if (Source.Prefs != null) text += " (" + Source.Prefs.ToString() + ")";
            Text_Status.Text = text;
        }
    }
}
