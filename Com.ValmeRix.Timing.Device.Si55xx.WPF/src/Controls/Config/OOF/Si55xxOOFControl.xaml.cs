/*
 * Shows and edits the OOF monitoring settings of a Si55xx design. The first Bind call builds a
 * grid with one InputRow per configured input and subscribes to the design's Misc settings. Every
 * Bind call then rebinds the reference combo and the global enable checkbox, and sets whether the
 * reference combo is visible. Each InputRow listens to its input and that input's OOF settings. It
 * recomputes its label, threshold limits and enabled states on any change, so the row follows
 * edits made elsewhere.
 */
using System.Linq;
using TimingAPI = Com.ValmeRix.Timing.WPF.TimingAPI;
using TimingAPILockedFeature = Com.ValmeRix.Timing.WPF.TimingAPI.LockedFeature;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.Data;
using System.Windows;
using System.ComponentModel;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.OOF
{
	//***********************************************************************************************************
	// Si55xxOOFControl
	//***********************************************************************************************************
	public partial class Si55xxOOFControl : UserControl, ISi55xxDesignBind
	{
		#region Fields

		/// <summary>
		/// Stays null until the first Bind, and its null check is what limits grid building to one
		/// time. Later Bind calls keep this first design for the grid rows, the Misc subscription
		/// and the reference combo.
		/// </summary>
		private Si55xxDesign Design;

		#endregion

		#region Constructors

		public Si55xxOOFControl()
		{
			InitializeComponent();

			// Runs Update_Enable again whenever a locked feature's enabled state changes, so the
			// reference combo appears or hides without another Bind.
			UIUtils.Run_On_TimingAPI_LockedFeatureEnableChanged(this, API =>
			{
				Update_Enable();
			});
		}

		#endregion

		#region Public Methods

		public void Bind(Si55xxDesign design)
		{
			// On later calls the grid and the Misc event handler are not created again, which
			// avoids duplicate rows and duplicate subscriptions.
			if (Design == null)
			{
				Design = design;

				Design.Config.Misc.PropertyChanged += Misc_PropertyChanged;

				// Create grid
				Grid.Init<InputRow>(GridFullyDynamicControl.GridMode.Manual);

				var H = Grid.Helper;

				// Empty strings give columns with no header text.
				H.Add_Sized_Cols("Input:", "Enable", "", "Auto-Set", "", "", "", "Set Threshold:", "", "Auto-Clear", "", "Min Frequency:", "Ignore Period:", "Timeout:", "");

				foreach (var I in Design.Config.Inputs)
				{
					var R = new InputRow(I);

					// Cells are added in this order for each row, ahead of the row itself.
					H.Add_Cells(R.Name_TextBlock, R.Enable_Checkbox, R.Clear_Threshold_TextEntryControl, R.Set_Threshold_TextEntryControl, R.Auto_Clear_Checkbox);

					H.Add_Row(R);
				}
			}

			// Reference
			Update_Reference();

			// Global Enable
			Global_Enable_Checkbox.Bind(design.Config.Misc, nameof(design.Config.Misc.OOF_Monitoring_Enable));

			// Runs after the bindings so visibility reflects the design just bound.
			Update_Enable();
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Only a change to OOF_Monitoring_Enable rebinds the reference combo; other Misc changes
		/// are ignored here.
		/// </summary>
		private void Misc_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(Design.Config.Misc.OOF_Monitoring_Enable))
			{
				Update_Reference();
			}
		}

		#endregion

		#region Private Methods

		private void Update_Reference()
		{
			OOF_Reference_ComboEdit.Bind(Design);
		}

		private void Update_Enable()
		{
			// The combo is shown when the design allows any OOF reference or the OOF_Reference
			// locked feature is enabled. With both false, its panel is hidden.
			var Show_Reference_Combo = Design.Config.Misc.Allow_Any_OOF_Reference || TimingAPI.Is_Locked_Feature_Enabled(TimingAPILockedFeature.OOF_Reference);

			OOF_Reference_ComboEdit_StackPanel.SetVisible(Show_Reference_Combo);
		}

		#endregion
	}

	//***********************************************************************************************************
	// InputRow
	//***********************************************************************************************************
	class InputRow : GridFullyDynamicControl.RowInfo
	{
		#region Fields

		public Si55xxInputConfig Input;

		public TextBlock Name_TextBlock;
		public SiCheckEdit Enable_Checkbox;
		public PercentTextEntryControl Clear_Threshold_TextEntryControl;
		public PercentTextEntryControl Set_Threshold_TextEntryControl;
		public SiCheckEdit Auto_Clear_Checkbox;

		#endregion

		#region Constructors

		public InputRow(Si55xxInputConfig input)
		{
			Input = input;

			Name_TextBlock = new TextBlock();
			Name_TextBlock.VerticalAlignment = VerticalAlignment.Center;

			Enable_Checkbox = new SiCheckEdit();
			Enable_Checkbox.Content = "";
			// Keeps the box from showing a checked state while the row is disabled, for example on
			// an input without OOF support.
			Enable_Checkbox.Show_Unchecked_When_Disabled = true;

			Enable_Checkbox.Bind(input.OOF, nameof(input.OOF.Enable));

			Clear_Threshold_TextEntryControl = new PercentTextEntryControl();
			Clear_Threshold_TextEntryControl.Bind(input.OOF, nameof(input.OOF.Clear_Threshold));

			Set_Threshold_TextEntryControl = new PercentTextEntryControl();
			Set_Threshold_TextEntryControl.Bind(input.OOF, nameof(input.OOF.Set_Threshold));

			Auto_Clear_Checkbox = new SiCheckEdit();
			Auto_Clear_Checkbox.Content = "Enable";
			Auto_Clear_Checkbox.Bind(input.OOF, nameof(input.OOF.Auto_Clear));

			// Runs before the event subscriptions so the row starts with the right label, limits
			// and enabled states.
			Update_Name();

			input.PropertyChanged += Input_PropertyChanged;
			input.OOF.PropertyChanged += OOF_PropertyChanged;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Refreshes the label, the allowed threshold ranges and the enabled state of every control
		/// in the row. For example, with OOF supported, Enable on and Auto_Set off, all controls
		/// are enabled. Turning Auto_Set on disables both threshold entries but leaves Auto-Clear
		/// enabled. Turning Enable off disables Auto-Clear and both thresholds.
		/// </summary>
		private void Update_Name()
		{
			Name_TextBlock.Text = Input.Label(Si55xxInputConfig.LabelComponent.All);

			Clear_Threshold_TextEntryControl.Min_Value = Input.OOF.Clear_Threshold_Range.Min.To_Rational();
			Clear_Threshold_TextEntryControl.Max_Value = Input.OOF.Clear_Threshold_Range.Max.To_Rational();

			Set_Threshold_TextEntryControl.Min_Value = Input.OOF.Set_Threshold_Range.Min.To_Rational();
			Set_Threshold_TextEntryControl.Max_Value = Input.OOF.Set_Threshold_Range.Max.To_Rational();

			var Supports_OOF = Input.Supports_OOF;

			// First sets every control to the support flag. The lines below then narrow this when
			// OOF is supported, so this order must stay.
			this.Controls().ForEach(C => C.IsEnabled = Supports_OOF);

			if (Supports_OOF)
			{
				Auto_Clear_Checkbox.IsEnabled = Input.OOF.Enable;
				Clear_Threshold_TextEntryControl.IsEnabled = Set_Threshold_TextEntryControl.IsEnabled = Input.OOF.Enable && !Input.OOF.Auto_Set;
			}
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Any input property change triggers a full refresh, since the label and limits can depend
		/// on several properties.
		/// </summary>
		private void Input_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			Update_Name();
		}

		/// <summary>
		/// Enable and Auto_Set drive the enabled states, so any OOF change refreshes the row.
		/// </summary>
		private void OOF_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			Update_Name();
		}

		#endregion
	}

}
