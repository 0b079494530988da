/*
 * Lists the bundled example projects that match the application or function chosen earlier, and
 * opens the focused one in a part wizard. Show fills the grid through Update_For_Application and
 * subscribes to locked-feature changes so the list is rebuilt while the page is shown.
 * On_Transition removes that subscription and, on Next, loads the focused project, computing its
 * frequency plan first if needed. Next is enabled only while a row has focus, and a double-click
 * acts as Next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpf.Grid;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.WPF.API;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.WPF.Walkthrough;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Commands;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.Device.Controllers;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Wizard.PageControls
{
	/// <summary>
	/// Interaction logic for SelectSampleDesignPageControl.xaml
	/// </summary>
	public partial class SelectSampleDesignPageControl : WizardPageControl
	{
	    #region Properties

	    /// <summary>
	    /// Holds the list bound to the grid; it is replaced by each Update_For_Application and read
	    /// by Enable_Buttons.
	    /// </summary>
	    IList<BundledProject> _Projects;

        #endregion

        #region Constructor

        public SelectSampleDesignPageControl()
		{
			this.InitializeComponent();
            this.Sizes_To_Parent();            

            // The grid handlers are attached once here, not in Show, so repeated visits do not
            // stack them.
            View1.FocusedRowChanged += View1_FocusedRowChanged;
            View1.RowDoubleClick += View1_RowDoubleClick;
		}
		#endregion

        #region Methods
		public override void Show(WizardShowPageMode mode)
		{
			base.Show(mode);
            // Next stays disabled until Update_Buttons sees a focused row.
            this.Wizard[WizardButtonID.Next] = WizardButtonState.Disabled;
            Update_For_Application();
            TimingAPI.LockedFeatureEnableChanged += TimingAPI_LockedFeatureEnableChanged;
		}

        void View1_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            Update_Buttons();
        }

        void View1_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Going to Next runs On_Transition, and On_Transition loads the project.
            this.Wizard.Goto_Next();
        }

        private void TimingAPI_LockedFeatureEnableChanged(object sender, TimingAPI.LockedFeatureEnableChangedEventArgs e)
        {
            this.Update_For_Application();
        }

        bool Load_Selected_Part()
        {
            bool retval = false;

            try
            {
                // A null focused row makes the later Design call throw, and the outer catch
                // reports that error.
                BundledProject proj = (BundledProject)View1.FocusedRow;

                UIUtils.Cursor_Busy();
                ISingleDeviceDesignWithPlan design = proj.Design();
                // The plan is computed only when it is missing or has a version mismatch; a
                // failure raises an alert, but loading continues with the design as it is.
                if (design.Plan_Needs_Calc_Due_To_Missing_Or_Version_Mismatch)
                {
                    try
                    {
                        design.Compute_Freq_Plan();
                    }
                    catch (Exception ex)
                    {
                        ex.DoAlert("Unable to compute the frequency plan for the selected example.");
                    }
                }
                UIUtils.Cursor_Normal();

                var bridge = new PartWizardBridge((PartWizardWindow)Wizard.Host_Window);
                var options = new PartWizardEngineOptions(string.Empty, WizardDesignMode.Import);
                PartFamilyUIServices.Create_Wizard(Wizard.Wizard_Control, design, bridge, options, true);

                // This is reached only when creating the wizard threw nothing.
                retval = true;
            }
            catch (Exception ex)
            {
                MessageWindow.Do_Show_Ex_Messages_Dialog(ex, "Loading Selected Project", "Selecting Project");
            }

            return retval;
        }

		protected override bool On_Transition(WizardTransitionType transition_type)
		{
			bool retval = base.On_Transition(transition_type);
            // Unsubscribing happens on every transition type, pairing with the subscription in
            // Show.
            TimingAPI.LockedFeatureEnableChanged -= TimingAPI_LockedFeatureEnableChanged;

            if(transition_type == WizardTransitionType.Next)
			{  
                // On Next, the base result is replaced by whether the load succeeded.
                retval = this.Load_Selected_Part(); 
			}
			return retval;
		}
        #endregion

        void Update_For_Application()
        {
            CBProWizardEngine.CBProWizardEngineData data = ((CBProWizardEngine)this.Wizard).Data;

            // The application ID takes priority over the function ID; when both are null, every
            // bundled project is listed under "All Examples".
            if (data.Application_Id != null)
            {
                _Projects = PartFamilyServices.Bundled_Projects.Find_By_Application(data.Application_Id, true);
                this.Wizard.Wizard_Control.Set_Header(TimingUtils.ToString(data.Application_Id.Value) + " Examples", null);
            }
            else if (data.Function_Id != null)
            {
                _Projects = PartFamilyServices.Bundled_Projects.Find_By_Function(data.Function_Id, true);
                this.Wizard.Wizard_Control.Set_Header(TimingUtils.ToString(data.Function_Id.Value) + " Examples", null);
            }
            else
            {
                _Projects = PartFamilyServices.Bundled_Projects.Find_By_Application(null, true);
                this.Wizard.Wizard_Control.Set_Header("All Examples", null);
            }

            Grid1.ItemsSource = _Projects;

            View1.BestFitColumns();


            // Enable_Buttons is queued on the UI thread at Render priority, so it runs after the
            // new source is bound and the columns are fitted.
            UIUtils.Run_On_UI_Thread_Async(System.Windows.Threading.DispatcherPriority.Render, Enable_Buttons);
        }

        void Enable_Buttons()
        {
            if (_Projects.Count > 0)
            {
                // Scrolls to the first project, if there is one, so the list opens at the top; an
                // empty list skips this.
                View1.ScrollIntoView(_Projects[0]);
            }

            // Clearing focus leaves no row selected, so Next stays disabled until the user picks a
            // row.
            View1.FocusedRowHandle = GridControl.InvalidRowHandle;
            Update_Buttons();
        }

        void Update_Buttons()
        {
            this.Wizard.Set_Button_Enable(WizardButtonID.Next, View1.FocusedRow != null);
        }
	}
}
