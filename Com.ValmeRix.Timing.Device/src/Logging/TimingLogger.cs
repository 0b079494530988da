using Com.ValmeRix.Timing.USBXp;
namespace Com.ValmeRix.Timing.Device.Logging
{
    using System;
    using System.IO;
    using System.Text;
    using System.Linq;
    using System.Diagnostics;
    using System.Collections.Generic;

    /// <summary>
    /// A static Logging class for the purpose of logging USB sent and received messages, received usb device status change notifications, and any other message that may be useful
    /// </summary>
    public static class TimingLogger
    {
        #region Logging Events
        /// <summary>
        /// All events are raised with a null sender. Subscribers need to take the device and source
        /// from the event args.
        /// </summary>
        public static event EventHandler<AllMessagesEventArgs> AllMessages;
        public static event EventHandler<RequestStartingEventArgs> RequestStart;
        public static event EventHandler<RequestEndEventArgs> RequestEnd;
        public static event EventHandler<PausingEventArgs> Pausing;
        public static event EventHandler<PausedEventArgs> Paused;
        public static event EventHandler<StartBatchProcessEventArgs> StartBatchProcess;
        public static event EventHandler<EndBatchProcessEventArgs> EndBatchProcess;

        public class ProgressBarStartEventArgs : Brick.ProgressBarStartEventArgs
        {
            public USBXpressDevice USB { get; internal set; }
        }
        public class ProgressBarUpdateEventArgs : Brick.ProgressBarUpdateEventArgs
        {
            public USBXpressDevice USB { get; internal set; }
        }
        public class ProgressBarValueUpdateEventArgs : Brick.ProgressBarValueUpdateEventArgs
        {
            public USBXpressDevice USB { get; internal set; }
        }
        public class ProgressBarMessageUpdateEventArgs : Brick.ProgressBarMessageUpdateEventArgs
        {
            public USBXpressDevice USB { get; internal set; }
        }
        public class ProgressBarEndEventArgs : Brick.ProgressBarEndEventArgs
        {
            public USBXpressDevice USB { get; internal set; }
        }
        public static event EventHandler<ProgressBarStartEventArgs> ProgressBarStart;
        public static event EventHandler<ProgressBarUpdateEventArgs> ProgressBarUpdate;
        public static event EventHandler<ProgressBarValueUpdateEventArgs> ProgressBarValueUpdate;
        public static event EventHandler<ProgressBarMessageUpdateEventArgs> ProgressBarMessageUpdate;
        public static event EventHandler<ProgressBarEndEventArgs> ProgressBarEnd;
        #endregion

        #region Fields and Properties
        /// <summary>
        /// When this is true, console, trace and debugger outputs get only the formatted message.
        /// Files still get the full verbose block.
        /// </summary>
        public static bool Log_To_Outputs_Message_Only = false;

        /// <summary>
        /// A target writes to a file when LogFile is set. Otherwise it writes to the output named
        /// by Target.
        /// </summary>
        private class LogTarget
        {
            public LogSource Source;
            public LogTo Target;
            public bool Verbose;

            public string LogFile = null;
            public bool Is_File { get { return LogFile != null; } }
            public StreamWriter Writer;
            public bool Do_Flush;

            public override int GetHashCode() {
                return this.ToString().GetHashCode();
            }
            public override string ToString() {
                if (Is_File) {
                    return $"Source='{this.Source}' Target='{LogFile}'";
                }
                return $"Source='{this.Source}' Target='{this.Target}'";
            }

            public string LogDescName
            {
                get {
                    if(Is_File) return LogFile;
                    return this.Target.ToString();
                }
            }
        }

        /// <summary>
        /// This holds the active log targets. The hash comes from ToString, so it reflects the
        /// source plus either the file path or the output target. Verbose and flush settings play
        /// no part in it.
        /// </summary>
        private static DictionarySet<LogTarget, bool> Logs = new DictionarySet<LogTarget, bool>();

        private class BatchInfo
        {
            public LogSource Source;
            public USBXpressDevice Device;
            public string Description;
            public bool Is_Polling_Process;
            public bool Quiet;

