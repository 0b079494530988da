/*
 * Runs the shared opening steps of a service wizard: a check of the application's version through
 * the software updater, then a login to the server with saved or entered credentials, before
 * moving to steps the subclass defines. Subclasses supply the concrete step and page IDs through
 * abstract properties. Step_Loading sets the busy page message and Step_Loaded awaits the async
 * work for the version-check and login steps, and each of these picks the next step itself. The
 * preferences object carries the credentials: they are decrypted once on construction and
 * encrypted again whenever they are cleared. The nested preferences classes read and write their
 * login, order and advanced server settings by key through xGet and xSet.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.OPN;
using Com.ValmeRix.Timing.Device.WPF.Services.Common.WizardPages;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.SoftwareUpdate;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.WPF.Windows;
using System;
using System.Threading.Tasks;

namespace Com.ValmeRix.Timing.Device.WPF.Services.Common {
	/// <summary>
	/// Step IDs are compared with Equals against the abstract step properties, so if a subclass
	/// returns equal values for two of them, the first matching branch in Step_Loading and
	/// Step_Loaded wins.
	/// </summary>
	public abstract class ServiceWizardEngine<TPageID,TStepID> : StepListWizardEngine<TPageID,TStepID>,IServiceWizardEngine
	where TPageID : struct
	where TStepID : struct
	{
		public ServicePrefs Prefs { get; private set; }
		public ISingleDeviceDesignWithPlan Design { get; internal set; }
		/// <summary>
		/// Stays null until the login step first runs, and Create_Client replaces it on every login
		/// attempt.
		/// </summary>
		public OPNClient Client { get; private set; } = null;
		public abstract string Label_Function1 { get; }

		public UpdateCheckResult Update_Check_Result { get; private set; }
		public SoftwareUpdater Software_Updater { get; private set; }
		public bool Show_Software_Update_Window_On_Close { get; set; } = false;

		//////////////////////////////////////////////////////////////////////////////
		//
		public AccountInfoResponse Account_Info { get { return Client.Account_Info; } }
		private string error_html;
		public string Error_Html { get { return error_html; } protected set { error_html = value; } }
		private string error_title;
		public string Error_Title { get { return error_title; } protected set { error_title = value; } }
		/// <summary>
		/// True only when the application's Advanced mode is on and the advanced preferences are
		/// enabled; in that case Create_Client takes the server type from the preferences instead
		/// of Production.
		/// </summary>
		public bool Use_Advanced_Prevs { get { if (AppMode.Is_Enabled(AppModeID.Advanced)) return Prefs.Advanced.Enable; else return false; } }

		//////////////////////////////////////////////////////////////////////////////
		//
		protected abstract TStepID Step_EnterCredentials { get; }
		protected abstract TStepID Step_LoginToServer { get; }

		protected abstract TStepID Step_CheckToolVersionError { get; }
		protected abstract TStepID Step_ConfirmAccount { get; }
		protected abstract TStepID Step_CheckToolVersion { get; }
		protected abstract TStepID Step_CheckToolVersionOutOfDate { get; }
		/// <summary>
		/// Set by Restore_Login_If_Possible. After a valid login it chooses between confirming the
		/// saved account and going straight on; after a rejected login it decides whether the
		/// stored password is cleared.
		/// </summary>
		protected bool Had_Saved_Credentials;

		protected TStepID Step_Before_Login;
		/// <summary>
		/// Not assigned here, so subclasses set it; a valid login with freshly entered credentials
		/// moves to Step_After_Login.
		/// </summary>
		protected TStepID Step_After_Login;
		protected abstract TPageID Page_Busy { get; }

		//////////////////////////////////////////////////////////////////////////////
		//
		protected enum VersionCheckResult { UpToDate, OutOfDate, NotRun, Error }
		/// <summary>
		/// Stays NotRun until Step_CheckToolVersion_Async finishes, which sets it to UpToDate,
		/// OutOfDate or Error.
		/// </summary>
		protected VersionCheckResult Version_Check_Result = VersionCheckResult.NotRun;

		//////////////////////////////////////////////////////////////////////////////
		//
		public ServiceWizardEngine(IWizardControl host, ISingleDeviceDesignWithPlan design, ServicePrefs prefs, SoftwareUpdater software_updater) : base(host, false) {
			// The wizard works on this clone, cast back to the design interface, and not on the
			// instance the caller passed in.
			Design = (ISingleDeviceDesignWithPlan)design.Clone();
			Prefs = prefs;
			Software_Updater = software_updater;

			// Decrypting here fills User_Login and User_Password from the stored bytes, so that
			// Restore_Login_If_Possible can test them.
			Prefs.Decrypt_Credentials();
		}

		//////////////////////////////////////////////////////////////////////////////
		//Clear_Login_And_Password
		//
		public void Clear_Login_And_Password() {
			Prefs.User_Login = "";
			Prefs.User_Password = "";
			// Encrypting again puts the emptied values into User_Credentials; without this step
			// the old credentials would remain in the serialized bytes.
			Prefs.Encrypt_Credentials();
		}

		//////////////////////////////////////////////////////////////////////////////
		//Clear_Password
		//
		public void Clear_Password() {
			Prefs.User_Password = "";
			Prefs.Encrypt_Credentials();
		}

		//////////////////////////////////////////////////////////////////////////////
		//Before_Shown
		//
		protected override void Before_Shown() {
			base.Before_Shown();
			Host_Window.Icon = SiApp.Engine.Icon;
			Host_Window.Width = 600;
			Host_Window.Height = 450;
			Host_Window.SnapsToDevicePixels = true;
			Host_Window.UseLayoutRounding = true;
		}

		//////////////////////////////////////////////////////////////////////////////
		//Step_Loading
		//
		protected override void Step_Loading(TStepID step_id) {
			// Only the version-check and login steps set a busy message; any other step ID does
			// nothing here.
			if (step_id.Equals(Step_CheckToolVersion))
				Set_Busy_Message("Checking {0} version...", SiApp.Engine.Name);
			else if (step_id.Equals(Step_LoginToServer)) {
				Set_Busy_Message("Logging into server...");
			}
		}

		//////////////////////////////////////////////////////////////////////////////
		//Step_Loaded
		//
		protected override async Task Step_Loaded(TStepID step_id) {
			// Each awaited routine ends by calling Set_Step or Goto_Next, so the wizard leaves
			// these steps without any further code here.
			if (step_id.Equals(Step_CheckToolVersion))
				await Step_CheckToolVersion_Async();
			else if (step_id.Equals(Step_LoginToServer)) {
				await Step_LoginToServer_Async();
			}
		}

		//////////////////////////////////////////////////////////////////////////////
		//Progress
		//
		protected void Client_Progress(object sender,OPNClient.ProgressEventArgs e) {
			// Cancel is disabled once Current equals Total, which includes a report of 0 of 0.
			if (e.Total == e.Current) {
				this[WizardButtonID.Cancel] = WizardButtonState.Disabled;
			}
			// Example: Current 2, Total 3, Message "Uploading" gives "Uploading (2 of 3)". With a
			// Total of 0 or 1 only the message is shown.
			string msg = (e.Total > 1)? string.Format("{0} ({1} of {2})",e.Message,e.Current,e.Total): e.Message;
			Set_Busy_Message(msg);
		}

		//////////////////////////////////////////////////////////////////////////////
		//Set_Busy_Message
		//
		protected void Set_Busy_Message(string fmt,params object[] args) {
			// fmt always goes through string.Format, even with no args, so any literal braces in
			// it must be doubled.
			var page = Get_Page_Control<WizardPages.BusyPageControl>(Page_Busy);
			page.Message.Text = string.Format(fmt,args);
		}

		//////////////////////////////////////////////////////////////////////////////
		//Restore_Login_If_Possible
		//
		protected void Restore_Login_If_Possible() {
			// Both the login and the password must be non-empty to try a login without asking;
			// otherwise the user goes to the credentials step.
			if (!string.IsNullOrEmpty(Prefs.User_Login) && !string.IsNullOrEmpty(Prefs.User_Password)) {
				Had_Saved_Credentials = true;
				Set_Step(Step_LoginToServer);
			}
			else {
				Had_Saved_Credentials = false;
				Set_Step(Step_EnterCredentials);
			}
		}

		//////////////////////////////////////////////////////////////////////////////
		//Step_LoginToServer_Async
		//
		private async Task Step_LoginToServer_Async() {
			// A new client is built for each attempt, so the server type follows the current
			// advanced preferences.
			Create_Client();
			try {
				// Cancel stays disabled while the login request is running.
				this[WizardButtonID.Cancel] = WizardButtonState.Disabled;
				var result_code = await Client.Login_Async(Prefs.User_Login,Prefs.User_Password);

				if (result_code == LoginResultCode.Valid) {
					// Saved credentials lead to an account confirmation step. Freshly entered ones
					// clear the customer details in Info_For_Me and skip confirmation.
					if (Had_Saved_Credentials) {
						Set_Step(Step_ConfirmAccount);
					}
					else {
						// The chained assignment sets the title, name, email and company fields to
						// empty strings.
						Prefs.Info_For_Me.Customer_Title = Prefs.Info_For_Me.Customer_Name = Prefs.Info_For_Me.Customer_Email = Prefs.Info_For_Me.Customer_Company = "";
						Set_Step(Step_After_Login);
					}
				}
				else if (result_code == LoginResultCode.Password_Change_Required || result_code == LoginResultCode.Password_Reset_Required) {
					Set_Step(Step_EnterCredentials);
					// A required reset and a required change each get their own message, and
					// Label_Function1 fills every {0} in it.
					MessageWindow.Do_Show_Error_Html_Dialog(string.Format((result_code == LoginResultCode.Password_Reset_Required)? "The account for {0} is locked because your password has expired.<p>Please change your password to gain access to the {0}. You have 90 days to change your password after being prompted.":"The account for {0} is locked because you have failed to enter the correct password three times in a row.<p>Please change your password to gain access to the {0}.",Label_Function1),"Account Locked. Please change your password to gain access.");
				}
				else if (Had_Saved_Credentials) {
					// Only the password is cleared, so the saved login is still there when the
					// user enters the credentials again.
					Clear_Password();
					Set_Step(Step_EnterCredentials);
					MessageWindow.Do_Show_Error_Dialog("Please re-enter your login credentials.","Login Failed");
				}
				else {
					Set_Step(Step_EnterCredentials);
					MessageWindow.Do_Show_Error_Dialog("Invalid login and/or password.","Login Failed");
				}
			}
			catch (Exception ex) {
				// Any exception, such as a failed connection, sends the user back to the
				// credentials step and shows the exception's messages.
				Set_Step(Step_EnterCredentials);
				MessageWindow.Do_Show_Ex_Messages_Dialog(ex,"Failed to connect with server.");
			}
		}

		//////////////////////////////////////////////////////////////////////////////
		//Step_CheckToolVersion_Async
		//
		private async Task Step_CheckToolVersion_Async() {
			try {
				// An Error code is thrown again, so the catch block handles it the same way as an
				// exception from the check itself.
				Update_Check_Result = await Software_Updater.Check_For_Update_Only_Async();
				if (Update_Check_Result.Code == UpdateCheckResultCode.Error)
					throw Update_Check_Result.Exception;

				if (Update_Check_Result.Code == UpdateCheckResultCode.NewVersionAvailable) {
					Version_Check_Result = VersionCheckResult.OutOfDate;
					Set_Step(Step_CheckToolVersionOutOfDate);
				}
				else {
					// Any code other than NewVersionAvailable and Error counts as up to date.
					Version_Check_Result = VersionCheckResult.UpToDate;
					Goto_Next();
				}
			}
			catch (Exception ex) {
				// The error step gets its title and HTML text from these two properties; the HTML
				// includes the exception message.
				Error_Title = SiApp.Engine.Name + " Unavailable";
				Error_Html = "<p>You will not be able to order <i>" + SiApp.Engine.Name + "</i> until you restore your connection to the server: <code>" + ex.Message + " </code><p>Please fix your connection or your local firewall and then restart this application to confirm the connection.";
				Version_Check_Result = VersionCheckResult.Error;
				Set_Step(Step_CheckToolVersionError);
			}

		}

		//////////////////////////////////////////////////////////////////////////////
		//Create_Client
		//
		private void Create_Client() {
			var prefs =new OPNClient.Preferences();
			if (Use_Advanced_Prevs) {
				prefs.Server_Type = Prefs.Advanced.Server_Type;
			}
			else {
				prefs.Server_Type = ServerType.Production;
			}
			// The handler is detached from the old client before it is replaced, so the earlier
			// client can no longer push progress into this wizard.
			if (Client != null) Client.Progress -= Client_Progress;
			Client = new OPNClient(prefs);
			Client.Progress += Client_Progress;
		}

		//////////////////////////////////////////////////////////////////////////////
		//On_Completed
		//
		protected override void On_Completed(WizardExitHint hint) {
			base.On_Completed(hint);
			// With no client, the credentials are left alone. A client without Account_Info when
			// the wizard completes has its saved password cleared.
			if (Client != null) {
				Client.Progress -= Client_Progress;
				if (Client.Account_Info == null)
					Clear_Password();
			}
		}
	}

	//////////////////////////////////////////////////////////////////////////////
	//ServicePrefs
	//
	[Serializable]
	public class ServicePrefs : Misc.NotifyPropertyChanged {
		public static readonly string User_Login_Key = "User_Login";
		public static readonly string User_Password_Key = "User_Password";
		public static readonly string Remember_Server_Credentials_Key = "Remember_Server_Credentials";
		public static readonly string Order_Is_For_Third_Party_Key = "Order_Is_For_Third_Party";
		public static readonly string Order_Type_Key = "Order_Type";

		[System.Xml.Serialization.XmlIgnore]
		public string User_Login { get { return xGet<string>(User_Login_Key); } set { xSet(User_Login_Key,value); } }
		[System.Xml.Serialization.XmlIgnore]
		public string User_Password { get { return xGet<string>(User_Password_Key); } set { xSet(User_Password_Key,value); } }
		/// <summary>
		/// Holds the encrypted login and password. Both plain properties are XmlIgnore, so this is
		/// the only form of the credentials that XML serialization writes.
		/// </summary>
		public byte[] User_Credentials;
		//Store fields
		public bool Remember_Server_Credentials { get { return xGet<bool>(Remember_Server_Credentials_Key); } set { xSet(Remember_Server_Credentials_Key,value); } }
		public bool Order_Is_For_Third_Party { get { return xGet<bool>(Order_Is_For_Third_Party_Key); } set { xSet(Order_Is_For_Third_Party_Key,value); } }
		public OrderType Order_Type { get { return xGet<OrderType>(Order_Type_Key); } set { xSet(Order_Type_Key,value); } }

		public OPNUserEnteredInformation Info_For_Me = new OPNUserEnteredInformation();
		public OPNUserEnteredInformation Info_For_Other = new OPNUserEnteredInformation();
		/// <summary>
		/// Returns Info_For_Other when the order is for a third party and Info_For_Me otherwise.
		/// </summary>
		public OPNUserEnteredInformation Info { get { if (Order_Is_For_Third_Party) return Info_For_Other; else return Info_For_Me; } }

		[System.Xml.Serialization.XmlElement("Advanced")]
		public AdvancedPrefs _Advanced;
		/// <summary>
		/// Created on first access, so preferences that have no Advanced element still return
		/// defaults.
		/// </summary>
		public AdvancedPrefs Advanced { get { if (_Advanced == null) _Advanced = new AdvancedPrefs(); return _Advanced; } }

		/// <summary>
		/// Defaults: the order is for the user and the order type is Device.
		/// </summary>
		public ServicePrefs() {
			Order_Is_For_Third_Party = false;
			Order_Type = OrderType.Device;
		}

		//////////////////////////////////////////////////////////////////////////////
		//Encrypt_Credentials
		//
		public void Encrypt_Credentials() {
			// Remember_Server_Credentials is passed to the protector together with the login and
			// the password.
			User_Credentials = User_Credentials_Protector.Encrypt_Credentials(User_Login,User_Password,Remember_Server_Credentials);
		}

		//////////////////////////////////////////////////////////////////////////////
		//Decrypt_Credentials
		//
		public void Decrypt_Credentials() {
			// Item1 of the result becomes the login and Item2 becomes the password.
			var tup = User_Credentials_Protector.Decrypt_Credentials(User_Credentials);
			User_Login = tup.Item1;
			User_Password = tup.Item2;
		}

		//////////////////////////////////////////////////////////////////////////////
		//Advanced
		//
		[Serializable]
		public class AdvancedPrefs : Misc.NotifyPropertyChanged {
			public static string Mode_Key;
			public static readonly string Enable_Key = "Advanced_Enable";
			public static readonly string Server_Type_Key = "Server_Type";
			public static readonly string Archive_OPN_Files_Key = "Archive_OPN_Files";
			public static readonly string Archive_Folder_Key = "Archive_Folder";

			public bool Enable { get { return xGet<bool>(Enable_Key); } set { xSet(Enable_Key,value); } }
			public ModeID Mode { get { return xGet<ModeID>("Mode"); } set { xSet("Mode",value); } }
			public ServerType Server_Type { get { return xGet<ServerType>(Server_Type_Key); } set { xSet(Server_Type_Key,value); } }
			public bool Archive_OPN_Files { get { return xGet<bool>(Archive_OPN_Files_Key); } set { xSet(Archive_OPN_Files_Key,value); } }
			public string Archive_Folder { get { return xGet<string>(Archive_Folder_Key); } set { xSet(Archive_Folder_Key,value); } }

			/// <summary>
			/// Defaults: advanced options are off, the server is Production and the archive folder
			/// is the user's Desktop.
			/// </summary>
			public AdvancedPrefs() {
				Enable = false;
				Server_Type = ServerType.Production;
				Archive_OPN_Files = false;
				Archive_Folder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
			}

			[Serializable]
			[System.Xml.Serialization.XmlType("ServicePrefsAdvancedModeID")]
			public enum ModeID { Standard, NoUpload, NoServer, }
		}
	}
}
