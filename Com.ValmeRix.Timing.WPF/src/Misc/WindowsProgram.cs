/*
 * Adapts a command-line program to a WPF application. Parse errors, a failed required-argument
 * check and usage requests are reported in dialogs, and the version is shown in a MessageWindow.
 * Die forces the engine to exit, creating an engine first if none exists. Execute_Wrapper flushes
 * the log after Execute.
 */
using System.Windows;
using System;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.WPF.Misc
{
	public abstract partial class WindowsProgram<TOpt> : CommandLineProgram<TOpt>
		where TOpt : CommandLineProgramOptions, new()
	{
		
		protected WindowsProgram()
		{ }
		
		public override void Execute_Wrapper()
		{
			Execute();
			// The flush runs only when Execute returns normally; an exception skips it.
			Log.Flush();
		}
		
		public override void Opt_Parser_Error(Exception ex)
		{
			LineBuilder x = new LineBuilder();
			x.Append_Line("The arguments supplied could not be parsed:");
			x.Append_Line(ex.Message);
			x.Append_Line("");
			x.Append_Line(Gen_Usage());
			Show_Message("Bad Argument", x.ToString());
		}
		
		public override void Usage_Error()
		{
			LineBuilder x = new LineBuilder();
			x.Append_Line("The arguments provided were not true.\nMissing keys:");
			// Each entry of Required goes on its own tab-indented line, followed by a blank line
			// and the usage text.
			foreach (var y in Required)
				x.Append_Line("\t{0}", y);
			x.Append_Line("");
			x.Append_Line(Gen_Usage());
			Show_Message("Bad Argument List", x.ToString());
		}
		
		public override void Usage()
		{
			Show_Message("Program Usage", Gen_Usage());
		}
		
		public override void Version()
		{
			MessageWindow.Do_Show_Dialog("Version " + SiApp.Engine.Version, SiApp.Engine.Engine_Name, "");
		}
		
		public virtual string Gen_Usage()
		{
			return Get_Option_Formatter().Gen_Usage_String(UsageFormat.Plain_Text, null, false, "");
		}
		
		public override void Die()
		{
			// Creating an engine here lets Exit_Forced run even when none was set up.
			if (SiApp.Engine == null)
				SiApp.Engine = new SiAppEngine();
			SiApp.Engine.Exit_Forced();
		}
		
		public override void Die(string format, params object[] args)
		{
			// The dialog is shown before Die, so the message is visible before the forced exit;
			// string.Format throws FormatException on a malformed format.
			var r = MessageWindow.Do_Show_Blockquoted_Dialog("Fatal Error", string.Format(format, args), "", "Exit", "");
			Die();
		}
	}
}