            public bool Ignore_Log_Messages_During;
        }

        /// <summary>
        /// This holds the open batches, most recent on top. Its entries decide whether messages are
        /// currently dropped.
        /// </summary>
        private static Stack<BatchInfo> Batching_Events = new Stack<BatchInfo>();

        #region Batch Messages Values
        /// <summary>
        /// The current value of the progress bar.
        /// </summary>
        static int PB_Value = 0;

        /// <summary>
        /// The total (maximum) value of the progress bar increment.
        /// </summary>
        static int PB_Total = 0;

        /// <summary>
        /// Counter indicating how many batch process is occurring where they are originating from a polling event.
        /// </summary>
        static int A_Polling_Count = 0;
        /// <summary>
        /// This is true while at least one open batch was started by a device that was already in
        /// polling activity.
        /// </summary>
        public static bool In_Polling_Process { get { return A_Polling_Count > 0; } }
        #endregion

        #endregion

        static TimingLogger()
        {
            // The device events are hooked in the static constructor. They begin feeding the log
            // from the first use of this class, even before Start registers any target.
            USBXpressDevice.DeviceChange += new EventHandler<USBXpressDevice.DeviceChangeEventArgs>(USBXpressDevice_DeviceChange);
            USBXpressDevice.RequestStart += new EventHandler<USBXpressDevice.RequestStartingEventArgs>(USBXpressDevice_RequestStart);
            USBXpressDevice.RequestEnd += new EventHandler<USBXpressDevice.RequestEndEventArgs>(USBXpressDevice_RequestEnd);
        }

        #region Start Logging Methods
        public static void Start(LogSource log_what, LogTo log_to, bool verbose)
        {
            foreach (var log_source in log_what.Flatten())
            {
                // All and Standard are skipped here. Only the individual flags that Flatten yields
                // get their own target entries.
                if (log_source == LogSource.All || log_source == LogSource.Standard) continue;

                foreach (var target in log_to.Flatten())
                {
                    var key = new LogTarget() { Target = target, Verbose = verbose, Source = log_source };
                    Logs[key] = true;
                }
            }
        }
        public static void Start(LogSource log_what, bool verbose, string logfile, bool append, bool flush_after_each_write)
        {
            foreach (var log_source in log_what.Flatten())
            {
                // All and Standard are skipped for the same reason as in the other overload, so
                // each file entry is tied to one concrete source.
                if (log_source == LogSource.All || log_source == LogSource.Standard) continue;

                var key = new LogTarget();
                // Several sources may log to the same file path. Reusing an existing writer for
                // that path means the file is opened only once, and all sources for it share one
                // StreamWriter.
                foreach(var existing in Logs.Keys)
                {
                    if (existing.LogFile != logfile) continue;
                    key.Writer = existing.Writer;
                    break;
                }
                key.Source = log_source;
                key.Verbose = verbose;
                key.LogFile = logfile;
                // A new writer is created only when no registered target already uses this path.
                // The append flag therefore applies only to the first Start call for a given file.
                if (key.Writer == null) key.Writer = new StreamWriter(logfile, append);
                key.Do_Flush = flush_after_each_write;

                Logs[key] = true;
            }
        }

        public static void Stop()
        {
            foreach(var log in Logs.Keys)
            {
                if (log.Is_File) {
                    log.Writer.Close();
                    log.Writer.Dispose();
                }
            }
            Logs.Clear();
        }
        #endregion

        #region Log Messages Methods

        /// <summary>
        /// Indicates that a request has been send, but no response (success or fail)
        /// </summary>
        /// <param name="source">The source of the usb device change event</param>
        /// <param name="msg_fmt">The message to be included in the log</param>
        /// <param name="msg_fmt_args">The message arguments (if any)</param>
        public static void OnRequestStart(LogSource source, USBXpressDevice usb, string msg_fmt, params object[] msg_fmt_args)
        {
            var e = new RequestStartingEventArgs
            {
                Source = source,
                USB = usb,
                Is_Polling_Related = usb != null ? usb.In_Polling_Activity > 0 : false,
                Message = StringHelper.Format_Safe(msg_fmt, msg_fmt_args)
            };

            #region Notify Subscribers that this event occured
            {
                // The delegate is copied to a local first. That way a handler removed between the
                // null check and the call cannot make the call fail.
                var H = RequestStart;
                if (H != null) H(null, e);
            }
            #endregion

            _Log_All_Messages(source, usb, MessageType.RequestStart, false, false, e.Message);
        }

