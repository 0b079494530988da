/*
 * Describes one kind of Si55xx programming file: its ID, base name, flags, descriptions and length
 * position in the burnfile. Its Supported predicate decides, per design, whether the file applies.
 */
namespace Com.ValmeRix.Timing.Device.Si55xx.Misc
{
	using System;
	using A;
	using Com.ValmeRix.Timing.Device.Data;
	using Com.ValmeRix.Timing.Device.Misc;
	using Com.ValmeRix.Timing.Device.Si55xx.Data;
	using Com.ValmeRix.Timing.Device.Si55xx.IO;

	public class Si55xxProgrammingFileInfo
	{
		public Si55xxProgrammingFileID		ID;
		public String						Basename;
		public Boolean						Factory_Only;
		public Boolean						Embedded;

		public String						Description;
		public String						Description_For_PTE_File;

		public Int32						Length_Position_In_Burnfile;

		public Func<Si55xxDesign, Boolean>	Supported;


		public Si55xxProgrammingFileInfo()
		{
		}

		public override String ToString()
		{
			return String.Format(In_Loc.Si55xxProgrammingFileInfo_002, this.ID, this.Basename, this.Factory_Only, this.Embedded);
		}
	}
}
