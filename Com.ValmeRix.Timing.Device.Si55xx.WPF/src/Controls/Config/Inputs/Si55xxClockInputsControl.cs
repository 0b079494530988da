/*
 * Builds a read-only grid with one row per input clock of a design, and each row creates and binds
 * its own editors for that input. Bind must run first: it fills the grid and stores the design.
 * Rebind then walks the stored rows and refreshes only the visibility of the IN0 help tooltip. The
 * state editor defined at the end enables or disables itself from the same Restrict_IN0 flag and
 * from a locked feature, and it recomputes this whenever the feature lock changes.
 */
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Misc;
using LockedFeature = Com.ValmeRix.Timing.WPF.TimingAPI.LockedFeature;
using TimingAPI = Com.ValmeRix.Timing.WPF.TimingAPI;
using Si55xxClockFrequencyInt32TextEdit = Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Si55xxClockFrequencyControl;

using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.WPF.Windows;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Inputs {
public partial class Si55xxClockInputsControl : UserControl, ISi55xxDesignBind {

	/// <summary>
	/// Holds the controls for one input row, all created and bound in the constructor, so the grid
	/// code only has to place them.
	/// </summary>
	private class RowInfo : GridFullyDynamicControl.RowInfo {

		public RowInfo(Si55xxInputConfig config) {

			m_config = config;

			m_label = new TextBlock();
			m_label.Text = config.Name;
			m_label.VerticalAlignment = VerticalAlignment.Center;
			m_label1 = new StackPanel();
			m_label1.Orientation = Orientation.Horizontal;
			m_label1.Children.Add(m_label);
			// Only the row whose name equals Pfmt._.INField gets a help tooltip. Every other row
			// leaves m_helpTooltipControl1 null.
			if (config.Name == Pfmt._.INField) {

				m_helpTooltipControl1 = new HelpTooltipControl();
				m_helpTooltipControl1.SetMarginTop(1);
				m_helpTooltipControl1.SetMarginLeft(3);
				m_helpTooltipControl1.VerticalAlignment = VerticalAlignment.Center;
				m_helpTooltipControl1.ToolTip = Pfmt._.Help_IN0_In;
				m_label1.Children.Add(m_helpTooltipControl1);
			}
			m_stateControl = new Si55xxInputClockConfigStatePopupEdit();
			m_stateControl.Bind(config);
			m_bufferControl1 = new Si55xxInputBufferControl();
			m_bufferControl1.Bind(config);
			m_pllSelectControl = new Si55xxClockInputPLLSelectPopupEdit();
			m_pllSelectControl.Bind(config.Design, config.Name);
			m_frequencyControl = new Si55xxClockFrequencyInt32TextEdit();
			m_frequencyControl.Bind(config.Design, config);
			m_holdoverControl = new Si55xxHoldoverReferenceControl();
			m_holdoverControl.Bind(config);

			// Sets the tooltip's starting visibility from the design's current Restrict_IN0 value.
			Do_Restrict_IN0_Changed();
		}

		public Si55xxInputConfig m_config;
		public TextBlock m_label;
		public HelpTooltipControl m_helpTooltipControl1;
		public StackPanel m_label1;
		public Si55xxInputClockConfigStatePopupEdit m_stateControl;
		public Si55xxInputBufferControl m_bufferControl1;
		public Si55xxClockInputPLLSelectPopupEdit m_pllSelectControl;
		public Si55xxClockFrequencyInt32TextEdit m_frequencyControl;
		public Si55xxHoldoverReferenceControl m_holdoverControl;

		/// <summary>
		/// Shows the tooltip when Meta.Restrict_IN0 is true and hides it otherwise. Rows without a
		/// tooltip skip this through the null check.
		/// </summary>
		public void Do_Restrict_IN0_Changed() {
			var t = m_helpTooltipControl1;
			if (t != null)
				t.SetVisible(m_config.Design.Meta.Restrict_IN0);
		}
	}

	// /////////////////////////////////////////////////////////////////////////////

	private Si55xxDesign m_design;

	public Si55xxClockInputsControl() {
		InitializeComponent();
	}

	// /////////////////////////////////////////////////////////////////////////////

	public void Bind(Si55xxDesign design) {

		// The pin configuration group is always hidden. The profile field is shown only for the
		// QFN package and the PCB field only for the PCB package.
		m_pinConfigGroupBox.SetVisible(false);
		m_profileInformationField.SetVisible(design.Config.Package == Si55xxPackageID.QFN);
		m_pcbInformationField.SetVisible(design.Config.Package == Si55xxPackageID.PCB);

		m_design = design;

		// The grid must be initialized before columns, cells or rows are added through its helper.
		m_grid.Init<RowInfo>(GridFullyDynamicControl.GridMode.Read_Only);
		var helper = m_grid.Helper;
		helper.Add_Sized_Cols("",
			Pfmt._.Column_Name,                         "",
			Pfmt._.Pin_Configuration_Group_Box,         Pfmt._.Column_State,
			"",
			Pfmt._.Column_Buffer_Type,
			Pfmt._.Column_PLL_Select,
			"",
			Pfmt._.Column_Frequency,
			Pfmt._.Column_Frequency_Scale,
			"",
			Pfmt._.Column_Holdover_Reference,
			Pfmt._.Column_Frequency_Offset_Limit,		Pfmt._.Column_Frequency_Offset_Limit_Scale,
			Pfmt._.Column_Frequency_Offset_Time_Const,	Pfmt._.Column_Frequency_Offset_Time_Const_Scale,
			""
		);
		// Adds one row per entry in Config.Inputs, in list order. An empty list leaves the grid
		// with no rows.
		foreach (var clock in m_design.Config.Inputs) {
			var row = new RowInfo(clock);
			helper.Add_Cells(
				row.m_label1,
				row.m_stateControl,
				row.m_bufferControl1,
				row.m_pllSelectControl, row.m_frequencyControl,
				row.m_holdoverControl
			);
			// Registering the RowInfo lets Rebind reach it later through Helper.Rows.
			helper.Add_Row(row);
		}
	}

	// /////////////////////////////////////////////////////////////////////////////

	public void Rebind() {
		// Re-reads Restrict_IN0 for every row without rebuilding any controls.
		m_grid.Helper.Rows.For_Each<RowInfo>(r => r.Do_Restrict_IN0_Changed());
	}

	// /////////////////////////////////////////////////////////////////////////////

	private void Link_ZDB_Click(object sender, RoutedEventArgs e) {

		// Opens an HTML help dialog about zero delay buffers that has a single OK button.
		MessageWindow.Do_Show_Html_Dialog(
			MessageWindow.MessageButtons.OK,
			DialogPictureID.BradeFen,
			Pfmt.INF.ZDBHelp1,
            Pfmt._.Title_Zero_Delay_Buffers_Help, ""
		);
	}
}

/// <summary>
/// Offers three configuration modes and enables or disables itself according to the IN0 restriction
/// rules.
/// </summary>
public class Si55xxInputClockConfigStatePopupEdit : ClockInputConfigModeControl {

	public Si55xxInputClockConfigStatePopupEdit() {
		// Subscribes so that access is recomputed whenever a locked feature is enabled or
		// disabled.
		Com.ValmeRix.Timing.WPF.Misc.UIUtils.Run_On_TimingAPI_LockedFeatureEnableChanged(this, TimingAPI_Locked_Changed);
	}

	public override void Bind(Com.ValmeRix.Timing.Device.Data.IClockConfig clock) {
		base.Bind(clock);
		// Do_UpdateControlAccess reads Clock, so it runs after base.Bind.
		Do_UpdateControlAccess();
	}

	protected override IEnumerable<ClockConfigMode> Values() {
		yield return ClockConfigMode.Si55x_Output_Disable_Input_IDrive_0_67;
		yield return ClockConfigMode.Si55x_Output_LVDS_100_Input_PECL_LVDS_LVCMOS_3_3;
		yield return ClockConfigMode.ZDM;
	}

	/// <summary>
	/// Only ZDM gets its own second label. Every other mode uses the base label.
	/// </summary>
	protected override string Value_Label2(ClockConfigMode mode) {
		if (mode == ClockConfigMode.ZDM)
			return Pfmt._.Controls_FD_EF_Label;
		return base.Value_Label2(mode);
	}

	private void Do_UpdateControlAccess() {
		// Disabled only when all of these hold: the input is IN0, its mode is the output-disable
		// mode, the IN0_Zero_Delay feature is off, and Restrict_IN0 is false. For example, IN0 in
		// that mode with the feature off is disabled, but setting Restrict_IN0 to true enables it.
		IsEnabled =
			Clock.Name != Pfmt._.INField ||
			(Clock.Mode != ClockConfigMode.Si55x_Output_Disable_Input_IDrive_0_67 ||
				(TimingAPI.Is_Feature_Enabled(LockedFeature.IN0_Zero_Delay) ||
					(Clock as Si55xxInputConfig).Design.Meta.Restrict_IN0)
			);
	}

	/// <summary>
	/// The event argument is ignored. Access is always recomputed from the current state.
	/// </summary>
	private void TimingAPI_Locked_Changed(TimingAPI.VBL o) {
		Do_UpdateControlAccess();
	}
} // CLASS:Si55xxInputClockConfigStatePopupEdit

} // NAMESPACE
