/*
 * Shows the divider of a group of Si5332 outputs as a caption and opens a selector popup that
 * edits them together. Init stores the outputs and listens for divider, mode and input-source
 * changes on each one. Each change refreshes the caption and enabled state through UpdateBinding.
 * Before the popup opens, the selector gets the same output array, and Term is called on it when
 * the popup closes.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si5332.Data;

namespace A
{
	/// <summary>
	/// Shows the chosen divider as a caption and opens OutputDividerSelector for editing all bound outputs at once.
	/// </summary>
	public class OutputDividerPopupEdit : Com.ValmeRix.Timing.WPF.Controls.PopupEditControlWithManager<OutputDividerSelector>, Com.ValmeRix.Timing.Device.WPF.Misc.IBindClock<Si5332Design>
	{
		public OutputDividerPopupEdit() {
			Manager.BeforePopup += Manager_BeforePopup;
			Manager.PopupClosed += Manager_PopupClosed;
		}

		/// <summary>
		/// These outputs are edited together, and the first one stands for the group in the
		/// caption; an empty array makes the Divider read in UpdateBinding throw.
		/// </summary>
		Si5332ClockOutputConfig[] _OCs;
		Si5332Design _design;

		public void Bind(Si5332Design design, string clock_name) => Init(design, clock_name);

		public void Init(Si5332Design design, params string[] names) => Init(design, design.Config.Outputs.Find_By_Names(names));

		public void Init(Si5332Design design, params Si5332ClockOutputConfig[] ocs) {
			_design = design;
			_OCs = ocs;

			// subscribe to property changes
			foreach (Si5332ClockOutputConfig oc in ocs)
				PropertyChangedListener.Create(oc, Output_PropertyChanged);

			UpdateBinding();
		}

		void Output_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			if (
				e.PropertyName == Si5332ClockOutputConfig.Divider_Key ||
				e.PropertyName == Com.ValmeRix.Timing.Device.Data.ClockConfig.Mode_Key ||
				e.PropertyName == Com.ValmeRix.Timing.Device.Si5332.Data.Si5332ClockInputConfig.Input_Source_Key
			)
				UpdateBinding();
		}

		DividerName? Divider => _OCs[0].Divider;

		void Manager_BeforePopup(object sender, EventArgs e) { Manager.Control.Init(_OCs); }

		void Manager_PopupClosed(object sender, EventArgs eventArgs) {
			Manager.Control?.Term();
		}

		void UpdateBinding() {
			// One blocked output disables the whole editor: Off mode or an In0, Crystal or IN1
			// input source on any output is enough, even if the others are usable.
			if (_OCs.Any(oc => oc.Mode == Com.ValmeRix.Timing.Device.Data.ClockConfigMode.Off || oc.Input_Source == Si5332InputSource.In0 || oc.Input_Source == Si5332InputSource.Crystal) || _OCs.Any(oc => oc.Input_Source == Si5332InputSource.IN1)) {
				Caption = "Blocked.";
				IsEnabled = false;
				return;
			}

			Caption = Divider == null ? "None" : Divider.Value.Name;

			IsEnabled = true;
		}

		object Com.ValmeRix.Timing.Device.WPF.Misc.IBindClock<Si5332Design>.Tag { get => Tag; set => Tag = value; }
	}
}
