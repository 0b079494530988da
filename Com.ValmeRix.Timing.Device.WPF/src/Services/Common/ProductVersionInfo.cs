using System;
using System.Reflection;

namespace Com.ValmeRix.Timing.Device.WPF.Services.Common
{
	/// <summary>A version as the service pages show it.</summary>
	public static class VersionFormat
	{
		public static string To_Display_String( Version version )
		{
			return version == null ? "" : version.ToString();
		}
	}

	/// <summary>Kinds of a product build.</summary>
	[Flags]
	public enum ProdVersion
	{
		None = 0,
		/// <summary>A build for the maker's own staff.</summary>
		Internal = 1,
	}

	/// <summary>Where a product version's flags are read.</summary>
	public enum ProdVersionSource
	{
		/// <summary>The program's build: its assembly configuration names the flags.</summary>
		Build,
	}

	/// <summary>The running product's release facts, read from the program's assembly.</summary>
	public static class ProductVersionInfo
	{
		public class ReleaseInfo
		{
			public string Copyright;
		}

		static Assembly Program_Assembly
		{
			get { return Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly(); }
		}

		/// <summary>Null when the program's assembly carries no copyright.</summary>
		public static ReleaseInfo Get_Release_Info()
		{
			var a = (AssemblyCopyrightAttribute) Attribute.GetCustomAttribute( Program_Assembly, typeof( AssemblyCopyrightAttribute ) );
			return a == null ? null : new ReleaseInfo { Copyright = a.Copyright };
		}

		/// <summary>Whether the build's assembly configuration names the flag (e.g. "Release Internal").</summary>
		public static bool Has_Flag( ProdVersion flag, ProdVersionSource source )
		{
			var a = (AssemblyConfigurationAttribute) Attribute.GetCustomAttribute( Program_Assembly, typeof( AssemblyConfigurationAttribute ) );
			if (a == null || a.Configuration == null) { return false; }
			foreach (string word in a.Configuration.Split( ' ', ',', ';', '-' ))
			{
				if (string.Equals( word, flag.ToString(), StringComparison.OrdinalIgnoreCase )) { return true; }
			}
			return false;
		}
	}
}
