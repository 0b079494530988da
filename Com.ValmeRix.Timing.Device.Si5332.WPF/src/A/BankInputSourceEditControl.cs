/*
 * Shows, and keeps current, a caption for the input source shared by a group of clock outputs,
 * inside a popup editor whose drop-down is a BankInputSourceComboBox. Initialize stores the
 * design, priority and outputs, listens to each output and to every input of the design, then
 * calls Populate. Later mode changes, or a change to one other output property, run Populate
 * again. Before the popup opens, the combo box gets the stored outputs. Initialize must run before
 * any popup or change event, since both read the fields it sets.
 */
using System;
using System.Linq;

using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Device.Si5332;
using Com.ValmeRix.Timing.Device.Data;



namespace A {
	internal class BankInputSourceEditControl  : PopupEditControlWithManager <BankInputSourceComboBox> { 

		// constructor :
		public BankInputSourceEditControl () {
			// Subscribed once, so every popup gets whichever Outputs the latest Initialize call
			// stored.
			this.Manager.BeforePopup += new EventHandler (Manager_BeforePopup);
		}

		#region --- WPF ---

		// Priority :
		public static DependencyProperty Priority_Property = DependencyProperty.Register (SIA.ZZ(24665), typeof (int), typeof (BankInputSourceEditControl), new FrameworkPropertyMetadata ((int) 0, FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback ((d, e) => ((BankInputSourceEditControl) d).On_Priority_Changed (e)))); 
		[System.ComponentModel.Description ("Priority of the control, comes into play when to banks belong to the same O/N divider")]
		[Category ("ValmeRix")]
		public int Priority {
			get { return (int) GetValue (Priority_Property); }
			set { SetValue (Priority_Property, value); }
		}

		// event handlers :
		protected void On_Priority_Changed (DependencyPropertyChangedEventArgs args) {
		}

		#endregion

		// design :
		private Si5332Design Design;

		// members - input :
		private Si5332ClockOutputConfig [] Outputs;

		#region --- interface ---

		// show :
		public void Initialize (Si5332Design design, int priority, params Si5332ClockOutputConfig [] outputs) {
			// Design and Outputs are set first because the loops below and Populate read them.
			Design = design;
			this.Priority = priority;
			Outputs = outputs;

			// track user changes :
			foreach (Si5332ClockOutputConfig output in this.Outputs) {
				// Each output gets its own listener, so a change to any one of them rebuilds the
				// caption.
				PropertyChangedListener.Create (output, new EventHandler<PropertyChangedEventArgs> (Output_PropertyChanged));
			}

			// track inputs :
			foreach (Si5332ClockInputConfig input in Design.Config.Inputs) {
				// Only input mode changes are acted on, because Populate reads input modes to
				// decide whether the crystal or clock input is still needed.
				input.Add_PropertyChanged_Weak_Handler (Inputs_PropertyChanged);
			}
			
			this.Populate ();
		}

		// ui handlers :
		private void Manager_BeforePopup (Object sender, EventArgs e) {
			// The combo box is handed the group just before opening, so it edits the outputs
			// stored by Initialize.
			base.Manager.Control.Set_Outputs (this.Outputs);
		}
		private void Inputs_PropertyChanged (Object sender, PropertyChangedEventArgs args) {
			if (args.PropertyName == ClockConfig.Mode_Key) {
				Populate ();				
			}
		}
		private void Output_PropertyChanged (Object sender, PropertyChangedEventArgs args) {
			if ((args.PropertyName == SIA.ZZ(13525)) || (args.PropertyName == ClockConfig.Mode_Key)) {
				Populate ();
				// After the caption is rebuilt, any open popup is hidden.
				Manager.Hide ();
			}
		}

		// populate :
		private void Populate () {
			// Every output in the group is assumed to share one input source, so only Outputs[0]
			// is read below; an empty outputs array would throw here, since Populate always runs
			// after Initialize.
			Boolean Any_Enabled = Outputs.Any (output => output.Mode != ClockConfigMode.Off);
			Si5332InputSource Source = Outputs[0].Input_Source;

			// When every output has Mode Off, the control shows a fixed caption and is disabled,
			// and Input_Needed keeps its earlier value because of the early return.
			if (Any_Enabled == false) {
				this.Caption = SIA.ZZ(10501);
				this.IsEnabled = false;
				return;
			}

			Boolean Input_Needed = false;
			// On a one-input clock buffer the source is not chosen here; Populate_Clock_Buffer
			// sets the caption and the method returns early.
			if (Design.Meta.Is_One_Input_Clock_Buffer == true) {
				this.Populate_Clock_Buffer (Source);
				return;
			} else if (Source == Si5332InputSource.P) {
				this.Caption = SIA.ZZ(24613);
			} else if (Source == Si5332InputSource.N) {
				this.Caption = SIA.ZZ(8820);
			} else if (Source == Si5332InputSource.Xtal) {
				// For example, an Xtal source whose named input is Off gets the shared caption and
				// sets Input_Needed; any other mode of that input gets the source's own caption.
				if (Design.Config.Inputs.Find_By_Name(SIA.ZZ(24405)).Mode == ClockConfigMode.Off) {
					this.Caption = SIA.ZZ(23394);
					Input_Needed = true;
				} else {
					this.Caption = SIA.ZZ(26560);
				}
			} else if (Source == Si5332InputSource.Clock) {
				if (Design.Config.Inputs.Find_By_Name(SIA.ZZ(24412)).Mode == ClockConfigMode.Off) {
					this.Caption = SIA.ZZ(23394);
					Input_Needed = true;
				} else {
					this.Caption = SIA.ZZ(24639);
				}
			} else if (Source == Si5332InputSource.Si5332InputSource_PAIR) {
				// A pair source always reports Input_Needed.
				this.Caption = SIA.ZZ(23394);
				Input_Needed = true;
			}

			// A source that matches no branch leaves Caption unchanged but still clears
			// Input_Needed and enables the control.
			this.Input_Needed = Input_Needed;
			this.IsEnabled = true;
		}
		/// <summary>
		/// Always disables the control and clears Input_Needed; only the caption depends on whether
		/// the source is Xtal.
		/// </summary>
		private void Populate_Clock_Buffer (Si5332InputSource source) {
			if (source == Si5332InputSource.Xtal) {
				this.Caption = SIA.ZZ(24639);
			} else {
				this.Caption = SIA.ZZ(26573);
			}
			this.IsEnabled = false;
			Input_Needed = false;
		}

		#endregion
	}
}
