/*
 * Runs the script file at Path with App, cscript.exe unless changed, by passing a ProcessStartInfo
 * with the current directory to ProcessLauncher.StartProcess and returning its result;
 * OnProcessMessage gets a start message and is handed on.
 */
namespace Com.ValmeRix.Timing.Misc
{
    using System;
    using System.Diagnostics;
    using Free.Misc;

    public class ProcessHelper
    {
        public string Path;

        public string Arguments;

        public ProcessNotifyHandler OnProcessMessage;

        public string App = "cscript.exe";

        public ProcessHelper()
        {
        }

        public ProcessResult Start()
        {
            // A missing file throws before anything is reported or started.
            if (!System.IO.File.Exists(this.Path))
            {
                throw new Exception("Path\"" + this.Path + "\" does not exist");
            }

            // Path is quoted so spaces survive while Arguments is appended raw, e.g. Path "run
            // me.js" with Arguments "-x" gives "run me.js" -x.
            string args = "\"" + this.Path + "\" " + this.Arguments;

            this.OnProcessMessage?.Invoke(ProcessNotifyEvent.Text, $"Starting Process {this.App} {args}");
            return ProcessLauncher.StartProcess(new System.Diagnostics.ProcessStartInfo(this.App, args)
            {
                WorkingDirectory = Environment.CurrentDirectory
            }, this.OnProcessMessage);
        }
    }
}
