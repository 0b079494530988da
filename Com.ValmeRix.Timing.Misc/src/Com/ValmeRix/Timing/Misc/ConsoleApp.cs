/*
 * Base for console programs: normal output goes to standard output and errors to standard error.
 * Every error path (parser error, usage error, Die with a message) prints first and then ends the
 * process with exit code 1 through Environment.Exit.
 */
using System;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// A console program over its parsed options (opts): PR prints a line, Die prints the message
    /// and ends the program with exit code 1.
    /// </summary>
    public abstract class ConsoleApp<TOpt> : CommandLineProgram<TOpt>
        where TOpt : CommandLineProgramOptions, new()
    {
        /// <summary>
        /// The program name defaults to the runtime type's short name, so it is the derived class's
        /// name, not ConsoleApp's.
        /// </summary>
        protected ConsoleApp()
        {
            this.ProgramName = this.GetType().Name;
        }

        protected TOpt opts { get { return this.Options; } }

        public void PR(string format, params object[] args)
        {
            // With no arguments the format is printed as is, so text containing braces is never
            // read as placeholders.
            Console.WriteLine(args == null || args.Length == 0 ? format : string.Format(format, args));
        }

        public override void Die() { Environment.Exit(1); }

        public override void Die(string format, params object[] args)
        {
            Console.Error.WriteLine(args == null || args.Length == 0 ? format : string.Format(format, args));
            Die();
        }

        public override void Opt_Parser_Error(Exception ex) { Die(ex.Message); }

        public override void Usage_Error()
        {
            foreach (string error in this.Required)
                Console.Error.WriteLine(error);
            Die("Use --help for usage.");
        }

        public override void Usage()
        {
            Console.WriteLine(this.Get_Option_Formatter().Gen_Usage_String(UsageFormat.Plain_Text, null, true, ""));
        }

        public override void Version()
        {
            PR("{0} {1}", this.Program_Name, this.GetType().Assembly.GetName().Version);
        }
    }
}
