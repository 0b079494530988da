/*
 * Provides a button bar that drives a TimingLoggerControl: clear, copy, insert a marker, and pause
 * or resume through a start/stop button, plus a log-source selector and an auto-scroll option
 * bound to TimingLoggerControlUserPrefs. Outside the designer the bar stays disabled until Bind
 * supplies the USB device, the logger control and prefs. Bind then starts the start/stop button
 * and enables the bar. Show_Filter is a dependency property whose change callback shows or hides
 * the source selector.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.WPF.Controls;
using System.ComponentModel;

namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
	/// <summary>
	/// Contains buttons to manipulate a TimingLoggerControl.
	/// But, you can set them to control whatever logger controls you need (update the code).
	/// </summary>
	public partial class TimingLoggerControlButtons : UserControl
	{
		/// <summary>
		/// Defaults to true; the metadata callback forwards every change to On_Show_Filter_Changed
		/// on the owning instance.
		/// </summary>
		public static DependencyProperty Show_Filter_Property = DependencyProperty.Register("Show_Filter",
			typeof(Boolean), typeof(TimingLoggerControlButtons),
			new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None,
				(o, e) => ((TimingLoggerControlButtons)o).On_Show_Filter_Changed(e)));

		[Description("Whether to show the log source filter (i.e. USB, MCU, EVB, etc. drop down). Default is true.")]
		[Category("ValmeRix")]
		public bool Show_Filter
		{
			get { return (bool)GetValue(Show_Filter_Property); }
			set { SetValue(Show_Filter_Property, value); }
		}

		private TimingLoggerControl Logger_Control;

		public TimingLoggerControlButtons()
		{
			InitializeComponent();
			// In the designer the bar is enabled and no start/stop handlers are attached. At run
			// time it starts disabled, so no button can reach Logger_Control, still null, before
			// Bind.
			if (UIUtils.Is_Design_Time(this))
			{
				this.IsEnabled = true;
			}
			else
			{
				Button_Start_Stop.TaskStartRequested += Button_Start_Stop_TaskStartRequested;
				Button_Start_Stop.TaskStopRequested += Button_Start_Stop_TaskStopRequested;
				this.IsEnabled = false;
			}
			// Save is hidden in both modes.
			Button_Save.Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// Bind the buttons to the logger control and initialize the prefs as needed
		/// </summary>
		public void Bind(USBXpressDevice usb, TimingLoggerControl logger_control)
		{
			// A fresh TimingLoggerControlUserPrefs defaults the sources to DAI and MCU.
			TimingLoggerControlUserPrefs prefs = new TimingLoggerControlUserPrefs();
			Bind(usb, logger_control, prefs);
		}

		public void Bind(USBXpressDevice usb, TimingLoggerControl logger_control, TimingLoggerControlUserPrefs prefs)
		{
			// Logger_Control has to be set before the logger's own Bind call below dereferences
			// it. Enabling comes last, after the inputs are bound and the start/stop button is
			// started.
			Logger_Control = logger_control;
			Log_Source_Select.Bind(prefs, TimingLoggerControlUserPrefs.Log_Sources_Key);
			this.Auto_Scroll_On_Add.Bind(prefs, LoggerControlUserPrefs.Auto_Scroll_On_Add_Key);
			Logger_Control.Bind(usb, prefs);
			Button_Start_Stop.Start();
			this.IsEnabled = true;
		}

		private void Button_Clear_Click(object sender, RoutedEventArgs e)
		{
			Logger_Control.Clear();
		}

		private void Button_Save_Click(object sender, RoutedEventArgs e)
		{
			UIUtils.Show_To_Do();
		}

		private void Button_Clear_Copy_Click(object sender, RoutedEventArgs e)
		{
			Logger_Control.Copy_To_Clipboard(true);
		}

		/// <summary>
		/// A stop request pauses the logger and a start request resumes it through Continue; the
		/// CancelEventArgs are not modified here.
		/// </summary>
		private void Button_Start_Stop_TaskStopRequested(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Logger_Control.Pause();
		}

		private void Button_Start_Stop_TaskStartRequested(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Logger_Control.Continue();
		}

		private void Button_Insert_Marker_Click(object sender, RoutedEventArgs e)
		{
			LoggerControl.LogMessage lm = Logger_Control.Add_Marker("MARK");
		}

		protected void On_Show_Filter_Changed(DependencyPropertyChangedEventArgs e)
		{
			// Reads Show_Filter instead of e.NewValue; both already hold the new value when the
			// callback runs.
			Log_Source_Select.SetVisible(Show_Filter);
		}
	}
}
