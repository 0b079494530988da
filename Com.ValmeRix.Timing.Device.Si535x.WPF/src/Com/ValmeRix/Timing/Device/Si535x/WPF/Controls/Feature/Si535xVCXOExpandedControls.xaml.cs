/*
 * Drives the VCXO feature panel for a Si535x design. Initialize stores the design, binds the
 * enable checkbox, the source combo and the pull-range spin edit, and subscribes handlers to the
 * config and to every input. A change to the enable flag reruns Feature_On_Off, and any input
 * change reruns Check_Source_Visibility; both decide which source combo is shown. A popup manager
 * shows the pull range as a caption and rebinds the popup's spin edit before each opening. A combo
 * subclass supplies fixed captions for four load capacitances.
 */
using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using DevExpress.Xpf.Editors;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;


namespace Com.ValmeRix.Timing.Device.Si535x.WPF.Controls.Feature {

	[Serializable]
	internal partial class Si535xVCXOExpandedControl {
		private bool Disable_Source_Controls;
		private Si535xDesign Design;
		public object Null_Property;
		public static string Null_Property_Key;

		public Si535xVCXOExpandedControl() {
			this.InitializeComponent();
			// Fixes the combo to the VCXO feature before Initialize binds it to the design.
			this.Feature_Source_Combo_Edit.Feature = ClockOutputFeature.VCXO;
		}

		// The name the input select control calls Initialize by (Si535xInputSelectControl's SetDesign).
		public void SetDesign(Si535xDesign design) { Initialize(design); }

		public void Initialize(Si535xDesign design) {
			Design = design;
			var tooltip = PFF.ZZ(19685);
			Help_Tooltip.ToolTip = tooltip.Replace(PFF.ZZ(18943), Design.Part_ID.ToString());
			// Computed once from the total input count, not the active count. With fewer than two
			// inputs, Feature_On_Off never shows either source combo.
			Disable_Source_Controls = design.Config.Inputs.Count < 2;
			foreach (var input in Design.Config.Inputs) {
				// Any property change on any input reruns the visibility check.
				input.Add_PropertyChanged_Weak_Handler(Input_PropertyChanged);
			}

			Apr_Spin_Edit.Disable_When_Value_Is_Null = true;
			this.Always_Enabled_Checkbox.Bind(design.Config, PFF.ZZ(17905));
			this.Feature_Source_Combo_Edit.Bind(design, PFF.ZZ(21033));
			this.Apr_Spin_Edit.Bind(design.Config, PFF.ZZ(21056));
			design.Config.Add_PropertyChanged_Weak_Handler(Config_PropertyChanged);
			// Feature_On_Off runs first and Check_Source_Visibility second, so the active-input
			// count can still hide the source combo.
			Feature_On_Off();
			Check_Source_Visibility();
		}



		private void Config_PropertyChanged(object sender, PropertyChangedEventArgs args) {
			if (args.PropertyName == PFF.ZZ(17905)) {
				Feature_On_Off();
			}
		}

		private void Input_PropertyChanged(object sender, PropertyChangedEventArgs args) {
			Check_Source_Visibility();
		}

		private void Check_Source_Visibility() {
			// With fewer than two active inputs, for example one active and one off, both source
			// controls collapse whatever the enable flag is.
			if (Design.Config.Inputs.Items.Count(input => input.Mode == ClockConfigMode.Active) < 2) {
				Feature_Source_Combo_Edit.Visibility = Visibility.Collapsed;
				Feature_Source_TextBlock.Visibility = Visibility.Collapsed;
			}
			else {
				// Otherwise the combo follows the enable flag, and the label stays visible.
				Feature_Source_Combo_Edit.Visibility = Design.Config.Vcxo_Feature_Enabled ? Visibility.Visible : Visibility.Collapsed;
				Feature_Source_TextBlock.Visibility = Visibility.Visible;
			}
		}

