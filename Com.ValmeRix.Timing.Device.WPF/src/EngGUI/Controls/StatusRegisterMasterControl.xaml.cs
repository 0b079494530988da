/*
 * Groups the read, clear-sticky, copy-to-clipboard and auto-poll controls of a status register
 * view, and lets a StatusControlHelper attach their behaviour in Bind. Two dependency properties
 * let the host hide the clear-sticky and copy buttons, and their change callbacks turn the
 * visibility off or on. WPF runs those callbacks only when a value changes, so the constructor
 * hides the copy button itself to match its default of true.
 */
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using DevExpress.Xpf.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Com.ValmeRix.Timing.Device.Structures;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.API.Control;
using Com.ValmeRix.Timing.Device.API.Status;
using Com.ValmeRix.Timing.Device.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls
{
    public partial class StatusRegisterMasterControl : UserControl
    {
        private static bool Default_Hide_Copy_To_Clipboard_Button = false;

        /// <summary>
        /// Defaults to false, so the clear-sticky button keeps its initial visibility until this
        /// property is set to true.
        /// </summary>
        public static DependencyProperty Hide_Clear_Sticky_Button_Property = DependencyProperty.Register("Hide_Clear_Sticky_Button", typeof(bool), typeof(StatusRegisterMasterControl), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback((d, e) => (d as StatusRegisterMasterControl).On_Hide_Clear_Sticky_Button_Changed(e))));
        /// <summary>
        /// Defaults to true. The callback does not run for a default value, so the constructor
        /// hides the button directly.
        /// </summary>
        public static DependencyProperty Hide_Copy_To_Clipboard_Button_Property = DependencyProperty.Register("Hide_Copy_To_Clipboard_Button", typeof(bool), typeof(StatusRegisterMasterControl), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback((d, e) => (d as StatusRegisterMasterControl).On_Hide_Copy_To_Clipboard_Button_Changed(e))));


        [System.ComponentModel.Category("ValmeRix"), System.ComponentModel.Description("")]
        public bool Hide_Clear_Sticky_Button
        {
            get { return (bool)GetValue(Hide_Clear_Sticky_Button_Property); }
            set { SetValue(Hide_Clear_Sticky_Button_Property, value); }
        }

        [System.ComponentModel.Category("ValmeRix"), System.ComponentModel.Description("")]
        public bool Hide_Copy_To_Clipboard_Button
        {
            get { return (bool)GetValue(Hide_Copy_To_Clipboard_Button_Property); }
            set { SetValue(Hide_Copy_To_Clipboard_Button_Property, value); }
        }

        public StatusRegisterMasterControl()
        {
            InitializeComponent();

            // Makes the initial state match the Hide_Copy_To_Clipboard_Button default of true.
            Copy_To_Clipboard_Button.SetVisible(false);
        }

        public void Bind(IEVBGUIHelper evb_gui_helper, StatusControlHelper status_helper)
        {
            status_helper.Bind_Read(Read_Button);
            status_helper.Bind_Clear_Sticky(Clear_Sticky_Button);
            status_helper.Bind_Copy_To_Clipboard(Copy_To_Clipboard_Button);

            // The helper also receives this control and the EVB GUI helper, which the other three
            // bindings do not take.
            status_helper.Bind_Auto_Poll(Auto_Poll_CheckEdit, evb_gui_helper, this);
        }

        protected void On_Hide_Clear_Sticky_Button_Changed(DependencyPropertyChangedEventArgs e)
        {
            // The property says "hide", so its value is inverted before it is passed to
            // SetVisible.
            Clear_Sticky_Button.SetVisible(!Hide_Clear_Sticky_Button);
        }

        protected void On_Hide_Copy_To_Clipboard_Button_Changed(DependencyPropertyChangedEventArgs e)
        {
            Copy_To_Clipboard_Button.SetVisible(!Hide_Copy_To_Clipboard_Button);
        }
    }
}
