/*
 * Shows one clock output's name, format and spread-spectrum settings on a panel that a caller
 * binds by design and clock name; binding looks up the output and passes it to the format and
 * spread-spectrum child controls.
 */
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace A
{
	internal partial class OutputSpreadSpectrumPanel : UserControl, IBindClock<Si533xDesign>
	{
		private Si533xClockOutputConfig output;

		// Constructor

		public OutputSpreadSpectrumPanel()
		{
			this.InitializeComponent();
		}

		// IBindClock<Si533xDesign>

		public void Bind(Si533xDesign design, string clock_name)
		{
			// The lookup result is checked for null, so an unknown clock name throws
			// InvalidOperationException naming the clock instead of leaving the panel unbound.
			var output = design.Config.Outputs[clock_name] ?? throw new InvalidOperationException(clock_name + " was not found");
			this.SetOutput(output);
		}

		object IBindClock<Si533xDesign>.Tag { get => this.Tag; set => this.Tag = value; }

		// Methods

		public void SetOutput(Si533xClockOutputConfig output)
		{
			this.output = output;
			this.ClockLabel.Content = this.output.User_Name;
			this.FormatControl.Bind_Output(output, true);
			// Profile index 0 is always passed, so the spread-spectrum editor here follows the
			// first entry of the design's profile list.
			this.SpreadSpectrumControl.SetOutput(output, 0);
		}
	}

	[SuppressMessage("Design", "CA1001:Types that own disposable fields should be disposable", Justification = "<Pending>")]
	internal class DCA
	{
		internal DCA()
		{
		}
	}
}
