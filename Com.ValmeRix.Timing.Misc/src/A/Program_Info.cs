/*
 * Reads a file's product version into a Version, and falls back to the four numeric product parts
 * when the version text does not parse.
 */
using System;
using System.Diagnostics;

namespace A {
    public class Program_Info {
        public string File_Path;
        public Version Product_Version;



        public Program_Info () {

        }

		public Program_Info (string file_path) {
			this.File_Path = file_path;
			var version_info = FileVersionInfo.GetVersionInfo (file_path);
			var product_version = version_info.ProductVersion;
			Version parsed_version;
			// For example, "1.2.3-beta" fails TryParse, so the result is built from
			// ProductMajorPart, ProductMinorPart, ProductBuildPart and ProductPrivatePart.
			this.Product_Version = Version.TryParse( product_version, out parsed_version )
				? parsed_version
				: new Version( version_info.ProductMajorPart, version_info.ProductMinorPart, version_info.ProductBuildPart, version_info.ProductPrivatePart );
		}

 

	}
}
