//
//  LoggerControl.cs
//
//   Control to show log messages in a scrollable window.
//
//  !!NOTE: Scroll to bottom is called on a UI thread asynchronously, using
//  the dispatcher. What this means therefore is that...
//  1. the updating of the grid is delayed somewhat.
//  2. if you call add(msg) then MovelastRow() immediately after, the
//  MoveLastRow() will fail because the scroll to bottom from the
//  Add() will not have completed.
//  The solution is to enter a delay between calling add() and movelastrow().
//
//   #define adding a message will not display it immediately - we only update the UI every so often,
//   as set by the Update_Interval property.
//
// Modified 9/17/2013 to use DevExpress's GridControl instead of DataGrid.
// DataGrid was simply too slow performance wise, using 100% CPU for 10 seconds updating
// the columns under heavy load.
// Using DevEx, no performance issues at all with ~1000 lines being printed per sec.
//
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DX = DevExpress.Xpf.Grid;
using Com.ValmeRix.Timing.Misc;
using System.Drawing;
using System.Windows.Controls.Primitives;
using DevExpress.Mvvm;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using AGL_Exception = A.AGL;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls.Internal;
using Com.ValmeRix.Timing.Logging;

namespace Com.ValmeRix.Timing.WPF.Controls
{
	public class LoggerControl : Grid
	{
        public class LogMessage
        {
            public bool Use_Monospace_Font = false;

            public LogMessage()
            {
                Timestamp = DateTime.Now;
            }

            // Must not be serialized and is only set internally.
            public LogMessageList Parent { get; internal set; }

            public LogLevel Level { get; set; }

            public DateTime Timestamp { get; set; }

            public string Timestamp_Formatted
            {
                get
                {
                    // Break rows have an empty message, so their time column stays blank. Parent
                    // must be set first, which Add_Real always does before display.
                    if (string.IsNullOrEmpty(Message)) return String.Empty;
                    return Timestamp.ToString(Parent.Control.Timestamp_Format);
                }
            }

            public string Message { get; set; }

            public string Extra1 { get; set; }

            public object Tag { get; set; }

            public System.Drawing.Color FG_Color { get { return SiLog.Level_Colors[this.Level].Foreground; } }
            public System.Drawing.Color BG_Color { get { return SiLog.Level_Colors[this.Level].Background; } }

            // When true, this entry is just a break marker, representing nothing
            public bool Is_Break { get; internal set; }

            // When tru, this entry is a marker denoting some transition point in the log after which message
            // will fall into a different "group".
            public bool Is_Marker { get; internal set; }

            public override string ToString()
            {
                return string.Format("{0} {1} -- {2}",
                    Timestamp,
                    Level,
                    Message);
            }
        }
        // A custom list class so we can hang custom events off of it.
        // Thus, user code can track when messages are added, so they can create hooks etc.
        public class LogMessageList : BindingList<LogMessage>
        {
            public LogMessageList(LoggerControl control)
            {
                Control = control;
            }
            public LoggerControl Control { get; private set; }
        }

        public class PausedChangedEventArgs : EventArgs
        {
            public bool Paused;
        }

        public class ClearedEventArgs : EventArgs
        {
        }

        public class FilterRowEventArgs : EventArgs
        {
            public LogMessage Message;
            public bool Show = true;
        }

		/// <summary>
		/// This is the upper bound checked in On_Max_Rows_Changed.
		/// </summary>
		private static int Max_Rows_Limit = 5000000;	// 5 million max rows...10X the default of 500,000

