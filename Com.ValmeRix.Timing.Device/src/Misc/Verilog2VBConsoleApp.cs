/*
 * Abstract console program that converts Verilog timing files to VB. Subclasses supply the
 * converter through Create_Converter. Execute then hands the positional input paths and the
 * out_dir option to that converter. Any exception raised during conversion ends the run through
 * Die, with BradeVanException's extended message.
 */
using Com.ValmeRix.Timing.Misc;
using System;
using Free.Misc;

namespace Com.ValmeRix.Timing.Device.Misc
{
	public abstract      class		Verilog2VBConsoleApp : ConsoleApp<Verilog2VBConsoleApp.CommandLineOpts>
	{
		/// <summary>
		/// Called once per Execute run; the returned converter does all the file work.
		/// </summary>
		protected abstract   Verilog2VB	Create_Converter();

		public               Verilog2VBConsoleApp() : base()
			{ Description = base.Description + ": converts Verilog timing description source and header files to VB"; }
		public override      void	Execute()
		{
			if(opts.Args.Length == 0) { PR("No input files were specified to convert!"); }
			Verilog2VB v2vb = Create_Converter();
			try { v2vb.Convert_And_Create_VB_Files(opts.Args, opts.out_dir); }
			catch(Exception ex) { Die("Conversion error: " + BradeVanException.Extended_Message(ex)); }
		}

		[Serializable]
		public new class	CommandLineOpts : CommandLineProgramOptions
		{
			[DescriptionAttribute(@"Output directory for converted files. If you do not specify this, .vb files will get created in the same folder of the source .v file.")]
			[ArgumentSpecificationAttribute("directory-pathname")]
			[OptionalOptionAttribute(ArgDefaultType.UserHint)]
			public string	out_dir=@"";
		}
	}
}