        /// <summary>
        /// Indicates that a request has been send that can relate to any type of activity. This is similar to RequestStart, but no variables.
        /// </summary>
        /// <param name="source">The source of the request start</param>
        /// <param name="debug">The class.method name</param>
        static public void OnRequestStartAny(
            LogSource source,
            USBXpressDevice usb,
            string debug)
        {
            OnRequestStart(source, usb, "ACTION " + debug);
        }

        /// <summary>
        /// Indicates that a request has been received that shows a success, error, or has a result of some kind
        /// </summary>
        /// <param name="source">The source of the usb device change event</param>
        /// <param name="msg_fmt">The message to be included in the log</param>
        /// <param name="msg_fmt_args">The message arguments (if any)</param>
        public static void OnRequestEnd(LogSource source, USBXpressDevice usb, bool hasResultDetails, string msg_fmt, params object[] msg_fmt_args)
        {
            _Log_Request_Ending(source, usb, null, hasResultDetails, msg_fmt, msg_fmt_args);
        }

        static public void OnRequestEndSub(
            LogSource source,
            USBXpressDevice usb,
            string debug)
        {
            OnRequestEnd(source, usb, false, "FUNCTION " + debug);
        }

        static public void OnRequestEndFunc(
            LogSource source,
            USBXpressDevice usb,
            string debug, object result)
        {
            // Function results are rendered through objstr, so bytes and byte arrays appear in hex
            // form rather than as type names.
            OnRequestEnd(source, usb, true, "FUNCTION " + debug + " --> " + objstr(result));
        }

        /// <summary>
        /// Indicates that a request has been received with results that indicate an error is present
        /// </summary>
        /// <param name="source">The source of the usb device change event</param>
        /// <param name="msg_fmt">The message to be included in the log</param>
        /// <param name="msg_fmt_args">The message arguments (if any)</param>
        public static void OnRequestEnd(LogSource source, USBXpressDevice usb, Exception ex, string msg_fmt, params object[] msg_fmt_args)
        {
            _Log_Request_Ending(source, usb, ex, false, msg_fmt, msg_fmt_args);
        }
        #endregion

        #region Logging Implementation
        static void USBXpressDevice_RequestStart(object sender, USBXpressDevice.RequestStartingEventArgs e)
        {
            OnRequestStart(LogSource.USB, e.Device, e.Message);
        }
        static void USBXpressDevice_RequestEnd(object sender, USBXpressDevice.RequestEndEventArgs e)
        {
            OnRequestEnd(LogSource.USB, e.Device, e.Has_Result_Details, e.Message);
        }

        static void USBXpressDevice_DeviceChange(object sender, USBXpressDevice.DeviceChangeEventArgs e)
        {
            _Log_All_Messages(LogSource.USB, null, MessageType.Misc, false, false, "USB DEVICE CHANGE NOTIFICATION - '{0}'", e.Message);
        }

        static void _Log_All_Messages(LogSource source, USBXpressDevice usb, MessageType msg_type, ICS_TimingBase_Results rslt)
        {
            // A successful result that carries no details is marked skippable, so only verbose
            // targets receive it. Any result that is not a success is flagged as an error.
            bool rslt_has_no_success_details = rslt.Is_Success && !rslt.Has_Result_Details;
            _Log_All_Messages(source, usb, msg_type, rslt_has_no_success_details, !rslt.Is_Success, rslt.Message);
        }

