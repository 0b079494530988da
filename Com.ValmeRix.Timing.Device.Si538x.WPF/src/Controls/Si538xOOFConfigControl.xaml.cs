/*
 * Binds a per-input grid of OOF editors (precision trigger and clear spin edits, fast trigger and
 * clear combo edits, and enable check boxes) to the OOF monitor settings of the current Si538x
 * design. The Update_*_UI methods fill the editor arrays and bind each monitorable input to its
 * range. Update_Enabled_States then reads those arrays, so it needs all four threshold methods to
 * have run first. Property-change handlers keep each clear threshold at or below its trigger
 * threshold and refresh which editors are enabled.
 */
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
	/// <summary>
	/// Interaction logic for Si538xOOFConfigControl.xaml
	/// </summary>
	public partial class Si538xOOFConfigControl : UserControl
	{
		#region Private data
		/// <summary>
		/// Source of both the config being edited and the device meta data; every Update method and
		/// OOF_Config read it, so it must be set before any of them runs.
		/// </summary>
		Si538xDesign design;

		/// <summary>
		/// Indexed by input number and filled with exactly four controls, so loops up to
		/// Num_Inputs_OOF_Monitorable assume at most four monitorable inputs.
		/// </summary>
		SpinEditControl[] Precision_OOF_Trigger_SpinEdits;
		SpinEditControl[] Precision_OOF_Clear_SpinEdits;

		FormattedDoubleComboEditControl[] Fast_OOF_Trigger_ComboEdits;
		FormattedDoubleComboEditControl[] Fast_OOF_Clear_ComboEdits;

		/// <summary>
		/// Used only when the device supports the precision OOF extension; otherwise precision
		/// thresholds show whole numbers.
		/// </summary>
		int Precision_OOF_Decimal_Places = 4;
		#endregion

		#region Constructor
		public Si538xOOFConfigControl() 
		{
			InitializeComponent();
		}
		#endregion //Constructor

		#region Misc
		Si538xOOFConfig OOF_Config { get { return design.Config.Monitor.OOF; } }
		#endregion

		#region Event handlers
		/// <summary>
		/// Expects sender to be an InputConfig, as registered by Input_RegisterPropertyChanged;
		/// other senders make the cast throw.
		/// </summary>
		private void Input_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			Si538xOOFConfig.InputConfig inputConfig = (Si538xOOFConfig.InputConfig)sender;

			if (e.PropertyName == Si538xOOFConfig.InputConfig.Precision_OOF_Trigger_Threshold_Key)
			{
				UIUtils.Run_On_UI_Thread_Sync(
					delegate ()
					{
						// Clamps the clear threshold down to the new trigger; e.g. trigger lowered
						// from 10 to 6 with clear at 8 sets clear to 6, while clear at 4 is left
						// alone.
						if (inputConfig.Precision_OOF_Clear_Threashold > inputConfig.Precision_OOF_Trigger_Threshold)
						{
							inputConfig.Precision_OOF_Clear_Threashold = inputConfig.Precision_OOF_Trigger_Threshold;
						}

						// They do have different UI ranges now
						Update_Precision_OOF_Clear_Threshold_UI();
					});
			}

			// Same rule for fast OOF, run synchronously on the UI thread because the clear
			// controls are rebound afterwards.
			if (e.PropertyName == Si538xOOFConfig.InputConfig.Fast_OOF_Trigger_Threshold_Key)
			{
				UIUtils.Run_On_UI_Thread_Sync(
					delegate ()
					{
						if (inputConfig.Fast_OOF_Clear_Threashold > inputConfig.Fast_OOF_Trigger_Threshold)
						{
							inputConfig.Fast_OOF_Clear_Threashold = inputConfig.Fast_OOF_Trigger_Threshold;
						}

						// They do have different UI ranges now
						Update_Fast_OOF_Clear_Threshold_UI();
					});
			}
		}
		#endregion

		#region Event handlers
		private void OOF_Inputs_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			Update_Enabled_States();
		}
		#endregion

		#region Non event handlers
		private void Update_Precision_OOF_Trigger_Threshold_UI()
		{
			Precision_OOF_Trigger_SpinEdits = new SpinEditControl[] { Input_0_Trigger_SpinEdit, Input_1_Trigger_SpinEdit, Input_2_Trigger_SpinEdit, Input_3_Trigger_SpinEdit };

			Update_Precision_OOF_Threshold_UI(Si538xOOFConfig.Event.Trigger, Si538xOOFConfig.InputConfig.Precision_OOF_Trigger_Threshold_Key, Precision_OOF_Trigger_SpinEdits);
		}

		private void Update_Precision_OOF_Clear_Threshold_UI()
		{
			Precision_OOF_Clear_SpinEdits = new SpinEditControl[] { Input_0_Clear_SpinEdit, Input_1_Clear_SpinEdit, Input_2_Clear_SpinEdit, Input_3_Clear_SpinEdit };

			Update_Precision_OOF_Threshold_UI(Si538xOOFConfig.Event.Clear, Si538xOOFConfig.InputConfig.Precision_OOF_Clear_Threashold_Key, Precision_OOF_Clear_SpinEdits);
		}

		/// <summary>
		/// Rebinds each input's editor to the Trigger or Clear range chosen by evt, so calling it
		/// again after a trigger change picks up a clear range that may have moved.
		/// </summary>
		private void Update_Precision_OOF_Threshold_UI(Si538xOOFConfig.Event evt, string property, SpinEditControl[] spinEdits)
		{
			int NUM_INPUTS_MONITORABLE = design.Meta.Num_Inputs_OOF_Monitorable;

			for (int ix = 0; ix < NUM_INPUTS_MONITORABLE; ix++)
			{
				Si538xOOFConfig.InputConfig inputConfig = OOF_Config.Inputs[ix];
				var range = evt == Si538xOOFConfig.Event.Clear ? inputConfig.Precision_OOF_Clear_Threshold_Range : inputConfig.Precision_OOF_Trigger_Threshold_Range;

				spinEdits[ix].Bind(inputConfig, property, range);

				// Decimal places are reset on every rebind: 4 when the extension is supported,
				// else 0.
				spinEdits[ix].Decimal_Places = design.Meta.Supports_Precision_OOF_Extension ? Precision_OOF_Decimal_Places : 0;
			}
		}

		/// <summary>
		/// checkEdits must hold one check box per monitorable input, in input order.
		/// </summary>
		private void Update_Precision_OOF_Enable_UI(params SiCheckEdit[] checkEdits)
		{
			int NUM_INPUTS_MONITORABLE = design.Meta.Num_Inputs_OOF_Monitorable;

			// Do not set the enable signal for the associated input to which the 
			// reference does not support Precision OOF at all

			for (int ix = 0; ix < NUM_INPUTS_MONITORABLE; ix++)
			{
				if (Is_Reference_Mode_Supporting_OOF_At_All(ix))
				{
					checkEdits[ix].Bind(OOF_Config.Inputs[ix], Si538xOOFConfig.InputConfig.Precision_OOF_Enable_Key);
				}
				else
				{
					checkEdits[ix].Unbind();
					// The box is unbound before being cleared so that unchecking it does not write
					// false into the config.
					checkEdits[ix].IsChecked = false;
				}
			}
		}

		private void Update_Fast_OOF_Trigger_Threshold_UI()
		{
			int NUM_INPUTS_MONITORABLE = design.Meta.Num_Inputs_OOF_Monitorable;

			Fast_OOF_Trigger_ComboEdits = new FormattedDoubleComboEditControl[] { Input_0_Trip_SpinEdit, Input_1_Trip_SpinEdit, Input_2_Trip_SpinEdit, Input_3_Trip_SpinEdit };

			for (int ix = 0; ix < NUM_INPUTS_MONITORABLE; ix++)
			{
				Fast_OOF_Trigger_ComboEdits[ix].Bind(OOF_Config.Inputs[ix], Si538xOOFConfig.InputConfig.Fast_OOF_Trigger_Threshold_Key
					, OOF_Config.Inputs[ix].Fast_OOF_Trigger_Threshold_Range);
			}
		}

		private void Update_Fast_OOF_Clear_Threshold_UI()
		{
			int NUM_INPUTS_MONITORABLE = design.Meta.Num_Inputs_OOF_Monitorable;

			Fast_OOF_Clear_ComboEdits = new FormattedDoubleComboEditControl[] { Input_0_SpinEdit, Input_1_SpinEdit, Input_2_SpinEdit, Input_3_SpinEdit };

			for (int ix = 0; ix < NUM_INPUTS_MONITORABLE; ix++)
			{
				Fast_OOF_Clear_ComboEdits[ix].Bind(OOF_Config.Inputs[ix], Si538xOOFConfig.InputConfig.Fast_OOF_Clear_Threashold_Key
					, OOF_Config.Inputs[ix].Fast_OOF_Clear_Threshold_Range);
			}
		}

		private void Update_Fast_OOF_Enable_UI(params SiCheckEdit[] checkEdits)
		{
			int NUM_INPUTS_MONITORABLE = design.Meta.Num_Inputs_OOF_Monitorable;

			// Do not set the enable signal for the associated input to which the 
			// reference does not support Fast OOF at all

			for (int ix = 0; ix < NUM_INPUTS_MONITORABLE; ix++)
			{
				if (Is_Reference_Mode_Supporting_OOF_At_All(ix))
				{
					checkEdits[ix].Bind(OOF_Config.Inputs[ix], Si538xOOFConfig.InputConfig.Fast_OOF_Enable_Key);
				}
				else
				{
					checkEdits[ix].Unbind();
					checkEdits[ix].IsChecked = false;
				}
			}
		}

		private void Update_Enabled_States()
		{
			// Update enabled based on the individual inputs and their values as well as 
			// input references availability

			int NUM_INPUTS_MONITORABLE = design.Meta.Num_Inputs_OOF_Monitorable;

			bool any_enabled = false;

			for (int ix = 0; ix < NUM_INPUTS_MONITORABLE; ix++)
			{
				var prec_input_enabled = OOF_Config.Inputs[ix].Precision_OOF_Enable;
				var prec_input_spinEdit = Precision_OOF_Clear_SpinEdits[ix];
				var prec_input_prec_spinEdit = Precision_OOF_Trigger_SpinEdits[ix];
				// The threshold editors are enabled only when OOF is switched on and the input's
				// reference mode supports it.
				bool prec_input_prec_enabled = prec_input_enabled ? Is_Reference_Mode_Supporting_OOF_At_All(ix) : false;

				prec_input_spinEdit.IsEnabled = prec_input_prec_spinEdit.IsEnabled = prec_input_prec_enabled;

				// This counts the enable flag by itself, without the reference check, so the
				// shared reference editor stays enabled even if only an unsupported input has OOF
				// switched on.
				any_enabled |= prec_input_enabled;

				var fast_input_enabled = OOF_Config.Inputs[ix].Fast_OOF_Enable;
				var fast_input_spinEdit = Fast_OOF_Clear_ComboEdits[ix];
				var fast_input_trip_spinEdit = Fast_OOF_Trigger_ComboEdits[ix];

				fast_input_spinEdit.IsEnabled = fast_input_trip_spinEdit.IsEnabled = fast_input_enabled && Is_Reference_Mode_Supporting_OOF_At_All(ix);

				any_enabled |= fast_input_enabled;
			}

			// One shared editor for all inputs, enabled when any input has precision or fast OOF
			// switched on.
			Precision_OOF_Reference_SpinEdit.IsEnabled = any_enabled;
		}

		/// <summary>
		/// Returns false for an input whose mode is NA; otherwise defers to the device meta's
		/// per-input Supports_OOF.
		/// </summary>
		private bool Is_Reference_Mode_Supporting_OOF_At_All(int index)
		{
			if (design.Config.Inputs[index].Mode != ClockConfigMode.NA)
			{
				return design.Meta.Supports_OOF(index);
			}

			return false;
		}
		#endregion

        #region "Event register/unregister methods"
        private void Input_RegisterPropertyChanged(Si538xOOFConfig.InputConfig inputConfig)
        {
            // Each call adds another subscription, so registering the same InputConfig twice runs
            // Input_PropertyChanged twice per change.
            inputConfig.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.Input_PropertyChanged);
        }
        #endregion //"Event register/unregister methods"
    }
}
