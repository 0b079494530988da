/*
 * Opens the tool by showing how many devices are connected and letting the user choose between
 * three paths. Online setup is disabled when no devices are found. The other two paths create a
 * new offline solution or open one from a file. Each choice records Selection, and Solution where
 * relevant, before closing the window, so the caller reads both after the window closes. If the
 * window closes any other way, Selection stays None. When solution files are not supported, the
 * window clicks Online itself as soon as it loads.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.ClockBuilderApp.PTPStackGUI;
using Com.ValmeRix.Timing.Device.Si538x.PTP;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.ClockBuilderApp
{
    /// <summary>
    /// Interaction logic for Welcome_Window.xaml
    /// </summary>
    internal partial class Welcome_Window : Window
    {
        public enum Selection_Type
        {
            None,
            Online,
            Offline
        }
        public Selection_Type Selection { get; private set; }
        public PTPSolution Solution{ get; private set; }

        public Welcome_Window()
        {
            InitializeComponent();
            this.Title = "PTP Stack GUI";
            Selection = Selection_Type.None;
            // With zero devices the Online button is disabled, since there is no target to set up.
            Int32 x = PTPDeviceAPI.Devices.Count;
            if( x == 0)
            {
                TextBlock_Detected_Devices.Text = "No devices are currently connected.";
                Button_Online.Content = "Setup targets";
                Button_Online.IsEnabled = false;
            }
            else if( x == 1)
            {
                TextBlock_Detected_Devices.Text = "One device connected.";
                Button_Online.Content = "Setup target";
            }
            else
            {
                TextBlock_Detected_Devices.Text = PTPDeviceAPI.Devices.Count.ToString() + " devices connected.";
                Button_Online.Content = "Setup targets";
            }
            
            this.Loaded += PTPGUIWelcomeWindow_Loaded;
        }
        /// <summary>
        /// This runs on Loaded rather than in the constructor, so the click happens once the window
        /// is shown.
        /// </summary>
        private void PTPGUIWelcomeWindow_Loaded(Object sender, RoutedEventArgs e)
        {
            //If the sln files aren't installed, then skip the welcome screen
            if (PTPApp.Support_Solution_Files == false)
            {
                Button_Online.PerformClick();
            }
        }

        private void Button_Online_Click(object sender, RoutedEventArgs e)
        {
            Selection = Selection_Type.Online;
            Close();
        }

        private void Button_New_Offline_Click(object sender, RoutedEventArgs e)
        {
            Selection = Selection_Type.Offline;
            // Only the offline paths set Solution; Online leaves it unset.
            Solution = new PTPSolution();
            Close();
        }

        private async void Button_Open_Offline_Click(object sender, RoutedEventArgs e)
        {
            Com.ValmeRix.Timing.ClockBuilderApp.PTPStackGUI.PTPApp.OpenSolutionResult x = await PTPApp.Open_Solution(true);
            // Any result other than Opened leaves the window open and both properties unchanged.
            if(x.Result == OpenFileResultID.Opened)
            {
                Selection = Selection_Type.Offline;
                Solution = x.Solution;
                // Copies the file name onto the solution, so the caller knows where it was loaded
                // from.
                Solution.Filename = x.Filename;
                Close();
            }
        }

        private void Button_Open_Sample_Click(object sender, RoutedEventArgs e)
        {
            UIUtils.Show_To_Do();
        }
    }
}
