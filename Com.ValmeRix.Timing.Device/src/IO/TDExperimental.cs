using System.Reflection;

namespace Com.ValmeRix.Timing.Device.IO
{
	/// <summary>
	/// Experimental settings of the timing-device library: whether register maps show the
	/// engineering names instead of the customer's, and the tool that generates the files.
	/// </summary>
	public static class TDExperimental
	{
		public static bool DisplayEngineeringNames;

		/// <summary>
		/// The program that writes a generated file, as its name and version.
		/// </summary>
		public static string Summary
		{
			get
			{
				AssemblyName name = (Assembly.GetEntryAssembly() ?? typeof(TDExperimental).Assembly).GetName();
				return name.Name + " " + name.Version;
			}
		}
	}
}
