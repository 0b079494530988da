/*
 * Hosts a clock output's supply settings, plus a phase-offset editor and its popup. The supply
 * panel and the phase edit control each bind child controls to one output. The panel and the popup
 * also subscribe to that output's property changes and recompute their state on every change. The
 * panel forces slew rate to 0 and disables it for disabled or SAWB-sourced outputs and for Si5356
 * designs. The popup's caption shows the initial offset and the step size, or Not Supported.
 */
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Windows.Controls;

namespace A
{
	internal partial class SupplyOutputPanel : UserControl, IBindClock<Si533xDesign>
	{
		private Si533xClockOutputConfig output;

		// Constructor

		public SupplyOutputPanel()
		{
			InitializeComponent();
		}

		// IBindClock<Si533xDesign>

		public void Bind(Si533xDesign design, string clock_name)
		{
			// A missing clock name is an error here, unlike PhaseOffsetEditControl.Bind, which returns silently.
			var output = design.Config.Outputs[clock_name] ?? throw new InvalidOperationException(clock_name + " was not found");
			SetOutput(output);
		}

		object IBindClock<Si533xDesign>.Tag { get => this.Tag; set => this.Tag = value; }

		// Methods

		public void SetOutput(Si533xClockOutputConfig output)
		{
			this.ClockNameControl.Bind(output);
			this.FormatControl.Bind_Output(output, false);
			this.InputPermissionControl.SetOutput(output);
			this.SlewRateControl.Bind(output, nameof(Si533xClockOutputConfig.Slew_Rate));

			// The field is set after the child bindings but before subscribing, because the
			// handler and UpdateUI both read this.output.
			this.output = output;
			this.output.Add_PropertyChanged_Weak_Handler(this.Output_PropertyChanged);
			this.UpdateUI();
		}

		private void Output_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			this.UpdateUI();
		}

		private void UpdateUI()
		{
			// Writing 0 to the slew rate control happens on every refresh while any of these
			// conditions holds, so each output change resets the value again. Only the enabled
			// state is restored when the conditions clear.
			if (this.output.Mode == Com.ValmeRix.Timing.Device.Data.ClockConfigMode.Disabled || this.output.Source == Si533xClockOutputSource.SAWB || this.output.Design.Part_ID == Com.ValmeRix.Timing.Device.Misc.PartID.Si5356)
			{
				this.SlewRateControl.Value = 0;
				this.SlewRateControl.IsEnabled = false;
				return;
			}
			this.SlewRateControl.IsEnabled = true;
		}
	}

	internal partial class PhaseOffsetEditControl : UserControl, IBindClock<Si533xDesign>
	{
		private Si533xClockOutputConfig output;

		// Constructor

		public PhaseOffsetEditControl()
		{
			this.InitializeComponent();
		}

		// Methods

		public void SetOutput(Si533xClockOutputConfig output)
		{
			this.output = output;
			this.InitialPhaseControl.Bind(this.output, nameof(this.output.Initial_Phase_Offset));
			this.OffsetStepSizeControl.Bind(this.output, nameof(this.output.Phase_Offset_Step_Size));

			// Si5356 designs get the step size editor disabled, while the initial phase editor
			// stays enabled.
			if (this.output.Design.Part_ID == Com.ValmeRix.Timing.Device.Misc.PartID.Si5356)
			{
				this.OffsetStepSizeControl.IsEnabled = false;
			}
		}

		public void Bind(Si533xDesign design, string clock_name)
		{
			var output = design.Config.Outputs[clock_name];
			if (output == null)
				return;
			this.SetOutput(output);
		}

		object IBindClock<Si533xDesign>.Tag { get => this.Tag; set => this.Tag = value; }
	}

	[System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1001:Types that own disposable fields should be disposable", Justification = "<Pending>")]
	internal class PhaseOffsetPopup : Com.ValmeRix.Timing.WPF.Controls.PopupEditControlWithManager<PhaseOffsetEditControl>
	{
		private Si533xClockOutputConfig output;

		// Constructor

		public PhaseOffsetPopup()
		{
			this.Manager.BeforePopup += this.Manager_BeforePopup;
		}

		// Methods

		public void SetOutput(Si533xClockOutputConfig output)
		{
			this.output = output;
			this.output.Add_PropertyChanged_Weak_Handler(Output_PropertyChanged);
			this.UpdateUI();
		}

		private void Manager_BeforePopup(object sender, EventArgs e)
		{
			// The edit control is bound only when the popup is about to open, using whatever
			// output SetOutput stored last.
			this.Manager.Control.SetOutput(this.output);
		}

		private void Output_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			this.UpdateUI();
		}

		private void UpdateUI()
		{
			// Disabled or SAWB-sourced outputs get the Not Supported caption and a disabled popup.
			// Unlike the spread-spectrum popup, there is no frequency check here.
			if (this.output.Mode == Com.ValmeRix.Timing.Device.Data.ClockConfigMode.Disabled || this.output.Source == Si533xClockOutputSource.SAWB)
			{
				this.Caption = "Not Supported";
				this.IsEnabled = false;
				return;
			}
			this.IsEnabled = true;
			// Only the step size carries the ps unit in the caption. For example, offsets printing
			// as 0 and 10 give "0, 10 ps".
			this.Caption = $"{this.output.Initial_Phase_Offset}, {this.output.Phase_Offset_Step_Size} ps";
		}
	}
}
