/*
 * Builds the main panels and status-bar text of an evaluation-board GUI by pairing a device API
 * with its board object and a preference set. Create_Main_Panels walks a fixed panel order,
 * filters each id through Should_Create_Panel, and turns each remaining id into a panel with
 * Create_Main_Panel; subclasses override these virtual members to hide, reorder or replace panels.
 * Prefs has to be set before the panels that read it are created, because the I2C, SPI, C1,
 * settings, GPIO and FGTM panels read sub-preferences from it during construction.
 */
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.Generic;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Plotting;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Windows;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB
{
	public abstract class EEVBGUIHelper<TDeviceAPI, TDeviceEEVB> : EVBGUIHelper<TDeviceAPI>, IEEVBGUIHelper, IEVBGUIHelperWithPrefs
			where TDeviceAPI : ICommonEEVBAPI1
			where TDeviceEEVB : ICommonEEVB1
	{
		/// <summary>
		/// Board object set once in the constructor; most panel controls are built from it or from
		/// its MCU.
		/// </summary>
		public readonly TDeviceEEVB EEVB;
		public IEEVBGUIPrefs Prefs { get; set; }

		protected EEVBGUIHelper(TDeviceAPI device_api, TDeviceEEVB eevb) : base(device_api)
		{
			EEVB = eevb;
		}

		ICommonEEVBAPI1 IEEVBGUIHelper.API => API;
		ICommonEEVB1 IEEVBGUIHelper.EEVB => EEVB;
		/// <summary>
		/// The setter casts to IEEVBGUIPrefs, so assigning an IEVBGUIPrefs of another kind throws
		/// InvalidCastException, while null passes through.
		/// </summary>
		IEVBGUIPrefs IEVBGUIHelperWithPrefs.Prefs { get => Prefs; set => Prefs = (IEEVBGUIPrefs)value; }

		// Default Behaviors:

		public virtual string Regulator_Note => "";

		/// <summary>
		/// By default every regulator is shown and each mux channel is labelled with its enum name.
		/// </summary>
		public virtual bool Show_Regulator(CommonEEVB1.RegulatorID regulator_id) => true;
		public virtual string Voltage_Measurement_Display_Text(CommonEEVB1.VoltageMuxChannel channel) => channel.ToString();

		public virtual void Adjust_MCU_And_DUT_Board_Status_Panel(EEVBInfoControl info_control) { }
		public virtual IRefreshableEVBControl Create_DUT_Info_Control() => null;

		/// <summary>
		/// Runs lazily, so each panel, and the Prefs read it does, is built only when the caller
		/// enumerates it, and every fresh enumeration builds new controls. Plotting passes the
		/// filter but maps to null, so callers receive a null entry at that position.
		/// </summary>
		public override IEnumerable<EVBGUIPanel> Create_Main_Panels()
		{
			foreach (var panel_id in Standard_Panel_Order())
			{
				if (!Should_Create_Panel(panel_id))
					continue;
				yield return Create_Main_Panel(panel_id);
			}
		}

		/// <summary>
		/// Panels are yielded in this order. All fifteen ids listed here are handled by
		/// Create_Main_Panel, so the default branch there is reached only through direct calls with
		/// other ids.
		/// </summary>
		private IEnumerable<EVBGUIStandardPanelID> Standard_Panel_Order()
		{
			yield return EVBGUIStandardPanelID.Board_Info;
			yield return EVBGUIStandardPanelID.I2C;
			yield return EVBGUIStandardPanelID.DUT_Mode;
			yield return EVBGUIStandardPanelID.DUT_SPI;
			yield return EVBGUIStandardPanelID.DUT_C1;
			yield return EVBGUIStandardPanelID.DUT_Settings_Editor;
			yield return EVBGUIStandardPanelID.DUT_Register_Editor;
			yield return EVBGUIStandardPanelID.Regulators;
			yield return EVBGUIStandardPanelID.Measurements;
			yield return EVBGUIStandardPanelID.GPIO;
			yield return EVBGUIStandardPanelID.Pull_Up_Down;
			yield return EVBGUIStandardPanelID.FGTM;
			yield return EVBGUIStandardPanelID.Ref_Clock;
			yield return EVBGUIStandardPanelID.Plotting;
			yield return EVBGUIStandardPanelID.Calibration;
		}

		/// <summary>
		/// Panels with Allow_DUT_Polling_When_Active set to false are the bus, pin and editor
		/// panels that talk to the DUT directly.
		/// </summary>
		public virtual EVBGUIPanel Create_Main_Panel(EVBGUIStandardPanelID panel_id)
		{
			switch (panel_id)
			{
				case EVBGUIStandardPanelID.Board_Info:
					return new EVBGUIPanel
					{
						Control = new EEVBInfoControl(this),
						Allow_DUT_Polling_When_Active = true,
						Caption = EEVBStrings.EEVB + ' ',
					};
				case EVBGUIStandardPanelID.DUT_Mode:
					return new EVBGUIPanel
					{
						Control = new EEVBDUTModesControl(EEVB),
						Allow_DUT_Polling_When_Active = true,
						Caption = EVBStrings.Mode_Pin_Control,
					};
				case EVBGUIStandardPanelID.I2C:
					return new EVBGUIPanel
					{
						Control = new I2CReadWriteControl(EEVB.MCU, Prefs.I2C),
						Allow_DUT_Polling_When_Active = false,
						Caption = EVBStrings.I2C_Bus_and_DUT,
					};
				case EVBGUIStandardPanelID.DUT_SPI:
					return new EVBGUIPanel
					{
						Control = new SPIReadWriteControl(EEVB.MCU, Prefs.SPI),
						Allow_DUT_Polling_When_Active = false,
						Caption = EVBStrings.SPI_Bus_and_DUT,
					};
				case EVBGUIStandardPanelID.DUT_C1:
					return new EVBGUIPanel
					{
						Control = new C1ReadWriteControl(EEVB, Prefs.C1),
						Allow_DUT_Polling_When_Active = false,
						Caption = EVBStrings.C1_pin_and_DUT,
					};
				case EVBGUIStandardPanelID.DUT_Settings_Editor:
					return new EVBGUIPanel
					{
						Control = new SettingsEditor(this, Prefs.Settings_Editor),
						Allow_DUT_Polling_When_Active = false,
						HAlignment = HorizontalAlignment.Stretch,
						Caption = EVBStrings.Settings_Edit,
					};
				// The board object is cast to IRegisterProgrammerMultiByte, so a board type that
				// does not implement it throws InvalidCastException when this panel is built.
				case EVBGUIStandardPanelID.DUT_Register_Editor:
					return new EVBGUIPanel
					{
						Control = new SimpleRegistorEditor(this, (IRegisterProgrammerMultiByte)EEVB),
						Allow_DUT_Polling_When_Active = false,
						Caption = EVBStrings.Register_Edit,
					};
				case EVBGUIStandardPanelID.Regulators:
					return new EVBGUIPanel
					{
						Control = Create_Regulators_Control(),
						Allow_DUT_Polling_When_Active = true,
						Caption = EVBStrings.Voltage_Regulators,
					};
				case EVBGUIStandardPanelID.Measurements:
					return new EVBGUIPanel
					{
						Control = new CommonEEVB1MeasurementsControl(this, EEVB),
						Allow_DUT_Polling_When_Active = true,
						Caption = EVBStrings.Measurements,
					};
				case EVBGUIStandardPanelID.GPIO:
					return new EVBGUIPanel
					{
						Control = new CommonEEVB1GPIOControl(API, Prefs.Spare_GPIO),
						Allow_DUT_Polling_When_Active = true,
						Caption = EEVBStrings.MCU_Spare_GPIO,
					};
				case EVBGUIStandardPanelID.Pull_Up_Down:
					return new EVBGUIPanel
					{
						Control = new CommonEEVB1PullUpDownControl(API),
						Allow_DUT_Polling_When_Active = true,
						Caption = EEVBStrings.Common_Pull_Up_Down,
					};
				case EVBGUIStandardPanelID.FGTM:
					// The FGTM block is taken from API.EEVB here, not from the EEVB field passed
					// to the constructor.
					return new EVBGUIPanel
					{
						Control = new CommonEEVB1FGTMControl(API, API.EEVB.FGTM, Prefs.FGTM),
						Allow_DUT_Polling_When_Active = true,
						Caption = EEVBStrings.Frequency_Generation_and_Timer_Measurement,
					};
				case EVBGUIStandardPanelID.Ref_Clock:
					return new EVBGUIPanel
					{
						Control = new CommonEEVB1ReferenceClockControl(API),
						Allow_DUT_Polling_When_Active = true,
						Caption = EEVBStrings.Reference_Clocks,
					};
				case EVBGUIStandardPanelID.Plotting:
					return null; // We create this differently.
				case EVBGUIStandardPanelID.Calibration:
					return new EVBGUIPanel
					{
						Control = new CommonEEVB1CalibrationControl(EEVB),
						Allow_DUT_Polling_When_Active = true,
						Caption = Misc.EEVBStrings.Calibration,
					};
				default:
					throw new System.NotImplementedException();
			}
		}

		/// <summary>
		/// return false to NOT create the given tab panel, or do not want to show it to this EVBGUIHelper customer.
		/// </summary>
		public virtual bool Should_Create_Panel(EVBGUIStandardPanelID panel_id)
		{
			// Revision gating example: a revision 2 board drops Ref_Clock, FGTM and Pull_Up_Down.
			// A revision 3 board without the MAX14661 mux keeps Ref_Clock and FGTM but drops
			// Pull_Up_Down. Ids not listed are always created.
			switch (panel_id)
			{
				case EVBGUIStandardPanelID.DUT_SPI: return EEVB.Supports_DUT_SPI;
				case EVBGUIStandardPanelID.DUT_C1: return EEVB.Supports_DUT_C1;
				case EVBGUIStandardPanelID.DUT_Mode: return EEVB.Supports_DUT_Mode_Config;
				case EVBGUIStandardPanelID.GPIO: return EEVB.Supports_DUT_GPIO;
				case EVBGUIStandardPanelID.Ref_Clock: return EEVB.Board_Revision >= 3;
				case EVBGUIStandardPanelID.FGTM: return EEVB.Board_Revision >= 3;
				case EVBGUIStandardPanelID.Pull_Up_Down: return EEVB.Board_Revision >= 3 && EEVB.Has_MAX14661_Mux;
				case EVBGUIStandardPanelID.Plotting: return true;
				default: return true;
			}
		}

		public override void GUI_Shown()
		{
			// A part ID equal to Error0 triggers a single OK-only warning dialog when the GUI is
			// shown.
			if (API.Part_ID_Or_Fallback == PartID.Error0)
			{
				string text = EEVBStrings.Bad_Part_Ini_Text;
				MessageWindow.ResultID result = MessageWindow.Do_Show_Html_Dialog(
					MessageWindow.MessageButtons.OK, DialogPictureID.Warning, text,
					EEVBStrings.Bad_Part_Ini_Title, "");
			}
		}

		/// <summary>
		/// If you return true, you must also provide the title + content in Status_Bar_Panel_Content (else both will be empty).
		/// </summary>
		public override bool Show_Status_Bar_Panel(StatusBarPanelID panel_id) => true;
		/// <summary>
		/// Only the DUT_Board panel is computed here. Every other id is delegated to the shared
		/// common-EVB helper.
		/// </summary>
		public override object Status_Bar_Panel_Content(StatusBarPanelID panel_id)
		{
			if (panel_id == StatusBarPanelID.DUT_Board)
			{
				try
				{
					// The board name is appended after the description, and a closing parenthesis
					// is added. Any exception, from a null board or from a board that is not a
					// DUTBoardInfo, is caught, and the no-info text is shown instead.
					return EEVBStrings.DUT_Board_Panel_Description + ((CommonEEVB1.DUTBoardInfo)API.EEVB.DUT_Board).Board + ')';
				}
				catch
				{
					return EEVBStrings.DUT_Board_Panel_Description_No_Info;
				}
			}
			return CommonEVB1GUI.Status_Bar_Panel_Content(panel_id, API);
		}

		/// <summary>
		/// Factory used by the Regulators case, so a subclass can supply its own regulator control
		/// without overriding the whole switch.
		/// </summary>
		protected virtual Control Create_Regulators_Control() => new CommonEEVB1RegulatorsControl(this, API);
	}
}