        static void _Log_All_Messages(LogSource source, USBXpressDevice usb, MessageType msg_type, bool skippable, bool is_error, string msg_fmt, params object[] msg_fmt_args)
        {
            // While any open batch on the stack asks for messages to be ignored, every message is
            // dropped here, from any source, before subscribers or outputs see it. Nested batches
            // inherit this, because the whole stack is checked, not just the top entry.
            if (Batching_Events.Any(_ => _.Ignore_Log_Messages_During)) return;

            var e = new AllMessagesEventArgs
            {
                Source = source,
                USB = usb,
                Is_Polling_Related = usb != null ? usb.In_Polling_Activity > 0 : false,
                Message_Type = msg_type,
                Skippable = skippable,
                Message = StringHelper.Format_Safe(msg_fmt, msg_fmt_args),
                Is_Error = is_error
            };

            var b = new StringBuilder();
            b.AppendLine(DateTime.Now.To_HMS_String());
            b.AppendLine("Source: {0}", source);
            // The verbose block formats through AppendLine with the raw arguments. Message, by
            // contrast, is built through Format_Safe.
            b.AppendLine("\t" + msg_fmt, msg_fmt_args);
            e.Verbose_Message = b.ToString();

            #region Notify Subscribers that this event occured
            {
                var H = AllMessages;
                if (H != null) H(null, e);
            }
            #endregion

            foreach (var l in Logs.Keys)
            {
                if (l.Source != source) continue;
                // Skippable messages, such as pauses that have finished or successes without
                // details, reach only targets that were started as verbose.
                if (skippable && !l.Verbose) continue;
                if (l.Is_File)
                {
                    // Files always receive the verbose form, with time, source and the indented
                    // message. Log_To_Outputs_Message_Only does not change this.
                    l.Writer.WriteLine(e.Verbose_Message);
                    if (l.Do_Flush) l.Writer.Flush();
                    continue;
                }

                // Non-file outputs get either the bare formatted message or the verbose block,
                // depending on the static flag.
                string msg = Log_To_Outputs_Message_Only ? e.Message : e.Verbose_Message;
                switch (l.Target)
                {
                    case LogTo.SystemDebug: Debug.WriteLine(msg); break;
                    case LogTo.StandardError: Console.Error.WriteLine(msg); break;
                    case LogTo.StandardOutput: Console.WriteLine(msg); break;
                    case LogTo.SystemTrace: Trace.WriteLine(msg); break;
                    case LogTo.Debugger: Debugger.Log(0, "", $"{msg}\r\n"); break;
                    case LogTo.SiLog:
                        {
                            string log_msg = e.Source.ToString() + "\t" + e.Message_Type.ToString() + "\t" + e.Message;
                            // The service log receives only messages flagged as errors. Every
                            // other message type is ignored by this target.
                            if (e.Is_Error)
                            {
                                ValmeRixLoggingService.Log_Error(log_msg);
                            }
                            break;
                        }
                    // Any LogTo value that is not listed here makes logging throw. A newly added
                    // output kind needs its own case.
                    default: throw new Exception("Unknown loggin method");
                }
            }
        }

        static void _Log_Request_Ending(LogSource source, USBXpressDevice usb, Exception ex, bool has_result_details, string msg_fmt, params object[] msg_fmt_args)
        {
            var e = new RequestEndEventArgs
            {
                Source = source,
                USB = usb,
                Is_Polling_Related = usb != null ? usb.In_Polling_Activity > 0 : false,
                Has_Result_Details = has_result_details,
                Message = StringHelper.Format_Safe(msg_fmt, msg_fmt_args),
                Exception = ex
            };

            #region Notify Subscribers that this event occured
            {
                var H = RequestEnd;
                if (H != null) H(null, e);
            }
            #endregion

            // The request-end event args are passed as the result object here. Their success state
            // and details drive the skippable and error flags.
            _Log_All_Messages(source, usb, MessageType.RequestEnd, e);
        }
        #endregion

        #region Informational messages

        /// <summary>
        /// Indicates a misc message to add to log generated at any time
        /// </summary>
        /// <param name="msg_fmt">The message to be included in the log</param>
        /// <param name="msg_fmt_args">The message arguments (if any)</param>
        public static void OnMiscMessage(USBXpressDevice usb, string msg_fmt, params object[] msg_fmt_args)
        {
            OnMiscMessage(LogSource.Other, usb, msg_fmt, msg_fmt_args);
        }

