using Com.ValmeRix.Timing.Logging;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// A log writing class that can feed to `Logger.EntryLogged`
    /// </summary>
    public class LogFileWriter
    {
        /// <summary>
        /// The folder to write the log file to
        /// </summary>
        public string WriteDirectory = null;
        private string _log_file;
        private System.IO.StreamWriter _log_writer;
        /// <summary>
        /// Prefix to apply to the log file name
        /// </summary>
        public string name_prefix = "";

        /// <summary>
        /// The log file written to
        /// </summary>
        public string Log_File { get => _log_file; private set => _log_file = value; }


        /// <summary>
        /// Initializes the log and creates the log file. Must set WriteDirectory beforehand.
        /// </summary>
        /// <returns>The newly created log file</returns>
        public string CreateLog()
        {
            if (string.IsNullOrEmpty(WriteDirectory))
            {
                throw new System.Exception("Set `WriteDirectory` before calling `CreateLog`!!");
            }

            MiscUtil.EnsureFolderExists(WriteDirectory);

            // The name depends on the time stamp, so several calls that get the same stamp will
            // write to the same file, and File.CreateText overwrites it.
            var file_name = name_prefix + TimeStamp.GetProjectStamp() + ".log";
            Log_File = System.IO.Path.Combine(WriteDirectory, file_name);

            _log_writer = System.IO.File.CreateText(Log_File);

            // Hooked up only after the writer exists, so the handler never sees a null writer; the
            // LogFramework message just below is also written to the file.
            Logger.EntryLogged += Logger_EntryLogged;
            Logger.LogFramework("Logging to file @ {0}", Log_File);
            return Log_File;
        }

        /// <summary>
        /// Stops logging and flushes the log file
        /// </summary>
        public void CloseLog()
        {
            if (_log_writer == null)
            {
                throw new System.Exception("Call `CreateLog` before calling `CloseLog`!!");
            }

            // Unhooked before closing so that no entry is written to a disposed writer; a second
            // CloseLog throws because the writer is now null.
            Logger.EntryLogged -= Logger_EntryLogged;

            _log_writer.Close();
            _log_writer.Dispose();
            _log_writer = null;
        }

        private void Logger_EntryLogged(object sender, LogEntry e)
        {
            _log_writer.WriteLine("{0} {1} > {2}", e.Timestamp, e.Level, e.Message);
        }
    }
}