        #region Events
        public event EventHandler<PausedChangedEventArgs> PausedChanged;
        public event EventHandler<ClearedEventArgs> Cleared;
        public event EventHandler<FilterRowEventArgs> FilterRow;
        #endregion
		#region Properties
        // Control properties
        // Dependency properties are needed so WPF can call GetBinding to determine if the
        // value is bound. We need this so we can pull in user prefs when appropriate.
        // Must be static.
        // higher = more memory, but no discard of entries.
		public static DependencyProperty Max_Rows_Property = DependencyProperty.Register("Max_Rows", typeof(int), typeof(LoggerControl),
			new FrameworkPropertyMetadata((object)100000	// 100k by default, which seems like a good value
				, FrameworkPropertyMetadataOptions.None, (sender, e) => ((LoggerControl)sender).On_Max_Rows_Changed(e)));

		public static DependencyProperty Timestamp_Format_Property = DependencyProperty.Register("Timestamp_Format", typeof(string), typeof(LoggerControl),
            new FrameworkPropertyMetadata((object)"h:mm:ss tt ", FrameworkPropertyMetadataOptions.None));

		public static DependencyProperty Update_Interval_Property = DependencyProperty.Register("Update_Interval", typeof(int), typeof(LoggerControl),
            new FrameworkPropertyMetadata((object)250, FrameworkPropertyMetadataOptions.None, (sender, e) => ((LoggerControl)sender).On_Update_Interval_Changed(e)));	// msec

		public static DependencyProperty Show_Timestamp_Column_Property = DependencyProperty.Register("Show_Timestamp_Column", typeof(bool), typeof(LoggerControl),
            new FrameworkPropertyMetadata((object)true, FrameworkPropertyMetadataOptions.None, (sender, e) => ((LoggerControl)sender).On_Show_Timestamp_Column_Changed(e)));

        // When true, all messages written to SiLog will be captured.
        // A new column will be shown for Severity.
        public static DependencyProperty SiLog_Mode_Property = DependencyProperty.Register("SiLog_Mode", typeof(bool), typeof(LoggerControl),
            new FrameworkPropertyMetadata((object)false));

        public static DependencyProperty Auto_Scroll_On_Add_Property = DependencyProperty.Register("Auto_Scroll_On_Add", typeof(bool), typeof(LoggerControl),
            new FrameworkPropertyMetadata((object)true, FrameworkPropertyMetadataOptions.None, (sender,e)=> ((LoggerControl)sender).On_Auto_Scroll_On_Add_Changed(e)));

        public static DependencyProperty Num_Chars_In_Break_Property = DependencyProperty.Register("Num_Chars_In_Break", typeof(int), typeof(LoggerControl),
            new FrameworkPropertyMetadata((object)60));

		public LoggerControl()
		{
            Control = new ActualLoggerControl();
            Control.Width = double.NaN;
            Control.Height = double.NaN;
            this.Children.Add(Control);

            // The lists and the timer exist only at run time. In the designer they stay null, so
            // everything that touches them must run only at run time.
            if (UIUtils.Is_Run_Time(this))
            {
                Messages = new LogMessageList(this);
                _Messages_With_Update_Delay = new LogMessageList(this);

                Grid.ItemsSource = Messages;

                Grid.CustomRowFilter += Grid_CustomRowFilter;

                _Scroll_Timer = new System.Windows.Forms.Timer();
            }

            Control.Col_Extra1.Visible = false;

            this.Loaded += LoggerControl_Loaded;
            this.Unloaded += LoggerControl_Unloaded;

            // This runs before the timer has its Tick handler attached. That happens in Loaded, so
            // no batching occurs until the control is loaded.
            Handle_Update_Interval_Change();
		}

		// set largely so we can change this from the property editor in VS.NET
		[Description("The maximum number of rows to display at any one time. If we go over this, the message will be truncated.")]
		[Category("ValmeRix")]
		public int Max_Rows
		{
			get { return (int)this.GetValue(Max_Rows_Property); }
			set { this.SetValue(Max_Rows_Property, value); }
		}

		// customizable via property editor in VS.net
		[Category("ValmeRix")]
		[Description("The format string used to format the current date/time when Add_Timestamp is true. Be sure to include any spaces you want after the time format.")]
		public string Timestamp_Format
		{
			get { return (string)this.GetValue(Timestamp_Format_Property); }
			set { this.SetValue(Timestamp_Format_Property, value); }
		}

