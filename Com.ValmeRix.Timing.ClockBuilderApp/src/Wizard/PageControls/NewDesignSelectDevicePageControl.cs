/*
 * A wizard page that lists devices for the chosen application or function in a grid and, on Next,
 * creates a new design for the focused part and opens the part wizard for it. Show fills the grid
 * and subscribes to the locked-feature change event, which refills the grid. On_Transition removes
 * that subscription. Grid focus changes enable or disable Next through Handle_Focus_Row. A row
 * double-click goes through the same Next path as the button.
 */
namespace Com.ValmeRix.Timing.ClockBuilderApp.Wizard.PageControls
{
	using   System;
	using   System.Collections.Generic;
	using   System.Windows;
	using   System.Windows.Controls;
	using   Com.ValmeRix.Timing.Device.API;
	using   Com.ValmeRix.Timing.Device.Data;
	using   Com.ValmeRix.Timing.Device.Misc;
	using   Com.ValmeRix.Timing.Device.Si538x;
	using   Com.ValmeRix.Timing.Device.WPF.CBPro;
	using   Com.ValmeRix.Timing.Device.WPF.Misc;
	using   Com.ValmeRix.Timing.WPF.Controls;
	using   Com.ValmeRix.Timing.WPF.Misc;
	using   Com.ValmeRix.Timing.WPF.Windows;
	using   Com.ValmeRix.Timing.WPF.Wizard;
	using   DevExpress.Xpf.Grid;

	/// <summary>
	/// Interaction logic for NewDesignSelectDevicePageControl.xaml
	/// </summary>
	public partial class NewDesignSelectDevicePageControl : WizardPageControl
	{
		#region Private fields

		/// <summary>
		/// The part list bound to the grid, replaced on every Update_UI call.
		/// </summary>
		IList<Part> Parts;

		#endregion											// Private fields
		#region Construction 

		public NewDesignSelectDevicePageControl ()
		{
			this.InitializeComponent ();
			base.Sizes_To_Parent ();

			// Hook up Focus_Row changed - used to handle buttons
			this.View.FocusedRowChanged += View1_FocusedRowChanged;

			// Hook to double click to handle next button
			this.View.RowDoubleClick += View1_RowDoubleClick;
		}

		#endregion											// Construction 
		#region Public properties/methods

		/// <summary>
		/// Both properties assume the hosting wizard is a CBProWizardEngine.
		/// </summary>
		protected CBProWizardEngine.CBProWizardEngineData Data { get { return (Wizard as CBProWizardEngine).Data; } }
		protected CBProWizardEngine Engine { get { return Wizard as CBProWizardEngine; } }

		#endregion											// Public properties/methods
		#region Private/protected helper methods 

		public override void Show (WizardShowPageMode mode)
		{
			base.Show (mode);

			Wizard.Wizard_Control.Title = Engine.Wizard_Title;
			// When the page is re-entered via Prev, try_scroll is false, so the earlier focused
			// row is kept rather than reset.
			Update_UI (mode != WizardShowPageMode.SecondTimeViaPrev);

			// Hook up to locked feature enable changed event
			Com.ValmeRix.Timing.API.TimingAPI.LockedFeatureEnableChanged += TimingAPI_LockedFeatureEnableChanged;
		}

		#region Event handlers 

		void View1_FocusedRowChanged (object sender, FocusedRowChangedEventArgs e)
		{
			Handle_Focus_Row ();
		}

		void View1_RowDoubleClick (object sender, RowDoubleClickEventArgs e)
		{
			// Goes through the wizard's normal Next handling, which reaches On_Transition with a
			// Next transition.
			Wizard.Goto_Next ();
		}

		void TimingAPI_LockedFeatureEnableChanged (object sender, Com.ValmeRix.Timing.API.LockedFeatureEnableChangedEventArgs e)
		{
			Update_UI (true);
		}