		private void Feature_On_Off() {
			var useIt = Design.Config.Vcxo_Feature_Enabled;
			Feature_Source_TextBlock.IsEnabled = useIt;
			if (useIt) {
				// When the feature is enabled, the spin edit gets a floor of 30 and is rebound to
				// the config's pull-range property.
				this.Apr_Spin_Edit.Minimum = 30;
				this.Apr_Spin_Edit.Bind(Design.Config, PFF.ZZ(21056));
				Feature_Source_NA_Combo_Edit.Visibility = Visibility.Collapsed;
				if (!Disable_Source_Controls) {
					Feature_Source_Combo_Edit.Visibility = Visibility.Visible;
				}
			}
			else {
				if (!Disable_Source_Controls) {
					Feature_Source_NA_Combo_Edit.Visibility = Visibility.Visible;
				}
				// When the feature is disabled, the spin edit binds to this control's own property
				// instead, and its floor drops to 0.
				this.Apr_Spin_Edit.Bind(this, PFF.ZZ(19093));
				this.Apr_Spin_Edit.Minimum = 0;
				Feature_Source_Combo_Edit.Visibility = Visibility.Collapsed;
			}

		}
	}

	public class Si535xVCXOExpandedControl_AprManager : PopupEditControlWithManager<Si535xVCXOExpanded_AprControl> {
		private Si535xDesign Design;

		public Si535xVCXOExpandedControl_AprManager() {
			// Subscribed here, but Design is only set by Initialize, so a popup opened before
			// Initialize has no design to bind to.
			this.Manager.BeforePopup += this.Manager_BeforePopup;
		}

		public void Initialize(Si535xDesign design) {
			Design = design;
			Design.Config.Add_PropertyChanged_Weak_Handler(Config_OnPropertyChanged);
			Update_Caption();
		}

		private void Manager_BeforePopup(object sender, EventArgs e) {
			// Rebinding on every opening points the popup's spin edit at the current design's pull
			// range.
			Manager.Control.Apr_Spin_Edit.Bind(Design.Config, PFF.ZZ(21056));
		}

		private void Config_OnPropertyChanged(object sender, PropertyChangedEventArgs args) {
			if (args.PropertyName == PFF.ZZ(17905) || args.PropertyName == PFF.ZZ(21056)) {
				Update_Caption();
			}
		}


		private void Update_Caption() {
			// Returns early for calls made before Initialize assigns the design.
			if (Design == null) return;
			if (!Design.Config.Vcxo_Feature_Enabled) {
				this.Caption = PFF.ZZ(13147);
				this.IsEnabled = false;
				return;
			}

			IsEnabled = true;
			// A zero pull range shows a prompt caption and sets Input_Needed. Any other value is
			// shown directly, so 50 gives "+/-50".
			if (Design.Config.Vcxo_Pull_Range == 0) {
				this.Caption = PFF.ZZ(21465);
				Input_Needed = true;
				return;
			}
			Input_Needed = false;
			Caption = "+/-" + Design.Config.Vcxo_Pull_Range;
		}
	}

	internal class Si535xVCXOExpandedControl_LoadCapManager : ComboEditControl<Si535xLoadCapacitance> {
		protected override string Caption_Fixed(ComboEditCaptionMode mode, Si535xLoadCapacitance item) {
			// Four capacitance values get fixed captions; every other value falls back to the base
			// caption.
			if (item == Si535xLoadCapacitance.C3pF) return PFF.ZZ(21605);
			if (item == Si535xLoadCapacitance.C4pF) return PFF.ZZ(21614);
			if (item == Si535xLoadCapacitance.C9pF) return PFF.ZZ(21623);
			if (item == Si535xLoadCapacitance.C10pF) return PFF.ZZ(21632);
			return base.Caption_Fixed(mode, item);
		}

		protected override string Caption_For_None(ComboEditCaptionMode mode) {
			return PFF.ZZ(13147);
		}
	}
}
