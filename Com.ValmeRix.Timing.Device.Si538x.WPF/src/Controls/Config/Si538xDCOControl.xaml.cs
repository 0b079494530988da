/*
 * Code-behind for a WPF panel that shows a design's DCO settings and help text. Bind must run
 * before anything else: it stores the design and creates the link helper that the click handlers
 * and Update_PLLB_Label rely on. Bind fills Dividers_Panel with one control per configurable
 * divider and rewrites placeholder text in the layout. The wording depends on whether the device
 * has more than one PLL. It also chooses which of six result grids are visible.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Si538xLink;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Free.Misc;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config {
	public partial class Si538xDCOControl : ISi538xBindDesign, IBindable<Si538xDesign> {
		/// <summary>
		/// Assigned only in Bind, so it is null until Bind runs.
		/// </summary>
		Si538xDesign Current_Design;
		/// <summary>
		/// Rebuilt on each Bind; every click handler forwards to it.
		/// </summary>
		Si538xLinkButtonHelper Link_Helper;

		public Si538xDCOControl() {
			InitializeComponent();
		}

		public void Bind(Si538xDesign design) {
			Current_Design = design;
			Link_Helper = new Si538xLinkButtonHelper(this, design);

			Si538xDCOConfig dco_config = design.Config.DCO;
			// Drives the tooltip wording, the text substitutions and the grid choice below. Zero
			// or one PLL both give false.
			bool multi_dpll = design.Meta.Num_PLLs_Avail > 1;

			Report_Button.ToolTip = Strings.Feedback_Button_Tooltip_For_DCODiv + (multi_dpll ? Strings.When_There_Are_Multiple_PLLs_DCODiv : Strings.Other_Devices_Except_Si5388_DCODiv) + Strings.Feedback_Button_Tooltip_For_DCODiv_Suffix;
			DCO_Range_Help.ToolTip = Si538xUIUtils.DCO_Range_Tooltip(design);

			Link_Helper.Setup_Radio_Buttons(First_Radio_Button, Second_Radio_Button);

			// A per-PLL general-purpose divider adds a TextBox2Image only when the 1PPS firmware
			// supports it; otherwise it adds nothing. Every other divider gets a
			// Si538xDCODividerControl, and the one with Index 0 is flagged as first.
			var dividers5 = dco_config.Dividers.Where(d => d.Is_Configurable);
			// Cleared first so that binding again does not stack a second set of rows.
			UIUtils.Clear_Children(Dividers_Panel);
			foreach (var divider in dividers5) {
				Control dcom = null;
				if (divider.Scheme == Si538xDCOScheme.Per_PLL_General_Purpose) {
					if (design.FW1pps.Supports_PPS_General_Purpose_DCO)
						dcom = new TextBox2Image(Strings.PPS_General_Purpose_DCO_Label, Strings._1_PPS_General_Purpose_DCO_Enable_Instructions_Popup, vertical: false);
				} else {
					var divider_control = new Si538xDCODividerControl();
					divider_control.Setup(divider, divider.Index == 0);
					dcom = divider_control;
				}
				if (dcom != null) {
					// NaN means Auto in WPF, so each row sizes itself to its content.
					dcom.Width = double.NaN;
					dcom.Height = double.NaN;
					int ppos = Dividers_Panel.Children.Add(dcom);
				}
			}
			// Covers both no configurable dividers and a list made only of unsupported
			// general-purpose entries.
			if (Dividers_Panel.Children.Count == 0) {
				TextBlock tb = new TextBlock() { Text = Strings.No_PLL_or_DCO_available_n };
				Dividers_Panel.Children.Add(tb);
			}
			// Tested with == 1 rather than !multi_dpll, so a design with zero PLLs keeps the
			// default header wording.
			if (design.Meta.Num_PLLs_Avail == 1) {
				Header_Label.Text = Strings.DCO_divider_Array_We;
				Caption.Text = Array_Label.Text = Strings.Array_With_Preceiding_A;
			}
			// Each call swaps a placeholder id inside Root_Grid's text for the single-PLL or
			// multi-PLL wording.
			Set_LS_Var(Strings.Sticky_MD, multi_dpll ? Strings.Sticky_PLL_MD : Strings.Sticky_Clock_input_MD);
			Set_LS_Var(Strings.Link_FM, multi_dpll ? Strings.A_FM_Field_MD : Strings.A_FM1_FM2_Field_MD);
			Set_LS_Var(Strings.Link_DCO_Enable, multi_dpll ? Strings.DCO_Enable_MD : Strings.DCO_Enable_Multiple_Inputs_MD);
			Set_LS_Var(Strings.Link_DCO_Increment, multi_dpll ? Strings.DCO_Increment_MD : Strings.DCO_Increment_Multiple_Inputs_MD);
			Set_LS_Var(Strings.Link_DCO_Decrement, multi_dpll ? Strings.DCO_Decrement_MD : Strings.DCO_Decrement_Multiple_Inputs_MD);
			Set_LS_Var(Strings.Link_Save_Restore, multi_dpll ? Strings.DCO_Save_Restore_MD : Strings.DCO_Save_Restore_Multiple_Inputs_MD);
			// Blanks the Other Notes placeholder when the part has no FINC/FDEC pin.
			if (!design.Meta.Supports_DCO_FINC_FDEC_Pin)
				Set_LS_Var(Strings.Link_Other_Notes, "");

			var g0 = DCODividerResults0Grid;
			var g1 = DCODividerResults1Grid;
			var g0a = DCODividerResults0NoCNVGrid;
			var g1a = DCOSingleResult1Grid;
			var g2 = DCOSingleResultGrid;
			var g3 = DCODividerResults1NoCNVGrid;
			// All six grids are collapsed before a subset is shown. Leaving one visible would
			// stack it with the new choice.
			g2.Visibility = g3.Visibility = g1a.Visibility = g0a.Visibility = g1.Visibility = g0.Visibility = Visibility.Collapsed;

			// MB mode shows g2 and g3 only. Otherwise a multi-PLL design shows g0 and g0a, and a
			// single-PLL design shows g1 and g1a.
			if (design.Meta.Is_DSPLLB_DCO_MB_Mode_Enabled)
				g2.Visibility = g3.Visibility = Visibility.Visible;
			else {
				g0.SetVisible(multi_dpll);
				g1.SetVisible(!multi_dpll);
				g0a.SetVisible(multi_dpll);
				g1a.SetVisible(!multi_dpll);
			}

			// Runs after the substitutions above, so it sees the final text.
			Link_Helper.Process_Links_TextBlock(Links_TextBlock, Details_Link);
			Update_PLLB_Label();
		}

		#region Button and link click handlers

		/// <summary> Link to the App Note. </summary>
		private void Link_App_Note_Click(object sender, RoutedEventArgs e) {
			Link_Helper.Run_Si538x_Link_App_Note();
		}

		private void Link_FRM_Click(object sender, RoutedEventArgs e) {
			Link_Helper.Run_Si538x_Link_FRM();
		}

		/// <summary> Link to the video. </summary>
		private void Link_Video_Click(object sender, RoutedEventArgs e) {
			Link_Helper.Run_Si538x_Link_Video();
		}

		private void Button_Report_Click(object sender, System.Windows.RoutedEventArgs e) {
			Link_Helper.Run_Report_Issue();
		}
		#endregion Button and link click handlers
		void Update_PLLB_Label() {
			// The label's text follows Show_DSPLLB_DCO_MB_Mode, but its visibility follows a
			// separate flag.
			if (Current_Design.Meta.Show_DSPLLB_DCO_MB_Mode)
				PLLB_Label.Text = Strings.DSPLLB_DCO_MB_Mode_Associated_PLLs + Current_Design.Meta.Independent_PLL_Names + Strings.DSPLLB_DCO_MB_Mode_Associated_PLLs_Suffix;
			else
				PLLB_Label.Text = Strings.Not_Available;
			PLLB_Label.SetVisible(Current_Design.Meta.Supports_DSPLLB_DCO_Only_With_Password);
		}

		private void Set_LS_Var(string id, string repl) {
			UIUtils.Edit_TextBlock_Substring(Root_Grid, id, repl, false);
		}
	}
}
