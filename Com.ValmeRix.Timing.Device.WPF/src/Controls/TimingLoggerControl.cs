/*
 * Shows timing-logger messages in a log view, filtered by which log sources are enabled. While the
 * control is loaded it subscribes to the logger's message and batch events and to preference
 * changes. Incoming messages are dropped if they are skippable, polling-related or from another
 * USB device; the rest are added with their source as tag. Bind must set Prefs before the control
 * loads, because DoLoad subscribes to it.
 */
using System.ComponentModel;
using System.Windows;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
	public partial class TimingLoggerControl : LoggerControl
		{

			private LogSource _Log_Sources;

			private TimingLoggerControlUserPrefs Prefs;
			private USBXpressDevice USB;
	
			public TimingLoggerControl ()
				{
					_Log_Sources = LogSource.All;
					// Adds a "Log Tag" column, 70 wide; each message's source name is put into
					// Extra1 and shown there.
					this.Show_Extra1 ("Log Tag", 70);

					this.FilterRow += Me_FilterRow;

					// Runs DoLoad and DoUnload as the control loads and unloads.
					UIUtils.Run_Load_Unload(this, DoLoad, DoUnload);
				}

			public LogSource Log_Sources
				{
					get
						{
							return _Log_Sources;
						}
					set
						{
							_Log_Sources = value;
							// Applies the new source set to the rows already in the view.
							Refilter();
						}
				}

			public void Bind(USBXpressDevice usb, TimingLoggerControlUserPrefs prefs)
			{
				Bind(prefs);

				USB = usb;

				Prefs = prefs;
				// Goes through the property setter, so the saved sources are applied to the view
				// straight away.
				Log_Sources = Prefs.Log_Sources;
			}

			public void Bind(USBXpressDevice usb)
			{
				USB = usb;
			}

			private void Prefs_PropertyChanged (object sender, PropertyChangedEventArgs e)
				{
					if (e.PropertyName == TimingLoggerControlUserPrefs.Log_Sources_Key)
						{
							Log_Sources = Prefs.Log_Sources;
						}
				}

			// Determines whether or not the row is shown or not
			private void Me_FilterRow (object sender, FilterRowEventArgs e)
				{
					// All and None decide every row before the break/marker check, so None hides
					// breaks and markers as well.
					if (Log_Sources == LogSource.All)
						{
							e.Show = true;
							return;
						}
					else if (Log_Sources == LogSource.None)
						{
							e.Show = false;
							return;
						}

					if (e.Message.Is_Break || e.Message.Is_Marker)
						{
							// Always show the breaks
							e.Show = true;
							return;
						}

					// The tag holds the message's LogSource, so a row shows only if its source
					// flag is in the set: with Log_Sources = A|B, a row tagged A shows and one
					// tagged C does not.
					e.Show = Log_Sources.HasFlag ((LogSource)e.Message.Tag);
				}

			private void TimingLogger_AllMessages (object sender, AllMessagesEventArgs e)
				{

					if (e.Skippable)
						{
							return;
						}

					// Filter out logging from polling and Ack
					// This is noisy!
					if (e.Is_Polling_Related)
						{
							return;
						}

					// skip if it is associated with a different USB
					if (USB != null)
						{
							if (e.USB != USB)
								{
									return;
								}
						}

					var msg = new LogMessage();
					msg.Extra1 = e.Source.ToString();
					msg.Tag = e.Source;
					msg.Message = e.Message;
					msg.Level = e.Is_Error ? Com.ValmeRix.Timing.Logging.LogLevel.Error : Com.ValmeRix.Timing.Logging.LogLevel.Info;

					Add (msg);
				}

			/// <summary>
			/// Holds the log view while the logger runs a batch; the end of the batch resumes it.
			/// </summary>
			private void TimingLogger_StartBatchProcess (object sender, StartBatchProcessEventArgs e)
				{
					Pause ();
				}

			private void TimingLogger_EndBatchProcess (object sender, EndBatchProcessEventArgs e)
				{
					Continue ();
				}

			private void DoLoad()
			{
				TimingLogger.AllMessages += TimingLogger_AllMessages;
				TimingLogger.StartBatchProcess += TimingLogger_StartBatchProcess;
				TimingLogger.EndBatchProcess += TimingLogger_EndBatchProcess;

				Prefs.PropertyChanged += Prefs_PropertyChanged;
			}

			private void DoUnload()
			{
				// Detaches the same handlers DoLoad attached, so a later load does not subscribe
				// them twice.
				TimingLogger.AllMessages -= TimingLogger_AllMessages;
				TimingLogger.StartBatchProcess -= TimingLogger_StartBatchProcess;
				TimingLogger.EndBatchProcess -= TimingLogger_EndBatchProcess;

				Prefs.PropertyChanged -= Prefs_PropertyChanged;
			}
		}

}
