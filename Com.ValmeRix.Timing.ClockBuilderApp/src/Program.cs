/*
 * Lets the user pick which connected PTP boards to set up, along with a profile and a network
 * type, and then write the configuration to the chosen boards. The constructor lists every device
 * it is given and preselects those whose configuration is still blank. It binds the two combo
 * boxes to a private settings object and enables Go only while at least one board is selected. Go
 * hands the selected boards to PTPApp.Write_EVB_Config and closes the window only when that
 * reports no errors. A subclass exposes the same window under a second name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using Com.ValmeRix.Timing.ClockBuilderApp.PTPStackGUI;
using Com.ValmeRix.Timing.Device.Common1.Clock;
using Com.ValmeRix.Timing.Device.Si538x;
using Com.ValmeRix.Timing.Device.Si538x.PTP;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.ClockBuilderApp
{
    /// <summary>
    /// Interaction logic for SetupEVBs_Window.xaml
    /// </summary>
    internal partial class SetupEVBs_Window : Window
    {
        /// <summary>
        /// Holds the profile and network type chosen in the combo boxes, bound in the constructor.
        /// </summary>
        private U_Class _sz;
        public SetupEVBs_Window(IEnumerable<PTPDeviceAPI> All_Devices, Boolean Actually_Change_Device)
        {
            InitializeComponent();
            Title = "PTP Stack GUI";
            // Fills the "{devices}" placeholder in the label's XAML text.
            Text_S538x_Detection.Text = Text_S538x_Detection.Text.Replace("{devices}", "devices");
            // Exactly one of these two messages is visible, chosen by Actually_Change_Device.
            TextBlock_No_Devices.SetVisible(Actually_Change_Device);
            TextBlock_No_Devices_Detected_Allow_Changes.SetVisible(!Actually_Change_Device);
            _sz = new U_Class();

            Listbox_EVBs.StyleSettings = new DevExpress.Xpf.Editors.CheckedListBoxEditStyleSettings();
            Listbox_EVBs.SelectedIndexChanged += Listbox_EVBs_SelectedIndexChanged;
            Listbox_EVBs.ItemsSource = All_Devices;
            // Preselection needs ItemsSource to be set first, so that the added items are members
            // of the list.
            foreach (PTPDeviceAPI device in All_Devices.Where(dev => dev.Config.Virgin))
            {
                Listbox_EVBs.SelectedItems.Add(device);
            }
            ComboBox_Profile.Bind(_sz, "Profile");
            ComboBox_Network_Type.Bind(_sz, "Type");
            // Sets the button state explicitly for the initial selection, so it does not depend on
            // whether adding to SelectedItems raised the event.
            Update_Go_Button();
        }

        private void Listbox_EVBs_SelectedIndexChanged(Object sender, RoutedEventArgs e)
        {
            Update_Go_Button();
        }

        private void Update_Go_Button()
        {
            // Any selected board enables Go; an empty selection disables it.
            Button_Go.IsEnabled = Listbox_EVBs.SelectedItems.Any();
        }

        private void Button_Go_Click(object sender, RoutedEventArgs e)
        {
            // The cast holds because every list item comes from All_Devices.
            var result = PTPApp.Write_EVB_Config(Listbox_EVBs.SelectedItems.Cast<PTPDeviceAPI>());
            // On any error the window stays open with the selection intact, so the user can retry.
            if(result.Num_Errors == 0)
            {
                this.Close();
            }
        }
        /// <summary>
        /// Stores values through string keys, which must match the property names passed to Bind.
        /// </summary>
        private class U_Class : NotifyPropertyChanged
        {
            public PTPProfileID Profile { get { return Get<PTPProfileID>("Profile"); } set { Set("Profile", value); } }
            public PTPNetworkType Type { get { return Get<PTPNetworkType>("Type"); } set { Set("Type", value); } }
        }
    }
}

namespace Com.ValmeRix.Timing.ClockBuilderApp.PTPStackGUI
{
    /// <summary>
    /// The PTP boards' setup (SetupEVBs_Window: pick the boards, the profile and the network type,
    /// then write them) under the name the PTP stack GUI opens it by; initial is set when it opens
    /// for boards whose configuration is still blank, whose setup is then written.
    /// </summary>
    internal class RevisionBasedStudy : SetupEVBs_Window
    {
        public RevisionBasedStudy(IEnumerable<PTPDeviceAPI> devices, bool initial) : base(devices, initial)
        {
        }
    }
}
