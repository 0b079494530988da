using System;
using Com.ValmeRix.Timing.ClockBuilderApp.CommandLineTools.Core;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.ClockBuilderApp.CommandLineTools
{
    [Serializable]
    public class ProjectRegistersExportOpts : ProjectExportOpts
    {
    }

    /// <summary>
    /// Writes the register values of a project's design to a file:
    /// CBProProjectRegistersExport --project=design.xml --outfile=registers.txt [--no-header]
    /// </summary>
    public class CBProProjectRegistersExport : ProjectExportProgram<ProjectRegistersExportOpts>
    {
        public override void Execute()
        {
            base.Execute();
            ISingleDeviceDesign design = TimingUtils.Restore_Design(this.Options.project);
            design.Export_Registers_File(new ExportRegistersOptions { Include_Header = !this.Options.no_header }, this.Options.outfile);
            this.Print_Line("Exported the registers of {0} to {1}.", this.Options.project, this.Options.outfile);
        }

        public static int Main(string[] args)
        {
            return Main<CBProProjectRegistersExport>(args);
        }
    }
}
