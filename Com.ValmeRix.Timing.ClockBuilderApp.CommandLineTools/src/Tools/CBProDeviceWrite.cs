using System;
using Com.ValmeRix.Timing.ClockBuilderApp.CommandLineTools.Core;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.ClockBuilderApp.CommandLineTools
{
    [Serializable]
    public class DeviceWriteOpts : DeviceTargetOpts, IDeviceFamilyOpts
    {
        [ArgumentSatisfaction(ArgumentSatisfactionRequirement.Required)]
        [ArgumentDocumentation("The project file to write to the device. You must specify this.")]
        [ArgumentPlaceHolder("pathname")]
        public string project = "";

        [ArgumentSatisfaction(ArgumentSatisfactionRequirement.Optional)]
        [ArgumentDocumentation("The part family of the device in a field programmer's socket.")]
        [ArgumentPlaceHolder("ID")]
        public string family;

        string IDeviceFamilyOpts.family
        {
            get { return family; }
        }
    }

    /// <summary>
    /// Writes a project's design to the device on a board or in a field programmer:
    /// CBProDeviceWrite --project=design.xml [--device=ID] [--list-devices] [--family=ID --mode=ID
    /// --speed=Hz --io-voltage=V --i2c-address=N --noscan-in-fp-registers-mode]
    /// </summary>
    public class CBProDeviceWrite : DeviceTargetProgram<DeviceWriteOpts>
    {
        public override void Execute()
        {
            IDeviceAPI api = this.Find_Device();
            if (String.IsNullOrEmpty(this.Options.project))
                this.Die("You must specify a --project.");
            ISingleDeviceDesign design = TimingUtils.Restore_Design(this.Options.project);
            this.Configure_Board_And_FP(design, api, UseID.Write);
            IDUTEVBDeviceAPI evb = api as IDUTEVBDeviceAPI;
            if (evb == null)
                this.Die("{0} cannot take a design.", this.Format_EVB(api));
            design.Write(evb, DUTWriteValidationMode.FailWithInvalidWrite);
            this.Print_Line("Wrote {0} to {1}", this.Options.project, this.Format_EVB(api));
        }

        protected override string Create_Family_Opt_Description()
        {
            return "The part family, by its CLI_Arg in the table below.";
        }

        public override void Usage()
        {
            base.Usage();
            this.Add_Field_Programmer_Section(new Usage(this.Out));
        }

        public static int Main(string[] args)
        {
            return Main<CBProDeviceWrite>(args);
        }
    }
}
