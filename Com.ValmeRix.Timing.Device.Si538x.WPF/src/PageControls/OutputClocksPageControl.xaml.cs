/*
 * Wizard page for choosing output clocks. Show binds the outputs control to the design and to the
 * device API cast to Si538xAPI, binds the crosstalk, phase-noise and FOTF buttons, then subscribes
 * to Config changes so that Next tracks whether the output frequencies are valid. Leaving_Page
 * removes that subscription and unbinds the crosstalk button, so each Show must be paired with a
 * Leaving_Page, or handlers would stack on Config. Before moving on, parts with more than one PLL
 * are checked for PLLs still needing an output assignment, and the page is held while any remain.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Part1WPF;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.Controls.CB;
using Com.ValmeRix.Timing.Device.WPF.PageControls;
using Com.ValmeRix.Timing.Engine.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Wizard;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.PageControls
{
	/// <summary>
	/// Interaction logic for OutputClocksPageControl.xaml
	/// </summary>
	public partial class OutputClocksPageControl : Si538xWizardPageControl
	{
		public OutputClocksPageControl()
		{
			this.InitializeComponent();
			this.Sizes_To_Parent();
		}

		public override void Show(WizardShowPageMode mode)
		{
			base.Show(mode);

			this.Bind_Clock_Outputs();

			// The crosstalk button is handed Bind_Clock_Outputs as a delegate, the same rebinding
			// step that Show has just run.
			this.CrosstalkButton.Bind(this.Wizard2, this.Bind_Clock_Outputs);
			this.PhaseNoiseButton.Bind(this.Design);
			this.FOTFButton.Bind(this.Design);

			// Added on every showing. Leaving_Page detaches it again.
			this.Config.PropertyChanged += this.Config_PropertyChanged;
			this.Update_Next_Button();
		}

		public override bool Ready_For_Calculation
		{
			get
			{
				// Outputs that are not valid only block calculation when at least one of them is
				// in the frequency plan. With Is_Valid false and Num_Included_In_Freq_Plan 0 the
				// result is true. With Is_Valid false and a count of 2 it is false.
				if (!this.Config.Outputs.Is_Valid)
				{
					if (this.Config.Outputs.Num_Included_In_Freq_Plan == 0)
						return true;
					else
						return false;
				}

				return true;
			}
		}

		public override bool Before_Handle_Next_Clicked()
		{
			// Single-PLL parts skip this check entirely.
			if (this.Design.Part.Num_PLLs > 1)
			{
				PelsaRel<string> pllNames = this.Design.Meta.PLL_Names_Needing_Assignment_To_Output();
				if (pllNames.Count > 0)
				{
					MessageWindow.Do_Show_Error_Html_Dialog(Strings.Pll_Assignment_Error_Prefix + pllNames.Join(Strings.Pll_Name_Separator) + Strings.Pll_Assignment_Error_Suffix, Strings.Pll_Assignment_Error_Title);
					// Returning false keeps the wizard on this page after the error dialog has
					// listed the PLL names.
					return false;
				}
			}
			return true;
		}

		private void Config_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// The update goes through Run_On_UI_Thread_Sync rather than a direct call, so the
			// button state is set through the UI-thread helper.
			UIUtils.Run_On_UI_Thread_Sync(() => this.Update_Next_Button());
		}

		protected override void Leaving_Page()
		{
			base.Leaving_Page();

			this.Config.PropertyChanged -= Config_PropertyChanged;
			this.CrosstalkButton.Unbind();
		}

		private void Bind_Clock_Outputs()
		{
			this.ClockOutputsControl.Bind(this.Design, this.Wizard2.Device.API as Si538xAPI);
		}

		private void Update_Next_Button()
		{
			// Next follows Is_Freqs_Valid, which is a separate check from the Is_Valid used by
			// Ready_For_Calculation.
			bool freqsValid = this.Config.Outputs.Is_Freqs_Valid;
			this.Wizard.Set_Button_Enable(WizardButtonID.Next, freqsValid);
		}
	}
}