		void OutputPageControl_Goto_Next ()
		{
			// Next is enabled only while a row is focused, so the cast reads the part the user
			// chose.
			var     part = (Part) this.View.FocusedRow;
			// Unsupported parts get a warning naming the part and the sales phone number, and no
			// design is created.
			if (!part.Supported_By_Wizard)
			{
				MessageWindow.Do_Show_Dialog (MessageWindow.MessageButtons.OK, DialogPictureID.Warning,
					part.ID.ToString () + " is not supported in this software. Please call "
					+ Com.ValmeRix.Timing.WPF.Misc.SiApp.Engine.NC_Sales_Phone + " for more information on this part.", "New Design", "");
				return;
			}

			ISingleDeviceDesignWithPlan design = null;
			try
			{
				design = (ISingleDeviceDesignWithPlan) PartFamilyServices.Create_New_Design (part.ID);
			}
			catch (Exception ex)
			{
				MessageWindow.Do_Show_Ex_Messages_Dialog (ex, "New Design", "");
				// The error is shown to the user and then rethrown, so the page does not continue
				// without a design.
				throw;
			}

			var bridge = new Si538x_WPF_PartWizardToCBProEngineBridge ((PartWizardWindow) Wizard.Host_Window);
			var         options = new PartWizardEngineOptions ("", WizardDesignMode.NewDesign);
			var progressWindow = PartFamilyUIServices.Create_Wizard (Wizard.Wizard_Control, design, bridge, options, true);
		}

		protected override bool On_Transition (WizardTransitionType transition_type)
		{
			// Undoes the subscription made in Show on every transition, so the handler is attached
			// only while this page is shown.
			Com.ValmeRix.Timing.API.TimingAPI.LockedFeatureEnableChanged -= TimingAPI_LockedFeatureEnableChanged;

			bool result = base.On_Transition (transition_type);
			// For Next, the result is forced to true after the design step runs, whatever the base
			// call returned.
			if (transition_type == WizardTransitionType.Next) { OutputPageControl_Goto_Next (); result = true; }
			return result;
		}

		#endregion											// Event handlers 
		#region Private helper methods

		void Update_UI (bool try_scroll)
		{
			// Application_Id takes precedence over Function_Id. When both are null, all parts are
			// requested with a null function and the header reads "Unknown Devices".
			if (Data.Application_Id != null)
			{
				Parts = Com.ValmeRix.Timing.Device.Misc.TimingUtils.Parts_For_Application (Data.Application_Id, true);
				Wizard.Set_Header (Com.ValmeRix.Timing.Device.Misc.TimingUtils.ToString (Data.Application_Id.Value) + " Devices", null);
			}
			else if (Data.Function_Id != null)
			{
				Parts = Com.ValmeRix.Timing.Device.Misc.TimingUtils.Parts_For_Function (Data.Function_Id, true);
				Wizard.Set_Header (Com.ValmeRix.Timing.Device.Misc.TimingUtils.ToString (Data.Function_Id.Value) + " Devices", null);
			}
			else
			{
				Parts = Com.ValmeRix.Timing.Device.Misc.TimingUtils.Parts_For_Function (null, true);
				Wizard.Set_Header ("Unknown Devices", null);
			}

			Grid.ItemsSource = Parts;

			// Schedule scroll on lower priority than update grid so it happens after
			Com.ValmeRix.Timing.WPF.Misc.UIUtils.Run_On_UI_Thread_Async
				(System.Windows.Threading.DispatcherPriority.Render, delegate
				{
					// Brings the first part into view. When try_scroll is true, the focused row
					// handle is then set to Int32.MinValue, and the Next button state is
					// recomputed from the resulting focus.
					this.View.ScrollIntoView (Parts [0]);
					if (try_scroll)
					{
						this.View.FocusedRowHandle = Int32.MinValue;
					}
					Handle_Focus_Row ();
				});
		}

		void Handle_Focus_Row ()
		{
			// NOTE: FocusedRow is not threadsafe so need to do everything in this
			//       the UI thread

			Wizard.Set_Button_Enable (WizardButtonID.Next, (this.View.FocusedRow != null));
		}

		#endregion											// Private helper methods
		#endregion											// Private/protected helper methods 
	}
}
