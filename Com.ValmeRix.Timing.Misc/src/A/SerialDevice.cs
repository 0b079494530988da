/*
 * Finds COM ports through the WMI Win32_SerialPort class, keeps one shared, port-sorted list of
 * SerialDevice instances, and raises PortsChanged with the added, removed and unchanged devices
 * whenever the list is rebuilt. Monitoring is reference-counted: the first StartMonitoring creates
 * a one-shot timer, and each tick rebuilds the list only when the number of ports has changed.
 * Each device wraps a SerialPort at 115200 baud, 8N1, with no handshake, and drives a line-based
 * shell on the far end using prompt markers, a Ctrl-C byte, an EOT byte and GUID-tagged command
 * frames. A device must be opened before any command, and every command first calls ResetToPrompt
 * so it starts from a known prompt.
 */
using Com.ValmeRix.Timing.Misc;

namespace A {
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.IO.Ports;
    using System.Linq;
    using System.Management;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Timers;
    using System;
    public class SerialDevice : System.IDisposable, System.IComparable<SerialDevice> {
        /// <summary>
        /// Shared list of devices, rebuilt in place by Refresh under syncRoot and kept sorted by
        /// port number.
        /// </summary>
        private static List<SerialDevice> ports;
        /// <summary>
        /// Read only when the first monitor creates the timer, so a later change has no effect
        /// until monitoring stops fully and starts again.
        /// </summary>
        public static TimeSpan PollInterval = TimeSpan.FromMilliseconds(500);
        public readonly int PortNumber;
        private SerialPort serial;
        private static object syncRoot = new object();
        /// <summary>
        /// Number of StartMonitoring calls not yet matched by StopMonitoring; the timer exists only
        /// while this is above zero.
        /// </summary>
        private static int monitorCount = 0;
        private static System.Timers.Timer pollTimer = null;
        /// <summary>
        /// Starts at -1 so the first poll always differs from any real count (0 or more) and
        /// triggers a Refresh.
        /// </summary>
        private static int lastPortCount = -1;
        /// <summary>
        /// A run of CR and LF characters counts as one line break, so "a\r\n\r\nb" splits into "a"
        /// and "b".
        /// </summary>
        private Regex lineSplitter = new Regex("[\r\n]+");
        static SerialDevice() {
            Ports = new List<SerialDevice>();
        }
        public static event EventHandler<SerialDevice.PortsChangedEventArgs> PortsChanged;
        public static List<SerialDevice> Ports {
            get {
                return ports;
            }
            protected set {
                ports = value;
            }
        }
        public static bool IsMonitoring {
            get {
                return SerialDevice.monitorCount > 0;
            }
        }
        public string PortName {
            get {
                return "COM" + this.PortNumber.ToString();
            }
        }
        public SerialPort Serial {
            get {
                return this.serial;
            }
            private set {
                this.serial = value;
            }
        }
        /// <summary>
        /// Keeps only DeviceID values of the form COMn, matched case-insensitively, so "COM12"
        /// gives 12 and "com3" gives 3, while other IDs are skipped. Numbers come back in the order
        /// WMI returns them.
        /// </summary>
        public static int[] GetPortNumbers() {
            List<int> list = new List<int>();
            ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher("Select * From Win32_SerialPort");
            foreach (ManagementObject managementObject in managementObjectSearcher.Get()) {
                foreach (PropertyData propertyData in managementObject.Properties) {
                    if (string.CompareOrdinal(propertyData.Name, "DeviceID") == 0 && propertyData.Value != null) {
                        Match match = Regex.Match(propertyData.Value.ToString(), "^COM([0-9]+)$", RegexOptions.IgnoreCase);
                        if (match.Success) {
                            list.Add(int.Parse(match.Result("$1")));
                        }
                    }
                }
            }
            return list.ToArray();
        }
        /// <summary>
        /// Instances for ports that still exist are reused, so a port that is already open stays
        /// open, and new numbers get fresh, closed devices. Removed devices are only reported, not
        /// closed. For example, a list of {COM1, COM3} and a scan of {3, 5} give Unchanged [COM3],
        /// Added [COM5], Removed [COM1] and a new list [COM3, COM5]. The method returns the new
        /// count.
        /// </summary>
        public static int Refresh() {
            List<SerialDevice> previous;
            PortsChangedEventArgs args;
            UZ message;
            int count;
            lock (SerialDevice.syncRoot) {
                // Snapshot of the old list; matched entries are taken out of it, so whatever
                // remains afterwards is the set of removed ports.
                previous = ports.ToList();
                ports.Clear();
                args = new PortsChangedEventArgs();
                int[] portNumbers = SerialDevice.GetPortNumbers();
                for (int i = 0; i < portNumbers.Length; i++) {
                    int portNumber = portNumbers[i];
                    SerialDevice existing = previous.Find((SerialDevice x) => x.PortNumber == portNumber);
                    if (existing != null) {
                        previous.Remove(existing);
                        args.Unchanged.Add(existing);
                        ports.Add(existing);
                    }
                    else {
                        SerialDevice added = new SerialDevice(portNumber);
                        args.Added.Add(added);
                        ports.Add(added);
                    }
                }
                args.Removed.AddRange(previous);
                // Sorts through IComparable, that is, by PortNumber.
                ports.Sort();
                message = new UZ();
                if (args.Added.Count > 0) {
                    message.JX("&QQ:\r\n{s}", new object[]{
                        YV.J(args.Added, ", ")
                    });
                }
                if (args.Removed.Count > 0) {
                    message.JX("&DD:\r\n{s}", new object[]{
                        YV.J(args.Removed, ", ")
                    });
                }
                if (args.Unchanged.Count > 0) {
                    message.JX("&EE:\r\n{s}", new object[]{
                        YV.J(args.Unchanged, ", ")
                    });
                }
                args.Message = message.K(" ");
                // The event fires while syncRoot is held, so handlers run on the calling thread
                // inside the lock.
                OnPortsChanged(args);
                count = ports.Count;
            }
            return count;
        }
        /// <summary>
        /// Close sends an interrupt before closing any open port. The list is emptied without
        /// raising PortsChanged.
        /// </summary>
        public static void CloseAll() {
            foreach (SerialDevice device in ports) {
                device.Close();
            }
            ports.Clear();
        }
        /// <summary>
        /// The timer is one-shot (AutoReset is false), so the finally block restarts it even if the
        /// WMI query throws. Only a change in the port count triggers Refresh, so swapping one port
        /// for another between two ticks goes unnoticed. Refresh failures are logged and do not
        /// stop polling.
        /// </summary>
        private static void PollTimerElapsed(object sender, ElapsedEventArgs e) {
            lock (SerialDevice.syncRoot) {
                try {
                    int portCount = SerialDevice.GetPortNumbers().Length;
                    if (portCount != SerialDevice.lastPortCount) {
                        SerialDevice.lastPortCount = portCount;
                        try {
                            SerialDevice.Refresh();
                        }
                        catch (Exception ex) {
                            Log.P(ex, "AA!", new object[0]);
                        }
                    }
                }
                finally {
                    SerialDevice.pollTimer.Start();
                }
            }
        }
        public static void StartMonitoring() {
            lock (syncRoot) {
                // Only the first caller creates the timer; nested callers just raise the count.
                if (SerialDevice.monitorCount == 0) {
                    SerialDevice.pollTimer = new System.Timers.Timer();
                    SerialDevice.pollTimer.AutoReset = false;
                    SerialDevice.pollTimer.Interval = SerialDevice.PollInterval.TotalMilliseconds;
                    SerialDevice.pollTimer.Start();
                    SerialDevice.pollTimer.Elapsed += new System.Timers.ElapsedEventHandler(PollTimerElapsed);
                }
                SerialDevice.monitorCount++;
            }
        }
        public static void StopMonitoring() {
            lock (syncRoot) {
                // Calls made when the count is already zero are ignored. The last matching call
                // detaches the handler and disposes the timer.
                if (SerialDevice.monitorCount != 0) {
                    SerialDevice.monitorCount--;
                    if (SerialDevice.monitorCount == 0) {
                        SerialDevice.pollTimer.Elapsed -= new System.Timers.ElapsedEventHandler(PollTimerElapsed);
                        SerialDevice.pollTimer.Stop();
                        SerialDevice.pollTimer.Dispose();
                        SerialDevice.pollTimer = null;
                        SerialDevice.monitorCount = 0;
                    }
                }
            }
        }
        protected static void OnPortsChanged(PortsChangedEventArgs eventArgs) {
            System.EventHandler<SerialDevice.PortsChangedEventArgs> handler = PortsChanged;
            // Sender is null because the event is static.
            handler?.Invoke(null, eventArgs);
        }
        /// <summary>
        /// Only configures the port; nothing is opened until Open is called.
        /// </summary>
        public SerialDevice(int port) {
            this.PortNumber = port;
            this.Serial = new System.IO.Ports.SerialPort(this.PortName);
            this.Serial.BaudRate = 115200;
            this.Serial.DataBits = 8;
            this.Serial.Parity = System.IO.Ports.Parity.None;
            this.Serial.StopBits = System.IO.Ports.StopBits.One;
            this.Serial.Handshake = System.IO.Ports.Handshake.None;
        }
        /// <summary>
        /// Calling this on an open port does nothing. An UnauthorizedAccessException, raised when
        /// another process holds the port, is rethrown as IO with the port name.
        /// </summary>
        public void Open() {
            if (this.Serial.IsOpen) {
                return;
            }
            try {
                this.Serial.Open();
            }
            catch (UnauthorizedAccessException) {
                throw new IO("The device '{s}' is already in use by a different process", new object[]{
                    this.PortName
                });
            }
        }
        public void Close() {
            if (!this.Serial.IsOpen) {
                return;
            }
            // Sends Ctrl-C before closing so the far end leaves any running command.
            this.SendInterrupt();
            this.Serial.Close();
        }
        /// <summary>
        /// Wraps the command between start and end tags built from a fresh GUID, so output from
        /// earlier commands cannot match. For example, with id "x", the output
        /// "&lt;GUID1_x\r\nOK\r\n&lt;/GUID1_x" returns "OK\r\n". A timeoutMs of -1 waits without
        /// limit. The finally block sends the terminator and resets to the prompt even after a
        /// timeout.
        /// </summary>
        public string Execute(string command, int timeoutMs) {
            this.EnsureOpen();
            this.ResetToPrompt();
            System.Guid guid = System.Guid.NewGuid();
            string id = guid.ToString();
            string startTag = "<GUID1_" + id;
            string endTag = "</GUID1_" + id;
            this.Serial.WriteLine("\n");
            // The blank line wakes the shell, and the method waits, without a limit, for any
            // prompt marker before the request is written.
            this.WaitForPrompt(-1);
            string request = startTag + ">" + command + endTag;
            this.Serial.WriteLine(request);
            try {
                var stopwatch = new Stopwatch();
                stopwatch.Start();
                StringBuilder buffer = new StringBuilder();
                while (true) {
                    // Output builds up across polls, and the pattern is re-run on the whole buffer
                    // every 10 ms, so a tag split across reads still matches.
                    buffer.Append(this.Serial.ReadExisting());
                    var match = Regex.Match(buffer.ToString(), "(" + startTag + "[\r\n]+[\\s\\S]*?)" + endTag);
                    if (match.Success) {
                        // Strips the start tag and the line break after it, leaving only the
                        // command output.
                        var result = Regex.Replace(match.Result("$1"), startTag + "[\r\n]+", "");
                        return result;
                    }
                    else {
                        if (timeoutMs != -1) {
                            if (stopwatch.Elapsed.TotalMilliseconds >= timeoutMs) {
                                throw new TimeoutException("Command '" + command + "' timed out after " + timeoutMs.ToString() + " ms.");
                            }
                        }
                        Thread.Sleep(10);
                        continue;
                    }
                }
            }
            finally {
                this.Serial.WriteLine("@ENDGUID1");
                this.ResetToPrompt();
            }
        }
        /// <summary>
        /// There is no tag framing: each complete output line after the first is passed to readLine
        /// until cancellation. The method then ends only by throwing OperationCanceledException.
        /// </summary>
        public void ExecuteStreaming(System.Threading.CancellationToken cancellationToken, string command, Action<string> readLine) {
            this.EnsureOpen();
            this.ResetToPrompt();
            this.Serial.WriteLine(command);
            this.ReadLines(readLine, cancellationToken, true);
        }
        /// <summary>
        /// Sends the command, then the data one line at a time, then EOT, and then waits, without a
        /// limit, for the shell to answer with a prompt before closing the exchange with the
        /// terminator and a reset.
        /// </summary>
        public void SendData(string command, string data) {
            this.EnsureOpen();
            this.ResetToPrompt();
            this.Serial.WriteLine("\n");
            this.WaitForPrompt(-1);
            this.Serial.WriteLine(command);
            // Splitting on CR and LF separately and dropping empty entries turns CRLF into one
            // break and drops blank lines.
            var lines = data.Split(new string[]{
                "\r", "\n"
            }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string line in lines)
            {
                this.Serial.WriteLine(line);
                // A 1 ms pause is placed between lines.
                Thread.Sleep(1);
            }
            SendEndOfTransmission();
            this.WaitForPrompt(-1);
            Thread.Sleep(10);
            this.Serial.WriteLine("@ENDGUID1");
            this.Serial.WriteLine("");
            Thread.Sleep(100);
            this.Serial.WriteLine("");
            this.ResetToPrompt();
        }
        /// <summary>
        /// Checks are made in order: a reply containing "DATA" returns true even if it also
        /// contains "UNLOCKED", and "UNLOCKED" alone returns false. Any other reply throws. The
        /// command runs with no timeout.
        /// </summary>
        public bool SetData(string uniqueKey) {
            string text = this.Execute("set_data {gmkey} [" + uniqueKey + "] [" + uniqueKey + "]", -1);
            if (text.Contains("DATA"))
            {
                return true;
            }
            if (text.Contains("UNLOCKED"))
            {
                return false;
            }
            throw new IO("Failed to set '{s}'; error:set key...Trying again", new object[]{
                uniqueKey
            });
        }
        public void UploadFile(string fileName, string uniqueKey) {
            this.EnsureOpen();
            this.ResetToPrompt();
            // The bytes pass through YK.H before encoding. InsertLineBreaks wraps the Base64 text
            // at 76 characters, and SendData then sends each wrapped line on its own.
            string encoded = System.Convert.ToBase64String(YK.H(System.IO.File.ReadAllBytes(fileName)), Base64FormattingOptions.InsertLineBreaks);
            string command = "GG&AA" + uniqueKey;
            this.SendData(command, encoded);
        }
        public void DownloadFile(string uniqueKey, string fileName) {
            // Convert.FromBase64String ignores whitespace, so the trailing line breaks from
            // Execute do not break decoding. The decoded bytes pass through YK.Q and overwrite any
            // file that already exists.
            byte[] buffer = YK.Q(System.Convert.FromBase64String(Execute("GG&GG" + uniqueKey, -1)));
            File.WriteAllBytes(fileName, buffer);
        }
        public void SendInterrupt() {
            this.EnsureOpen();
            // Byte 3 is ASCII ETX, the Ctrl-C interrupt.
            this.Serial.Write(new byte[]{ 3 }, 0, 1);
        }
        public void SendEndOfTransmission() {
            this.EnsureOpen();
            // Byte 4 is ASCII EOT and ends the data block sent by SendData.
            this.Serial.Write(new byte[]{ 4 }, 0, 1);
        }
        public override string ToString() {
            return this.PortName;
        }
        private void EnsureOpen() {
            if (this.Serial == null || !this.Serial.IsOpen) {
                throw new System.Exception(this.PortName + " was not opened.");
            }
        }
        /// <summary>
        /// Interrupts the shell, sends blank lines and the terminator, then inspects only what
        /// arrived in about 100 ms. If that text contains "COMMAND FAILED", one more terminator is
        /// sent and the reply is read again. The final reply must end exactly with "\n\n[SPACE TO
        /// PAUSE]", or the method throws, so a slow device can fail this check.
        /// </summary>
        private void ResetToPrompt() {
            this.SendInterrupt();
            Thread.Sleep(100);
            this.Serial.WriteLine("");
            this.Serial.WriteLine("@ENDGUID1");
            this.Serial.WriteLine("");
            this.Serial.WriteLine("");
            Thread.Sleep(100);
            var response = this.Serial.ReadExisting();
            if (response.Contains("COMMAND FAILED"))
            {
                this.Serial.WriteLine("@ENDGUID1");
                Thread.Sleep(10);
                this.Serial.WriteLine("");
                Thread.Sleep(100);
                response = this.Serial.ReadExisting();
            }
            if (!response.EndsWith("\n\n[SPACE TO PAUSE]"))
            {
                throw new System.Exception("Could not exit gbe on " + this.PortName);
            }
        }
        /// <summary>
        /// Dispose is implemented explicitly, so it is reached through IDisposable, for example
        /// with a using statement.
        /// </summary>
        void System.IDisposable.Dispose() {
            this.Close();
        }
        /// <summary>
        /// Used by Refresh when it sorts the port list.
        /// </summary>
        int System.IComparable<SerialDevice>.CompareTo(SerialDevice other) {
            return this.PortNumber.CompareTo(other.PortNumber);
        }
        /// <summary>
        /// Bytes are decoded as ASCII and joined to the unfinished piece left over from the last
        /// read. When the input does not end in "\n", the last piece is held back. For example,
        /// pending "ab" plus the chunk "c\r\nde" delivers "abc" and keeps "de". Cancellation is
        /// checked after each poll, and a held-back piece is dropped on exit.
        /// </summary>
        private void ReadLines(Action<string> act, CancellationToken isCanceled, bool ignoreFirstLine) {
            string pending = "";
            bool firstLineSkipped = false;
            for (;;)
            {
                int bytesToRead = this.Serial.BytesToRead;
                if (bytesToRead > 0)
                {
                    byte[] buffer = new byte[bytesToRead];
                    int bytesRead = this.Serial.Read(buffer, 0, bytesToRead);
                    string chunk = System.Text.Encoding.ASCII.GetString(buffer);
                    string input = pending + chunk;
                    string[] lines = this.lineSplitter.Split(input);
                    int completeCount;
                    if (input.EndsWith("\n"))
                    {
                        pending = "";
                        completeCount = lines.Length;
                    }
                    else
                    {
                        pending = lines[lines.Length - 1];
                        completeCount = lines.Length - 1;
                    }
                    for (int i = 0; i < completeCount; i++)
                    {
                        if (!firstLineSkipped & ignoreFirstLine)
                        {
                            firstLineSkipped = true;
                        }
                        else
                        {
                            act(System.Text.RegularExpressions.Regex.Replace(lines[i], "[\r\n]+", ""));
                        }
                    }
                }
                if (isCanceled.IsCancellationRequested)
                {
                    break;
                }
                System.Threading.Thread.Sleep(2);
            }
            // Two interrupts are sent to stop the streaming command before the cancellation is
            // rethrown to the caller.
            this.SendInterrupt();
            this.SendInterrupt();
            isCanceled.ThrowIfCancellationRequested();
        }
        /// <summary>
        /// Returns as soon as any of the four markers appears anywhere in the text read so far, and
        /// the consumed text is discarded. A timeoutMs of -1 waits without limit.
        /// </summary>
        protected void WaitForPrompt(int timeoutMs) {
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            StringBuilder buffer = new StringBuilder();
            while (true) {
                buffer.Append(this.Serial.ReadExisting());
                var match = Regex.Match(buffer.ToString(), "COMMAND FAILED|SCRIPT ENDING|SPACE TO PAUSE|SPACE TO CONTINUE");
                if (match.Success) {
                    return;
                }
                else {
                    if (timeoutMs != -1) {
                        if (stopwatch.Elapsed.TotalMilliseconds >= timeoutMs) {
                            throw new TimeoutException("Waiting for prompt timed out.");
                        }
                    }
                    Thread.Sleep(10);
                    continue;
                }
            }
        }
        /// <summary>
        /// Filled by Refresh; Message holds the text summary that Refresh builds from the lists
        /// that are not empty.
        /// </summary>
        public class PortsChangedEventArgs : SerialPortMessageEventArgs {
            public PortsChangedEventArgs() {
            }
            public readonly List<SerialDevice> Unchanged = new List<SerialDevice>();
            public readonly List<SerialDevice> Added = new List<SerialDevice>();
            public readonly List<SerialDevice> Removed = new List<SerialDevice>();
        }
        public class LineEventArgs : System.EventArgs {
            public LineEventArgs() {
            }
            public string Line;
        }
    }
}
