/*
 * Builds the enhanced phase delay panel of the device configurator. Bind attaches it to a
 * Si538xDesign and creates one divider row control per delay entry. It then refreshes enablement,
 * help text, column visibility and resolution text whenever the design's static delay, the enable
 * property or the unlocked features change. The report and help buttons open dialogs built from
 * the same design data and from the markup that fControls_ToMarkup produces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Com.ValmeRix.Timing.Device.Data;

using static Com.ValmeRix.Timing.Device.Si538x.Misc.Si538xPartFamilyService;

using Com.ValmeRix.Timing.Device.Si538x.Data;
using Panel = System.Windows.Controls.Panel;
using Button = System.Windows.Controls.Button;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal;
 
namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config {
	/// <summary>
	/// Interaction logic for Si538xEnhancedPhaseDelayControl.xaml
	/// </summary>
	public partial class Si538xEnhancedPhaseDelayControl : UserControl, ISi538xBindDesign {
		public Si538xEnhancedPhaseDelayControl() {
			InitializeComponent();

			// The resizer wraps the bottom grid so Update_Column_Visibility can hide static and
			// JESD columns here and in each divider row.
			myGridSizer = new GridRowColResizer(myGridBottom);

			// The feature-unlock event is static, so it is subscribed only while the control is
			// loaded and released on unload.
			Loaded += Si538xEnhancedPhaseDelayControl_Loaded;
			Unloaded += Si538xEnhancedPhaseDelayControl_Unloaded;
		
		}

		/// <summary>
		/// True when the static delay columns are hidden; the side help grid and the help dialog
		/// use this to decide where the formula markup appears.
		/// </summary>
		bool Show_Right_Side_Help {
			get {
				return !design.Meta.Show_Enhanced_Static_Delay;
			}
		}

		string Help_Label {
			get {
				if (!design.Meta.Show_Enhanced_Static_Delay) {
					return "Static Phase Delay Alignment";
				}
				return "Dynamic Phase Delay";
			}
		}

		Si538xDesign design;
		GridRowColResizer myGridSizer;
		List<Si538xEnhancedPhaseDelayDividerControl> fControls = new List<Si538xEnhancedPhaseDelayDividerControl>();
		/// <summary>
		/// Re-binding detaches the static delay handler from the previous design before attaching
		/// to the new one. The divider panel and list are rebuilt from scratch, so the rows always
		/// match the current design's Delays collection. Bind must run before any handler here,
		/// because they all read design.
		/// </summary>
		public void Bind(Si538xDesign design) {
			if (this.design != null) {
				this.design.EnhancedStaticDelayUpdated -= Design_EnhancedStaticDelayUpdated;
			}

			this.design = design;

			this.design.EnhancedStaticDelayUpdated += Design_EnhancedStaticDelayUpdated;

			myStaticSupportHelper.ToolTip = Si538xEnhancedPhaseDelayConfig.Static_Calc_Note;

			myResetButton.ToolTip = "THANKS_1624106442";

			myRecommendedHelper.Bind(design);

			myStaticEnabledEdit.Bind(design.Config.Enhanced_Phase_Delay, "FORMAT__3321067881");

			design.Config.Enhanced_Phase_Delay.PropertyChanged += Enhanced_Phase_Delay_PropertyChanged;

			UIUtils.Clear_Children(myGridDividerPanel);
			fControls.Clear();

			foreach(Si538xEnhancedPhaseDelayForDivider ef in design.Config.Enhanced_Phase_Delay.Delays) {
				Si538xEnhancedPhaseDelayDividerControl ed = new Si538xEnhancedPhaseDelayDividerControl();
				ed.Width = double.NaN;
				ed.Height = double.NaN;

				// Only the first row created gets true, because fControls is still empty when it
				// is bound.
				ed.Bind(ef, fControls.Count == 0);

				myGridDividerPanel.Children.Add(ed);
				fControls.Add(ed);
			}

			myReportBox.Markup = fControls_ToMarkup();

			Update_Enabledness();
			Update_Helptext();
		}
		private void Si538xEnhancedPhaseDelayControl_Loaded(object sender, RoutedEventArgs e) {
			TimingAPI.UnlockedFeaturesChanged += TimingAPI_UnlockedFeaturesChanged;
		}
		private void Si538xEnhancedPhaseDelayControl_Unloaded(object sender, RoutedEventArgs e) {
			TimingAPI.UnlockedFeaturesChanged -= TimingAPI_UnlockedFeaturesChanged;
		}
		private void TimingAPI_UnlockedFeaturesChanged(object sender, TimingAPI.UnlockedFeaturesChangedEventArgs e) {
			Update_Helptext();
		}
		private void Enhanced_Phase_Delay_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
			// Reacts only to the same property name that myStaticEnabledEdit was bound to above.
			if (e.PropertyName == "FORMAT__3321067881") {
				Update_Enabledness();
				Update_Helptext();
			}
		}
		private void Button_Report_Click(object sender, RoutedEventArgs e) {
			Show_Report_Dialog();
		}
		private void Button_Help_Click(object sender, RoutedEventArgs e) {
			Show_Help();
		}
		/// <summary>
		/// Each row reloads its static helper from the desired values before the help text is
		/// refreshed, so the misalignment note reflects the updated rows.
		/// </summary>
		private void Design_EnhancedStaticDelayUpdated(object sender, Si538xDesign.EnhancedStaticDelayUpdatedEventArgs e) {
			foreach (Si538xEnhancedPhaseDelayDividerControl ec in fControls) {
				ec.Static_Helper.Set_From_Desired();
			}

			Update_Helptext();
		}
		private void Update_Enabledness() {
			fControls.ForEach(c => c.Enable_Disable());
		}
		/// <summary>
		/// Besides labels, this also drives the static panel and the reset button, so it runs after
		/// every change that can affect what is shown.
		/// </summary>
		private void Update_Helptext() {
			myButtonHelp.Content = Help_Label + "Help";
			myGridSide.SetVisible(Show_Right_Side_Help);

			Update_Misalignments();

			// The static panel shows if the feature is unlocked or static delay is already enabled
			// in the config. It also requires that static phase delay support is neither of the
			// two excluded values.
			this.myStaticPanel.SetVisible((TimingAPI.Is_Feature_Unlocked(TimingAPI.UnlockedFeature.ENHANCED_DELAY, FeatureUnlockQuery.CHECK_ONLY) || design.Config.Enhanced_Phase_Delay.Static_Enable == true)
				&& design.Meta.Static_Phase_Delay_Support != Si538xStaticPhaseDelaySupport.NOT_USED_TO_SET_STATIC_DELAY
				&& design.Meta.Static_Phase_Delay_Support != Si538xStaticPhaseDelaySupport.Never);

			Update_Column_Visibility(myGridSizer);
			foreach (Si538xEnhancedPhaseDelayDividerControl ec in fControls) {
				Update_Column_Visibility(ec.Grid_Sizer);
			}

			myResetButton.SetVisible(design.Meta.Show_Enhanced_Static_Delay);
		}

		/// <summary>
		/// Columns 3 and 4 follow the static delay flag. Column 5 shows only when static delay is
		/// shown and the part also supports enhanced JESD204.
		/// </summary>
		private void Update_Column_Visibility(GridRowColResizer sizer) {
			bool show_static = design.Meta.Show_Enhanced_Static_Delay;
			bool show_jesd = show_static && design.Meta.Supports_Enhanced_JESD204;
			sizer.Set_Col_Visibility(show_static, 3, 4);
			sizer.Set_Col_Visibility(show_jesd, 5);
		}

		private void Update_Misalignments() {
			string helptext;

			string s_res_large = "";
			string s_res_small = "";
			// Without a VCO frequency both resolution strings stay empty and the help text omits
			// them. For example, fvco = 10 GHz gives 1/fvco = 100 ps for the small case and 100 ps
			// / 256 ≈ 0.39 ps for the large case.
			if (design.Plan?.Fvco != null) {
				double fvco = (double)design.Plan.Fvco;
				s_res_large = "Worst resolution: " + NumberFormat.To_Engineering_String(1d / fvco / 256d, 2) + "SETINFO";
				s_res_small = "Worst resolution: " + NumberFormat.To_Engineering_String(1d / fvco, 2) + "SETINFO";
			}

			// The text is chosen by whether static delay is shown and whether high resolution is
			// supported. The static-delay misalignment note is appended in every branch.
			if (design.Meta.Show_Enhanced_Static_Delay) {
				if (!design.Meta.Supports_High_Resolution_Phase_Delay) {
					// 8-bit resolution!!
					helptext = "RESOLUTION_INFO_1" + s_res_small + " // This RFFREQ uses the 8-bit default resolution because the 10-bit high resolution control is unavailable for this RFFREQ";
				} else {
					helptext = "RESOLUTION_INFO_2" + s_res_large + " // " + s_res_small + "RESOLUTION_INFO_3";
				}
			} else {
				if (!design.Meta.Supports_High_Resolution_Phase_Delay) {
					// 8-bit resolution!!
					helptext = "RESOLUTION_INFO_1" + s_res_small + " // This RFFREQ uses the 8-bit default resolution because the 10-bit high resolution control is unavailable for this RFFREQ";
				} else {
					helptext = "RESOLUTION_INFO_4" + s_res_small + "RESOLUTION_INFO_5";
				}
			}

			if (design.Config.Enhanced_Phase_Delay.Any_Output_Has_Static_Delay_Error) {
				helptext = helptext + Environment.NewLine + Si538xEnhancedPhaseDelayConfig.Static_Misaligned_Note;
			}

			myResolutionText.Text = helptext;
		}

		private void Show_Report_Dialog() {
			StringBuilder b = new StringBuilder();

			b.AppendLine("Source code for \"phase_delay.c\"");
			b.AppendLine("Attach this to a support#Case for updates to the \"phase_delay.c\" file");
			b.AppendLine();

			// A failing report is caught and its full exception text is written into the output,
			// so the dialog still opens.
			try {
				b.Append(design.Config.Enhanced_Phase_Delay.ToTextReport());
			} catch (Exception e) {
				b.AppendLine("ERROR_1177388027" + e.ToFullString());
			}

			// The third argument combines the design's other file name with a suffix, giving the
			// dialog a name tied to this design.
			SimpleTextWindow dialog = new SimpleTextWindow(design.Part_Name + "PHASEDELAYC", b.ToString(), design.Other_Filename + "_PDELAYC");

			dialog.Width = 670;
			dialog.Height = 675;

			dialog.Owner = UIUtils.Get_Active_Window();

			dialog.ShowDialog();
		}

		private void Show_Help() {
			ToHtml to = new ToHtml();

			bool static_control = design.Meta.Show_Enhanced_Static_Delay;

			// When the side help grid is hidden, the formula markup is put at the top of the help
			// dialog instead.
			if (!Show_Right_Side_Help) {
				to.Add_Paragraph(fControls_ToMarkup());
			}

			if (static_control) {
				to.Add_Paragraph("Phase Offset Alignment Info");
				to.Add_Paragraph("THANKS_2655238723" + Si538xEnhancedPhaseDelayConfig.Static_Calc_Note + "ORDERINFO");
			} else {
				to.Add_Paragraph("LINESINFO");
			}

			to.Add_Paragraph("Enhanced Phase Delay Offset");

			if (design.Meta.Show_Enhanced_Static_Delay) { 
				if (!design.Meta.Supports_High_Resolution_Phase_Delay) {
					to.Add_Bullet("INFO_3336208956");
					// The resolution bullet is added only when a plan exists without errors. The
					// division is done as a RationalFraction before converting to double.
					if (design.Plan != null) {
						if (!design.Plan.Has_Error) {
							to.Add_Bullet("HIGH_RES_INFO3" + NumberFormat.To_Engineering_String((double)((RationalFraction)1 / design.Plan.Fvco), 0) + "SETINFO");
						}
					}
					to.Add_Bullet("THANKS_3146226327");
				} else {
					to.Add_Bullet("Can NOT test ..BlahT");
				}
			} else {
				if (design.Meta.Supports_High_Resolution_Phase_Delay) {
					to.Add_Bullet("10 bits per increment ..BlahT");
				}
			}
			
			MessageWindow.Do_Show_Html_Dialog(to.ToString(), Help_Label);
			
		}

		/// <summary>
		/// Produces the formula markup for both the report box and the help dialog. Three part-ID
		/// groups use fixed DSM and N names. Every other part derives them from its divider count:
		/// for example, Max_Num_N_Dividers = 5 gives num = 4, so "DSM4" and "N0 to N4".
		/// </summary>
		private string fControls_ToMarkup() {
			string s_dsmx;
			string s_n;

			string s_start = @"<ParagraphBlue>";
			if (design.Part_ID == PartID.Si5328_BroadPLL || design.Part_ID == PartID.Si5329_BootROM || design.Part_ID == PartID.Si5344_6Plus) {
				s_dsmx = "DSM0";
				s_n = s_start + "N0" + @"</ParagraphBlue>" + ", ";
			} else if (design.Part_ID == PartID.Si5335_0_3Plus) {
				s_dsmx = "DSM1";
				s_n = s_start + "N1" + @"</ParagraphBlue>" + ", ";
			} else {
				int num = design.Meta.Max_Num_N_Dividers - 1;
				s_dsmx = "DSM" + num.ToString();
				s_n = s_start + "N0" + @"</ParagraphBlue>" + " to N" + num.ToString();
			}
			// Both counts come from the bound design, so the markup is rebuilt on each call rather
			// than cached.
			string s_pll = design.Meta.Num_Non_PLL_N_Dividers.ToString();
			string s_out = design.Part.Num_Outputs.ToString();
			return @"
<Configurator:DynamicFlowDocument Background=""White"">
<Paragraph>
<HelpGreenNumbered>Delay all outputs</HelpGreenNumbered><HelpGreenNumberedDetail>For the set of outputs that are slower than the fastest, add delay to the output to help align the outputs" + 
design.Part.Name + "0so_order" + s_dsmx + "MD" + s_pll + "2M" + s_out + "Mxx" + s_n + @"blah<ParagraphBlue>(delay + 0.75)</ParagraphBlue> / <ParagraphBlue>2</ParagraphBlue>
<ParagraphBlue>0</ParagraphBlue> / 2 = <ParagraphBlue>0</ParagraphBlue>
<ParagraphBlue>1</ParagraphBlue> / 2 = <ParagraphBlue>0</ParagraphBlue>

MOD(<ParagraphBlue>DSMX</ParagraphBlue> , <ParagraphBlue>2</ParagraphBlue>) = <ParagraphBlue>0</ParagraphBlue>
MOD(<ParagraphBlue>DSMX</ParagraphBlue> , <ParagraphBlue>1</ParagraphBlue>) = <ParagraphBlue>0</ParagraphBlue>
Static = <ParagraphBlue>0</ParagraphBlue>

</HelpGreenNumberedDetail></Paragraph></Configurator:DynamicFlowDocument>";
			
		}
	}
}
