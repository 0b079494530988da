/*
 * Lets the user edit application preferences stored in MyApp.Prefs, with optional advanced
 * features unlocked by a password. The constructor loads the saved values into the controls and
 * subscribes to password updates. Both those updates and toggling the advanced checkbox call
 * Update_Controls, which sets what is visible and whether OK can be pressed. OK writes the
 * password and polling choices back to the preferences, and unloading the window runs a service
 * setup step.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using A;
using Com.ValmeRix.Timing.ClockBuilderApp.Common;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using DevExpress.Xpf.Editors;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Wizard.Windows;

/// <summary>
/// Interaction logic for PreferencesWindow.xaml
/// </summary>
public partial class PreferencesWindow : Window
{
	private readonly ISingleDeviceDesignWithPlan _design;

	public PreferencesWindow(ISingleDeviceDesignWithPlan design)
	{
		InitializeComponent();
		_design = design;
		base.Icon = WPF.Misc.SiApp.Engine.Icon;
		Passwd_Control.Password = MyApp.Prefs.Protected_Features_Password;
		Check_Show_Engineering_Names.Bind(MyApp.Prefs, TimingAppWindowWithProtectedFeaturesPasswordPrefs.Show_Engineering_Register_Names_Key);
		Passwd_Control.PasswordUpdated += new EventHandler<FeatureUnlockPasswordControl.PasswordUpdatedEventArgs>(Passwd_Control_PasswordUpdated);
		// Advanced starts checked only when the loaded password is valid, so a saved password that
		// fails validation opens with the advanced section off.
		Check_Enable_Advanced.IsChecked = Passwd_Control.Is_Password_Valid;
		Check_Enable_Other_Polling.IsChecked = MyApp.Prefs.Enable_Other_Polling;
		Show_Registers_Control.Bind_Family_Pref(GQ.ZZ(4439), PartFamilyID.Si535x_536x_537x_Fixed_Freq_OPN);
		base.Unloaded += PreferencesWindow_Unloaded;
		Update_Controls();
	}

	private void Button_Cancel_Click(object sender, RoutedEventArgs e)
	{
		Close();
	}

	private async void Button_OK_Click(object sender, RoutedEventArgs e)
	{
		bool? isChecked = Check_Enable_Advanced.IsChecked;
		bool flag = false;
		// Only an explicit false clears the password; a null check state falls to the else branch
		// and applies the password instead.
		if (isChecked.GetValueOrDefault() == flag && isChecked.HasValue)
		{
			ZRL.HZ();
			MyApp.Prefs.Protected_Features_Password = "";
		}
		else
		{
			Passwd_Control.Set_In_API();
			MyApp.Prefs.Protected_Features_Password = Passwd_Control.Password;
		}
		// Runs on every OK, whichever branch handled the password.
		MyApp.Prefs.Set_Engineering_Name_Enable_Disable();
		bool enable_Other_Polling = MyApp.Prefs.Enable_Other_Polling;
		isChecked = Check_Enable_Other_Polling.IsChecked;
		// Polling is started or stopped only when the checkbox differs from the saved preference,
		// so pressing OK unchanged leaves polling alone.
		if (!(enable_Other_Polling == isChecked.GetValueOrDefault() && isChecked.HasValue))
		{
			MainPrefs prefs = MyApp.Prefs;
			isChecked = Check_Enable_Other_Polling.IsChecked;
			prefs.Enable_Other_Polling = isChecked.Value;
			if (MyApp.Prefs.Enable_Other_Polling)
			{
				MasterDeviceAPIFactory.Start_Polling();
			}
			else
			{
				MasterDeviceAPIFactory.Stop_Polling();
			}
		}
		Close();
	}

	private void Check_Enable_Advanced_EditValueChanged(object sender, EditValueChangedEventArgs e)
	{
		Update_Controls();
		bool? isChecked = Check_Enable_Advanced.IsChecked;
		bool flag = true;
		if (isChecked.GetValueOrDefault() == flag && isChecked.HasValue)
		{
			// Focus is moved after a delay through the UI thread, and only after Update_Controls
			// has already made the password control visible.
			UIUtils.Run_On_UI_Thread_After_Delay(10, Focus_Password);
		}
	}

	private void Passwd_Control_PasswordUpdated(object sender, FeatureUnlockPasswordControl.PasswordUpdatedEventArgs e)
	{
		Update_Controls();
	}

	private void Button_Enable_Standard_Warnings_Click(object sender, RoutedEventArgs e)
	{
		MyApp.Prefs.Enable_Standard_Warnings();
	}

	/// <summary>
	/// Unloaded fires whether the window closed through OK or Cancel, so this setup runs in both
	/// cases.
	/// </summary>
	private void PreferencesWindow_Unloaded(object sender, RoutedEventArgs e)
	{
		MyApp.Prefs.Setup_Service_From_Python_Custom_Sources();
	}

	private void Update_Controls()
	{
		FeatureUnlockPasswordControl passwdControl = Passwd_Control;
		bool? isChecked = Check_Enable_Advanced.IsChecked;
		bool flag = true;
		passwdControl.SetVisible(isChecked.GetValueOrDefault() == flag && isChecked.HasValue);
		StackPanel engineeringPanel = Panel_Engineering;
		isChecked = Check_Enable_Advanced.IsChecked;
		flag = true;
		// The engineering panel needs both the advanced box checked and the Engineering_Data bit
		// in the unlocked features; a valid password without that bit keeps it hidden.
		engineeringPanel.SetVisible(isChecked.GetValueOrDefault() == flag && isChecked.HasValue && (Passwd_Control.Unlocked_Features & FeatureUnlockPasswordControl.Feature.Engineering_Data) != 0);
		isChecked = Check_Enable_Advanced.IsChecked;
		flag = false;
		bool isEnabled;
		// OK is enabled when advanced is unchecked, or when it is checked and the password is
		// valid; a null check state gives false here and disables OK.
		if (!(isChecked.GetValueOrDefault() == flag && isChecked.HasValue))
		{
			isChecked = Check_Enable_Advanced.IsChecked;
			flag = true;
			isEnabled = isChecked.GetValueOrDefault() == flag && isChecked.HasValue && Passwd_Control.Is_Password_Valid;
		}
		else
		{
			isEnabled = true;
		}
		Button_OK.IsEnabled = isEnabled;
	}

	private void Focus_Password()
	{
		Passwd_Control.Set_Focus();
	}
}
