using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.OPN;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
namespace A {
    /// <summary>
    /// Writes the production-test file, a saved copy of the design and two PDF reports for one part
    /// number, after stamping the part fields onto the design passed in through the options.
    /// </summary>
    public class PlanFileWriter {
        /// <summary>
        /// WZ writes into a per-part folder under Options.OZ; ZZ writes to temporary files and
        /// ignores OZ.
        /// </summary>
        public enum FileDestination { WZ, ZZ }
        private WriteRequest options;
        public PlanFileWriter(PlanFileWriter.WriteRequest options) {
            Options = options;
        }
        public ISingleDeviceDesignWithPlan ZZ {
            get { return Options.WZ; }
        }
        public WriteRequest Options {
            get { return options; }
            private set { options = value; }
        }
        /// <summary>
        /// The folder is checked only in WZ mode. The stamps below change the caller's design
        /// itself, not a copy.
        /// </summary>
        public WrittenPlan AZ() {
            if (Options.LZ == A.PlanFileWriter.FileDestination.WZ) {
                if (string.IsNullOrEmpty(Options.OZ))
                    throw new Exception(ESZ.ZZ(301));
                if (!Directory.Exists(Options.OZ))
                    throw new AGL(ESZ.ZZ(433), new object[]{Options.OZ});
            }
            ZZ.Device_Revision = Options.KZ;
            ZZ.OPN_Grade = Options.ZZ;
            ZZ.OPN_ID = Options.AZ;
            ZZ.OPN_Revision = Options.FZ;
            var result = new A.PlanFileWriter.WrittenPlan {
                WZ = ZZ.OPN,
            };
            // Every FileID gets a path before anything is written. In WZ mode an id without an
            // extension case in GetFilePath throws here.
            foreach (FileID FileID in IBL.WF<FileID>()) {
                result.ZZ[FileID] = GetFilePath(FileID);
            }
            try {
                // If the test export fails, the error is logged and rethrown, so the design copy
                // and the reports are never written.
                ZZ.Export_For_PTE(result.ZZ[FileID.PTE]);
            } catch (Exception ex) {
                EPK.DZ(ex, ESZ.ZZ(486));
                throw ex;
            }
            // Filename is put back after Save, so the design keeps the name it had before the
            // export, whatever Save does to it.
            string Filename = ZZ.Filename;
            ZZ.Save(result.ZZ[FileID.SingleDeviceDesign]);
            ZZ.Filename = Filename;
            ExportReport(result.ZZ[FileID.Summary], DesignReport.ReportKind.WZ);
            ExportReport(result.ZZ[FileID.Report], DesignReport.ReportKind.ZZ);
            return result;
        }
        private string GetFilePath(FileID fileId) {
            // Path.GetTempFileName creates an empty .tmp file on each call, so every FileID still
            // gets its own distinct file.
            if (Options.LZ == FileDestination.ZZ)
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
            default:
                throw new Exception(ESZ.ZZ(584));
            }
            // The folder and file names both start with OPN and the revision. A byte revision of 3
            // prints as "3".
            string folder = Path.Combine(Options.OZ, string.Concat(ZZ.OPN, ESZ.ZZ(619), Options.FZ.ToString()));
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            return Path.Combine(folder, string.Concat(ZZ.OPN, ESZ.ZZ(619), Options.FZ.ToString(), ESZ.ZZ(622), fileId.ToString(), ESZ.ZZ(625), extension));
        }
        private void ExportReport(string path, DesignReport.ReportKind kind) {
            new DesignReport(this.ZZ, kind).KZ(path);
        }
        public class WriteRequest {
            public ISingleDeviceDesignWithPlan WZ;
            public string ZZ;
            public string AZ;
            /// <summary>
            /// Revision is a byte, so 0 to 255.
            /// </summary>
            public byte FZ;
            public string KZ;
            public PlanFileWriter.FileDestination LZ;
            public string OZ;
            }
        public class WrittenPlan {
            public string WZ;
            public Dictionary<FileID, string> ZZ = new Dictionary<FileID, string>();
            public string AZ {
                // Throws if no paths were added. In WZ mode all files share one folder; in ZZ mode
                // this is the temp folder.
                get { return Path.GetDirectoryName(ZZ.First().Value); }
            }
        }
    }
}
