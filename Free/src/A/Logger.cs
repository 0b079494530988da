namespace A
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Threading;

    public static class Logger
    {
        public static int FirstCounter = 0;
        public static int SecondCounter = 0;
        private static object SyncRoot = new object();
        private static LogFilter filter = LogFilter.All;
        private static StreamWriter writer = null;
        private static OverflowMode overflowMode = OverflowMode.NewFile;
        private static SizeUnit sizeUnit = SizeUnit.Kilobytes;
        private static int maxSize = -1;
        private static string filePath = null;
        static Logger()
        {
            DirectoryInfo info = new DirectoryInfo(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName));
            FileInfo[] files = info.GetFiles(UPL.ZZ(3596));
            // An existing log is reused only when exactly one file matches. With none or several,
            // a fresh timestamped file is started; filePath is still null at this point, so
            // nothing is renamed.
            if (files.Length != 1)
            {
                StartNewFile();
            }
            else
            {
                filePath = files[0].FullName;
            }
            OpenWriter();
        }

        private static void OpenWriter()
        {
            // Any failure to open leaves writer null, and WriteEntry then drops every message
            // without a trace.
            try
            {
                if (writer != null)
                {
                    writer.Close();
                }
                FileInfo info = new FileInfo(filePath);
                if (!info.Exists)
                {
                    writer = info.CreateText();
                }
                else
                {
                    writer = info.AppendText();
                }
            }
            catch
            {
                writer = null;
            }
        }

        public static void Configure(string path, LogLevel level, LogFilter logFilter, OverflowMode mode, SizeUnit unit)
        {
            lock (SyncRoot)
            {
                filePath = path;
                OpenWriter();
            }
            filter = logFilter;
            Mode = mode;
            Unit = unit;
        }

        public static int MaxSize
        {
            get
            {
                return maxSize;
            }
            set
            {
                lock (SyncRoot)
                {
                    // Values below 1024 are raised to 1024, so a limit that has been set is never
                    // smaller than that.
                    if (value < 1024)
                    {
                        maxSize = 1024;
                    }
                    else
                    {
                        maxSize = value;
                    }
                }
            }
        }

        public static OverflowMode Mode
        {
            get
            {
                return overflowMode;
            }
            set
            {
                lock (SyncRoot)
                {
                    overflowMode = value;
                }
            }
        }

        public static SizeUnit Unit
        {
            get
            {
                return sizeUnit;
            }
            set
            {
                lock (SyncRoot)
                {
                    sizeUnit = value;
                }
            }
        }

        public static LogFilter Filter
        {
            get
            {
                return filter;
            }
            set
            {
                lock (SyncRoot)
                {
                    filter = value;
                }
            }
        }

        private static void StartNewFile()
        {
            string str = DateTime.Now.ToString(UPL.ZZ(3511));
            if (filePath != null)
            {
                FileInfo info = new FileInfo(filePath);
                if (info.Exists)
                {
                    // The current writer still holds the file open, so it must be closed before
                    // the file can be renamed.
                    writer.Close();
                    Thread.Sleep(0);
                    // The old file keeps its own name with the timestamp appended, in its own
                    // directory.
                    string str2 = (Path.GetDirectoryName(info.FullName) + UPL.ZZ(3536)) + Path.GetFileNameWithoutExtension(info.FullName) + str + UPL.ZZ(3539);
                    info.MoveTo(str2);
                }
            }
            // The new file is always created beside the executable and named by the timestamp,
            // whatever directory the previous path pointed to.
            filePath = (Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) + UPL.ZZ(3536)) + str + UPL.ZZ(3548);
        }

        private static void TrimFile()
        {
            writer.Close();
            byte[] buffer = File.ReadAllBytes(filePath);
            // Drops the first 512 bytes of the file, so the cut can fall in the middle of a line
            // or a character.
            byte[] destinationArray = new byte[buffer.Length - 0x200];
            for (int i = 0x200; i < buffer.Length; i++)
            {
                destinationArray[i - 0x200] = buffer[i];
            }
            File.Delete(filePath);
            File.WriteAllBytes(filePath, destinationArray);
        }

        private static StreamWriter Writer
        {
            get
            {
                // Runs on every access and reads the file length from disk each time.
                if (IsOverflow)
                {
                    switch (overflowMode)
                    {
                        case OverflowMode.NewFile:
                            StartNewFile();
                            break;

                        case OverflowMode.TrimStart:
                            TrimFile();
                            break;
                    }
                    OpenWriter();
                }
                return writer;
            }
        }

        private static bool IsOverflow
        {
            get
            {
                long length = new FileInfo(filePath).Length;
                // Limit in bytes is MaxSize times the enum value of the unit, computed as long so
                // the product cannot overflow int. For example, MaxSize 2048 with Kilobytes gives
                // 2,048,000 bytes. A maxSize of zero or below, such as the default -1, turns
                // rotation off.
                long limit = ((long) maxSize) * ((int) sizeUnit);
                return ((maxSize > 0) && (limit < length));
            }
        }

        public static void Log_Info(string format, params object[] args)
        {
            Write(args.Length == 0 ? format : string.Format(format, args), LogLevel.Info);
        }

        public static void Log_Exception(Exception exception)
        {
            Write(GeneralUtils.GetExceptionDetails(exception), LogLevel.Error);
        }

        public static void Write(string message)
        {
            Write(message, LogLevel.Info);
        }

        public static void Write(string message, LogLevel level)
        {
            // The filter is read under the same lock the setters take. Warning passes NoInfo but
            // not ErrorsOnly.
            lock (SyncRoot)
            {
                switch (filter)
                {
                    case LogFilter.None:
                        return;

                    case LogFilter.NoInfo:
                        if (level == LogLevel.Info)
                        {
                            return;
                        }
                        break;

                    case LogFilter.ErrorsOnly:
                        if (level != LogLevel.Error)
                        {
                            return;
                        }
                        break;
                }
                WriteEntry(message, level);
            }
        }

        private static void WriteEntry(string message, LogLevel level)
        {
            // The null check reads the field, but the writing goes through the Writer property.
            // Each of the two reads may rotate or trim the file first, because each one rechecks
            // the size.
            if (writer != null)
            {
                DateTime now = DateTime.Now;
                Writer.WriteLine(now.ToString(UPL.ZZ(3559)) + UPL.ZZ(3582) + level.ToString() + UPL.ZZ(3585) + message);
                Writer.Flush();
            }
        }

        public enum LogLevel
        {
            Error = 0,
            Info = 1,
            Warning = 2
        }

        public enum SizeUnit
        {
            Undefined = -1,
            None = 0,
            Kilobytes = 1000,
            Megabytes = 1000000
        }

        public enum LogFilter
        {
            ErrorsOnly = 0,
            NoInfo = 1,
            All = 2,
            None = 3
        }

        public enum OverflowMode
        {
            NewFile = 0,
            TrimStart = 1
        }
    }
}
