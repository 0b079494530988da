extern alias write;
using System;
using System.Diagnostics;
using System.IO;
using Com.ValmeRix.Timing.ClockBuilderApp.CommandLineTools;
using Xunit;

namespace Tests
{
    // The command-line tools (025), started through their own Main. No board is attached here (the
    // USB bridge stand-in lists none), and no part family builds yet to read a project file.
    public class CommandLineToolsTests
    {
        static int Run(Func<string[], int> main, out string errors, params string[] args)
        {
            TextWriter saved = Console.Error;
            StringWriter capture = new StringWriter();
            Console.SetError(capture);
            try
            {
                return main(args);
            }
            finally
            {
                Console.SetError(saved);
                errors = capture.ToString();
            }
        }

        // C1: --list-devices prints the boards and ends the process, so the tool runs as one.
        [Fact]
        public void Device_write_lists_the_boards()
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CBProDeviceWrite.exe");
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" --list-devices") { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process p = Process.Start(info))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                Assert.Equal(0, p.ExitCode);
                Assert.Equal("No devices found.", output.Trim());
            }
        }

        // C2: a missing --project or --outfile is refused with its Die_Exception message.
        [Fact]
        public void Registers_export_refuses_a_missing_project_or_outfile()
        {
            string errors;
            Assert.Equal(1, Run(CBProProjectRegistersExport.Main, out errors, "--outfile=registers.txt"));
            Assert.Contains("You must specify a --project.", errors);
            Assert.Equal(1, Run(CBProProjectRegistersExport.Main, out errors, "--project=design.xml", "--no-header"));
            Assert.Contains("You must specify an --outfile", errors);
        }

        // C3: the board is looked up first; with none attached the write is refused.
        [Fact]
        public void Device_write_needs_a_board()
        {
            string errors;
            Assert.Equal(1, Run(write::Com.ValmeRix.Timing.ClockBuilderApp.CommandLineTools.CBProDeviceWrite.Main, out errors, "--project=design.xml", "--device=EVB1"));
            Assert.Contains("No devices found.", errors);
        }
    }
}
