/*
 * A WPF window that lists test logs, each deserialized from XML, either from the logger's log
 * folder or, in a second view-only instance, from the entries of a chosen ZIP archive. Compile
 * zips the whole log folder, and Clear deletes the folder's XML files. The Today Only filter
 * replaces Logs with a filtered copy and keeps the full list in _unfiltered. Each time Logs is
 * replaced, Set_Control must run again, because the grid is handed the collection instance itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows;
using Com.ValmeRix.Timing;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Styles;
using Com.ValmeRix.Timing.WPF.Windows;
using EVBManufacturingTestTool.Controls;
using Microsoft.Win32;
using Ookii.Dialogs.Wpf;

namespace EVBManufacturingTestTool.Windows
{
    public partial class LogManagerWindow : Window
    {
        public static string Zip_File_Filter = "ZIP Files (*.zip)|*.zip";

        private ObservableCollection<TestLog> _logs;

        /// <summary>
        /// Set after a successful compile in this window; while true, Clear skips its confirmation
        /// prompt.
        /// </summary>
        bool _compiled = false;

        /// <summary>
        /// Holds the full list while Today Only is checked so that unchecking can restore it.
        /// </summary>
        IEnumerable<TestLog> _unfiltered;


        public LogManagerWindow()
        {
            InitializeComponent();

            Get_Logs();
            Set_Control();

            // DataContext gets the collection as it is now and does not follow later reassignments
            // of Logs.
            DataContext = Logs;
        }

        /// <summary>
        /// Used by Open Logs to view an archive's contents; the folder-based buttons are hidden
        /// because they act on the log folder, not on these logs.
        /// </summary>
        public LogManagerWindow(IEnumerable<TestLog> logs)
        {
            InitializeComponent();

            Button_Open_Logs.Visibility = Visibility.Hidden;
            Button_Compile.Visibility = Visibility.Hidden;
            Button_Clear.Visibility = Visibility.Hidden;

            this.Logs = new ObservableCollection<TestLog>(logs);
            Set_Control();
        }

        public ObservableCollection<TestLog> Logs
        {
            get { return _logs; }
            set { _logs = value; }
        }

        private void Button_Open_Logs_Click(object sender, RoutedEventArgs e)
        {

            OpenFileDialog dialog = new OpenFileDialog() { Filter = "ZIP Files (*.zip)|*.zip" };
            dialog.ShowDialog2(null);

            var path = dialog.FileName;

            if (String.IsNullOrWhiteSpace(path))
            {
                return;
            }

            // Select is lazy, so each entry is opened and parsed only when the new window's
            // constructor copies the sequence into its collection.
            var streams = ZipFile.OpenRead(path).Entries.Select(entry => entry.Open());

            var logs = streams.Select(stream => XmlSerializableClass<TestLog>.From_String(stream));

            LogManagerWindow logManagerWindow = new LogManagerWindow(logs);
            logManagerWindow.Show();
        }

        private void Button_Compile_Click(object sender, RoutedEventArgs e)
        {
            VistaFolderBrowserDialog vistaFolderBrowserDialog = new VistaFolderBrowserDialog();
            vistaFolderBrowserDialog.ShowDialog();

            if (String.IsNullOrWhiteSpace(vistaFolderBrowserDialog.SelectedPath))
            {
                return;
            }

            // The space between hour and minute becomes an underscore, so the name reads year,
            // month and day, then hour and minute.
            var zipName = "EVBManufacturingTestLog" + DateTime.Now.ToString("_yyyMMdd_HH mm").Replace(" ", "_");
            var zipPath = Path.Combine(vistaFolderBrowserDialog.SelectedPath, zipName + ".zip");
            // A second compile in the same minute gets a numbered name, so the earlier archive
            // (which may hold records cleared since) is kept.
            for (int n = 2; File.Exists(zipPath); n++)
            {
                zipPath = Path.Combine(vistaFolderBrowserDialog.SelectedPath, zipName + "_" + n + ".zip");
            }
            // The whole log folder is archived, not just the XML files or the rows currently
            // shown.
            ZipFile.CreateFromDirectory(EVBTestLogger.Log_Path, zipPath);

            PathUtil.OpenInExplorer(Path.GetDirectoryName(zipPath));
            this._compiled = true;
        }

        private void Button_Clear_Click(object sender, RoutedEventArgs e)
        {
            if (!this._compiled)
            {
                // Any answer other than Yes, including No or Cancel, leaves the records untouched.
                if (MessageWindow.Do_Show_Dialog(MessageWindow.MessageButtons.YesNoCancel, "Are you sure you want to clear all records? (We recommend you compile the logs before removing them.)", "", "") != MessageWindow.ResultID.Yes)
                {
                    return;
                }
            }


            // Only top-level *.xml files are removed; other files and subfolders stay.
            foreach (var file in Directory.GetFiles(EVBTestLogger.Log_Path, "*.xml"))
            {
                File.Delete(file);
            }

            DummyClass.Func();
            MessageWindow.Do_Show_Dialog("Records deleted.", "", "");
            // Both lists are reset so that unchecking Today Only cannot bring back deleted
            // records.
            Logs = new ObservableCollection<TestLog>();
            _unfiltered = new List<TestLog>();
            Set_Control();
        }

        private void CheckBox_Today_Only_Checked(object sender, RoutedEventArgs e)
        {
            // Start_Time's date is compared with today's local date, ignoring the time of day.
            _unfiltered = new List<TestLog>(Logs);
            Logs = new ObservableCollection<TestLog>(Logs.Where(log => log.Start_Time.Date == DateTime.Today));
            Set_Control();
        }

        private void CheckBox_Today_Only_Unchecked(object sender, RoutedEventArgs e)
        {
            Logs = new ObservableCollection<TestLog>(_unfiltered);
            Set_Control();
        }

        private void Get_Logs()
        {
            // Runs before GetFiles, which throws when the folder does not exist.
            EVBTestLogger.Attempt_Directory_Creation(EVBTestLogger.Log_Path);

            var paths = Directory.GetFiles(EVBTestLogger.Log_Path, "*.xml");

            var files = paths.Select(path => XmlSerializableClass<TestLog>.From_String(path));

            Logs = new ObservableCollection<TestLog>();

            // Enumerating the lazy sequence here is the step that actually reads and parses each
            // file.
            files.ForEach((TestLog log) => Logs.Add(log));
        }

        private void Set_Control()
        {
            TestLogGridControl.Set_Item_Source(Logs);
        }
    }
}
