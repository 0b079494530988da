/*
 * Declares the evaluation-board GUI contract: window and splash creation, menus, disconnect
 * monitoring, design writing, panel refresh and power comparison. It also declares the identifiers
 * for the standard panels and the DUT identification states. IDesignWritten takes a written
 * design, and ICEVBGUIHelper joins two helper interfaces and adds board access.
 */
using System.Windows.Controls;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Core.Task;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using DevExpress.Xpf.Bars;
using System.Windows;
using System.Threading.Tasks;
using System.Windows.Media;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Services;
using Com.ValmeRix.Timing.Device.WPF.Services.Common;
using Com.ValmeRix.Timing.Device.Misc;
using System.Windows.Threading;
using Com.ValmeRix.Timing.WPF.Windows;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc
{
	/// <summary>
	/// Names the standard panels a board GUI can build. Family code picks among them, as the
	/// comments on the later values note.
	/// </summary>
	public enum EVBGUIStandardPanelID
	{
		DUT_Info,
		DUT_Comm_Mode,
		DUT_SPI,
		DUT_C1,
		I2C,
		DUT_Settings_Editor,
		DUT_Register_Editor,
		Regulators,
		Measurements,
		GPIO,
		Pull_Up_Down,
		FGTM,
		Ref_Clock,
		Status_Registers,
		Calibration,
		// The Common1 WPF library's names
		Board_Info,
		DUT_Mode,
		Plotting,
		// The standard control panel that a family's own panel replaces (Si5332)
		Standard,
		// The Si55xx EEVB helper leaves these out (Should_Create_Panel)
		SPREAD,
		DCO
	}

	public interface IEVBGUI
	{
		ImageSource Icon { get; }
		IDUTEVBDeviceAPI API { get; }
		IEVBGUIPrefs Prefs { get; }
		Window Window { get; }
		ISingleDeviceDesignWithPlan Last_Design_Written { get; }
		bool Fully_Supported_Part { get; }
		IPartFamilyUIService Part_UI_Service { get; }
		void Create_Window(bool show_splash);
		void Close_Splash();
		void To_Do();
		void Define_Menus(BarSubItem file_menu, BarSubItem about_menu);
		void Monitor_For_Disconnect();
		Task Write_Design(ISingleDeviceDesignWithPlan design);
		IEVBGUIHelper Helper();
		void Unbind_From_EVB(DependencyObject root_ui_element);
		void Refresh_Panels(EVBControlRefreshReason reason);
		Task Compare_Estimated_To_Actual_Power(EVBUserControl evb_parent_control);
	}


	/// <summary>
	/// Sets where the DUT communication-mode editor appears, and None leaves it out.
	/// </summary>
	public enum DUTCommModeEditorPlacement { StandAloneTab, InsideRegisterEditorTab, None }

	public interface IDesignWritten
	{
		void Design_Written(ISingleDeviceDesignWithPlan design);
	}

	/// <summary>
	/// Collects several tools' states in one enum. NOT_IDENTIFIED shares Not_Identified's value, so
	/// the two compare equal and a switch can't have a case label for both.
	/// </summary>
	public enum DUTIdentificationState { Scan_Needed, Rescan_Needed, Known, Unknown, Unverified, Verified,
		// The field programmer's states.
		Identifying, Not_Identified, Identified_Unsupported, Identified_And_CONFIG_Common_to_All,
		// The Si538x EVB views' name.
		NOT_IDENTIFIED = Not_Identified }

	/// <summary>
	/// Combines the prefs-aware helper with the basic helper and adds CEVB board access.
	/// </summary>
	public interface ICEVBGUIHelper : IEVBGUIHelperWithPrefs, IEVBGUIHelper
	{
		IBoard CEVB { get; }
	}


}
