/*
 * Lets the user run an embedded project review over every part family that has a wizard-visible
 * part, or over one chosen family, and then shows the resulting HTML report in a modal window.
 * Mode and family live in a ToolPrefs object supplied by the caller. The radio buttons and combo
 * write to that object through bindings, and its PropertyChanged event drives Update_UI. The
 * review runs on a worker thread while this window is disabled, and the prefs handler is detached
 * when the window closes.
 */
using System;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using System.Collections.Generic;
using System.Threading.Tasks;
using Free.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.WPF.DepProp;
using APP = Com.ValmeRix.Timing.WPF.Misc.SiApp;

namespace Com.ValmeRix.Timing.Device.WPF.Windows
{
    /// <summary>
    /// Interaction logic for EmbeddedProjectReviewWindow.xaml
    /// </summary>
    public partial class EmbeddedProjectReviewWindow : Window
    {
        /// <summary>
        /// All reviews the whole FamilyList, while SpecificFamily reviews only Prefs.Family.
        /// </summary>
        [Serializable]
        [System.Xml.Serialization.XmlType( "EmbeddedProjectReviewWindowModeID" )]
        public enum ModeID { All, SpecificFamily };

        [Serializable]
        [System.Xml.Serialization.XmlType( "EmbeddedProjectReviewWindowToolPrefs" )]
        public class ToolPrefs : NotifyPropertyChanged
        {
            public static string           Mode_Key       = nameof( Mode );
            public static string           Family_Key     = nameof( Family );

            // mode
            public ModeID                  Mode
            {
                get => Get<ModeID>( Mode_Key );
                set => Set( Mode_Key, value );
            }

            // family
            public PartFamilyID            Family
            {
                get => Get<PartFamilyID>( Family_Key );
                set => Set( Family_Key, value );
            }
        }


        private ToolPrefs                               Prefs;
        /// <summary>
        /// The query is deferred, so it is re-evaluated each time something enumerates it and
        /// reflects TimingDeviceGlobals.Families at that moment. Families without a Show_In_Wizard
        /// part are dropped, and the rest are sorted by ID.
        /// </summary>
        private IEnumerable<PartFamily>                 FamilyList;

        /// <summary>
        /// Update_UI is called before the PropertyChanged subscription, so the combo's enabled
        /// state matches the Mode already held in prefs when the window opens.
        /// </summary>
        public EmbeddedProjectReviewWindow( ToolPrefs prefs )
        {
            InitializeComponent();

            Prefs                               = prefs;

            // combo - list of families
            FamilyList                          = from x in TimingDeviceGlobals.Families.Values where x.Parts.Any( y => y.Show_In_Wizard ) orderby x.ID select x;

            // radio buttons
            RadioButton_All.Bind               ( prefs, nameof(Prefs.Mode), ModeID.All );
            RadioButton_Family.Bind            ( prefs, nameof(Prefs.Mode), ModeID.SpecificFamily );
            Combo_Family.Bind                  ( FamilyList, prefs, nameof(Prefs.Family) );

            // update UI
            Update_UI();

            // prefs change
            Prefs.PropertyChanged              += Prefs_PropertyChanged;
        }

        private async void Button_Generate_Report_Click( object sender, RoutedEventArgs e )
        {
            // Disabling the whole window blocks a second click while the worker thread is still
            // running.
            IsEnabled                           = false;
            UIUtils.Cursor_Busy();

            try
            {
                string                          html 
                                                    = "";

                // Mode is read on the worker thread, so the report follows the choice at the
                // moment the task starts. The closure fills html, which is read only after the
                // await resumes on the UI thread.
                await Task.Run( () =>
                {
                    EmbeddedProjectReview       review;

                    if( Prefs.Mode == ModeID.All )
                        review                  = new EmbeddedProjectReview( FamilyList );
                    else
                        review                  = new EmbeddedProjectReview( Prefs.Family );

                    review.Check();

                    html                        = review.HTML_Report();
                } );

                UIUtils.Cursor_Normal();

                // show pop up html window
                string                          title = APP.APPLICATION_NAME + " | Embedded Project Review";

                var foo                         = SimpleHtmlWindow.From_Buffer( title, html, title + " " );

                foo.WindowStartupLocation       = WindowStartupLocation.CenterOwner;
                foo.Owner                       = this;
                foo.Width                       = 1150;
                foo.Height                      = 950;
                foo.ShowDialog();
            }
            catch( Exception x )
            {
                UIUtils.Cursor_Normal();
                MessageWindow.Do_Show_Ex_Messages_Dialog( x, "Failed To Generate Report", "" );
            }

            // This line is reached after both success and a caught failure, so the window is
            // re-enabled either way. Because ShowDialog is modal, it is reached only once the
            // report window has closed.
            IsEnabled                           = true;
        }

        private void Prefs_PropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            Update_UI();
        }

        protected override void OnClosed( EventArgs e )
        {
            base.OnClosed( e );

            // Prefs comes from the caller and can outlive this window. Without this unhook, later
            // prefs changes would still run Update_UI against the closed window.
            Prefs.PropertyChanged              -= Prefs_PropertyChanged;
        }

        private void Update_UI()
        {
            Combo_Family.IsEnabled              = Prefs.Mode == ModeID.SpecificFamily;
        }
    }
}
