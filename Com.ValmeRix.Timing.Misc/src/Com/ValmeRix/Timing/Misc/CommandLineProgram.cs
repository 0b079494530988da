using System;
using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>How Gen_Usage_String writes the usage.</summary>
    public enum UsageFormat
    {
        Plain_Text,
    }

    /// <summary>The parser of a command-line program (A.QW) under its readable name.</summary>
    public class CommandLineOptionParser : A.QW
    {
    }

    /// <summary>Writes the usage of a command-line program: its help text (BuildHelp).</summary>
    public class CommandLineOptionFormatter
    {
        readonly Func<A.CW> build_help;
        public CommandLineOptionFormatter(Func<A.CW> buildHelp) { build_help = buildHelp; }

        public string Gen_Usage_String(UsageFormat format, IEnumerable<string> options, bool verbose, string indent)
        {
            string text = build_help().ToString();
            return string.IsNullOrEmpty(indent) ? text : A.TextFunctions.Indent(text, indent);
        }
    }

    /// <summary>
    /// A.CommandLineProgram under the names the windows programs use: Run(args) parses and runs
    /// Execute (through Execute_Wrapper); a parse error goes to Opt_Parser_Error, the collected
    /// errors to Usage_Error, --help to Usage and --version to Version.
    /// </summary>
    public abstract class CommandLineProgram<TOpt> : A.CommandLineProgram<TOpt>
        where TOpt : CommandLineProgramOptions, new()
    {
        /// <summary>When set, an exception from Execute is logged and the program goes on.</summary>
        public bool Catch_Exceptions_From_Run_And_Leave_App_Open;

        public string Program_Name { get { return ProgramName; } set { ProgramName = value; } }
        public string Usage_Name { get { return base.Usage; } set { base.Usage = value; } }

        public TOpt App_Opts { get { return Options; } }
        public CommandLineOptionParser Opt_Parser { get { return Parser as CommandLineOptionParser; } }

        /// <summary>The problems found in the arguments.</summary>
        public IEnumerable<string> Required { get { return Errors; } }

        public CommandLineOptionFormatter Get_Option_Formatter() { return new CommandLineOptionFormatter(BuildHelp); }

        public void Run(string[] args) { Execute(args); }

        public abstract void Execute();
        public virtual void Execute_Wrapper() { Execute(); }
        public abstract void Opt_Parser_Error(Exception ex);
        public abstract void Usage_Error();
        public new abstract void Usage();
        public abstract void Version();
        public abstract void Die();
        public abstract void Die(string format, params object[] args);

        public virtual void Show_Message(string title, string text)
        {
            Console.WriteLine(title);
            Console.WriteLine(text);
        }

        public override void Run()
        {
            if (!Catch_Exceptions_From_Run_And_Leave_App_Open)
            {
                Execute_Wrapper();
                return;
            }
            try
            {
                Execute_Wrapper();
            }
            catch (Exception ex)
            {
                Log.Error(ex, "{0}", Program_Name);
            }
        }

        public override void OnParseError(Exception exception) { Opt_Parser_Error(exception); }
        public override void ShowErrors() { Usage_Error(); }
        public override void ShowHelp() { Usage(); }
        public override void ShowVersion() { Version(); }
        public override void Terminate() { Die(); }
        public override void WriteLine(string format, params object[] args) { Console.WriteLine(format, args); }
        public override void WriteLine() { Console.WriteLine(); }
    }
}
