/*
 * Drives a WPF wizard that takes a design through to an OPN, either submitted to the server or
 * written as files to an archive folder. Calc_Ordered_Steps builds the step list from the
 * version-check result, ITAR restriction, advanced-prefs mode and design settings, and records the
 * boundary steps that navigation relies on. On_Transition, Step_Loading and Step_Loaded route
 * Next, Previous and Load events. After the last grading step the engine downloads device
 * revisions, then either shows a revision picker or validates the design's revision and sends at
 * once. Grade, revision and OPN identity are kept in fields that the send methods read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.OPN;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Security;
using Com.ValmeRix.Timing.Device.WPF.OPN.WizardPages;
using Com.ValmeRix.Timing.Device.WPF.Services.Common;
using Com.ValmeRix.Timing.Device.WPF.Services.Common.WizardPages;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.SoftwareUpdate;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.WPF.Windows;


namespace Com.ValmeRix.Timing.Device.WPF.OPN
{
    /// <summary>
    /// Handles logic to go from one page of the wizard to the next..
    /// </summary>
    public class OPNWizardEngine : ServiceWizardEngine<OPNWizardPageID,OPNWizardStepID>
    {
        #region Types

        /// <summary>
        /// Identifies where the device revision submitted with the design comes from.
        /// </summary>
        private enum RevisionsRetrieval
        {
            /// <summary>
            /// Zero value, so a new engine starts here: the design's own revision must be in the
            /// server's filtered list, and the send starts without a picker page.
            /// </summary>
            From_Design = 0,
            /// <summary>
            /// Adds SelectDeviceRevision to the ordered steps and shows the picker after the
            /// download, even when only one revision is available.
            /// </summary>
            Pick_By_User = 1,
        }

        #endregion


        #region Fields

        /// <summary>
        /// Grade sent with the revision query and the OPN. Step_Submit_OPN_Async rejects null, so
        /// it must be set before submitting.
        /// </summary>
        private string _Device_Grade;
        /// <summary>
        /// Stays zero unless set; the no-upload archive path resets it to zero after acquiring a
        /// new OPN name.
        /// </summary>
        private byte _OPN_Revision;
        private string _OPN_ID;
        /// <summary>
        /// Folder of the generated OPN files, filled in only by Step_Archive_Without_Server_Async
        /// once OPNFileGenerator finishes.
        /// </summary>
        public  string No_Server_Mode_OPN_Folder;
        /// <summary>
        /// Summary of the most recent server revision query; its filtered list decides between the
        /// picker, the error page and an immediate send.
        /// </summary>
        private DeviceRevisionsSummary _Device_Revisions;
        /// <summary>
        /// Revision as a string for SubmitOPNCallParams; the From_Design path copies it from the
        /// design after validating it.
        /// </summary>
        private string _Device_Revision;
        /// <summary>
        /// Last step of the ordered list before revision selection and submission. Next from it
        /// starts the revision download, and Previous from DeviceRevisionsError returns to it.
        /// </summary>
        private OPNWizardStepID _Last_Grading_Step;
        private RevisionsRetrieval _Revisions_Retrieved;

        #endregion


        #region Construction

        /// <summary>
        /// Constructs a new instance of the <see cref="OPNWizardEngine"/> class.
        /// </summary>
        /// <param name="host"> Container hosting new wizard page. </param>
        /// <param name="design"> Design being programmed. </param>
        /// <param name="prefs"> Service preferences. </param>
        /// <param name="software_updater"> Performs software udates. </param>
        public OPNWizardEngine(
            IWizardControl host,
            ISingleDeviceDesignWithPlan design,
            Services.Common.ServicePrefs prefs,
            SoftwareUpdater software_updater )
            : base( host, design, prefs, software_updater )
        {
            // Starts with no grade, so a grade has to come from the design's fixed grade or from
            // the DeviceGrade step before a server submit can pass its null check.
            this.Device_Grade = null;
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets or sets the device grade of the design.
        /// </summary>
        public string Device_Grade
        {
            get { return _Device_Grade; }
            internal set { _Device_Grade = value; }
        }

        /// <summary>
        /// Gets or sets the OPN revision of the design.
        /// </summary>
        public byte OPN_Revision
        {
            get { return _OPN_Revision; }
            internal set { _OPN_Revision = value; }
        }

        /// <summary>
        /// Gets or sets the OPN of the design.
        /// </summary>
        public string OPN_ID
        {
            get { return _OPN_ID; }
            internal set { _OPN_ID = value; }
        }

        /// <summary>
        /// Gets of sets the revisions retrieved from the server.
        /// </summary>
        public DeviceRevisionsSummary Device_Revisions
        {
            get
            {
                return _Device_Revisions;
            }
            internal set
            {
                _Device_Revisions = value;
            }
        }

        /// <summary>
        /// Gets or sets the device revision of the design plan.
        /// </summary>
        public string Device_Revision
        {
            get
            {
                return _Device_Revision;
            }
            internal set
            {
                _Device_Revision = value;
            }
        }

        #endregion


        #region Keys

        /// <summary>
        /// Gets the label for the function button that switches to 
        /// the previously visited page.
        /// </summary>
        public override string Label_Function1 
        {
            get 
            {
                return StringsWPF.Service_Wizard_Go_Back_To;
            }
        }

        /// <summary>
        /// These Step_/Page_ overrides map the base engine's shared login and version-check stages
        /// onto this wizard's own step and page IDs.
        /// </summary>
        protected override OPNWizardStepID Step_CheckToolVersionError
        {
            get 
            {
                return OPNWizardStepID.CheckToolVersionError;
            }
        }

        protected override OPNWizardStepID Step_CheckToolVersionOutOfDate
        {
            get
            {
                return OPNWizardStepID.CheckToolVersionOutOfDate;
            }
        }

        protected override OPNWizardStepID Step_ConfirmAccount
        {
            get 
            {
                return OPNWizardStepID.ConfirmAccount;
            }
        }

        protected override OPNWizardStepID Step_EnterCredentials
        {
            get 
            {
                return OPNWizardStepID.EnterCredentials;
            }
        }

        protected override OPNWizardStepID Step_LoginToServer
        {
            get 
            {
                return OPNWizardStepID.LoginToServer;
            }
        }

        protected override OPNWizardStepID Step_CheckToolVersion
        {
            get
            {
                return OPNWizardStepID.CheckToolVersion;
            }
        }

        protected override OPNWizardPageID Page_Busy
        {
            get
            {
                return OPNWizardPageID.Busy;
            }
        }

    

        #endregion


        #region WizardEngineBase Implementation

        /// <summary>
        /// Assigns Step before navigating, because Busy and Error pages serve several steps and
        /// only Step tells them apart.
        /// </summary>
        public override void Set_Step( OPNWizardStepID step_id )
        {
            this.Step = step_id;

            switch ( step_id )
            {
                case OPNWizardStepID.Intro:
                this.Goto( OPNWizardPageID.Intro );
                break;

                case OPNWizardStepID.ITAR:
                this.Goto( OPNWizardPageID.ITAR );
                break;

                case OPNWizardStepID.CheckToolVersionOutOfDate:
                this.Goto( OPNWizardPageID.ToolVersionOutOfDate );
                break;

                case OPNWizardStepID.EnterCredentials:
                // Entering the credentials step marks that no saved credentials were used for this
                // attempt.
                this.Had_Saved_Credentials = false;
                this.Goto( OPNWizardPageID.Login );
                break;

                case OPNWizardStepID.ConfirmAccount:
                this.Goto( OPNWizardPageID.ConfirmAccount );
                break;

                case OPNWizardStepID.EngineeringModeOptions:
                this.Goto( OPNWizardPageID.ProtectedOptions );
                break;

                case OPNWizardStepID.ClassifyRequest:
                this.Goto( OPNWizardPageID.ClassifyRequestor );
                break;

                case OPNWizardStepID.RequestInfo:
                this.Goto( OPNWizardPageID.RequestInfo );
                break;

                case OPNWizardStepID.ReviewDRC:
                this.Goto( OPNWizardPageID.ReviewDRC );
                break;

                case OPNWizardStepID.EditDesignID:
                this.Goto( OPNWizardPageID.DesignID );
                break;

                case OPNWizardStepID.CheckToolVersion:
                // Work steps show the busy page; Step_Loaded runs their actual work once the page
                // loads.
                case OPNWizardStepID.LoginToServer:
                case OPNWizardStepID.DownloadDeviceRevisions:
                case OPNWizardStepID.SubmitOPN:
                this.Goto( OPNWizardPageID.Busy );
                break;

                // All four failure steps reuse one error page, which shows whatever Error_Title
                // and Error_Html were set just before.
                case OPNWizardStepID.CheckToolVersionError:
                case OPNWizardStepID.EngineeringModeError:
                case OPNWizardStepID.DeviceRevisionsError:
                case OPNWizardStepID.SubmitOPNError:
                this.Goto( OPNWizardPageID.Error );
                break;

                case OPNWizardStepID.SelectDeviceRevision:
                this.Goto( OPNWizardPageID.DeviceRevision );
                break;

                case OPNWizardStepID.DeviceGrade:
                this.Goto( OPNWizardPageID.DeviceGrade );
                break;

                case OPNWizardStepID.SubmitOPNSuccess:
                this.Goto( OPNWizardPageID.Success );
                break;

            }
        }

        /// <summary>
        /// Orders the steps performed by this wizard.
        /// This method considers the currently prefs and device design when building the list.
        /// </summary>
        /// <returns>
        /// Updated list of ordered steps.
        /// </returns>
        public override List<OPNWizardStepID> Calc_Ordered_Steps()
        {
            // The list is rebuilt on each call, so Step_Before_Login, Step_After_Login and
            // _Last_Grading_Step follow the current prefs and design.
            List<OPNWizardStepID> ret = new List<OPNWizardStepID>();

            ret.Add( OPNWizardStepID.Intro );

            ret.Add( OPNWizardStepID.ITAR );

            // An UpToDate result adds no version step; OutOfDate shows the warning page, while
            // Error and NotRun add the check so it runs again.
            switch ( Version_Check_Result )
            {
                case ServiceWizardEngine<OPNWizardPageID,OPNWizardStepID>.VersionCheckResult.OutOfDate:
                ret.Add( OPNWizardStepID.CheckToolVersionOutOfDate );
                break;

                case ServiceWizardEngine<OPNWizardPageID,OPNWizardStepID>.VersionCheckResult.Error:
                case ServiceWizardEngine<OPNWizardPageID,OPNWizardStepID>.VersionCheckResult.NotRun:
                ret.Add( OPNWizardStepID.CheckToolVersion );
                break;
            }

            if ( Aggregate.Is_ITAR_Restricted )
            {
                ret.Add( OPNWizardStepID.EngineeringModeOptions );
            }

            // Login is inserted after this step. Example: not ITAR restricted with an up-to-date
            // tool gives Intro, ITAR, so ITAR becomes Step_Before_Login.
            this.Step_Before_Login = ret.Last();

            // Classification and request info appear without advanced prefs or in Standard mode;
            // in other advanced modes Step_After_Login is not set here.
            if( !this.Use_Advanced_Prevs
                || Prefs.Advanced.Mode == ServicePrefs.AdvancedPrefs.ModeID.Standard )
            {
                ret.Add( OPNWizardStepID.ClassifyRequest );
                this.Step_After_Login = ret.Last();

                ret.Add( OPNWizardStepID.RequestInfo );
            }

            ret.Add( OPNWizardStepID.ReviewDRC );

            if ( Design.User_Scratch != null )
            {
                ret.Add( OPNWizardStepID.EditDesignID );
            }

            if ( Design.Part_Grading_Scheme == DeviceGradeScheme.ID_And_Machine )
            {
                if ( !Design.Has_Fixed_Grade )
                {
                    ret.Add( OPNWizardStepID.DeviceGrade );
                }
            }

            // Here this is DeviceGrade, EditDesignID or ReviewDRC, depending on which optional
            // steps were added. Example: no scratch data and a fixed grade gives ReviewDRC.
            _Last_Grading_Step = ret.Last();

            if( _Revisions_Retrieved == RevisionsRetrieval.Pick_By_User )
                ret.Add( OPNWizardStepID.SelectDeviceRevision );

            ret.Add( OPNWizardStepID.SubmitOPN );

            return ret;
        }

        /// <summary>
        /// Goes to the page encompaessing the next logical step.
        /// </summary>
        /// <returns>
        /// <b>true</b> if the wizard did indeed go to the next logical page.
        /// <b>false</b> otherwise.
        /// </returns>
        bool Try_Goto_Next_Step()
        {
            // Leaving the protected-options page runs a design check first; any error diverts to
            // EngineeringModeError and counts as handled.
            if( this.Current_Page_ID == OPNWizardPageID.ProtectedOptions )
            {
                var  result = Design.Check( DeviceTarget.Prog_Sender, false );
                
                if ( result.Num_Errors > 0 )
                {
                    // Penalize until errors are fixed...
                    this.Error_Html = StringsWPF.Service_Wizard_Bad_HTML1
                        + result.Errors().Join_Strings( StringsWPF.Misc_Block_P ) 
                        + StringsWPF.Service_Wizard_Bad_HTML2;

                    this.Error_Title = StringsWPF.ERROR_Engineering_Mode_Check_Failed;
                    this.Set_Step( OPNWizardStepID.EngineeringModeError );
                    return true;
                }
            }

            // In non-Standard advanced modes only the up-to-date, ITAR-restricted case is handled
            // here; everything else returns false so base.On_Transition decides.
            if ( this.Use_Advanced_Prevs )
            {
                if ( Prefs.Advanced.Mode != ServicePrefs.AdvancedPrefs.ModeID.Standard )
                {
                    if ( this.Step == OPNWizardStepID.CheckToolVersion && Version_Check_Result == VersionCheckResult.UpToDate )
                    {
                        if ( Aggregate.Is_ITAR_Restricted )
                        {
                            this.Set_Step( OPNWizardStepID.EngineeringModeOptions );
                            return true;
                        }
                    }
                    return false;
                }
            }

            // A successful version check goes to engineering options when ITAR restricted,
            // otherwise to login, which Restore_Login_If_Possible may skip by reusing a session.
            if ( this.Step == OPNWizardStepID.CheckToolVersion && Version_Check_Result == VersionCheckResult.UpToDate )
            {
                if ( Aggregate.Is_ITAR_Restricted )
                {
                    this.Set_Step( OPNWizardStepID.EngineeringModeOptions );
                }
                else
                {
                    Restore_Login_If_Possible();
                }
                return true;
            }
            else if ( this.Step == Step_Before_Login )
            {
                Restore_Login_If_Possible();
                return true;
            }

            // Checked after the login branches, so the step that ends grading hands off to the
            // automatic revision download and not the base engine's next step.
            if ( this.Step == _Last_Grading_Step )
            {
                this.Set_Step( OPNWizardStepID.DownloadDeviceRevisions );
                return true;
            }
            else
            {
                switch ( this.Step )
                {
                    case OPNWizardStepID.EnterCredentials:
                    // [Fix: DEx020] This will only happen if the user enters
                    // valid credentials after entering bad ones.
                    this.Set_Step( OPNWizardStepID.LoginToServer );
                    return true;

                    // A finished login or account confirmation resumes at Step_After_Login, which
                    // is ClassifyRequest in the step list.
                    case OPNWizardStepID.LoginToServer:
                    case OPNWizardStepID.ConfirmAccount:
                    this.Set_Step( Step_After_Login );
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Creates one of the page controls used by this wizard using its
        /// <see cref="OPNWizardPageID"/> as a means to identify the page.
        /// </summary>
        /// <param name="page_id">
        /// Unique identifier of the page control to create.
        /// </param>
        /// <returns> 
        /// Newly created page control.
        /// </returns>
        protected override WizardPageControl Create_Page_Control( OPNWizardPageID page_id )
        {
            // Each page ID maps to a fresh control, so page state does not carry over between
            // creations.
            switch( page_id )
            {
                case OPNWizardPageID.Intro:
                return new IntroPageControl();

                case OPNWizardPageID.ITAR:
                return new ITARPageControl();

                case OPNWizardPageID.ToolVersionOutOfDate:
                return new ToolVersionOutOfDatePageControl();

                case OPNWizardPageID.Busy:
                return new BusyPageControl();

                case OPNWizardPageID.Error:
                return new ErrorPageControl();

                case OPNWizardPageID.Login:
                return new LoginPageControl();

                case OPNWizardPageID.ConfirmAccount:
                return new ConfirmAccountPageControl();

                case OPNWizardPageID.ProtectedOptions:
                return new ProtectedOptionsPageControl();

                case OPNWizardPageID.ClassifyRequestor:
                return new ClassificationPageControl();

                case OPNWizardPageID.RequestInfo:
                return new RequestInfoPageControl();

                case OPNWizardPageID.ReviewDRC:
                return new ReviewDRCPageControl();

                case OPNWizardPageID.DesignID:
                return new DesignIDPageControl();

                case OPNWizardPageID.DeviceRevision:
                return new DeviceRevisionPageControl();

                case OPNWizardPageID.DeviceGrade:
                return new DeviceGradePageControl();

                case OPNWizardPageID.Success:
                return new SuccessPageControl();

                default:
                // Any page ID without a case lands here and throws.
                throw new Exception( StringsWPF.Service_Wizard_Invalid_Page_ID );
            }
        }

        /// <summary>
        /// Returns true when this engine fully handled the transition; otherwise the base engine
        /// gets its turn.
        /// </summary>
        protected override bool On_Transition( WizardTransitionType transition_type )
        {
            bool handled = false;

            switch( transition_type )
            {
                case WizardTransitionType.Next:
                handled = Try_Goto_Next_Step();
                break;
                
                case WizardTransitionType.Previous:
                // Previous is redirected for steps whose list predecessor is not the right place
                // to land, such as login stages, error pages and busy steps.
                switch( this.Step )
                {
                    case OPNWizardStepID.EnterCredentials:
                    case OPNWizardStepID.ConfirmAccount:
                    case OPNWizardStepID.LoginToServer:
                    // Backing out of any login stage returns to the last step before login:
                    // engineering options when ITAR restricted, else the version check.
                    Set_Step( Aggregate.Is_ITAR_Restricted ? OPNWizardStepID.EngineeringModeOptions : OPNWizardStepID.CheckToolVersion );
                    handled = true;
                    break;

                    case OPNWizardStepID.DeviceRevisionsError:
                    // Going back from a revision error skips DownloadDeviceRevisions, so the
                    // download does not rerun until the user presses Next again.
                    Set_Step( _Last_Grading_Step );
                    handled = true;
                    break;

                    case OPNWizardStepID.EngineeringModeError:
                    this.Set_Step( OPNWizardStepID.EngineeringModeOptions );
                    handled = true;
                    break;

                    case OPNWizardStepID.CheckToolVersionOutOfDate:
                    case OPNWizardStepID.CheckToolVersionError:
                    this.Set_Step( OPNWizardStepID.Intro );
                    handled = true;
                    break;

                    case OPNWizardStepID.SubmitOPN:
                    // [Fix: DEx021] Prevent backing out of the wizard after the OPN has already been
                    // sent otherwise trouble ensues.
                    case OPNWizardStepID.EngineeringModeOptions:
                    // SubmitOPN and EngineeringModeOptions leave handled false, so a Previous from
                    // them falls through to base.On_Transition.
                    break;

                    case OPNWizardStepID.SubmitOPNError:
                    case OPNWizardStepID.SubmitOPNSuccess:
                    // Returns to the step before SubmitOPN in the ordered list; .Value throws if
                    // Prev_Step finds none.
                    Set_Step( Prev_Step( OPNWizardStepID.SubmitOPN ).Value );
                    handled = true;
                    break;
                }
                break;

                case WizardTransitionType.Load:
                // On loading the submit step, either the client has already passed its final step,
                // or an upload is about to start.
                if( this.Step == OPNWizardStepID.SubmitOPN )
                {
                    // When the client's step counter equals its total, a completion dialog is
                    // shown and handled is set, so the base load handling is skipped.
                    if ( Client.Step_Num == Client.Num_Steps )
                    {
                        var result = MessageWindow.Do_Show_Dialog(
                            MessageWindow.MessageButtons.OK,
                            DialogPictureID.Complete,
                            StringsWPF.SUCCESS_Off_Net_Processed_Completed,
                            StringsWPF.Misc_Continue,
                            ""
                            );

                        handled = true;
                    }
                    else
                    {
                        Set_Busy_Message( StringsWPF.Writing_Device_Design_please_wait );

                        // [Fix: DEx022] Prevent the user from backing out of the wizard in the middle
                        // of files being sent because this will cause the client to be destroyed while
                        // the send operation is still in progress.
                        Client.Upload_Started = true;
                        // Previous is disabled for the whole upload, alongside the client's
                        // Upload_Started flag.
                        this[ WizardButtonID.Previous ] = WizardButtonState.Disabled;
                    }
                }
                break;
            }

            // Short-circuit evaluation means base.On_Transition runs only when no branch above
            // handled the transition.
            handled = handled || base.On_Transition( transition_type );

            return handled;
        }

        /// <summary>
        /// The revision download and OPN submission run here; all other steps use the base engine's
        /// loaded behaviour.
        /// </summary>
        protected override async Task Step_Loaded( OPNWizardStepID step_id )
        {

            switch ( step_id )
            {
                default:
                {
                    await base.Step_Loaded( step_id );
                }
                break;

                case OPNWizardStepID.DownloadDeviceRevisions:
                {
                    await Step_Retrieve_Device_Revisions_Async();
                }
                break;

                case OPNWizardStepID.SubmitOPN:
                {
                    await Step_Send_Async();
                }
                break;
            }
        }

        /// <summary>
        /// Sets the busy-page text before Step_Loaded starts the matching work.
        /// </summary>
        protected override void Step_Loading( OPNWizardStepID step_id )
        {
            switch ( step_id )
            {
                default:
                {
                    base.Step_Loading( step_id );
                }
                break;

                case OPNWizardStepID.DownloadDeviceRevisions:
                {
                    Set_Busy_Message(StringsWPF.Downloading_Device_Revisions_Information);
                }
                break;

                case OPNWizardStepID.SubmitOPN:
                // Uses the archiving message when advanced prefs are on in Standard mode, and the
                // generating message otherwise.
                this.Set_Busy_Message( this.Use_Advanced_Prevs && Prefs.Advanced.Mode == ServicePrefs.AdvancedPrefs.ModeID.Standard ? StringsWPF.Service_Wizard_Archiving_OPN : StringsWPF.Service_Wizard_Generating_OPN );
                break;
            }
        }

        #endregion


        #region Protected Methods

        protected override void Before_Shown()
        {
            // Base setup runs first, so the fixed 700 by 540 size and title set below take effect
            // last.
            base.Before_Shown();

            const double WIDTH = 700;
            const double HEIGHT = 540;

            Host_Window.Width = WIDTH;
            Host_Window.Height = HEIGHT;
            Host_Window.Title = StringsWPF.OPN_Wizard_Window_Title;
        }

        #endregion


        #region Private/Protected Methods

        /// <summary>
        /// Queries the server for revisions valid for this design and grade, then chooses between
        /// the picker, the error page and an immediate send.
        /// </summary>
        async Task Step_Retrieve_Device_Revisions_Async()
        {
            // Only release parts are assigned a device grade and, thus, receive
            // a restricted list of revisions (per grade).

            if ( Design.Part_Grading_Scheme != DeviceGradeScheme.ID_And_Machine
                || !string.IsNullOrEmpty( Design.Part_Grade_Fixed ) )
            {
                // When a grade is fixed, or the scheme is not ID_And_Machine, the design's fixed
                // grade replaces any chosen one; otherwise the current Device_Grade is kept.
                Device_Grade = Design.Part_Grade_Fixed;
            }

            try
            {
                var @params = new OPNClient.GetDeviceRevisionsCallParams()
                {
                    Plan = Design,
                    Device_Grade = Device_Grade,
                };

                var result = await Client.Get_Device_Revisions_Async( @params );


                // The filtered revision list in this summary is what both branches below test
                // against.
                Device_Revisions = new DeviceRevisionsSummary( result );

                if( _Revisions_Retrieved == RevisionsRetrieval.Pick_By_User )
                {
                    // An empty list leaves nothing to pick, so the error names the ungraded part
                    // plus the grade.
                    if( Device_Revisions.Revisions_Filtered.Count == 0 )
                    {
                        this.Error_Title = StringsWPF.ERROR_No_Revisions_Available;
                        this.Error_Html = StringsWPF.ERROR_Html_Head
                            + Design.Part_Name_Ungraded
                            + Device_Grade
                            + StringsWPF.ERROR_Has_No_Available_Revisions
                            + Service.with_other_services_Msg_Phrase
                            + StringsWPF.ERROR_Html_Tail;

                        this.Set_Step( OPNWizardStepID.DeviceRevisionsError );
                    }
                    else
                    {
                        // [Fix: DZZ016] Let the user pick from alist even if
                        // there's only one so they understand what the device
                        // revision means and stop assuming the device revision
                        // they originally saved the design plan with is the one
                        // they want.
                        this.Set_Step( OPNWizardStepID.SelectDeviceRevision );
                    }
                }
                else
                {
                    // The design's saved revision must be among the filtered revisions; otherwise
                    // the error reports the graded part name and that revision.
                    if ( !Device_Revisions.Revisions_Filtered.Contains( Design.Device_Revision ) )
                    {
                        this.Error_Title = StringsWPF.ERROR_No_Revisions_Available;
                        this.Error_Html = StringsWPF.ERROR_Html_Head
                            + this.Design.Part_Name_Graded
                            + StringsWPF.Device_Revision_Spaced_Colon
                            + this.Design.Device_Revision.ToString()
                            + StringsWPF.ERROR_Has_No_Available_Revisions
                            + Service.with_other_services_Msg_Phrase
                            + StringsWPF.ERROR_Html_Tail;

                        this.Set_Step( OPNWizardStepID.DeviceRevisionsError );
                    }
                    else
                    {
                        // Stored as a string because Step_Submit_OPN_Async rejects a null
                        // Device_Revision.
                        Device_Revision = this.Design.Device_Revision.ToString();

                        // Sends without ever loading the SubmitOPN step; Step_Send_Async reports
                        // its own failures as SubmitOPNError or a cancellation dialog.
                        await this.Step_Send_Async();
                    }
                }
            }
            catch ( Exception x )
            {
                // Failures of the server query or summary building all end on
                // DeviceRevisionsError, with the exception rendered as HTML.
                this.Error_Title = StringsWPF.Error_Getting_Device_Revisions_Title;

                Develop.DEBUG_Exception_Occurred( x, StringsWPF.FOR_DEVELOPER_ONLY );

                this.Error_Html = ExceptionUtils.Get_Descriptive_Html( x );
                this.Set_Step( OPNWizardStepID.DeviceRevisionsError );
            }
        }

        /// <summary>
        /// Generates the OPN, either locally or through the server, and reports the outcome.
        /// </summary>
        async Task Step_Send_Async()
        {
            // Non-Standard advanced modes write files locally; Standard mode or no advanced prefs
            // submit through the server.
            try
            {
                if ( this.Use_Advanced_Prevs
                    && Prefs.Advanced.Mode != ServicePrefs.AdvancedPrefs.ModeID.Standard )
                {
                    await this.Step_Archive_Without_Server_Async();
                }
                else
                {
                    await this.Step_Submit_OPN_Async();
                }

                // Reached only when the archive or submit finished without throwing.
                this.Set_Step( OPNWizardStepID.SubmitOPNSuccess );
            }
            catch ( OperationCanceledException )
            {
                // Cancellation shows a dialog and sets no step, so the wizard stays where it was.
                MessageWindow.Do_Show_Dialog( StringsWPF.Service_Wizard_Cancelled, StringsWPF.Misc_NO_MSG, StringsWPF.Misc_NO_MSG );
            }
            catch ( Exception x )
            {
                // Any other failure goes to SubmitOPNError, whose Previous returns to the step
                // before SubmitOPN.
                this.Error_Title = StringsWPF.Service_Wizard_Errors_Generating;

                Develop.DEBUG_Exception_Occurred( x, StringsWPF.FOR_DEVELOPER_ONLY );

                this.Error_Html = ExceptionUtils.Get_Descriptive_Html( x );
                this.Set_Step( OPNWizardStepID.SubmitOPNError );
            }
        }

        /// <summary>
        /// Writes the OPN files to the archive folder without uploading the design.
        /// </summary>
        async Task Step_Archive_Without_Server_Async()
        {
            // Only NoUpload mode acquires a fresh OPN name, with revision zero; other modes use
            // the OPN_ID and OPN_Revision already set.
            if ( Prefs.Advanced.Mode == ServicePrefs.AdvancedPrefs.ModeID.NoUpload )
            {
                var name = await new Site.OPN_Acquirer_Proxy( Prefs.Advanced.Server_Type )
                    .Acquire_OPNAsync();

                OPN_ID = name;
                OPN_Revision = 0;
            }

            // Outside the ID_And_Machine scheme the design's fixed grade is used, even if another
            // grade was stored.
            if ( Design.Part_Grading_Scheme != DeviceGradeScheme.ID_And_Machine )
            {
                Device_Grade = Design.Part_Grade_Fixed;
            }

            var @params = new OPNFileGenerator.Params()
            {
                Plan = Design,
                Archive_Type = OPNFileGenerator.ERPC_PlanType.Full,
                Archive_Folder = Prefs.Advanced.Archive_Folder,
                Device_Revision = Design.Device_Revision,
                OPN_ID = OPN_ID,
                OPN_Revision = OPN_Revision,
                Device_Grade = Device_Grade
            };

            // File generation runs on a pool thread so the busy page stays responsive; the result
            // folder is stored before the await returns.
            await Task.Run
            (
                () =>
                {
                    var result = new OPNFileGenerator( @params ).Generate();
                    No_Server_Mode_OPN_Folder = result.OPN_Folder;
                }
            );
        }

        /// <summary>
        /// Submits the design to the server to generate the OPN.
        /// </summary>
        async Task Step_Submit_OPN_Async()
        {
            //
            // Populate user data...
            //

            if ( Device_Grade == null )
            {
                // A null grade stops the submit before any server call.
                throw new Exception( StringsWPF.Service_Wizard_Bad_Grade );
            }

            // Only null is rejected here; an empty string passes.
            if ( this.Device_Revision == null )
            {
                throw new Exception( "Device revision not set." );
            }

            var @params = new OPNClient.SubmitOPNCallParams()
            {
                Service_Info = Prefs.Info,
                Plan = Design,
                Device_Grade = Device_Grade,
                Device_Revision = this.Device_Revision,
                Is_For_Third_Party = Prefs.Order_Is_For_Third_Party,
                OPN_Type = Prefs.Order_Type
            };

            // Step_Send_Async calls this method only without advanced prefs or in Standard mode,
            // so this block applies to Standard mode.
            if ( this.Use_Advanced_Prevs )
            {
                // Asserts that Archive_Type still holds its default before it is overwritten.
                Develop.DEBUG_Assert_Default( @params.Archive_Type );

                // Archive_OPN_Files selects a full archive; otherwise only the XML form is
                // written, to the same archive folder.
                @params.Archive_Type = Prefs.Advanced.Archive_OPN_Files ? OPNFileGenerator.ERPC_PlanType.Full : OPNFileGenerator.ERPC_PlanType.XML;
                @params.Archive_Folder = Prefs.Advanced.Archive_Folder;
                @params.OPN_Revision = OPN_Revision;
                @params.OPN_ID = OPN_ID;
            }

            // Errors or cancellation thrown here pass through to Step_Send_Async's handlers.
            await this.Client.Send_OPN_Async( @params );
        }

        #endregion
    }
}
