/*
 * Lets the user choose how the XA/XB reference of an Si538x design is supplied: first the
 * application (WAN or OTN), then one reference and pin-location option per device grade. Bind
 * stores the design, binds child controls and subscribes to changes on the config and its XA_XB
 * settings. Those changes, and changes to unlocked features, lead to SetRadioPanelVisibility,
 * which rebuilds the labels, may pick the only available option, and matches radio states and
 * panel visibility to the config. Radio Checked handlers write back to the config, which raises
 * the same change events, so Bind must run before any handler or Loaded fires.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Common;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using EventSource = Com.ValmeRix.Timing.Misc.EventLogger;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal {
	/// <summary>
	/// Interaction logic for Si538xInternalXAXBControl.xaml
	/// </summary>
	internal partial class Si538xInternalXAXBControl : UserControl, ISi538xBindDesign {
		private Si538xDesign design;

		/// <summary>
		/// Pairs one radio button with the four values (application, reference, location,
		/// calibration) that identify a device grade of the part.
		/// </summary>
		private class GradeInfo {
			public Si538xApplicationID AppId;
			public Si538xXAXBConfig.ReferenceID RefId;
			public Si538xXAXBConfig.LocationID RefLoc;
			public InnerLoopCalibration Cal;
			public RadioButtonWithTextWrap RadioButton;
			public Si538xExtRefModeControl Control;

			/// <summary>
			/// Returns the first grade of the part that matches all four fields, or null when none
			/// matches; IsAvailable reads Availability from that result directly.
			/// </summary>
			public Si538xDeviceGradeInfo GetGradeInfo(Si538xDesign design) {
				return design.Part.Grades.FirstOrDefault(GradeInfoMatches);
			}
			public bool IsAvailable(Si538xDesign design) {
				return GetGradeInfo(design).Availability == Si538xGradeAvailability.Anyone;
			}
			private bool GradeInfoMatches(Si538xDeviceGradeInfo info) {
				return info.App_ID == AppId
					&& info.Ref_ID == RefId
					&& info.Ref_Loc == RefLoc
					&& info.Cal == Cal;
			}
		}
		private GradeInfo[] GradeInfos;

		private Si538xXAXBConfig XA_XB { get { return design.Config.XA_XB; } }

		/// <summary>
		/// Reentrancy counter for SetRadioPanelVisibility, since that method writes XA_XB
		/// properties whose change events call it again.
		/// </summary>
		private int UpdateOpCount = 0;

		public Si538xInternalXAXBControl() {
			InitializeComponent();
			GradeInfos = new[]{
				new GradeInfo(){
					AppId = Si538xApplicationID.OTN,
					RefId = Si538xXAXBConfig.ReferenceID.FREE_RUNNING_100M,
					RefLoc = Si538xXAXBConfig.LocationID.ON_XAXB_PINS,
					Cal = InnerLoopCalibration.FAST_WC_HI_BW,
					RadioButton = Radio_OTN_HiJitter_Internal_XAXB
				},
				new GradeInfo(){
					AppId = Si538xApplicationID.OTN,
					RefId = Si538xXAXBConfig.ReferenceID.LO_BW_PLL_BASED_CLOCK,
					RefLoc = Si538xXAXBConfig.LocationID.ON_XAXB_PINS,
					Cal = InnerLoopCalibration.FAST_WC_HI_BW,
					RadioButton = Radio_OTN_LoJitter_Internal_XAXB
				},
				new GradeInfo(){
					AppId = Si538xApplicationID.OTN,
					RefId = Si538xXAXBConfig.ReferenceID.FREE_RUNNING_100M,
					RefLoc = Si538xXAXBConfig.LocationID.ON_REF_XAXB_PINS,
					Cal = InnerLoopCalibration.FAST_WC_HI_BW,
					RadioButton = Radio_OTN_HiJitter_External_XAXB
				},
				new GradeInfo(){
					AppId = Si538xApplicationID.OTN,
					RefId = Si538xXAXBConfig.ReferenceID.LO_BW_PLL_BASED_CLOCK,
					RefLoc = Si538xXAXBConfig.LocationID.ON_REF_XAXB_PINS,
					Cal = InnerLoopCalibration.FAST_WC_HI_BW,
					RadioButton = Radio_OTN_LoJitter_External_XAXB
				},
				new GradeInfo(){
					AppId = Si538xApplicationID.WAN_ACCESS,
					RefId = Si538xXAXBConfig.ReferenceID.FREE_RUNNING_100M,
					RefLoc = Si538xXAXBConfig.LocationID.ON_XAXB_PINS,
					Cal = InnerLoopCalibration.SLOW_WC_LOOPFILTERTHEN1MHZLSB,
					RadioButton = Radio_WAN_SRef_Internal_XAXB
				},
				new GradeInfo(){
					AppId = Si538xApplicationID.WAN_ACCESS,
					RefId = Si538xXAXBConfig.ReferenceID.FREE_RUNNING_195M,
					RefLoc = Si538xXAXBConfig.LocationID.ON_REF_XAXB_PINS,
					Cal = InnerLoopCalibration.SLOW_WC_LOOPFILTERTHEN1MHZLSB,
					RadioButton = Radio_WAN_FRef_Internal_XAXB
				}
			};
			// Each lambda captures its own loop variable, so each button writes its own reference
			// and location; both writes raise property changes that lead back into the panel
			// refresh.
			foreach (GradeInfo gi in GradeInfos) {
				gi.RadioButton.Checked += (s, e) => {
					XA_XB.Reference_ID = gi.RefId;
					XA_XB.Location_ID = gi.RefLoc;
				};
			}
			//This should be redundant, but uhmm also need it
			Radio_WAN_FRef_Internal_XAXB.Checked += delegate {
				XA_XB.Reference_ID = Si538xXAXBConfig.ReferenceID.FREE_RUNNING_195M;
			};
		}

		/// <summary>
		/// Binds the two application radios to Application_ID, so checking one sets that value on
		/// the config and the matching grade options appear.
		/// </summary>
		public void Bind(Si538xDesign design) {
			this.design = design;

			Radio_WAN_Internal_XAXB.Bind(design.Config, "Application_ID", Si538xApplicationID.WAN_ACCESS);
			Radio_OTN_Internal_XAXB.Bind(design.Config, "Application_ID", Si538xApplicationID.OTN);
			Control_Internal_XAXB.Bind(design);
			AdvancedOptionsVisibility();
			foreach (var gradeInfo in GradeInfos) {
				gradeInfo.Control?.Bind(design);
			}
			SetRadioPanelVisibility();
			// Loaded and Unloaded attach and detach the static UnlockedFeaturesChanged handler, so
			// the static event only holds this control while it is loaded; config handlers are
			// added through the weak-handler helper.
			this.Loaded += Si538xInternalXAXBControl_Loaded;
			this.Unloaded += Si538xInternalXAXBControl_Unloaded;
			design.Config.Add_PropertyChanged_Weak_Handler(Design_PropertyChanged);
			design.Config.XA_XB.Add_PropertyChanged_Weak_Handler(Design_PropertyChanged);
		}

		private void Si538xInternalXAXBControl_Unloaded(object sender, RoutedEventArgs e) {
			TimingAPI.UnlockedFeaturesChanged -= TimingAPI_UnlockedFeaturesChanged;
		}

		private void Si538xInternalXAXBControl_Loaded(object sender, RoutedEventArgs e) {
			TimingAPI.UnlockedFeaturesChanged += TimingAPI_UnlockedFeaturesChanged;
			SetRadioPanelVisibility();
		}

		private void TimingAPI_UnlockedFeaturesChanged(object sender, TimingAPI.UnlockedFeaturesChangedArgs e) {
			SetRadioPanelVisibility();
			AdvancedOptionsVisibility();
		}

		private void Design_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			// Only these four properties trigger a refresh; a RevID change updates the panels but
			// does not rebind the advanced options.
			if (e.PropertyName == nameof(XA_XB.Location_ID) || e.PropertyName == nameof(XA_XB.Reference_ID) || e.PropertyName == "Application_ID" || e.PropertyName == "RevID") {
				EventSource.Log("Update Input Select controls due to a change in the {0}", e.PropertyName);
				if (e.PropertyName != "RevID") { AdvancedOptionsVisibility(); }
				SetRadioPanelVisibility();
			}
		}

		private void AdvancedOptionsVisibility() {
			AdvancedModeControl.Bind(design);
		}

		private void SetRadioPanelVisibility() {
			// A nested call made while a refresh is running returns at once, so the outer pass
			// finishes with the final XA_XB values.
			if (UpdateOpCount > 0) { return; }
			UpdateOpCount++;
			var wanGrades = design.Part.Grades.Where(info => info.Show_Grade && info.App_ID == Si538xApplicationID.WAN_ACCESS);
			var otnGrades = design.Part.Grades.Where(info => info.Show_Grade && info.App_ID == Si538xApplicationID.OTN);

			// Takes the domain-1 output frequencies of every shown OTN grade, removes duplicates,
			// sorts them and converts hertz to megahertz, e.g. 19,440,000 Hz divided by 1,000,000
			// gives 19.44, then joins them with commas for the OTN label.
			string referenceInputToLockTo = otnGrades
				.SelectMany(info => info.Output_Frequencies_PICAL_By_Domain[1])
				.Distinct()
				.OrderBy(hz => hz)
				.Select(hz => RationalFraction.Divide(hz, RationalFraction.FromDouble(1.0e+006)).ToString(6, false))
				.ToCSV(", ");

			Radio_WAN_Internal_XAXB.Text1 = "Free running " + wanGrades.Select(info => info.Grade).ToCSV(", ") + " MHz XO";
			Radio_WAN_Internal_XAXB.Text2 = ", install resistors";
			Radio_OTN_Internal_XAXB.Text1 = "Locked to " + otnGrades.Select(info => info.Grade).ToCSV(", ") + " MHz XO";
			Radio_OTN_Internal_XAXB.Text2 = referenceInputToLockTo + " MHz reference on input";
			// A NaN width lets WPF size each radio to its new text.
			Radio_WAN_Internal_XAXB.Width = Radio_OTN_Internal_XAXB.Width = Double.NaN;

			// With the test-driver feature unlocked, no option is selected automatically and
			// options that are not available to everyone stay visible.
			bool fastMode = TimingAPI.UnlockedFeatures.HasFlag(TimingAPILocker.TestSIDriver);
			if (design.Config.Application_ID != Si538xApplicationID.None && !fastMode) {
				var RadioApps = GradeInfos.Where(f => f.IsAvailable(design) && f.AppId == design.Config.Application_ID);
				var anyGradeMatchesRefAndLoc = GradeInfos
					.Where(f => f.AppId == design.Config.Application_ID)
					.Any(f => (f.RefId == XA_XB.Reference_ID) && (f.RefLoc == XA_XB.Location_ID));

				// When the current reference and location fit no option of the chosen application
				// and exactly one option is available, that option is written to the config; e.g.
				// WAN with only the first WAN option available sets ON_XAXB_PINS and
				// FREE_RUNNING_100M.
				if (!anyGradeMatchesRefAndLoc && RadioApps.Count() == 1) {
					var info = RadioApps.First();
					XA_XB.Location_ID = info.RefLoc;
					XA_XB.Reference_ID = info.RefId;
				}
			}

			// The grade options for an application show only under its checked radio; the outer
			// choice panel shows only while neither is checked.
			Choose_Internal_Device_StackPanel.SetVisible(Radio_WAN_Internal_XAXB.IsChecked == true);
			Choose_External_Device_StackPanel.SetVisible(Radio_OTN_Internal_XAXB.IsChecked == true);
			AXAB_Internal_External_StackPanel.SetVisible(Radio_WAN_Internal_XAXB.IsChecked != true && Radio_OTN_Internal_XAXB.IsChecked != true);
			Radio_OTN_Internal_XAXB.Input_Needed = Radio_WAN_Internal_XAXB.Input_Needed = AXAB_Internal_External_StackPanel.Visibility == Visibility.Visible;

			var visibleGroups = GradeInfos.Where(f => f.AppId == design.Config.Application_ID);
			// Input_Needed marks every option of the application while none of them matches the
			// current reference and location.
			bool anyChecked = visibleGroups.Any(f => (XA_XB.Reference_ID == f.RefId) && (XA_XB.Location_ID == f.RefLoc));

			foreach (var gradeInfo in visibleGroups) {
				bool isChecked = ((XA_XB.Reference_ID == gradeInfo.RefId) && (XA_XB.Location_ID == gradeInfo.RefLoc));
				gradeInfo.RadioButton.IsChecked = isChecked;
				gradeInfo.RadioButton.Input_Needed = !anyChecked;
				// An option is hidden when its grade availability is None; otherwise it shows if
				// available to everyone, already selected, or in test-driver mode, so a restricted
				// choice stays visible once selected.
				gradeInfo.RadioButton.SetVisible(gradeInfo.GetGradeInfo(design).Availability != Si538xGradeAvailability.None && (gradeInfo.IsAvailable(design) || isChecked || fastMode));
				
				gradeInfo.Control?.SetVisible(isChecked);
			}

			var visibleOptions = visibleGroups.Where(f => f.RadioButton.Visibility == Visibility.Visible);
			// The radio circle is shown only when more than one option is visible; a single
			// visible option is shown as plain text.
			visibleOptions.ForEach(f => f.RadioButton.Show_Radio = visibleOptions.Count() > 1);

			// The extra internal control applies only to the 195 MHz free-running reference.
			Control_Internal_XAXB.SetVisible(XA_XB.Reference_ID == Si538xXAXBConfig.ReferenceID.FREE_RUNNING_195M);

			bool showAdvanced = design.Meta.Show_Si539x_Unlock();
			AdvancedGroupBox.SetVisible(showAdvanced);
			// With the advanced box shown, row 1 sizes to its content and row 2 takes the
			// remaining space; otherwise row 1 fills and row 2 is fixed at 30.
			if (showAdvanced) {
				UIUtils.Set_Grid_Row_Height(ABI_ControlsGrid, 1, "Auto");
				UIUtils.Set_Grid_Row_Height(ABI_ControlsGrid, 2, "*");
			} else {
				UIUtils.Set_Grid_Row_Height(ABI_ControlsGrid, 1, "*");
				UIUtils.Set_Grid_Row_Height(ABI_ControlsGrid, 2, "30");
			}
			UpdateOpCount--;
		}
	}
}
