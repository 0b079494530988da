/*
 * Carries part, output folder and file names for generated header and C files.
 */
namespace Com.ValmeRix.Timing.Device.IO
{
    using System;
    using System.IO;
    using Com.ValmeRix.Timing.Device.Misc;


	public class ATECFileOptions
	{
		public PartID Part_ID = PartID.Unknown;
		public String Dest_Dir = null;
		public String Header_Filename = @"qupll_ate_c_header.h";
		public String C_Filename = @"qupll_ate_c_header.c";
		/// <summary>
		/// Throws ArgumentNullException until Dest_Dir is set, as Path.Combine rejects null.
		/// </summary>
		public String Header_Pathname { get { return Path.Combine(Dest_Dir, Header_Filename); } }
		public String C_Pathname { get { return Path.Combine(Dest_Dir, C_Filename); } }
	}
}
