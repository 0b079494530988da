// Stand-in for the maker's Python frequency planner: the embedded Python engine that the
// Python-planned families import (A.Python.Import) and its command-line front end cbpro_cli.exe
// (CBProCli). The planner is not part of this code and cannot be had, so importing it refuses with
// PlannerNotAvailableException; designs of those families open, save and export, but planning
// them reports that the planner is missing.
using System;

namespace A
{
	public static class Python
	{
		public static dynamic Import(string module)
		{
			throw new Com.ValmeRix.Timing.Device.PyDesign.PlannerNotAvailableException(module);
		}
	}
}

namespace Com.ValmeRix.Timing.Device.PyDesign
{
	public class PlannerNotAvailableException : Exception
	{
		public PlannerNotAvailableException(string module)
			: base("The Python frequency planner (" + module + ") is not available on this installation.")
		{
		}
	}

	/// <summary>
	/// Where the planner's command-line program lives; nothing here runs it.
	/// </summary>
	public static class CBProCli
	{
		public static string Exe_Path { get; set; }
	}
}
