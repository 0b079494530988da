using System;
using System.IO;
using System.Reflection;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.ClockBuilderApp.CommandLineTools.Core
{
    /// <summary>
    /// Base of the console tools: Options holds the parsed options, Print_Line writes a line, Die
    /// ends the tool with a message by throwing Die_Exception, and Execute does the tool's work.
    /// </summary>
    public abstract class CBProConsoleProgram<TOpt> : CommandLineProgram<TOpt>
        where TOpt : CommandLineProgramOptions, new()
    {
        protected CBProConsoleProgram()
        {
            this.ProgramName = this.GetType().Name;
        }

        /// <summary>
        /// The code the process ends with: 0 unless a refusal or an error happened.
        /// </summary>
        public int Exit_Code;

        public TextWriter Out = Console.Out;
        public TextWriter Err = Console.Error;

        public void Print_Line(string fmt, params object[] args)
        {
            this.Out.WriteLine(args == null || args.Length == 0 ? fmt : string.Format(fmt, args));
        }

        public override void Die(string fmt, params object[] args)
        {
            throw new Die_Exception(args == null || args.Length == 0 ? fmt : string.Format(fmt, args));
        }

        public override void Die()
        {
            Environment.Exit(this.Exit_Code);
        }

        public override void Execute()
        {
        }

        /// <summary>
        /// Registers the part families, parses the arguments and runs the tool; a Die_Exception
        /// or any other error is printed and gives a non-zero exit code.
        /// </summary>
        public static int Main<TProgram>(string[] args) where TProgram : CBProConsoleProgram<TOpt>, new()
        {
            TProgram program = new TProgram();
            try
            {
                PartFamilies.Register_Part_Families();
                program.Run(args);
            }
            catch (Exception xc)
            {
                program.Report(xc);
            }
            return program.Exit_Code;
        }

        void Report(Exception xc)
        {
            while (xc is TargetInvocationException && xc.InnerException != null)
                xc = xc.InnerException;
            if (xc is Die_Exception)
                this.Err.WriteLine(xc.Message);
            else
                this.Err.WriteLine("Error: " + xc.Message);
            this.Exit_Code = 1;
        }

        /// <summary>
        /// An option with an ArgumentPlaceHolder shows that name for its value in the help.
        /// </summary>
        public override void ConfigureParser(A.QW parser)
        {
            base.ConfigureParser(parser);
            foreach (A.EW option in parser.MX())
            {
                ArgumentPlaceHolderAttribute place_holder = (ArgumentPlaceHolderAttribute)Attribute.GetCustomAttribute(option.Member, typeof(ArgumentPlaceHolderAttribute), true);
                if (place_holder != null)
                    option.AX = place_holder.Name;
            }
        }

        public override void Opt_Parser_Error(Exception ex)
        {
            this.Err.WriteLine(ex.Message);
            this.Exit_Code = 1;
        }

        public override void Usage_Error()
        {
            foreach (string error in this.Required)
                this.Err.WriteLine(error);
            this.Err.WriteLine("Use --help for usage.");
            this.Exit_Code = 1;
        }

        public override void Usage()
        {
            this.Out.WriteLine(this.Get_Option_Formatter().Gen_Usage_String(UsageFormat.Plain_Text, null, true, ""));
        }

        public override void Version()
        {
            this.Print_Line("{0} {1}", this.Program_Name, this.GetType().Assembly.GetName().Version);
        }

        public override void WriteLine(string format, params object[] args)
        {
            this.Print_Line(format, args);
        }

        public override void WriteLine()
        {
            this.Out.WriteLine();
        }
    }
}
