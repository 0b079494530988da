/*
 * Toolbar for a LoggerControl. At run time it stays disabled until Bind hands it the logger and
 * preferences; after that it routes clear, copy, marker and pause/continue actions to that logger.
 * Three dependency properties decide whether the marker, start/stop and auto-scroll controls are
 * visible, and a change to any of them reruns Show_Hide. Bind must come before any button is used,
 * because the handlers dereference Logger_Control, which is set only there.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    /// <summary>
    /// Interaction logic for LoggerControlButtons.xaml
    /// </summary>
    public partial class LoggerControlButtons : UserControl
    {
        #region dependency properties

        /// <summary>
        /// Defaults to true; a change calls Show_Hide, which reapplies all three visibility flags,
        /// not just this one.
        /// </summary>
        public static DependencyProperty Show_Insert_Marker_Property =
          DependencyProperty.Register("Show_Insert_Marker", typeof(bool),
            typeof(LoggerControlButtons), new FrameworkPropertyMetadata(true,
            FrameworkPropertyMetadataOptions.None, (o, ea) =>
            ((LoggerControlButtons)o).Show_Hide()));

        /// <summary>
        /// Groups the property under ValmeRix in a designer's property grid.
        /// </summary>
        [System.ComponentModel.Category("ValmeRix")]
        public bool Show_Insert_Marker
        {
            get { return (bool)GetValue(Show_Insert_Marker_Property);}
            set { SetValue(Show_Insert_Marker_Property, value);}
        }

        /// <summary>
        /// Governs the start/stop button, the control that pauses and continues the logger.
        /// </summary>
        public static DependencyProperty Show_Pause_Property =
          DependencyProperty.Register("Show_Pause", typeof(bool),
            typeof(LoggerControlButtons), new FrameworkPropertyMetadata(true,
            FrameworkPropertyMetadataOptions.None,
            (o, ea) => ((LoggerControlButtons)o).Show_Hide()));

        [System.ComponentModel.Category("ValmeRix")]
        public bool Show_Pause
        {
            get { return (bool)GetValue(Show_Pause_Property); }
            set { SetValue(Show_Pause_Property, value);}
        }

        /// <summary>
        /// Governs Auto_Scroll_Control, the toggle bound to the auto-scroll preference in Bind.
        /// </summary>
        public static DependencyProperty Show_Auto_Scroll_Property =
          DependencyProperty.Register("Show_Auto_Scroll",
            typeof(bool), typeof(LoggerControlButtons),
            new FrameworkPropertyMetadata(true,
            FrameworkPropertyMetadataOptions.None,
            (o, ea) => ((LoggerControlButtons)o).Show_Hide()));

        [System.ComponentModel.Category("ValmeRix")]
        public bool Show_Auto_Scroll
        {
            get { return (bool)GetValue(Show_Auto_Scroll_Property); }
            set { SetValue(Show_Auto_Scroll_Property, value); }
        }
        #endregion

        #region fields
        LoggerControlUserPrefs Prefs = new LoggerControlUserPrefs();
        /// <summary>
        /// Null until Bind runs; every click handler calls into it.
        /// </summary>
        LoggerControl Logger_Control;
        #endregion

        public LoggerControlButtons()
        {
            InitializeComponent();
            // In a designer the control stays enabled and no events are hooked; at run time the
            // start/stop events are wired and the control waits disabled for Bind.
            if (UIUtils.Is_Design_Time(this))
            {
                IsEnabled = true;
            }
            else
            {
                Button_Start_Stop.TaskStartRequested +=
                  Button_Start_Stop_TaskStartRequested;
                Button_Start_Stop.TaskStopRequested +=
                  Button_Start_Stop_TaskStopRequested;
                IsEnabled = false;
            }
            // The save button is collapsed for good, because Show_Hide never touches it.
            Button_Save.Visibility = Visibility.Collapsed;
        }

        #region API

        /// <summary>
        /// 
        /// </summary>
        public void Bind(LoggerControl logger_control)
        {
          // Passes null prefs, so the two-argument overload creates default preferences.
          Bind(logger_control, null);
        }

        /// <summary>
        /// 
        /// </summary>
        public void Bind(LoggerControl logger_control,
          LoggerControlUserPrefs prefs)
        {
            // Logger_Control is stored before Button_Start_Stop.Start() runs, so a start handler
            // raised from there can reach the logger.
            Logger_Control = logger_control;
            Button_Start_Stop.Start();
            IsEnabled = true;

            // A null prefs becomes a new default instance, so the auto-scroll control and the
            // logger share one non-null prefs object.
            if (prefs == null)
            {
                prefs = new LoggerControlUserPrefs();
            }
            // Binds the toggle to the prefs entry named by Auto_Scroll_On_Add_Key; the same prefs
            // object is then handed to the logger.
            Auto_Scroll_Control.Bind(prefs,
                LoggerControlUserPrefs.Auto_Scroll_On_Add_Key);
            Logger_Control.Bind(prefs);
        }
        #endregion

        #region UI event handlers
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
        /// A stop request pauses the logger and a start request continues it; e.Cancel is never set
        /// by either handler.
        /// </summary>
        private void Button_Start_Stop_TaskStopRequested(object sender,
            System.ComponentModel.CancelEventArgs e)
        {
            Logger_Control.Pause();
        }

        private void Button_Start_Stop_TaskStartRequested(object sender,
            System.ComponentModel.CancelEventArgs e)
        {
            Logger_Control.Continue();
        }

        /// <summary>
        /// Adds a marker with empty text to the log.
        /// </summary>
        private void Button_Insert_Marker_Click(object sender, RoutedEventArgs e)
        {
            LoggerControl.LogMessage msg = Logger_Control.Add_Marker("");            
        }
        #endregion

        #region private methods
        /// <summary>
        /// 
        /// </summary>
        protected void Show_Hide()
        {
            // Runs only from the property-changed callbacks, never from the constructor, so until
            // a Show_* property changes, the markup alone decides these visibilities.
            Button_Insert_Marker.SetVisible(Show_Insert_Marker);
            Button_Start_Stop.SetVisible(Show_Pause);
            Auto_Scroll_Control.SetVisible(Show_Auto_Scroll);
        }
        #endregion
    }
}