        /// <summary>A misc message from no particular board.</summary>
        public static void Log_Message(string msg_fmt, params object[] msg_fmt_args) { OnMiscMessage(LogSource.Other, null, msg_fmt, msg_fmt_args); }

        /// <summary>
        /// Indicates a misc message to add to log generated at any time
        /// </summary>
        /// <param name="source">source to attribute this message to</param>
        /// <param name="msg_fmt">The message to be included in the log</param>
        /// <param name="msg_fmt_args">The message arguments (if any)</param>
        public static void OnMiscMessage(LogSource source, USBXpressDevice usb, string msg_fmt, params object[] msg_fmt_args)
        {
            _Log_All_Messages(source, usb, MessageType.Misc, false, false, msg_fmt, msg_fmt_args);
        }
        #endregion Informational messages

        #region Pausing methods
        /// <summary>
        /// Indicates that the code will be paused for some amount of time
        /// </summary>
        /// <param name="source">The pause source</param>
        /// <param name="sec">The number of seconds to pause for</param>
        /// <param name="msg_fmt_args">The message for the pause</param>
        internal static void OnPausing(
            LogSource source,
            USBXpressDevice usb,
            int sec, string msg_fmt = "", params object[] msg_fmt_args
            )
        {
            var e = new PausingEventArgs(sec, msg_fmt, msg_fmt_args);

            #region Notify Subscribers that this event occured
            {
                var H = Pausing;
                if (H != null) H(null, e);
            }
            #endregion

            _Log_All_Messages(source, usb, MessageType.Pausing, false, false, e.Message);
        }

        internal static void OnPaused(
            LogSource source,
            USBXpressDevice usb,
            int sec, string msg_fmt, params object[] msg_fmt_args)
        {
            var e = new PausedEventArgs(sec, msg_fmt, msg_fmt_args);

            #region Notify Subscribers that this event occured
            {
                var H = Paused;
                if (H != null) H(null, e);
            }
            #endregion

            // A completed pause is logged as skippable, so only verbose targets record it. The
            // preceding Pausing entry goes to all targets.
            _Log_All_Messages(source, usb, MessageType.Paused, true, false, e.Message);
        }

        /// <summary>The pause notices under the names TimingUtils.Pause calls them by.</summary>
        internal static void OnPauseRequested(LogSource source, USBXpressDevice usb, int msec, string msg_fmt, params object[] msg_fmt_args)
        {
            OnPausing(source, usb, msec, msg_fmt, msg_fmt_args);
        }

        internal static void OnTargetDeviceRunningAfterPause(LogSource source, USBXpressDevice usb, int msec, string msg_fmt, params object[] msg_fmt_args)
        {
            OnPaused(source, usb, msec, msg_fmt, msg_fmt_args);
        }

        /// <summary>
        /// Notes a wait of a register script: logged as a pause of that many milliseconds; the
        /// caller does the waiting.
        /// </summary>
        public static void OnWait(LogSource source, USBXpressDevice usb, int msec, string msg_fmt, params object[] msg_fmt_args)
        {
            OnPausing(source, usb, msec, msg_fmt, msg_fmt_args);
        }
        #endregion Pausing methods

        #region Batching methods

        public static void OnStartBatchProcess(LogSource source,
            USBXpressDevice usb, bool ignore_log_messages_during,
            string descr_fmt, params object[] descr_args)
        {
            OnStartBatchProcess(source, usb, ignore_log_messages_during, false, descr_fmt, descr_args);
        }

        // The status views' form: a busy-only batch is quiet, a batch that suppresses events ignores the log.
        public static void OnStartBatchProcess(LogSource source, USBXpressDevice usb,
            bool busy_only = false, bool suppress_events = false, string editor_description = "")
        {
            OnStartBatchProcess(source, usb, suppress_events, busy_only, editor_description, new object[0]);
        }

