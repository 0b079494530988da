using System;
using System.IO;
using Com.ValmeRix.Timing.ClockBuilderApp.CommandLineTools.Core;
using Xunit;

namespace Tests
{
    // The command-line tools (025): their base's start, options and refusals.
    public class CommandLineToolsTests
    {
        [Serializable]
        public class Export_Opts : ProjectExportOpts
        {
        }

        // An export on the tools' export base: it writes the project's name to the outfile.
        public class Export_Tool : ProjectExportProgram<Export_Opts>
        {
            public override void Execute()
            {
                base.Execute();
                File.WriteAllText(this.FA.outfile, this.FA.project + (this.FA.no_header ? "" : " with header"));
            }
        }

        static int Run(out string errors, params string[] args)
        {
            TextWriter saved = Console.Error;
            StringWriter capture = new StringWriter();
            Console.SetError(capture);
            try
            {
                return CBProConsoleProgram<Export_Opts>.Main<Export_Tool>(args);
            }
            finally
            {
                Console.SetError(saved);
                errors = capture.ToString();
            }
        }

        [Fact]
        public void Export_takes_its_dashed_options_and_refuses_a_missing_project_or_outfile()
        {
            string outfile = Path.GetTempFileName();
            try
            {
                string errors;
                Assert.Equal(0, Run(out errors, "--project=design.xml", "--outfile=" + outfile, "--no-header"));
                Assert.Equal("design.xml", File.ReadAllText(outfile));

                Assert.Equal(1, Run(out errors, "--outfile=" + outfile));
                Assert.Contains("You must specify a --project.", errors);
                Assert.Equal(1, Run(out errors, "--project=design.xml"));
                Assert.Contains("You must specify an --outfile", errors);
                Assert.Equal(1, Run(out errors, "--project=design.xml", "--outfile=" + outfile, "--no-such-option"));
                Assert.Contains("--no-such-option", errors);
            }
            finally
            {
                File.Delete(outfile);
            }
        }
    }
}
