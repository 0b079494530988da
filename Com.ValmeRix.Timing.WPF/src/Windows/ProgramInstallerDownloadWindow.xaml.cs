/*
 * Downloads a program installer from a URL into a folder, showing progress, then offers to run it.
 * The caller builds the window with Options and must then call Do_Show_Dialog, which picks and
 * checks the folder, derives the target file path and opens the window modally; the Loaded handler
 * refuses to run otherwise. Loading starts an asynchronous WebClient download whose callbacks
 * update the bar and switch to the after-download page, or delete the partial file and close on
 * error. Running the installer first raises BeforeRunInstaller so handlers can cancel, keep the
 * application running or shut it down.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;
using Com.ValmeRix.Timing.WPF.SoftwareUpdate;
using Com.ValmeRix.Timing.WPF.Controls;

using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Core;
using System.IO;
using Ookii.Dialogs.Wpf;
using System.Net;
using MessageButtonConfiguration = Com.ValmeRix.Timing.WPF.Windows.MessageWindow.MessageButtons;

namespace Com.ValmeRix.Timing.WPF.Windows {
	public partial class ProgramInstallerDownloadWindow : Window {

		/// <summary>
		/// Settings read at construction; Download_Folder is overwritten when the user picks a
		/// folder.
		/// </summary>
		public class Options {
			public string Url;
			public string Window_Title;

			public string Download_Folder;
			public bool Prompt_For_Save_Folder = true;

			public BeforeRunInstallerAction Default_Before_Run_Installer_Action = BeforeRunInstallerAction.NoShutdown;
		}

		enum Which_Page {
			Download,
			After_Download,
		}

		public event EventHandler<BeforeRunInstallerEventArgs> BeforeRunInstaller;

		string downloaded_file_path;
		WebClient webClient;
		Options opts;

		/// <summary>
		/// Maps each page to its panel; filled by Add_Page in Construct and read by Show_Page.
		/// </summary>
		Dictionary<Which_Page, FrameworkElement> Dict_Which_Page_2_Elem = new Dictionary<Which_Page, FrameworkElement>();

		public ProgramInstallerDownloadWindow( Options opts ) {
			Construct( opts );
		}

		/// <summary>
		/// Lets a subclass defer setup; it must call Construct before the window is shown.
		/// </summary>
		protected ProgramInstallerDownloadWindow() {
		}

		protected void Construct( Options opts ) {
			InitializeComponent();

			this.opts = opts;
			Icon = SiApp.Engine.Icon;

			Title = opts.Window_Title;

			Add_Page( Which_Page.Download, stack_panel_download );
			Add_Page( Which_Page.After_Download, stack_panel_after_download );

			Height = 190;

			Show_Page( Which_Page.Download, false );
			Loaded += ProgramDownloadWindow_Loaded;
			Closed += This_Closed;
		}

		/// <summary>
		/// Set only by Do_Show_Dialog and checked on Loaded, so the window never opens without a
		/// download path.
		/// </summary>
		bool okay_show_dialog = false;

		public void Do_Show_Dialog() {
			okay_show_dialog = true;

			//
			// download folder
			//
			if( opts.Prompt_For_Save_Folder ) {
				var dlg = new VistaFolderBrowserDialog();
				dlg.Description = "Select folder to save downloaded program release installer:";
				dlg.UseDescriptionForTitle = true;
				dlg.SelectedPath = Compute_Download_Folder();

				var rc = dlg.ShowDialog( this );
				// Both false and null (dialog dismissed) abort without opening the window.
				if( rc != true )
					return;
				opts.Download_Folder = dlg.SelectedPath;
			}
			else {
				if( string.IsNullOrEmpty( opts.Download_Folder ) )
					throw new Exception( "Download folder has not been configured programatically." );
				if( !Directory.Exists( opts.Download_Folder ) ) {
					throw new EzException( "Download folder '{0}' does not exist", opts.Download_Folder );
				}
			}

			// Keeps the URL's last segment as the file name, e.g. .../dir/setup.zip saves as
			// setup.zip inside Download_Folder.
			downloaded_file_path = Path.Combine( opts.Download_Folder, Path.GetFileName( opts.Url ) );

			bool? rc2 = ShowDialog();

		}

		void ProgramDownloadWindow_Loaded( object sender, RoutedEventArgs e ) {

			if( !okay_show_dialog )
				throw new Exception( "Programatic error: ProgramDownloadWindow is opening but user has not signaled that it is ok to do so." );

			webClient = XLoader.CreateWebClient();
			webClient.DownloadProgressChanged += Web_Client_DownloadProgressChanged;
			webClient.DownloadFileCompleted += Web_Client_DownloadFileCompleted;

			bar.Value = 0;
			txt_download_mb.Text = "";

			try {
				// Returns at once; failures during transfer arrive in DownloadFileCompleted, so
				// the catch sees only start-up errors such as a malformed URL.
				webClient.DownloadFileAsync( new Uri( opts.Url ), downloaded_file_path );
				Show_Page( Which_Page.Download, true );
			}
			catch( Exception ex ) {
				MessageWindow.Do_Show_Ex_Messages_Dialog( "Cannot download program from url '" + opts.Url + "'", ex, "", MessageButtonConfiguration.OK );
			}
		}

		private void This_Closed( object sender, EventArgs e ) {
		}

		void Web_Client_DownloadProgressChanged( object sender, DownloadProgressChangedEventArgs e ) {
			bar.Value = e.ProgressPercentage;
			// Bytes to megabytes: 5242880 bytes / 1024 / 1024 = 5.00 MB.
			double megs_downloaded = (double)e.BytesReceived / 1024 / 1024;
			double megs_total = (double)e.TotalBytesToReceive / 1024 / 1024;
			txt_download_mb.Text = "{0:F2} MB out of {1:F2} MB".Displayf( megs_downloaded, megs_total );
		}

		void Web_Client_DownloadFileCompleted( object sender, AsyncCompletedEventArgs e ) {

			// Detached first so no later WebClient callbacks reach this window.
			webClient.DownloadProgressChanged -= Web_Client_DownloadProgressChanged;
			webClient.DownloadFileCompleted -= Web_Client_DownloadFileCompleted;

			if( e.Cancelled ) {
				Close();
				return;
			}

			if( e.Error != null ) {
				// Removes the partly written file before reporting.
				A.FileX.Delete_File( downloaded_file_path, true );

				Show_Download_Error_Dialog( e.Error );
				Close();
				return;
			}

			run_install_file.Text = Path.GetFileName( downloaded_file_path );
			link_download_folder.Text = opts.Download_Folder;
			Show_Page( Which_Page.After_Download, true );
		}


		protected virtual void Show_Download_Error_Dialog( Exception ex ) {
			MessageWindow.Do_Show_Ex_Messages_Dialog( "Download ERROR", ex, "The program installer failed to download.", MessageButtonConfiguration.OK );
		}


		private void Button_Remind_Click( object sender, RoutedEventArgs e ) {
			Close();
		}

		private void Button_Cancel_Download_Click( object sender, RoutedEventArgs e ) {
			// Completion then fires with Cancelled set, which closes the window; the button is
			// disabled against repeat clicks until Show_Page re-enables it.
			webClient.CancelAsync();
			button_cancel_download.IsEnabled = false;
		}

		private void Button_Run_Installer_Click( object sender, RoutedEventArgs e ) {
			// Handlers start from the configured default; Cancel stops here, Shutdown ends the
			// application after the launch, and any other value leaves it running.
			var args = new BeforeRunInstallerEventArgs {
				Action = opts.Default_Before_Run_Installer_Action,
			};

			OnBeforeRunInstaller( args );
			if( args.Action == BeforeRunInstallerAction.Cancel ) {
				return;
			}

			try {
				SiApp.Browse_Folder_Or_File_In_Explorer( downloaded_file_path );
			}
			catch( Exception ex ) {
				MessageWindow.Do_Show_Ex_Messages_Dialog( "Unable to run downloaded program installer: '" + this.downloaded_file_path + "'", ex, "", MessageButtonConfiguration.OK );
			}



			// Reached even when the launch above threw, since the catch does not return.
			if( args.Action == BeforeRunInstallerAction.Shutdown ) {
				Application.Current.Shutdown();
			}
		}

		private void Button_Close_Click( object sender, RoutedEventArgs e ) {
			Close();
		}

		private void Button_Cancel_Click( object sender, RoutedEventArgs e ) {
			Close();
		}

		private void Link_Download_Folder_BeforeNavigate( object sender, HyperlinkControl.BeforeNavigateEventArgs e ) {
			// Suppresses the hyperlink's own navigation; the folder opened falls back to the
			// Desktop when unset or missing.
			e.Cancel = true;
			try {
				SiApp.Browse_Folder_Or_File_In_Explorer( Compute_Download_Folder() );
			}
			catch( Exception ex ) {
				MessageWindow.Do_Show_Ex_Messages_Dialog( "Unable to open download folder: '" + this.opts.Download_Folder + "'", ex, "", MessageButtonConfiguration.OK );
			}
		}

		void Show_Page( Which_Page which, bool animate ) {

			if( which == Which_Page.Download ) {
				button_cancel_download.IsEnabled = true;
			}

			var type = animate ? WpfPageTransitions.PageTransitionType.ScaleAndFade : WpfPageTransitions.PageTransitionType.None;
			transition.ShowPage( Dict_Which_Page_2_Elem[which], false, type );
		}

		void Add_Page( Which_Page which, FrameworkElement elem ) {
			// Detaches the panel from the stack so the transition control can host it, as a WPF
			// element has only one parent.
			main_stack_panel.Children.Remove( elem );
			Dict_Which_Page_2_Elem[which] = elem;
		}

		string Compute_Download_Folder() {
			// Falls back to the Desktop when no folder is set or it no longer exists.
			if( string.IsNullOrEmpty( opts.Download_Folder ) || !Directory.Exists( opts.Download_Folder ) ) {
				return EnvironmentUtil.Special_Folder( EnvironmentUtil.Folder_Type.Desktop );
			}
			return opts.Download_Folder;
		}

		protected virtual void OnBeforeRunInstaller( BeforeRunInstallerEventArgs e ) {
			// Copied to a local so a handler removed between the null check and the call cannot
			// cause a null invocation.
			var ev = BeforeRunInstaller;
			if( ev != null )
				ev( this, e );
		}
	}
}
