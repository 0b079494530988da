using System;
using System.Windows;

using System.Diagnostics.CodeAnalysis;
using A;
using Com.ValmeRix.Timing.Lab;
using Com.ValmeRix.Timing.CalendarCommon;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.MCUs;
using Com.ValmeRix.Timing.Device.USB;
using Com.ValmeRix.Timing.Device.API;
using C = Com.ValmeRix.Timing.Device.Common1;
using S = Com.ValmeRix.Timing.Device.Si538x;
using O = Com.ValmeRix.Timing.Device.OPN;
using Com.ValmeRix.Timing.Device.WPF.Plots;
using C1WPFUI = Com.ValmeRix.Timing.Device.Common1.WPF.CBPro;
using Com.ValmeRix.Timing.Device.WPF.Windows;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using S538xWPFUI = Com.ValmeRix.Timing.Device.Si538x.WPF.SingleDevice;
using Com.ValmeRix.TimingToolkit.ValmeRixUSB;
using Com.ValmeRix.Timing.WPF.SoftwareUpdate;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Plots;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Services.SingleDeviceDesign;
using Com.ValmeRix.Timing.Device.WPF.SingleDeviceDesign;
using Com.ValmeRix.Timing.Device.WPF.SingleDeviceDesign.Planner.Design2Planner;
using Com.ValmeRix.Timing.Device.WPF.Services.Common;
using Com.ValmeRix.Timing.Device.API.Layers;
using Com.ValmeRix.Timing.Device.Si533x.API.Layers;
using Com.ValmeRix.TimingToolkit.ValmeRixUSB.Test;
using Com.ValmeRix.Timing.Device.API.Si538x;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.ClockBuilderApp.PreferencesReset;
using Com.ValmeRix.Timing.Device.Codecs.RegMaps;
using Com.ValmeRix.Timing.Device.RegAddr;
using Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EVB;
using EVBGUI = Com.ValmeRix.Timing.ClockBuilderApp.EngineeringGUI;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Common
{
    /// <summary>
    /// Launches the Clock Builder App, raising Launch so additional setup can run first.
    /// </summary>
    [Serializable]
    public class ClockBuilderAppLauncher : ClockBuilderAppLauncher<ClockBuilderAppLauncher>
    {
        ///--------------------------------------------------------------
        /// <summary>
        /// Fires for each app launch attempt.
        /// </summary>
        public event EventHandler<ClockBuilderAppLaunchEventArgs> Launch;

        ///----------------------------------------------------------
        /// <summary>
        /// Launch the app.
        /// </summary>
        public void Run
        (
            string[]    cmd_line_arguments      = null
        )
        {                        
            // Arguments may be null when Run is called without a command line, so Launch handlers
            // must cope with a null array.
            var args = new ClockBuilderAppLaunchEventArgs()
            {
                Arguments = cmd_line_arguments
            };

            // Run does nothing beyond raising Launch, so with no subscribers the launcher does no
            // setup at all.
            this.OnLaunch(args);
        }

        ///--------------------------------------------------------------
        /// <summary>
        /// Called when the launcher is run.
        /// Use this to run additional setup prior to running the app.
        /// </summary>
        protected virtual void OnLaunch(ClockBuilderAppLaunchEventArgs e)
        {
            // The handler is copied to a local first, so a subscriber removed on another thread
            // between the null check and the call cannot cause a null dereference.
            EventHandler<ClockBuilderAppLaunchEventArgs> h = this.Launch;
            // With no handlers attached, raising the event is skipped rather than throwing.
            if (h != null)
            {
                h(this, e);
            }
        }
    }

    ///////////////////////////////////////////////////////////////////
    /// <summary>
    /// An EventArgs with extra data for configuring the ClockBuilderApp after the GUI launches.
    /// </summary>
    [Serializable]
    public class ClockBuilderAppLaunchEventArgs : EventArgs
    {
        /// <summary>
        /// The command line arguments the app was launched with.
        /// </summary>
        public string[] Arguments;
    }

}
