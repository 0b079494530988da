/*
 * Drives a wizard that collects request details and submits them through the base engine's Client,
 * showing one page per step. Calc_Ordered_Steps builds the step sequence and records which steps
 * come just before and just after login. Handle_Next uses those two steps to route into and out of
 * the login pages, which are not in the ordered list. On_Transition handles this wizard's own
 * Next, Previous and Cancel cases and falls back to the base engine for anything it leaves
 * unhandled. Reaching SubmitRequest first shows a busy message in Step_Loading, then Step_Loaded
 * runs Submit_Request, which moves on to the success step or the error step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.WPF.PhaseNoiseRequest;
using Com.ValmeRix.Timing.Device.WPF.PhaseNoiseRequest.WizardPages;
using Com.ValmeRix.Timing.Device.WPF.Services.Common;
using Com.ValmeRix.Timing.Device.WPF.Services.Common.WizardPages;
using Com.ValmeRix.Timing.WPF.SoftwareUpdate;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Wizard;


using A;

namespace Com.ValmeRix.Timing.Device.WPF.PhaseNoiseRequest
{
	public class PNWizardEngine : Com.ValmeRix.Timing.Device.WPF.Services.Common.ServiceWizardEngine<PNWizardPageID, PNWizardStepID>
	{
		/// <summary>
		/// Read by Submit_Request when the request is built, so whatever it holds at that moment is
		/// what gets sent as IZ.
		/// </summary>
		public string[] Outputs;

		public PNWizardEngine(IWizardControl host, ISingleDeviceDesignWithPlan design, ServicePrefs prefs, SoftwareUpdater software_updater)
			: base(host, design, prefs, software_updater)
		{
		}

		public override string Label_Function1
		{
			get
			{
				return JEK.ZZ(13665);
			}
		}

		/// <summary>
		/// These overrides tell the shared base engine which of this wizard's step IDs fill its
		/// common roles (version check, login, account confirmation) and which page is the busy
		/// page.
		/// </summary>
		protected override PNWizardStepID Step_CheckToolVersionError
		{
			get
			{
				return PNWizardStepID.CheckToolVersionError;
			}
		}

		protected override PNWizardStepID Step_CheckToolVersionOutOfDate
		{
			get
			{
				return PNWizardStepID.CheckToolVersionOutOfDate;
			}
		}

		protected override PNWizardStepID Step_ConfirmAccount
		{
			get
			{
				return PNWizardStepID.ConfirmAccount;
			}
		}

		protected override PNWizardStepID Step_EnterCredentials
		{
			get
			{
				return PNWizardStepID.EnterCredentials;
			}
		}

		protected override PNWizardStepID Step_LoginToServer
		{
			get
			{
				return PNWizardStepID.LoginToServer;
			}
		}

		protected override PNWizardStepID Step_CheckToolVersion
		{
			get
			{
				return PNWizardStepID.CheckToolVersion;
			}
		}

		protected override PNWizardPageID Page_Busy
		{
			get
			{
				return PNWizardPageID.Busy;
			}
		}

		/// <summary>
		/// Step is assigned before Goto, so it already holds the new step when the page changes.
		/// Several steps share a page: all three error steps show Error, and the three long-running
		/// steps show Busy. A step with no case only updates Step.
		/// </summary>
		public override void Set_Step(PNWizardStepID step_id)
		{
			base.Step = step_id;
			switch (step_id)
			{
				case PNWizardStepID.Intro:
					this.Goto(PNWizardPageID.Intro);
					break;
				case PNWizardStepID.CheckToolVersionOutOfDate:
					this.Goto(PNWizardPageID.ToolVersionOutOfDate);
					break;
				case PNWizardStepID.EnterCredentials:
					base.Had_Saved_Credentials = false;
					this.Goto(PNWizardPageID.Login);
					break;
				case PNWizardStepID.ConfirmAccount:
					this.Goto(PNWizardPageID.ConfirmAccount);
					break;
				case PNWizardStepID.EngineeringModeOptions:
					this.Goto(PNWizardPageID.ProtectedOptions);
					break;
				case PNWizardStepID.ClassifyRequest:
					this.Goto(PNWizardPageID.ClassifyRequestor);
					break;
				case PNWizardStepID.RequestInfo:
					this.Goto(PNWizardPageID.RequestInfo);
					break;
				case PNWizardStepID.SelectOutputs:
					this.Goto(PNWizardPageID.SelectOutputs);
					break;
				case PNWizardStepID.CheckToolVersionError:
				case PNWizardStepID.EngineeringModeError:
				case PNWizardStepID.SubmitRequestError:
					this.Goto(PNWizardPageID.Error);
					break;
				case PNWizardStepID.CheckToolVersion:
				case PNWizardStepID.LoginToServer:
				case PNWizardStepID.SubmitRequest:
					this.Goto(PNWizardPageID.Busy);
					break;
				case PNWizardStepID.SubmitRequestSuccess:
					this.Goto(PNWizardPageID.Success);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Example: with Version_Check_Result NotRun and ZRL.CZ(WXK.Unlocked) false, the list is
		/// Intro, CheckToolVersion, ClassifyRequest, RequestInfo, SelectOutputs, SubmitRequest. In
		/// that case Step_Before_Login is CheckToolVersion and Step_After_Login is ClassifyRequest.
		/// </summary>
		public override List<PNWizardStepID> Calc_Ordered_Steps()
		{
			List<PNWizardStepID> list = new List<PNWizardStepID>();
			list.Add(PNWizardStepID.Intro);
			Com.ValmeRix.Timing.Device.WPF.Services.Common.ServiceWizardEngine<PNWizardPageID, PNWizardStepID>.VersionCheckResult result = base.Version_Check_Result;
			// OutOfDate adds the out-of-date page, and NotRun or Error add the check step so the
			// check runs. UpToDate, or any other result, adds neither.
			if (result != Com.ValmeRix.Timing.Device.WPF.Services.Common.ServiceWizardEngine<PNWizardPageID, PNWizardStepID>.VersionCheckResult.OutOfDate)
			{
				if (result == Com.ValmeRix.Timing.Device.WPF.Services.Common.ServiceWizardEngine<PNWizardPageID, PNWizardStepID>.VersionCheckResult.NotRun || result == Com.ValmeRix.Timing.Device.WPF.Services.Common.ServiceWizardEngine<PNWizardPageID, PNWizardStepID>.VersionCheckResult.Error)
				{
					list.Add(PNWizardStepID.CheckToolVersion);
				}
			}
			else
			{
				list.Add(PNWizardStepID.CheckToolVersionOutOfDate);
			}
			if (ZRL.CZ(WXK.Unlocked))
			{
				list.Add(PNWizardStepID.EngineeringModeOptions);
			}
			// Whatever was added last becomes Step_Before_Login, so it is Intro, CheckToolVersion,
			// CheckToolVersionOutOfDate or EngineeringModeOptions, depending on the branches
			// above.
			base.Step_Before_Login = list.Last<PNWizardStepID>();
			list.Add(PNWizardStepID.ClassifyRequest);
			// Step_After_Login is always ClassifyRequest.
			base.Step_After_Login = list.Last<PNWizardStepID>();
			list.Add(PNWizardStepID.RequestInfo);
			list.Add(PNWizardStepID.SelectOutputs);
			list.Add(PNWizardStepID.SubmitRequest);
			return list;
		}

		/// <summary>
		/// Returns true when it has set the next step itself. It returns false so that
		/// On_Transition passes Next on to the base engine.
		/// </summary>
		private bool Handle_Next()
		{
			// When the version check has just passed on CheckToolVersion, Next goes to
			// EngineeringModeOptions if ZRL.CZ(WXK.Unlocked) is true, and otherwise straight into
			// login restoration.
			if (base.Step == PNWizardStepID.CheckToolVersion && base.Version_Check_Result == Com.ValmeRix.Timing.Device.WPF.Services.Common.ServiceWizardEngine<PNWizardPageID, PNWizardStepID>.VersionCheckResult.UpToDate)
			{
				if (ZRL.CZ(WXK.Unlocked))
				{
					this.Set_Step(PNWizardStepID.EngineeringModeOptions);
				}
				else
				{
					base.Restore_Login_If_Possible();
				}
				return true;
			}
			// From Step_Before_Login, Next enters the login sequence instead of the next list
			// entry.
			if (base.Step == base.Step_Before_Login)
			{
				base.Restore_Login_If_Possible();
				return true;
			}
			// On the login steps, EnterCredentials leads to LoginToServer, and ConfirmAccount or
			// LoginToServer lead on to Step_After_Login.
			PNWizardStepID step = base.Step;
			if (step != PNWizardStepID.EnterCredentials)
			{
				if (step == PNWizardStepID.ConfirmAccount || step == PNWizardStepID.LoginToServer)
				{
					this.Set_Step(base.Step_After_Login);
					return true;
				}
			}
			else
			{
				this.Set_Step(PNWizardStepID.LoginToServer);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Every page ID that Set_Step can reach has a case here; any other ID throws.
		/// </summary>
		protected override WizardPageControl Create_Page_Control(PNWizardPageID page_id)
		{
			switch (page_id)
			{
				case PNWizardPageID.Intro:
					return new IntroPageControl();
				case PNWizardPageID.ToolVersionOutOfDate:
					return new ToolVersionOutOfDatePageControl();
				case PNWizardPageID.Busy:
					return new BusyPageControl();
				case PNWizardPageID.Error:
					return new ErrorPageControl();
				case PNWizardPageID.Login:
					return new LoginPageControl();
				case PNWizardPageID.ConfirmAccount:
					return new ConfirmAccountPageControl();
				case PNWizardPageID.ProtectedOptions:
					return new ProtectedOptionsPageControl();
				case PNWizardPageID.ClassifyRequestor:
					return new ClassificationPageControl();
				case PNWizardPageID.RequestInfo:
					return new RequestInfoPageControl();
				case PNWizardPageID.SelectOutputs:
					return new SelectOutputsPageControl();
				case PNWizardPageID.Success:
					return new SuccessPageControl();
				default:
					throw new System.Exception(JEK.ZZ(13746));
			}
		}

		/// <summary>
		/// flag records whether this override handled the transition. Because of the ||
		/// short-circuit, the base handler runs only when flag is still false.
		/// </summary>
		protected override bool On_Transition(Com.ValmeRix.Timing.WPF.Windows.WizardTransitionType transition_type)
		{
			bool flag = false;
			switch (transition_type)
			{
				case Com.ValmeRix.Timing.WPF.Windows.WizardTransitionType.Next:
					flag = this.Handle_Next();
					break;
				case Com.ValmeRix.Timing.WPF.Windows.WizardTransitionType.Previous:
					// From any login step, Previous returns to EngineeringModeOptions or Intro,
					// matching Calc_Ordered_Steps. From success or error after submission, it goes
					// to the step Prev_Step gives for SubmitRequest.
					switch (base.Step)
					{
						case PNWizardStepID.EnterCredentials:
						case PNWizardStepID.ConfirmAccount:
						case PNWizardStepID.LoginToServer:
							this.Set_Step(ZRL.CZ(WXK.Unlocked) ? PNWizardStepID.EngineeringModeOptions : PNWizardStepID.Intro);
							flag = true;
							break;
						case PNWizardStepID.SubmitRequestSuccess:
						case PNWizardStepID.SubmitRequestError:
							this.Set_Step(this.Prev_Step(PNWizardStepID.SubmitRequest).Value);
							flag = true;
							break;
						case PNWizardStepID.EngineeringModeError:
							this.Set_Step(PNWizardStepID.EngineeringModeOptions);
							flag = true;
							break;
						case PNWizardStepID.CheckToolVersionOutOfDate:
						case PNWizardStepID.CheckToolVersionError:
							this.Set_Step(PNWizardStepID.Intro);
							flag = true;
							break;
					}
					break;
				case Com.ValmeRix.Timing.WPF.Windows.WizardTransitionType.Cancel:
					// Cancel is intercepted only while submitting. If Client.Step_Num equals
					// Client.Num_Steps, a warning is shown and the cancel is consumed. Otherwise
					// Client.FZ is set and the Cancel button is hidden, and flag stays false, so
					// the base handler also runs.
					if (base.Step == PNWizardStepID.SubmitRequest)
					{
						if (base.Client.Step_Num == base.Client.Num_Steps)
						{
							MessageWindow.Do_Show_Dialog(MessageWindow.MessageButtons.OK, Com.ValmeRix.Timing.WPF.Controls.DialogPictureID.Warning, JEK.ZZ(13797), JEK.ZZ(13963), "");
							flag = true;
						}
						else
						{
							base.Set_Busy_Message(JEK.ZZ(13994));
							base.Client.FZ = true;
							base[WizardButtonID.Cancel] = WizardButtonState.Hidden;
						}
					}
					break;
			}
			flag = (flag || base.On_Transition(transition_type));
			return flag;
		}

		/// <summary>
		/// SubmitRequest sets its own busy message and skips the base handling; every other step
		/// uses the base behaviour.
		/// </summary>
		protected override void Step_Loading(PNWizardStepID step_id)
		{
			if (step_id == PNWizardStepID.SubmitRequest)
			{
				base.Set_Busy_Message(JEK.ZZ(14023));
				return;
			}
			base.Step_Loading(step_id);
		}

		/// <summary>
		/// For SubmitRequest, the submission is awaited in place of the base step logic.
		/// </summary>
		protected override async Task Step_Loaded(PNWizardStepID step_id)
		{
			if (step_id == PNWizardStepID.SubmitRequest)
			{
				await this.Submit_Request();
			}
			else
			{
				await base.Step_Loaded(step_id);
			}
		}

		protected override void Before_Shown()
		{
			base.Before_Shown();
			// The title is assigned after the base call.
			base.Host_Window.Title = JEK.ZZ(14100);
		}

		/// <summary>
		/// On success the step becomes SubmitRequestSuccess. OperationCanceledException only shows
		/// a dialog and leaves the step unchanged. Any other exception sets Error_Title and
		/// Error_Html, is passed to EPK.DZ, and moves the wizard to SubmitRequestError.
		/// </summary>
		private async Task Submit_Request()
		{
			try
			{
				// Design is cast to ISingleDeviceDesign to read Device_Revision_For_Write.
				Com.ValmeRix.Timing.Device.OPN.OPNClient.SubmitNoOPNCallParams request = new Com.ValmeRix.Timing.Device.OPN.OPNClient.SubmitNoOPNCallParams()
				{
					AZ = this.Prefs.Info,
					WZ = this.Design,
					KZ = this.Prefs.Order_Is_For_Third_Party,
					ZZ = ((ISingleDeviceDesign)this.Design).Device_Revision_For_Write,
					IZ = this.Outputs
				};
				await this.Client.JZ(request);
				this.Set_Step(PNWizardStepID.SubmitRequestSuccess);
			}
			catch (OperationCanceledException)
			{
				MessageWindow.Do_Show_Dialog(JEK.ZZ(84081), "", "");
			}
			catch (Exception ex)
			{
				base.Error_Title = JEK.ZZ(84192);
				EPK.DZ(ex, JEK.ZZ(84283), new object[0]);
				base.Error_Html = XKL.YZ(IBL.XZ(ex));
				this.Set_Step(PNWizardStepID.SubmitRequestError);
			}
		}
	}
}