		[Description("The frequency, in milliseconds, that the display should be updated. If a tremendous number of updates are occuring, this could improve UI performance by batching updates. By setting this to non-zero, screen updates will only occur every Update_Interval msec, assuming there has been a call to Add(). The default is 250 msec.")]
		[Category("ValmeRix")]
		public int Update_Interval
		{
			get { return (int)this.GetValue(Update_Interval_Property); }
			set { this.SetValue(Update_Interval_Property, value); }
		}

		[Category("ValmeRix")]
		[Description("Whether to show the timestamp column.")]
		public bool Show_Timestamp_Column
		{
			get { return (bool)this.GetValue(Show_Timestamp_Column_Property); }
			set { this.SetValue(Show_Timestamp_Column_Property, value); }
		}

        [Description("When true, all messages logged via SiLog will be captured and displayed. A new Severity column will also be shown.")]
        [Category("ValmeRix")]
        public bool SiLog_Mode
        {
            get { return (bool)this.GetValue(SiLog_Mode_Property); }
            set { this.SetValue(SiLog_Mode_Property, value); }
        }

        [Category("ValmeRix")]
        [Description("Whethet to scroll to the bottom when new messages are added. You can change this at runtime.")]
        public bool Auto_Scroll_On_Add
        {
            get {return (bool)this.GetValue(Auto_Scroll_On_Add_Property);}
            set { this.SetValue(Auto_Scroll_On_Add_Property, value); }
        }

		// Pauses or resumes the display.
		// Internally, the messages are always still added to the actual stored message list--
		// we only prevent updating the display.
		// This is very helpful for a lot of info per second: you can pause the display, copy
		// what you want out of it, and then resume again.
		public bool Paused
		{
			get
			{
				return _Paused;
			}

			set
			{
				if (value) Pause();
				else Continue();
			}
		}

		public bool Truncated
		{
			get
			{
				return _Truncated;
			}
			private set
			{
				_Truncated = value;
			}
		}

        public LogMessageList Messages { get; private set; }

		public int Num_Messages
		{
			get
			{
				return Messages.Count;
			}
		}

        [Description("This is displayed in VS.NET property editor")]
        [Category("ValmeRix")]
        public int Num_Chars_In_Break
        {
            get { return (int)this.GetValue(Num_Chars_In_Break_Property); }
            set { this.SetValue(Num_Chars_In_Break_Property, value); }
        }
		#endregion

		#region Fields
        protected readonly ActualLoggerControl Control;

        protected DX.GridControl Grid { get { return Control.Grid; } }

        protected bool _Paused;
        protected int _Update_Interval;
        private bool _Truncated;
        private LogMessageList _Messages_With_Update_Delay;
        private System.Windows.Forms.Timer _Scroll_Timer;
        private bool _Messages_Added_Since_Last_Flush;
        private bool Display_Is_Updating;
		#endregion

        protected DX.TableView View { get { return Control.View; } }

		#region Public Methods

		// HACK HACK HACK
		public void Refilter()
		{
			// Re-runs CustomRowFilter over every row and then jumps to the last row, whatever
			// Auto_Scroll_On_Add is set to.
			UIUtils.Run_On_UI_Thread_Sync(delegate() { Grid.RefreshData(); View.MoveLastRow(); });
		}

		// Erases all messages/lines from the display
		// Blocks until the control is updated.
		public void Clear()
		{
			// Runs synchronously on the UI thread, so the grid is empty when this returns.
			// Truncated is reset before the clear.
			UIUtils.Run_On_UI_Thread_Sync(delegate() {
				Truncated = false;
				Messages.Clear();
				OnCleared();
			});
		}

        public void Pause()
        {
            // Pause and Continue fire PausedChanged only when the state actually changes. Repeated
            // calls are ignored.
            if (!Paused)
            {
                _Paused = true;
                OnPausedChanged(true);
            }
        }

