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
			var product_version = FileVersionInfo.GetVersionInfo (file_path).ProductVersion;
			this.Product_Version = new Version( product_version );
		}

 

	}
}
