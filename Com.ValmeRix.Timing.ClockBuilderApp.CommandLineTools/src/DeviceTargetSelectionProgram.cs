/*
 * Selects the single device a command will work with and provides helpers for listing devices and
 * refusing field-programmer options. Find_Device runs device discovery and handles --list-devices
 * by printing the list and exiting. Otherwise it returns the device named by --device, or the only
 * one present. List_EVBs and Format_EVB produce the device listing that Find_Device prints in its
 * error paths.
 */
using System;
using System.Linq;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.ValmeRixUSB;

namespace Com.ValmeRix.Timing.ClockBuilderApp.CommandLineTools.Core
{
    public abstract class DeviceTargetSelectionProgram<TOpt> : CBProConsoleProgram<TOpt>
        where TOpt : DeviceTargetSelectionOpts, new()
    {
        #region Constructors

        protected DeviceTargetSelectionProgram()
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Zero devices is an error; several devices without --device print the list and exit with
        /// code 1, and a --device matching no Unique_ID (compared case-insensitively) does the
        /// same.
        /// </summary>
        protected IDeviceAPI Find_Device()
        {
            IDeviceAPI api;

            try
            {
                Device.API.MasterDeviceAPIFactory.Discover();
            }
            catch (Exception xc)
            {
                this.Die("Could not discover available devices.  Are the Clock Builder Pro backend drivers installed AND enabled?" + xc.Message);
            }
            // Listing ends the process with exit code 0 before any device is selected, even when
            // none were found.
            if (this.Options.list_devices)
            {
                if (Device.API.MasterDeviceAPIFactory.APIs.Count == 0)
                {
                    this.Print_Line("No devices found.");
                }
                else
                {
                    foreach (var a in Device.API.MasterDeviceAPIFactory.APIs)
                    {
                        this.Print_Line(Format_EVB(a));
                    }
                }
                Environment.Exit(0);
            }

            if (Device.API.MasterDeviceAPIFactory.APIs.Count == 0)
            {
                this.Die("No devices found.");
            }
            if (Device.API.MasterDeviceAPIFactory.APIs.Count > 1)
            {
                if (String.IsNullOrEmpty(this.Options.device))
                {
                    this.Print_Line("You did not specify a --device, but more than one was found.");
                    this.List_EVBs();
                    Environment.Exit(1);
                }
            }
            if (!String.IsNullOrEmpty(this.Options.device))
            {
                api = Device.API.MasterDeviceAPIFactory.APIs.FirstOrDefault(d => d.Unique_ID.ToLower() == this.Options.device.ToLower());
                if (api == null)
                {
                    this.Print_Line("Cound not find device {0}.  Available devices are:", this.Options.device);
                    this.List_EVBs();
                    Environment.Exit(1);
                }
            }
            else
            {
                // Without --device, more than one device has already led to exit above, so index 0
                // is the only device.
                api = Device.API.MasterDeviceAPIFactory.APIs[0];
            }


            return api;
        }

        protected void List_EVBs()
        {
            this.Print_Line("Available devices:");
            foreach (var a in Device.API.MasterDeviceAPIFactory.APIs)
            {
                this.Print_Line("    {0}", Format_EVB(a));
            }
        }

        /// <summary>
        /// Gives 'Unique_ID: short label.'; the ID part is what --device must match.
        /// </summary>
        protected string Format_EVB(IDeviceAPI api)
        {
            return api.Unique_ID + ": " + api.Board_Label_Short + ".";
        }

        /// <summary>
        /// Reports a field-programmer-only option used on a board other than the reference board,
        /// which the message calls USB-spigot mode.
        /// </summary>
        protected void FP_Option_Not_Allowed(string opt)
        {
            this.Die("In USB-spigot mode, you cannot use the {0} option.", opt);
        }

        #endregion
    }
}
