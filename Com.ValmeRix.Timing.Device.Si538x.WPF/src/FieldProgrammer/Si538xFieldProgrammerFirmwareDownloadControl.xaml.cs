/*
 * A WPF control that lets an operator pick firmware, read the identity of the part in the field
 * programmer socket, and burn the firmware into the part's NVM while keeping pass and fail
 * tallies. The constructor wraps the programmer API, binds the configuration editors to
 * preferences and hooks the firmware selector events. Loaded attaches the preference change
 * handlers and Unloaded detaches them. A scan does device I/O on a worker thread and then fills in
 * the part number, firmware version and design ID. A burn passes the selection and preferences to
 * a shared download routine, whose completion callback updates the counts and rescans the part.
 */
namespace Com.ValmeRix.Timing.Device.Si538x.WPF.FieldProgrammer;

#region Using Directives

using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.WPF.DepProp;

using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.FieldProgrammer;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.FieldProgrammer;

using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Windows;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Mylog = Com.ValmeRix.Timing.Misc.Log;

#endregion

/// <summary>
/// Interaction logic for Si538xFieldProgrammerFirmwareDownloadControl.xaml
/// </summary>
public partial class Si538xFieldProgrammerFirmwareDownloadControl : UserControl, IFieldProgrammerNVMBurnControl
	{
	/// <summary>
	/// Passed as the owner of the firmware download window opened by Burn_NVM.
	/// </summary>
	private readonly Window owner_window;
	private readonly Si538xAPIWrapper api_wrapper;
	/// <summary>
	/// Raised only by Download_Complete and never reset, so it counts every burn since the control
	/// was built.
	/// </summary>
	private int fail_count;
	private int pass_count;
	/// <summary>
	/// Nesting depth of busy operations, changed only through the Disabled property.
	/// </summary>
	private int disabled_count;

	#region Constructors & Destructor

	public Si538xFieldProgrammerFirmwareDownloadControl(Window owner,
						     FieldProgrammerDeviceAPI api,
						FieldProgrammerDeviceFamilyID family_id)
		{
		InitializeComponent();
		owner_window = owner;
		api_wrapper = new Si538xAPIWrapper(api);
		// The family ID below is written into the interface preferences assigned here.
		api_wrapper.FP_Prefs = Prefs.Interface;
		api_wrapper.FP_Prefs.Family_ID = family_id;

		FP_Config_Edit.Bind(new FieldProgrammerConfigPopupEdit.Options()
			{
			Forced_Family	= family_id,
			FP				= api_wrapper.FP,
			Prefs			= api_wrapper.FP_Prefs,
			Use				= FieldProgrammerUse.Firmware_NVM_Burn,
			Family_Visibility = FieldProgrammerConfigPopupEdit.FamilyVisibility.ShowAlways,
			});
		Fixed_Bootloader_Address_Check.Bind(Prefs, nameof(Prefs.Has_Fixed_Bootloader_I2C_Address));

		// Sets the display to its idle state: no scan result, counts of 0 and 0, and a Burn button
		// that follows the current selection.
		Clear_Scan();
		Update_Counts();
		Update_Burn_Controls();

		Firmware_Selector.BusyStateChanged			+= new EventHandler<A.Si538xFirmwareSelectorControl.BusyStateEventArgs>(Firmware_Selector_BusyStateChanged);
		Firmware_Selector.FirmwareSelectionChanged += new EventHandler(Firmware_Selector_FirmwareSelectionChanged);

		// The fixed bootloader address option is shown only when engineering features are
		// available and the family is Fixed_BSPI_Only.
		Fixed_Bootloader_Address_Panel.SetVisible(FeatureAvailablility.EngineeringOnly.Is_Available()
						&& api_wrapper.FP_Prefs.Family_ID == FieldProgrammerDeviceFamilyID.Fixed_BSPI_Only);
		}

	/// <summary>
	/// Loads up the state of the UI at application start-up time.
	/// </summary>
	async Task IFieldProgrammerNVMBurnControl.Loaded()
		{
		await Firmware_Selector.Load(Prefs);
		// The handlers are attached only after the selector has finished loading.
		Prefs.PropertyChanged += Prefs_PropertyChanged;
		Prefs.Interface!.PropertyChanged += FP_Prefs_PropertyChanged;
		}
	#endregion

	/// <summary>
	/// Detaches the event handlers at program close time.
	/// </summary>
	void IFieldProgrammerNVMBurnControl.Unloaded()
		{
		Prefs.PropertyChanged -= Prefs_PropertyChanged;
		Prefs.Interface!.PropertyChanged -= FP_Prefs_PropertyChanged;
		Firmware_Selector.Unload();
		}
	#region Control Event Handlers

	private Si538xFieldProgrammerFirmwareDownloadPrefs Prefs
		=> Si538xUIUtils.Prefs.Firmware_NVM_Burn_Tool;

	private Si538xPart? Sample_Part
		=> this.api_wrapper.FP_Prefs.Family?.Sample_Part as Si538xPart;

	/// <summary>
	/// Forwards the interface property to UIElement.IsEnabled.
	/// </summary>
	bool IFieldProgrammerNVMBurnControl.IsEnabled { get => IsEnabled; set => IsEnabled = value; }

	/// <summary>
	/// Scan and burn controls are enabled only at depth zero. The cursor turns busy when the depth
	/// reaches 1 and normal when it returns to 0. For example, 0→1 shows busy, 1→2 changes nothing,
	/// and 2→1→0 restores the normal cursor.
	/// </summary>
	int Disabled { get=>disabled_count; set
			{
			disabled_count = value;
			Button_Scan.IsEnabled = value == 0;
			Burn_Panel.IsEnabled = value == 0;
			if (value == 0) UIUtils.Cursor_Normal();
			if (value == 1) UIUtils.Cursor_Busy();
			}
		}

	private async void Button_Scan_Click(object sender, RoutedEventArgs e)
		{
		await Scan_Part(true);
		}

	private void Button_Clear_Scan_Click(object sender, RoutedEventArgs e)
		{
		Clear_Scan();
		}

	/// <summary>
	/// The handler is async void, so nothing upstream can catch an exception from it. Any failure
	/// is therefore reported here in a dialog.
	/// </summary>
	private async void Button_Burn_NVM_Click(object sender, RoutedEventArgs e)
		{
		try
			{
			await Burn_NVM();
			}
		catch (Exception exc)
			{
			MessageWindow.Do_Show_Ex_Messages_Dialog(
					"Communication with part failed.",
					exc, "", "ERROR", "");
			}
		}

	private void Prefs_PropertyChanged(object? sender, PropertyChangedEventArgs e)
		{ }

	/// <summary>
	/// Any change to the interface preferences clears the shown identity, since it may not match
	/// the new configuration.
	/// </summary>
	private void FP_Prefs_PropertyChanged(object? sender, PropertyChangedEventArgs e)
		=> Clear_Scan( );

	private void Firmware_Selector_FirmwareSelectionChanged(object? sender, EventArgs e)
		=> Update_Burn_Controls( );

	/// <summary>
	/// The whole control is disabled while the selector is busy.
	/// </summary>
	private void Firmware_Selector_BusyStateChanged(object? sender, A.Si538xFirmwareSelectorControl.BusyStateEventArgs e)
		=> IsEnabled = !e.Is_Busy;
	#endregion

	#region Control Private Methods

	/// <summary>
	/// Reads the identifier of the part on the socket and shows it.
	/// </summary>
	private async Task Scan_Part(bool clear_led_pass_fail)
		{
		// Computed before the try block so the catch block can use it to choose its hint.
		bool Bootloader_ID_Sequence_Exists
			= this.Sample_Part.Does_Supports_Bootloader_ID_Scan(Prefs.Interface!.Comms_Mode);
		bool Is_Bootloader_Ready;
		Si538xIdentifierSettings? ids;

		this.Disabled++;

		try
			{
			ids = null;
			Is_Bootloader_Ready = false;

			// Device I/O runs off the UI thread. Locals assigned inside the lambda are read on the
			// UI thread after the await.
			await Task.Run(()
				=>
				{
				// Download_Complete passes false so the LED result of the burn stays visible
				// during the rescan.
				if (clear_led_pass_fail)
					{
					api_wrapper.FP.Clear_LED_Pass_Fail();
					}
				api_wrapper.Configure_FP_From_Prefs();

				if (Bootloader_ID_Sequence_Exists)
					{
					Is_Bootloader_Ready = api_wrapper.API_FP.FP.BSPI.Is_Bootloader_Ready(Sample_Part.Bootloader_ID_Sequence);
					}

				if (!Is_Bootloader_Ready)
					{
					//If the bootloader is already in a ready state, the initialization sequence
					//breaks the ID sequences; do the initialization only if needed.
					api_wrapper.Ready_For_Programming(ReadyForProgrammingScan.Use_Prefs);
					ids = api_wrapper.DUT.Read_ID_Settings();
					}
				} );

			// When the bootloader is ready, the ID read is skipped and ids stays null. Only this
			// branch avoids dereferencing it.
			if (Bootloader_ID_Sequence_Exists & Is_Bootloader_Ready)
				{
				Part_Number_Control.Set("Part in bootloader mode");
				}
			else
				{
				// Reaching this branch means Is_Bootloader_Ready was false, so Read_ID_Settings
				// ran and assigned ids.
				Part_Number_Control.Set(ids!.Part_Number);
				this.Set_Status_Text(Firmware_Version_Text,
					ids.Firmware_Release == null
						?   FieldProgrammerUIUtils.NotAvailable
						:   ids.Firmware_Release.ToString(),
					true);
				Design_ID_Control.Set(ids.DESIGN_ID);
				}
			}
		catch (Exception exc)
			{
			Mylog.Exception(exc, "");
			// The hint depends on whether the part supports a bootloader ID scan. Without that
			// support, the part must be powered with Latch Power first.
			string part_status = Bootloader_ID_Sequence_Exists
				?   "\nIs Si538x part currently powered on and in bootloader mode?"
				:   "\nThe Si538x parts does not power on in bootloader mode.\nClick the \"Latch Power\" button before attempting to scan.";
			string exc_msg = (exc is DUTCommunicationException)
				?   "Failed to communicate with Si538x Part." + part_status
				:   exc.Excepting_Module_Line_ID();
			Show_Scan_Error(exc_msg);
			}
		finally
			{
			// DUT power is switched off after every scan, whether it succeeded or failed.
			api_wrapper.FP.Set_DUT_Power(false, false);
			Button_Clear_Scan.IsEnabled = true; //Allow the use to clear display if desired
			Update_Burn_Controls();

			this.Disabled--;
			}
		}

	private void Show_Scan_Error(string exc_msg)
		{
		Part_Number_Control.Set_Error(exc_msg);
		this.Set_Status_Text(Firmware_Version_Text, FieldProgrammerUIUtils.NotAvailable, false);
		Design_ID_Control.Clear();
		}

	/// <summary>
	/// Writes the selected firmware to NVM in the part on the socket; 
	/// relies on the UI to have the proper state already.
	/// </summary>
	private async Task Burn_NVM()
		{
		// When the option is hidden, the preference is forced to false so a stale true value is
		// not passed to the download.
		if (Fixed_Bootloader_Address_Check.Visibility == Visibility.Collapsed)
			{
			Prefs.Has_Fixed_Bootloader_I2C_Address = false;
			}

		Si538xUIUtils.DownloadFirmwareAutomaticOptions options = new Si538xUIUtils.DownloadFirmwareAutomaticOptions()
			{
			API					= api_wrapper.API,
			Owner				= owner_window,
			Expected_Version	= null,
			};
		options.Firmware_Data						= Firmware_Selector.Selection.Firmware_Data;
		options.Has_Fixed_Bootloader_I2C_Address	= Prefs.Has_Fixed_Bootloader_I2C_Address;
		options.Boot_Record_Data					= Firmware_Selector.Selection.Boot_Record_Data;
		options.FP_Prefs							= Prefs.Interface;
		// Runs when the download window finishes. It updates the counts and rescans the part.
		options.Download_Complete_Callback			= Download_Complete;

		// The programmer is configured from the current preferences before the download starts,
		// just as a scan does.
		api_wrapper.Configure_FP_From_Prefs();
		await Si538xUIUtils.Download_Firmware(options);
		}

	/// <summary>
	/// Clear the status and identiier portions of the UI
	/// </summary>
	private void Clear_Scan( )
		{
		Part_Number_Control.Clear();
		Design_ID_Control.Clear();
		this.Firmware_Version_Text.Text = FieldProgrammerUIUtils.NotAvailable;
		// Resets any colour left by an earlier success or error status.
		this.Firmware_Version_Text.Foreground = new SolidColorBrush(Colors.Black);
		Button_Clear_Scan.IsEnabled = false;
		Update_Burn_Controls( );
		}

	private void Set_Status_Text(TextBlock text_block, string text, bool is_good)
        => FieldProgrammerUIUtils.Set_Status_Text(text_block, text, is_good);

	private void Update_Burn_Controls()
		{
		bool has_file = Firmware_Selector.Selection.Has_File;
		Button_Burn_NVM.IsEnabled = has_file;
		UIElementDepProps.SetInput_Needed(Button_Burn_NVM, has_file);

		A.Si538xFirmwareSelectorControl.FirmwareSelection? sel = Firmware_Selector.Selection;
		// The checksum is shown only for a selection with a non-empty checksum. Otherwise the
		// checksum display is cleared.
		if (!string.IsNullOrEmpty(sel?.Checksum))
			{
			Checksum_Control.Set_Checksum(Firmware_Selector.Selection!.Checksum);
			}
		else
			{
			Checksum_Control.Clear_Checksum();
			}
		}

	private void Update_Counts()
        {
        this.Set_Status_Text(Pass_Count_Text, pass_count.ToString(), true);
        // The fail count is styled as good only while it is zero.
        this.Set_Status_Text(Fail_Count_Text, fail_count.ToString(), fail_count == 0);
        }
    #endregion

    #region Task Private Methods

    /// <summary>
    /// Any result state other than Completed, including an aborted download, counts as a failure.
    /// </summary>
    private async void Download_Complete(Si538xFirmwareDownloadWindow.DownloadResult result)
		{
		if (result.State == Si538xFirmwareDownloadWindow.DownloadState.Completed)
			{
			++this.pass_count;
			}
		else
			{
			++this.fail_count;
			}
		Update_Counts();

		await Scan_Part(false);
		}
	#endregion
	}
