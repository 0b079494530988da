/*
 * A dialog that offers a newer program release and walks the user through up to three pages: the
 * offer, the download progress and the finished download. Depending on the updater's update type,
 * the download button either fetches the installer with a WebClient into a folder the user picks
 * or goes through Open_Installer_Url. Completion handlers move between the pages. The user
 * preferences object records the folder, the version to skip, and the remind-later version and
 * time. Closing the window by any route restarts the updater.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Windows;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.Misc;
using System.Collections.Generic;
using A;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using D = Ookii.Dialogs.Wpf;

namespace Com.ValmeRix.Timing.WPF.SoftwareUpdate
{
    public partial class SoftwareUpdateAvailableWindow : Window
    {
        /// <summary>
        /// Raised before the installer is run. A handler can set the args' Action to cancel the
        /// run, or to shut the application down once IBL.IZ succeeds.
        /// </summary>
        public event EventHandler<BeforeRunInstallerEventArgs> BeforeRunInstaller;
        private enum PageID { Available, Downloading, Downloaded }

        public enum ModeID { ShowSkipAndRemind, ShowCancel }

        /// <summary>
        /// Page elements keyed by page. They are filled in the constructor before the first
        /// Show_Page, which would throw for an unregistered key.
        /// </summary>
        private Dictionary<PageID, FrameworkElement> pages = new Dictionary<PageID, FrameworkElement>();

        private SoftwareUpdater updater;
        private ProgramRelease release;
        private SoftwareUpdaterUserPreferences prefs;

        /// <summary>
        /// Set when a download starts, and used later to run the installer from the Downloaded
        /// page.
        /// </summary>
        private string installer_path;
        private WebClient web_client;

        private ModeID mode;

        public SoftwareUpdateAvailableWindow(ModeID mode, SoftwareUpdater updater, ProgramRelease release_info,
                                             SoftwareUpdaterUserPreferences prefs)
        {
            InitializeComponent();

            this.mode = mode;
            this.updater = updater;
            this.release = release_info;
            this.prefs = prefs;

            Icon = SiApp.Engine.Icon;
            Title = SiApp.Engine.Product_Name + A.HJL.ZZ(6882);

            text_Intro.Text = text_Intro.Text.Replace(A.HJL.ZZ(6917), SiApp.Engine.Product_Name);
            text_Current_Version.Text = A.IBL.AF(updater.Opts.Prog_Version);
            text_New_Version.Text = A.IBL.AF(release_info.Version);

            text_Release_Notes.SetVisible(release_info.Has_Release_Notes);

            if (updater.Opts.Update_Type == SoftwareUpdater.UpdateType.URL_Redirect)
            {
                button_Download.Content = A.HJL.ZZ(6928);
            }

            Register_Page(PageID.Available, page_Available);
            Register_Page(PageID.Downloading, page_Downloading);
            Register_Page(PageID.Downloaded, page_Downloaded);
            // The mode decides which buttons show: skip and remind for ShowSkipAndRemind, a plain
            // cancel for ShowCancel. Any other value throws.
            switch (mode)
            {
            case ModeID.ShowSkipAndRemind:
                button_Cancel.Visibility = Visibility.Collapsed;
                break;
            case ModeID.ShowCancel:
                button_Ignore.Visibility = button_Remind.Visibility = Visibility.Collapsed;
                break;
            default:
                throw new Exception(A.HJL.ZZ(6969));
            }

            this.Height = 205;

            // common
            Show_Page(PageID.Available, false);

            Closed += This_Closed;
        }

        /// <summary>
        /// Runs however the window closes, including after Ignore or a finished download. It always
        /// stores this release as the remind-later version with the current time, and it restarts
        /// the updater.
        /// </summary>
        private void This_Closed(object sender, EventArgs e)
        {
            prefs.Version_To_Remind_Of_Later = release.Version;
            prefs.When_User_Said_Remind_Me_Later = DateTime.Now;
            updater.Start();
        }

        /// <summary>
        /// Update types other than File_Download and URL_Redirect leave the click without effect.
        /// </summary>
        private void Button_Download_Click(object sender, RoutedEventArgs e)
        {
            switch (updater.Opts.Update_Type)
            {
            case SoftwareUpdater.UpdateType.File_Download:
                Download_Installer();
                break;
            case SoftwareUpdater.UpdateType.URL_Redirect:
                Open_Installer_Url();
                break;
            }
        }

        private void Open_Installer_Url()
        {
            // An error dialog naming the URL appears only when IBL.CZ returns false for it.
            if (!A.IBL.CZ(release.Installer_Url))
            {
                MessageWindow.Do_Show_Error_Dialog(A.HJL.ZZ(6367) + release.Installer_Url, A.HJL.ZZ(6579), "");
            }
        }

        private void Download_Installer()
        {
            var dialog = new D.VistaFolderBrowserDialog();
            dialog.Description = A.HJL.ZZ(4258);
            dialog.UseDescriptionForTitle = true;
            dialog.SelectedPath = Get_Download_Folder();
            var dlg_result = dialog.ShowDialog(this);
            // ShowDialog returns a nullable bool, so both false and null mean the user backed out,
            // and nothing changes.
            if (dlg_result != true)
                return;

            // The chosen folder is saved before the download starts, so it is kept even if the
            // download later fails.
            prefs.Save_To_Folder = dialog.SelectedPath;

            // Takes the last segment of the installer URL as the file name. For example, a chosen
            // folder of C:\Dl and a URL ending in /setup.exe give C:\Dl\setup.exe.
            installer_path = Path.Combine(prefs.Save_To_Folder, Path.GetFileName(release.Installer_Url));

            web_client = Com.ValmeRix.Timing.Core.XLoader.CreateWebClient();
            web_client.DownloadProgressChanged += Web_Client_DownloadProgressChanged;
            web_client.DownloadFileCompleted += Web_Client_DownloadFileCompleted;
            progress_Download.Value = 0;
            text_Progress.Text = A.HJL.ZZ(3832);

            try
            {
                // The page switches to Downloading only once the async download has started. A
                // malformed URL makes new Uri throw, and the catch leaves the user on the
                // Available page with an error dialog.
                web_client.DownloadFileAsync(new Uri(release.Installer_Url), installer_path);

                Show_Page(PageID.Downloading, true);
            }
            catch (Exception ex)
            {
                MessageWindow.Do_Show_Ex_Messages_Dialog(A.HJL.ZZ(4606) + release.Installer_Url + A.HJL.ZZ(4699), ex, "",
                                                         A.HJL.ZZ(4702), "");
            }
        }

        private void Web_Client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            progress_Download.Value = e.ProgressPercentage;
            // Bytes become mebibytes by dividing twice by 1024. For example, 5,242,880 bytes
            // received shows as 5.
            var received_mb = ((double)e.BytesReceived) / 1024 / 1024;
            var total_mb = ((double) e.TotalBytesToReceive) / 1024 / 1024;
            string text = A.HYL.GZ(A.HJL.ZZ(4731), new object[] { received_mb, total_mb });
            text_Progress.Text = text;
        }

        private void Web_Client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            web_client.DownloadProgressChanged -= Web_Client_DownloadProgressChanged;
            web_client.DownloadFileCompleted -= Web_Client_DownloadFileCompleted;

            // A cancel from Button_Cancel_Download_Click arrives here as Cancelled and returns to
            // the offer page without an error.
            if (e.Cancelled)
            {
                Show_Page(PageID.Available, true);
            }
            else if (e.Error != null)
            {
                MessageWindow.Do_Show_Ex_Messages_Dialog(A.HJL.ZZ(4794), e.Error, A.HJL.ZZ(4885),
                                                         A.HJL.ZZ(4702), "");
                Show_Page(PageID.Available, true);
            }
            else
            {
                run_File_Name.Text = Path.GetFileName(installer_path);
                run_Version.Text = A.IBL.AF(release.Version);
                run_Program_Name.Text = SiApp.Engine.Product_Name;
                link_Download_Folder.Text = prefs.Save_To_Folder;

                // A completed download marks this release as the version to skip.
                prefs.Version_To_Skip = release.Version;

                Show_Page(PageID.Downloaded, true);
            }
        }

        private void Button_Remind_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Button_Ignore_Click(object sender, RoutedEventArgs e)
        {
            // Ignore records the skip before closing; This_Closed then also stores the
            // remind-later values.
            prefs.Version_To_Skip = release.Version;
            this.Close();
        }

        private void Link_Release_Notes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                UIUtils.Launch_URL(release.Release_Notes_Url, A.HJL.ZZ(3809));
            }
            catch (Exception ex)
            {
                MessageWindow.Do_Show_Ex_Messages_Dialog(A.HJL.ZZ(6608) + release.Release_Notes_Url + A.HJL.ZZ(4699), ex,
                                                         "", A.HJL.ZZ(6677), "");
            }
        }

        private void Button_Cancel_Download_Click(object sender, RoutedEventArgs e)
        {
            // The button stays disabled until Show_Page re-enables it the next time the
            // Downloading page is shown. The page change itself comes from the completion handler.
            web_client.CancelAsync();
            button_Cancel_Download.IsEnabled = false;
        }

        private void Button_Run_Installer_Click(object sender, RoutedEventArgs e)
        {
            BeforeRunInstallerEventArgs args = new BeforeRunInstallerEventArgs();
            OnBeforeRunInstaller(args);
            // Cancel stops before anything runs. Shutdown takes effect only after IBL.IZ returns
            // without throwing, since the catch returns early.
            if (args.Action == BeforeRunInstallerAction.Cancel)
                return;

            try
            {
                IBL.IZ(installer_path);
            }
            catch (Exception ex)
            {
                MessageWindow.Do_Show_Ex_Messages_Dialog(A.HJL.ZZ(5025) + installer_path + A.HJL.ZZ(4699), ex, "",
                                                         A.HJL.ZZ(5126), "");
                return;
            }

            if (args.Action == BeforeRunInstallerAction.Shutdown)
            {
                Application.Current.Shutdown();
            }
        }

        private void Button_Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Link_Download_Folder_BeforeNavigate(object sender, HyperlinkControl.BeforeNavigateEventArgs e)
        {
            // Cancels the link's own navigation and opens the folder through IBL.IZ instead, using
            // the same fallback as the folder dialog.
            e.Cancel = true;
            try
            {
                IBL.IZ(Get_Download_Folder());
            }
            catch (Exception ex)
            {
                MessageWindow.Do_Show_Ex_Messages_Dialog(A.HJL.ZZ(5171) + prefs.Save_To_Folder + A.HJL.ZZ(4699), ex,
                                                         "", A.HJL.ZZ(5222), "");
            }
        }

        private void Show_Page(PageID page, bool animate)
        {
            // Re-enables the cancel button that Button_Cancel_Download_Click disables, so every
            // new download can be cancelled.
            if (page == PageID.Downloading)
            {
                button_Cancel_Download.IsEnabled = true;
            }
            var effect = animate ? WpfPageTransitions.PageTransitionType.GrowAndFade : WpfPageTransitions.PageTransitionType.Fade;
            page_Transition.ShowPage(pages[page], false, effect);
        }

        private void Register_Page(PageID page, FrameworkElement element)
        {
            // Detaches the element from the panel it was declared in, so the page transition
            // control can host it; a WPF element can have only one parent.
            panel_Pages.Children.Remove(element);
            pages[page] = element;
        }

        private string Get_Download_Folder()
        {
            // Falls back to the desktop when no folder has been saved or the saved folder no
            // longer exists.
            if (string.IsNullOrEmpty(prefs.Save_To_Folder) || !Directory.Exists(prefs.Save_To_Folder))
            {
                return Com.ValmeRix.Timing.Core.EnvironmentUtil.Special_Folder(Com.ValmeRix.Timing.Core.EnvironmentUtil.Folder_Type.Desktop);
            }
            else
            {
                return prefs.Save_To_Folder;
            }
        }

        protected virtual void OnBeforeRunInstaller(BeforeRunInstallerEventArgs e)
        {
            // Copying the event to a local keeps a handler that is removed between the null check
            // and the call from causing a null reference.
            var handler = BeforeRunInstaller;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }

    public class UpdateCheckResult
    {
        public UpdateCheckResultCode Code;
        public ProgramRelease Info;
        public Exception Exception;
    }

    [Serializable]
    public class SoftwareUpdaterUserPreferences
    {
        /// <summary>
        /// XmlSerializer skips the Version properties; each one is stored through a string property
        /// under the same element name.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public System.Version Version_To_Remind_Of_Later { get; set; }

        [System.Xml.Serialization.XmlElement("Version_To_Remind_Of_Later")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public string _Version_To_Remind_Of_Later
        {
            get
            {
                return Version_To_Remind_Of_Later == null ? string.Empty : Version_To_Remind_Of_Later.ToString();
            }
            set
            {
                // Empty or missing text leaves the version untouched, which is null unless set
                // otherwise. Malformed text makes the Version constructor throw.
                if (!string.IsNullOrEmpty(value))
                {
                    Version_To_Remind_Of_Later = new Version(value);
                }
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public System.Version Version_To_Skip { get; set; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlElement("Version_To_Skip")]
        [Browsable(false)]
        public string _Version_To_Skip
        {
            get
            {
                return Version_To_Skip == null ? string.Empty : Version_To_Skip.ToString();
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    Version_To_Skip = new Version(value);
                }
            }
        }

        public string Save_To_Folder;
        public DateTime When_User_Said_Remind_Me_Later;
    }
}