        public static void OnStartBatchProcess(LogSource source,
            USBXpressDevice usb, bool ignore_log_messages_during, bool quiet,
            string descr_fmt, params object[] descr_args)
        {
            var info = new BatchInfo
            {
                Source = source,
                Device = usb,
                Description = StringHelper.Format_Safe(descr_fmt, descr_args),
                Is_Polling_Process = usb != null && usb.In_Polling_Activity > 0,
                Ignore_Log_Messages_During = ignore_log_messages_during,
                Quiet = quiet
            };

            // Skip_Polling is raised once for every batch start on a device. It has to be lowered
            // by a matching OnEndBatchProcess for that device, or polling stays suppressed.
            if (usb != null) usb.Skip_Polling++;

            // Only batches started while the device was already polling count toward
            // In_Polling_Process. The end call uses the same stored flag to decrement, so the
            // count stays balanced.
            if (info.Is_Polling_Process)
                A_Polling_Count++;

            // Batches nest as a stack. Each end call closes the most recently started batch,
            // whatever device is passed in.
            Batching_Events.Push(info);

            #region Notify Subscribers that this event occured
            {
                var H = StartBatchProcess;
                if (H != null)
                {
                    var e = new StartBatchProcessEventArgs();
                    e.Source = source;
                    e.USB = usb;
                    e.Quiet = info.Quiet;
                    e.Is_Polling_Process = usb != null && usb.In_Polling_Activity > 0;
                    e.Description = info.Description;
                    H(null, e);
                }
            }
            #endregion
        }

        public static void OnEndBatchProcess(USBXpressDevice usb)
        {
            #region Validate Input Data
            // An end without a matching start throws. This keeps the polling counter and the stack
            // from going out of step.
            if (Batching_Events.Count == 0) throw new Exception("Can not close a batch event w/out first opening one");
            #endregion

            var info = Batching_Events.Pop();
            // The stored flag is used here, not the device's current polling state. This mirrors
            // the increment exactly, even if polling has changed since the start.
            if (info.Is_Polling_Process) //polling could of started this batch process
                A_Polling_Count--;

            if (usb != null) usb.Skip_Polling--;

            #region Notify Subscribers that this event occured
            {
                var H = EndBatchProcess;
                if (H != null)
                {
                    var e = new EndBatchProcessEventArgs();
                    // Subscribers receive the device, source and description recorded at start,
                    // taken from the popped entry.
                    e.USB = info.Device;
                    e.Source = info.Source;
                    e.Description = info.Description;
                    e.Is_Polling_Process = info.Is_Polling_Process;
                    e.Quiet = info.Quiet;
                    H(null, e);
                }
            }
            #endregion
        }
        #endregion

        #region Progress Bar Methods
        public static void OnProgressBarStart(LogSource log_source, USBXpressDevice usb, int min_value, int max_value, string title = "")
        {
            if (!string.IsNullOrWhiteSpace(title))
                OnMiscMessage(log_source, usb, title);

            // The running value is reset to the minimum, so later steps add to it. For example, a
            // start at 0 followed by steps of 5 reports 5, then 10, and so on.
            PB_Value = min_value;

            {
                var H = ProgressBarStart;
                if (H != null)
                {
                    var e = new ProgressBarStartEventArgs();
                    e.USB = usb;
                    e.Minimum = min_value;
                    // PB_Total is only stored when a start subscriber exists. Otherwise
                    // OnProgressBarEnd reports the last maximum that was stored.
                    e.Maximum = PB_Total = max_value;
                    e.Title = title;
                    H(null, e);
                }
            }
        }

        public static void OnProgressBarUpdate(USBXpressDevice usb, int position, string caption)
        {
            {
                var H = ProgressBarUpdate;
                if (H != null)
                {
                    var e = new ProgressBarUpdateEventArgs();
                    e.USB = usb;
                    e.Position = position;
                    e.Caption = caption;
                    H(null, e);
                }
            }
        }

        public static void OnProgressBarValueUpdate(USBXpressDevice usb, int position)
        {
            {
                var H = ProgressBarValueUpdate;
                if (H != null)
                {
                    var e = new ProgressBarValueUpdateEventArgs();
                    e.USB = usb;
                    e.Value = position;
                    H(null, e);
                }
            }
        }

