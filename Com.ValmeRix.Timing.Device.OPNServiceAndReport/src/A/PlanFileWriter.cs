/*
 * Writes a design's output files for a part. Write_Files checks the destination folder and copies
 * the request's die revision, grade, part number and part revision onto the design. It then
 * resolves one path per file ID, exports the PTE file, saves the design, and exports two PDF
 * reports, WZ as the summary and ZZ as the report. The design in the request is modified in place,
 * and the result holds the OPN and the paths.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.OPN;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
namespace A {
    public class PlanFileWriter {
        /// <summary>
        /// WZ writes into a per-part folder under Options.Folder; ZZ writes to temporary files and
        /// ignores OZ.
        /// </summary>
        public enum FileDestination { WZ, ZZ }
        private WriteRequest options;
        public PlanFileWriter(PlanFileWriter.WriteRequest options) {
            Options = options;
        }
        public ISingleDeviceDesignWithPlan Design {
            get { return Options.Design; }
        }
        public WriteRequest Options {
            get { return options; }
            private set { options = value; }
        }
        public WrittenPlan Write_Files() {
            // The folder is checked only for WZ, because ZZ writes temporary files and never reads
            // Folder.
            if (Options.Destination == A.PlanFileWriter.FileDestination.WZ) {
                if (string.IsNullOrEmpty(Options.Folder))
                    throw new Exception(ESZ.ZZ(301));
                if (!Directory.Exists(Options.Folder))
                    throw new AGL(ESZ.ZZ(433), new object[]{Options.Folder});
            }
            Design.Device_Revision = Options.Die_Revision;
            Design.OPN_Grade = Options.Grade;
            Design.OPN_ID = Options.Part_Number;
            Design.OPN_Revision = Options.Part_Revision;
            var result = new A.PlanFileWriter.WrittenPlan {
                OPN = Design.OPN,
            };
            foreach (FileID FileID in IBL.WF<FileID>()) {
                result.Paths[FileID] = GetFilePath(FileID);
            }
            // A failing PTE export is logged through EPK.DZ and rethrown, so no later file is
            // written.
            try {
                Design.Export_For_PTE(result.Paths[FileID.PTE]);
            } catch (Exception ex) {
                EPK.DZ(ex, ESZ.ZZ(486));
                throw ex;
            }
            // Filename is captured before Save and restored after it, so the design keeps the file
            // name it had before this export.
            string Filename = Design.Filename;
            Design.Save(result.Paths[FileID.SingleDeviceDesign]);
            Design.Filename = Filename;
            ExportReport(result.Paths[FileID.Summary], DesignReport.ReportKind.WZ);
            ExportReport(result.Paths[FileID.Report], DesignReport.ReportKind.ZZ);
            return result;
        }
        private string GetFilePath(FileID fileId) {
            // In ZZ mode each call creates a new temporary file and returns its path, and the file
            // ID is not used.
            if (Options.Destination == FileDestination.ZZ)
                return Path.GetTempFileName();
            string extension;
            switch (fileId) {
            case FileID.PTE:
                extension = ESZ.ZZ(545);
                break;
            case FileID.SingleDeviceDesign:
                extension = ESZ.ZZ(552);
                break;
            case FileID.Report:
            case FileID.Summary:
                extension = ESZ.ZZ(577);
                break;
            // A file ID without a mapped extension throws, which stops path resolution in
            // Write_Files.
            default:
                throw new Exception(ESZ.ZZ(584));
            }
            // The folder name joins the OPN and the part revision with a separator; for revision 3
            // it ends in that separator followed by "3". The folder is created if it is absent.
            string folder = Path.Combine(Options.Folder, string.Concat(Design.OPN, ESZ.ZZ(619), Options.Part_Revision.ToString()));
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            // The file name repeats the folder name, then adds a separator, the file ID's name,
            // another separator and the extension, so Report and Summary share an extension but
            // differ by ID name.
            return Path.Combine(folder, string.Concat(Design.OPN, ESZ.ZZ(619), Options.Part_Revision.ToString(), ESZ.ZZ(622), fileId.ToString(), ESZ.ZZ(625), extension));
        }
        private void ExportReport(string path, DesignReport.ReportKind kind) {
            new DesignReport(this.Design, kind).Export_To_Pdf(path);
        }
        public class WriteRequest {
            public ISingleDeviceDesignWithPlan Design;
            public string Grade;
            public string Part_Number;
            public byte Part_Revision;
            public string Die_Revision;
            public PlanFileWriter.FileDestination Destination;
            public string Folder;
            }
        public class WrittenPlan {
            public string OPN;
            public Dictionary<FileID, string> Paths = new Dictionary<FileID, string>();
            public string Folder {
                // Folder is the directory of the first stored path, which is the temp directory in
                // ZZ mode, and it throws when Paths is empty.
                get { return Path.GetDirectoryName(Paths.First().Value); }
            }
        }
    }
}
