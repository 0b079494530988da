/*
 * Dialog that gathers a configuration file, target device revision and part, output folder, output
 * filename tag and up to five project files, keeping them in a preferences object, then runs
 * Si538xDesignToDUTMashup with those settings. Create clears the on-screen logger and runs doWork
 * on a worker task. The tool's messages are echoed to that logger and to a per-run log file.
 * refresh rebuilds Prefs.Project_Files from the selectors whose files opened and enables the
 * selectors so they are filled in order. The mFreezeUpdate counter suppresses refresh while the
 * constructor binds controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using Microsoft.Win32;
using DevExpress.Xpf.Editors;

using Com.ValmeRix.Timing.Logging;
using IOUtils = Com.ValmeRix.Timing.Misc.IOUtils;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls;
using Com.ValmeRix.Timing.Device.Si538x.IO;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Windows
{
    public partial class Si538xDesignToDUTMashupWindow : Window
    {
        /// <summary>
        /// Set true only after a successful run, and reset to false when a project selection
        /// changes or a run fails.
        /// </summary>
        private bool have_output;
        private ProjectFileSelectControl[] project_selectors;
        private Si538xDesignToDUTMashupPrefs Prefs;
        /// <summary>
        /// While above zero, refresh returns at once. The constructor raises it so events during
        /// setup do not clear Prefs.Project_Files while the stored names are still being read back.
        /// </summary>
        private int mFreezeUpdate;
        private string creator_name;
        /// <summary>
        /// Created anew by each doWork call from the output folder and tag; creator_Message writes
        /// to it, so it is only valid once a run has started.
        /// </summary>
        private LogString log;

        public Si538xDesignToDUTMashupWindow ( string creator, Si538xDesignToDUTMashupPrefs prefs )
            : base()
        {
            InitializeComponent();

            creator_name = creator;

            if (prefs == null)
                throw new ArgumentNullException( "prefs" );
            Prefs = prefs;

            mFreezeUpdate++;

            this.Icon = SiApp.Engine.Icon;
            buttons.Bind( logger );

            project_selectors = new ProjectFileSelectControl[] 
            {
                project_1,
                project_2,
                project_3, 
                project_4, 
                project_5 
            };

            // The lambda accepts a part only when Si538xUtils.Has_Baseline is true for it.
            combo_device.Config(
                false,
                "Si5380CJ",
                (PartID part) =>
                {
                    return Si538xUtils.Has_Baseline( part );
                } );

            foreach (ProjectFileSelectControl projsel in project_selectors )
            {
                projsel.SelectionChanged += new EventHandler<ProjectFileSelectControl.SelectionChangedEventArgs>(Project_Selector_SelectionChanged);
            }

            // bind the user controls

            text_si538xConfigFile.Bind( prefs, Si538xDesignToDUTMashupPrefs.Config_File_Key);
            combo_revision.Bind(prefs, Si538xDesignToDUTMashupPrefs.Device_Revision_Key);
            folderPicker.Bind(prefs, Si538xDesignToDUTMashupPrefs.Output_Directory_Key);
            text_outputFilenameTag.Bind(prefs, Si538xDesignToDUTMashupPrefs.Output_Filename_Tag_Key);
            combo_device.Bind( prefs, Si538xDesignToDUTMashupPrefs.Part_ID_Key);

            // load in the stored project names
            for ( int i = 0; i < prefs.Project_Files.Count; i++ )
            {
                // Each stored name goes back into the selector at the same position.
                project_selectors[i].Select(prefs.Project_Files[i], false);
            }

            mFreezeUpdate--;

            // Runs after unfreezing so Project_Files keeps only the files that actually opened and
            // the selectors' enabled states are set.
            this.refresh();
            this.Loaded += this.Si538xDesignToDUTMashupWindow_Loaded;
        }

        /// <summary>
        /// Every window built this way edits the same shared preferences object.
        /// </summary>
        public Si538xDesignToDUTMashupWindow ( string creator )
            : this( creator, Si538xUIUtils.Prefs.Design_To_DUT_Mashup )
        {
        }

        /// <summary>
        /// The same list is handed to the tool as Source_Project_Filenames, so whatever refresh
        /// leaves here is what gets processed.
        /// </summary>
        List<string> Project_Files
        {
            get { return Prefs.Project_Files; }
        }

        private void Si538xDesignToDUTMashupWindow_Loaded ( object sender, RoutedEventArgs e )
        {
            UIUtils.Cursor_Normal();
        }

        private void Button_Select_Config_Click ( object sender, RoutedEventArgs e )
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Title = "Select Configuration File";
            dlg.Filter = "Si538x Config File (.slabtiming538x)|*.slabtiming538x";
            dlg.FileName = Prefs.Config_File;

            // A null dialog result counts as cancel, leaving the config file unchanged.
            if (dlg.ShowDialog2( null ).GetValueOrDefault( false ))
            {
                Prefs.Config_File = dlg.FileName;
                this.refresh();
            }
        }

        void Project_Selector_SelectionChanged ( object sender, ProjectFileSelectControl.SelectionChangedEventArgs e )
        {
            // A different set of projects makes any earlier output stale.
            have_output = false;
            this.refresh();
        }

        private async void Button_Create_Click ( object sender, RoutedEventArgs e )
        {
            logger.Clear();
            // The work runs off the UI thread; after the await, refresh runs back on the window's
            // thread.
            await Task.Run( this.doWork );
            refresh();
        }

        private void Button_Open_Folder_Click ( object sender, RoutedEventArgs e )
        {
            bool b = UIUtils.Launch_URL( Prefs.Output_Directory, "explorer" );
        }

        private void Combo_Revision_SelectedItemChanged ( object sender, EventArgs e )
        {
            this.refresh();
        }

        private void Combo_Part_SelectedItemChanged ( object sender, EventArgs e )
        {
            this.refresh();
        }

        private void Select_Folder_SelectionChanged(object sender, SelectFolderControl.SelectionChangedEventArgs e)
        {
            this.refresh();
        }

        private void Text_Output_Tag_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            this.refresh();
        }

        private async void Button_Clear_Projects_Click(object sender, RoutedEventArgs e)
        {
            foreach (ProjectFileSelectControl prj in project_selectors)
            {
                // Each selector is cleared in turn, awaiting each before the next.
                await prj.Select("", false);
            }
        }

        private void creator_Message(
            object sender, 
            Si538xDesignToDUTMashup.MessageEventArgs e )
        {
            // Tool errors appear as warnings on screen and in the log file rather than stopping
            // the run here.
            if ( e.Type == Si538xDesignToDUTMashup.MessageType.Error)
            {
                LoggerControl.LogMessage line = logger.Add( LogLevel.Warning, e.Message ); 
                    
                log.WriteLine( LogLevel.Warning, "Error Executing Design To DUT Mashup: {0}", e.Message );
                return;
            }

            logger.Add( e.Message );
            log.WriteLine( LogLevel.Debug, e.Type, e.Message );
        }

        private void doWork()
        {
            // For example, folder "out" and tag "board1" give "out\board1.log".
            string log_path = Path.Combine( Prefs.Output_Directory, Prefs.Output_Filename_Tag + ".log" );

            log = LogString.Instance( log_path );


            // Checked after the log is opened but before the tool is built, so a missing revision
            // creates no tool.
            if (!Prefs.Device_Revision.HasValue)
            {
                logger.Add( LogLevel.Error, "Design to DUT Mashup Tool failed: no device revision selected." );
                have_output = false;
                return;
            }

            Si538xDesignToDUTMashup creator = new Si538xDesignToDUTMashup(
                new Si538xDesignToDUTMashup.Options()
                {
                    Config_File = Prefs.Config_File,
                    Output_Directory = Prefs.Output_Directory,
                    Outfile_Basename = Prefs.Output_Filename_Tag,
                    Source_Project_Filenames = Prefs.Project_Files,
                    Target_Device_Revision = Prefs.Device_Revision.Value,
                    Target_Part_ID = Prefs.Part_ID,
                    Creator = creator_name
                } );

            // Subscribed before Run so every message during the run is captured; the finally block
            // detaches it again.
            creator.Message += creator_Message;

            try
            {
                creator.Run();

                LoggerControl.LogMessage line = logger.Add( LogLevel.Info, "Successfully created output files. Opening in Register Exporter: " + log_path );
                have_output = true;
            }
            catch ( Exception ex )
            {
                // Only the message goes to the screen; the file also gets the stack trace.
                string message = IOUtils.Exception_To_String( ex );

                logger.Add( LogLevel.Error, message );
                logger.Add( LogLevel.Error, "Design to DUT Mashup Tool failed." + log_path );

                log.WriteLine( LogLevel.Error, "{0}", message );
                log.WriteLine( LogLevel.Error, "Stack Trace: {0}", IOUtils.Exception_To_Stacktrace( ex ) );

                have_output = false;
            }
            finally
            {
                creator.Message -= creator_Message;

                // Flushed in finally so the log file is written whether the run succeeded or
                // threw.
                log.Flush();
            }
        }

        void refresh()
        {
            if (mFreezeUpdate > 0)
                return;

            // Rebuilt from scratch each time, in selector order, leaving out empty selectors and
            // files that did not open.
            Project_Files.Clear();

            foreach (ProjectFileSelectControl proj_sel in project_selectors)
            {
                if (proj_sel.Project_Info == null )
                {
                    continue;
                }

                if (proj_sel.Project_Info.Result == OpenFileResultID.Opened)
                {
                    Project_Files.Add(proj_sel.Project_Info.Filename);
                }
            }

            // lock the UI to subsequent selections unless earlier ones are filled in
            for (int i = 0; i < project_selectors.Length; i++ )
            {
                // Selector i is enabled while i is at most the count of opened files. With two
                // files open, selectors 0 to 2 are enabled and 3 and 4 are not. The count ignores
                // position, so if only selector 1 holds an opened file, selectors 0 and 1 are
                // enabled.
                project_selectors[i].IsEnabled = i <= Project_Files.Count;
            }

            // Clear is only offered once at least one project has opened.
            button_clear.IsEnabled = (Project_Files.Count > 0);
        }

    }
}