        public static void OnProgressBarMessageUpdate(USBXpressDevice usb, string caption)
        {
            {
                var H = ProgressBarMessageUpdate;
                if (H != null)
                {
                    var e = new ProgressBarMessageUpdateEventArgs();
                    e.USB = usb;
                    e.Caption = caption;
                    H(null, e);
                }
            }
        }

        public static void OnProgressBarStep(USBXpressDevice usb, int step, string caption)
        {
            // The step is added to the shared running value, so concurrent progress bars would
            // share one counter.
            PB_Value += step;
            OnProgressBarUpdate(usb, PB_Value, caption);
        }

        public static void OnProgressBarEnd(USBXpressDevice usb, string caption = "")
        {
            {
                var H = ProgressBarEnd;
                if (H != null)
                {
                    var e = new ProgressBarEndEventArgs();
                    e.USB = usb;
                    e.Maximum = PB_Total;
                    e.Caption = caption;
                    H(null, e);
                }
            }
        }
        #endregion

        #region Following Methods can be used for a wide array of logging scenarios
        /// <summary>
        /// This method can be used as a logger unto itself, or used as an advanced wrapper for custom code execution
        /// It will log the request provided, run the custom code requested, then log the call return once code returns
        /// It will also catch any exception thrown inside custom code, report it to the log, then re-throw causing your code to stop at the point of the exception
        /// </summary>
        /// <param name="log_source">The source of the log event</param>
        /// <param name="usb">Device to target</param>
        /// <param name="debug">The name of the code that is being calle</param>
        /// <param name="action">The code to execute</param>
        static public void Run_And_Log_Void(
            LogSource log_source,
            USBXpressDevice usb,
            string debug,
            Action action
        )
        {
            #region Notify subscribers that request start event occured
            // The start entry is logged before the action runs. The error path in the catch below
            // logs the matching end with the exception.
            OnRequestStartAny(log_source, usb, debug);
            #endregion

            #region Execute user code
            try
            {
                action();
                // The end entry is logged only after the action returns normally. If the action
                // throws, the catch logs the failure instead.
                OnRequestEndSub(log_source, usb, debug);
            }
            catch (Exception ex) {
                OnRequestEnd(log_source, usb,
                    ex, Error_Msg(debug, ex)
                    );
                throw ex;
            }
            #endregion
        }

        static public T Run_And_Log_And_Return<T>(
                LogSource log_source, USBXpressDevice usb,
                string debug,
                Func<T> action)
        {
            #region Notify subscribers that request start event occured
            OnRequestStartAny(log_source, usb, debug);
            #endregion

            #region Execute user code
            try
            {
                var rslt = action();
                OnRequestEndFunc(log_source, usb, debug, rslt);
                return rslt;
            }
            catch (Exception ex) {
                OnRequestEnd(log_source, usb, ex, Error_Msg(debug, ex));
                throw ex;
            }
            #endregion
        }

        static public string Error_Msg(string debug, Exception ex)
        {
            string err_msg = ex.To_String();
            // The "debug plus tab" prefix is removed from the exception text, so the name is not
            // repeated after the "Error:" prefix.
            err_msg = err_msg.Replace(debug + "\t", "");
            return "Error: " + debug + " --> " + err_msg;
        }
        #endregion

        private static string objstr(object result)
        {
            if (result == null) return "null";
            if (result.GetType() == typeof(byte))
            {
                // A single byte is shown as two uppercase hex digits, for example 10 becomes "0A".
                return ((byte)result).ToString("X2");
            }
            else if (result.GetType() == typeof(byte[]))
            {
                byte[] ba = (byte[])result;
                // Byte arrays are reversed before conversion to a string, so the last byte appears
                // first.
                return ba.Reverse().ToArray().To_String();
            }
            else
            {
                return result.ToString();
            }
        }

        /// <summary>
        /// An exception that the caller handles itself: logged as an error message of no board,
        /// with the name of the code it came from.
        /// </summary>
        public static void OnException(string debug, Exception ex)
        {
            _Log_All_Messages(LogSource.Other, null, MessageType.Misc, false, true, Error_Msg(debug, ex));
        }
    }
}