        public void Continue()
        {
            if (Paused)
            {
                _Paused = false;

                // Refresh with what was collected while paused
                Display_Pending();

                OnPausedChanged(false);
            }
        }

		// Adds a break record, if there are any messages yet.
		public void Add()
		{
            var msg = Add_Break();
		}

        public LogMessage Add(LogMessage msg)
        {
            Add_Real(msg);

            return msg;
        }
        public LogMessage Add(LogLevel type, string format, params object[] args)
        {
            // The format string is always passed through string.Format. Literal braces in the text
            // must therefore be doubled, even when no arguments are given.
            return Add_Real(type, string.Format(format, args));          
        }
        public LogMessage Add(string format, params object[] args)
        {
            return Add_Real(LogLevel.Info, string.Format(format, args));
        }

        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "Com.ValmeRix.Timing.Util.PrintUtils.PrintObject(System.Object,System.Boolean,System.Int32,System.String)", Justification = "Not localized since debug only anyway.")]
        public LogMessage Add(LogEntry e)
        {
            return Add_Real(e.Level, e.Message);
        }

        public LogMessage Add(Exception ex)
        {
            return Add_Real(LogLevel.Error, PrintUtils.PrintException(ex));
        }

        public LogMessage Add_Stacktrace(Exception ex)
        {
            return Add_Real(LogLevel.Error, PrintUtils.PrintStackTrace(ex));
        }

        // Adds a message that is just a plain old line
        // Use to denote "breaks" that are long lines in light grey
        // You do NOT need to manually add break records before or after calling
        // Add_Marker(), as it uses these internally.
        public LogMessage Add_Break()
        {
            // Both the displayed list and the pending list are checked, so a break can follow
            // messages not yet flushed. It returns null when both are empty, so callers of
            // Add_Break must allow for null.
            if (Messages.Count > 0 || _Messages_With_Update_Delay.Count>0)
            {
                // The empty message also makes Timestamp_Formatted return an empty string, so a
                // break row shows no time.
                var msg = Add_Real(LogLevel.Info, String.Empty);
                msg.Is_Break = true;
                return msg;
            }
            else
            {
                return null;
            }
        }

        // Adds a "marker" to indicate some transition point in the log file.
        // Any time your application makes progress between one state to another,
        // a marker record can be added to denote the next set of log lines belongs
        // to the new phase.
        //
        // Ex:
        //      Run Checksum App
        //      Add marker "Running EZConfig"
        //      Add marker "Running app against device A"
        public LogMessage Add_Marker(string text = "")
        {
            // Example with Num_Chars_In_Break at 60 and text "Run": the 5 subtracted covers "-[ "
            // and " ]", so 60-3-5 = 52 dashes follow. That gives a line of exactly 60 characters.
            // Text longer than 55 characters gets no trailing dashes, and the line runs past 60.
            if (string.IsNullOrEmpty(text))
            {
                text = new String('-', Num_Chars_In_Break);
            }
            else
            {
                int num = (Num_Chars_In_Break - text.Length - 5);
                if (num < 0) num = 0;
                text = "-[ " + text + " ]" + new string('-', num);
            }
            var msg = Add_Real(LogLevel.Info, text);
            msg.Is_Marker = true;
            return msg;
        }

        // Copies the text in the grid to the clipboard.
        // This takes a sec or two, so the UI should be frozen during this time anyway.
        // The only messages copied are those that are currently visible, and the clipboard should be NOT cleared of any existing
        // data before this routine is done, so you can edit the current log to copy only those messages that matter.
        public void Copy_To_Clipboard(bool visible_only = true)
        {
            DevExGridUtil.Export_Html_And_Text_To_Clipboard(Grid, visible_only);
        }


        // If the control was paused and refreshes have stopped, this function
        // forces a flush so the display is current.
        public void Flush()
        {
            // Nothing is queued when no message arrived since the last flush.
            if (_Messages_Added_Since_Last_Flush)
            {
                lock (this)
                {
                    Wait_While_Display_Updating();

                    this.Display_Pending();
                    _Messages_Added_Since_Last_Flush = false;
                }
            }
        }

        public int Num_Messages_Of_Type(LogLevel log_type)
        {
            // Only counts the displayed list. Messages still pending are not included.
            lock (this)
            {
                int num = 0;
                foreach (LogMessage it in Messages)
                {
                    if (it.Level == log_type) num++;
                }
                return num;
            }
        }

		// Saves the control to a user-specified log file
		// Does not save to preferences
		public void Save_To_File(LineOutputFormat format, string outfile)
		{
            // Only the tab-separated format is written. Any other format throws before the file is
            // opened.
            if (format != LineOutputFormat.Tab)
            {
                throw new NotImplementedException();
            }
			CSVFileWriter writer = new CSVFileWriter(outfile, format);

			writer.Write_Line("Timestamp", "Severity", "Message");
			// walk all items in the grid. We write the *source* version, since that may not be displayed at all in grid.
            var lists = new LogMessageList[] { this.Messages, this._Messages_With_Update_Delay };
            lock (this)
            foreach (var list in lists)
            {
                foreach (var msg in list)
                {
                    string[] data = new string[] { msg.Timestamp.ToString(), msg.Level.ToString(), msg.Message };
                    writer.Write_Line(msg.Level, data);
                }
            }
            writer.Close();
		}

        // Shows the "extra1" column with the given header & width characters
        public void Show_Extra1(string header, int width)
        {
            Control.Col_Extra1.Header = header;
            Control.Col_Extra1.Width = width;
            Control.Col_Extra1.Visible = true;
        }
		#endregion
		//-------------------------------------------------------------
		#region Private Methods

        // Extra1 can contain a severity, depending on whether we're capturing SiLog message or not.
        private void LoggerControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (!UIUtils.Is_Design_Time(this))
            {
                _Scroll_Timer.Tick += Timer_Tick;
                _Scroll_Timer.Start();
            }

            if (SiLog_Mode)
            {
                Show_Extra1("Severity", 80);
                SiLog.ALL_MESSAGE += SiLog_Message;
            }
        }

        private void LoggerControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_Scroll_Timer != null)
            {
                _Scroll_Timer.Tick -= Timer_Tick;
                _Scroll_Timer.Stop();
                _Scroll_Timer.Dispose();
            }

            // Prefs is null unless Bind was called.
            if (Prefs != null)
            {
                this.Prefs.PropertyChanged -= Prefs_PropertyChanged;
            }

            // Removing the handler is done even when SiLog_Mode is off. Removing a handler that
            // was never added has no effect.
            SiLog.ALL_MESSAGE -= SiLog_Message;
        }

        void SiLog_Message(object sender, LogEntry e)
        {
            {
                // The timestamp from the log entry is kept, so the time column shows when the
                // message was logged, not when it was captured.
                var msg = new LogMessage() { Timestamp = e.Timestamp, Message = e.Message, Extra1 = e.Level.ToString(), Level = e.Level };
                Add(msg);
            }
        }

		/// <summary>
		/// Does nothing while the interval is zero or less, or while the display is paused. Pending
		/// messages wait for Continue or Flush.
		/// </summary>
		private void Timer_Tick(Object sender,EventArgs e) 
		{
			if (this._Update_Interval > 0)
			{
				if (!this.Paused)
				{
					// Check to see if we need to fetch/format data
					// NOTE: calls to ADD control this flag also (may be true even w/o calling drawdata())
					if (this._Messages_Added_Since_Last_Flush)
					{
                        Display_Pending();
						// The flag is cleared right after queuing the async display, not after it
						// completes.
						this._Messages_Added_Since_Last_Flush = false;
					}
				}
			}
		}

		// We have to decide if a row should appear based on filtering options
		private void Grid_CustomRowFilter(object sender, DevExpress.Xpf.Grid.RowFilterEventArgs e)
		{
            // !! NOTE ! printassert() can NOT be called from here, because we might already hold the lock.
            // This would result in the messages being queued in the control, thereby re-entering this routine,
            // and ending up in deadlock.
            try
            {
                FilterRowEventArgs args = new FilterRowEventArgs();
                args.Message = Messages[e.ListSourceRowIndex];
                OnFilterRow(args);
                e.Visible = args.Show;
            }
            catch (Exception ex)
            {
                SiLog.Err(ex, "Error updating grid filter");
                e.Visible = true;
            }
            e.Handled = true;
		}

        #region Property Change Traps

        // Hack for some kind of weird issue in xaml compiler
        protected void On_Auto_Scroll_On_Add_Changed(DependencyPropertyChangedEventArgs e)
        {

        }


		// This does nothing to deal with old messages currently in the grid that would exceed the new max,
		// they will just gradually be bumped off the grid due to lack of space
		protected void On_Max_Rows_Changed(DependencyPropertyChangedEventArgs e)
		{
			// At this point the property already holds the new value, so throwing here reports the
			// error but does not undo the assignment.
			if (this.Max_Rows > Max_Rows_Limit)
				throw new AGL_Exception("Error: cannot set Max_Rows to a value larger than {0}", Max_Rows_Limit);
        }

        // Called when update interval has changed
        protected void On_Update_Interval_Changed(DependencyPropertyChangedEventArgs e)
        {
            this.Handle_Update_Interval_Change();
        }

		protected void On_Show_Timestamp_Column_Changed(DependencyPropertyChangedEventArgs e)
		{
			// The column headers are hidden along with the timestamp column. This also hides the
			// Extra1 header.
			this.Control._Timestamp.Visible = this.Show_Timestamp_Column;
			this.View.ShowColumnHeaders = this.Show_Timestamp_Column;
		}

        #endregion
        #region Overridable Methods

        // Add to display queue for UI to pick up.
        protected virtual LogMessage Add_Real(LogLevel type, string message)
        {
            var msg = new LogMessage();
            msg.Message = message;
            msg.Level = type;
            this.Add_Real(msg);
            return msg;
        }

        // This is a bit of a misnomer, since we don't actually add the row to the tablemodel here..that is
        // done asynchronously and only when Update_Interval msec have passed (or onchange, if UI is currently idle).
        protected virtual void Add_Real(LogMessage msg)
        {
            // Used by SiLog capture
            if (this.Ignore_Adds > 0) { this.Ignore_Adds--; return; }

            Wait_While_Display_Updating();

            // need to lock here, as messages might be coming from a background thread in addition to UI thread.
            lock (this)
            {
                msg.Parent = _Messages_With_Update_Delay;
                _Messages_With_Update_Delay.Add(msg);

                if (!this.Paused)
                {
                    // Zero means no batching, so each add is displayed immediately. While paused,
                    // the flag is still set so that Continue or Flush can pick up the backlog.
                    if (_Update_Interval == 0)
                    {
                        Display_Pending();
                    }
                    else
                    {
                        // means update screen next time timer expires
                        _Messages_Added_Since_Last_Flush = true;
                    }
                }
                else
                {
                    // means update screen next time timer expires
                    _Messages_Added_Since_Last_Flush = true;
                }
            }
        }

        // Displays everything in Messages_Holder, and clears it
        // Caller should lock for thread safety
        protected virtual void Display_Pending()
        {
            Wait_While_Display_Updating();

            UIUtils.Run_On_UI_Thread_Async(delegate() {
                lock (this)
                {
                    // Set under the lock so that Add_Real, Flush and Display_Pending spin in
                    // Wait_While_Display_Updating until this batch is finished. It is cleared at
                    // the end of this block.
                    Display_Is_Updating = true;

                    // a huge speedup...RefreshData() apparently can be slow
                    this.Grid.BeginDataUpdate();

                    // Add messages awaiting display to the main list
                    foreach (var msg in this._Messages_With_Update_Delay)
                    {
                        this.Messages.Add(msg);
                    }
                    this._Messages_With_Update_Delay.Clear();

                    // See if we've gone over max_rows, and truncate if so.
                    // This is done after the add so the user could create a larger queue
                    // if they wanted...therefor windows would have to handle it more.
                    if (Messages.Count > Max_Rows)
                    {
                        int num_to_remove = Messages.Count - Max_Rows;

                        // Denote that we will be cutting off some rows, so the user can see
                        Truncated = true;
                        for (int i = 0; i < num_to_remove; i++)
                        {
                            this.Messages.RemoveAt(0);
                        }
                    }

                    this.Grid.EndDataUpdate();

                    // Scroll the grid to the bottom. This can take a second, since it has to add tons of rows...very odd.
                    if (Auto_Scroll_On_Add)
                    {
                        // This scroll is queued with the rest of the block, so a MoveLastRow
                        // called straight after Add runs before these rows exist.
                        View.MoveLastRow();
                    }
                    Display_Is_Updating = false;
                }
            });
        }

        protected virtual void OnPausedChanged(bool paused)
        {
            var handler = PausedChanged;
            var args = new PausedChangedEventArgs();
            args.Paused = paused;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        protected virtual void OnCleared()
        {
            var handler = Cleared;
            if (handler != null)
            {
                var args = new ClearedEventArgs();
                handler(this, args);
            }
        }

        protected virtual void OnFilterRow(FilterRowEventArgs e)
        {
            var handler = FilterRow;
            if (handler != null)
            {
                handler(this, e);
            }
        }
#endregion

        //-------------------------------------------------------------
        #region Private Methods

        // Ignore adds for the given number of messages. Used to prevent/dismissing SiLog messages
        public int Ignore_Adds = 0;

        // So we can trap property change events
        void Prefs_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the auto-scroll setting is mirrored from prefs. Other preference changes are
            // ignored.
            if (e.PropertyName == LoggerControlUserPrefs.Auto_Scroll_On_Add_Key)
            {
                Auto_Scroll_On_Add = Prefs.Auto_Scroll_On_Add;
            }
        }

        // Copies the current Update_Interval and sets the timer to match
        private void Handle_Update_Interval_Change()
        {
            _Update_Interval = Update_Interval;
            if (_Scroll_Timer != null)
            {
                // Forms timers reject an interval of zero, so the largest value is used instead.
                _Scroll_Timer.Interval = Update_Interval <= 0 ? int.MaxValue : Update_Interval;
            }
        }

        // Blocks until the UI thread has finished moving pending messages into the grid
        private void Wait_While_Display_Updating()
        {
            while (Display_Is_Updating && !CheckAccess())
            {
                System.Threading.Thread.Sleep(10);
            }
        }

        void Dispose_Scroll_Timer()
        {
            _Scroll_Timer.Stop();
            _Scroll_Timer.Dispose();
        }
        #endregion

        //-------------------------------------------------------------------------

        #region User Prefs
        // This couldn't be the Auto_Scroll_On_Add_Property since that isn't a CLR property, it's a dependency property - it is NOT the same
        // as the regular property
        LoggerControlUserPrefs Prefs;

        // Tells the control to store any changed settings to the given prefs class where necessary
        public void Bind(LoggerControlUserPrefs prefs)
        {
            // Unhooks the previous prefs first, so rebinding does not leave a second handler
            // updating this control.
            if (Prefs != null)
            {
                // unbind from existing
                this.Prefs.PropertyChanged -= Prefs_PropertyChanged;
            }
            Prefs = prefs;
            // A null prefs argument fails here, after the old binding has already been dropped.
            Prefs.PropertyChanged += Prefs_PropertyChanged;
        }
        #endregion
    }
	#endregion
}
