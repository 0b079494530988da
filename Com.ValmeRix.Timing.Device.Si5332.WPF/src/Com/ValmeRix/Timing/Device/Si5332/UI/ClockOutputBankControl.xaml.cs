/*
 * Shows one bank of up to three clock outputs (A, B, C) of an Si5332 design, each row with a
 * label, mode, frequency and crosstalk indicator, plus shared source and settings controls. Bind
 * looks up the output configs by name, wires one row per config found and subscribes to the
 * design's misc config. Number_Of_Outputs is computed from the package type and Output_Index, and
 * its property callback runs Update_Outputs_Visibility to pick which rows and grid layouts show. A
 * later Package_Type change recomputes the count, so the layout follows the package.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Misc;
using System.ComponentModel;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si5332.UI
{
	internal partial class ClockOutputBankControl : UserControl
	{
		/// <summary>
		/// Assigned in Bind before the misc handler is subscribed, because that handler reads it.
		/// </summary>
		private Si5332Design design;

		public ClockOutputBankControl()
		{
			InitializeComponent();
		}

		[Description("Number of outputs to display")]
		[Category("ValmeRix")]
		public int Number_Of_Outputs
		{
			get
			{
				return (int)GetValue(Number_Of_Outputs_Property);
			}
			set
			{
				SetValue(Number_Of_Outputs_Property, value);
			}
		}

		/// <summary>
		/// The default of 0 matches no branch in Update_Outputs_Visibility, so the XAML layout
		/// stays until a count of 1 to 3 is set; WPF runs the callback only when the value actually
		/// changes.
		/// </summary>
		public static DependencyProperty Number_Of_Outputs_Property = DependencyProperty.Register("Number_Of_Outputs", typeof(int), typeof(ClockOutputBankControl), new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.None, delegate(DependencyObject owner, DependencyPropertyChangedEventArgs eventArgs)
		{
			((ClockOutputBankControl)owner).On_Number_Of_Outputs_Changed(eventArgs);
		}));

		[Description("Output index, if index is '1' the labels will read OUT1A, OUT1B, ...")]
		[Category("ValmeRix")]
		public int Output_Index
		{
			get
			{
				return (int)GetValue(Output_Index_Property);
			}
			set
			{
				SetValue(Output_Index_Property, value);
			}
		}

		/// <summary>
		/// Output_Index is passed as the bank argument to Get_Num_Outputs_For_Bank, both in Bind
		/// and when the package type changes.
		/// </summary>
		public static DependencyProperty Output_Index_Property = DependencyProperty.Register("Output_Index", typeof(int), typeof(ClockOutputBankControl), new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.None, delegate(DependencyObject owner, DependencyPropertyChangedEventArgs eventArgs)
		{
			((ClockOutputBankControl)owner).On_Output_Index_Changed(eventArgs);
		}));

		protected void On_Number_Of_Outputs_Changed(DependencyPropertyChangedEventArgs args)
		{
			Update_Outputs_Visibility();
		}

		protected void On_Output_Index_Changed(DependencyPropertyChangedEventArgs args)
		{
		}

		/// <summary>
		/// An empty name list returns before anything changes, leaving design unset. Rows are
		/// filled from the found configs in order, so the number of rows bound follows how many
		/// configs were found, not Number_Of_Outputs. Rows beyond the third are not bound, but the
		/// whole array still goes to the source and settings controls.
		/// </summary>
		public void Bind(Si5332Design si5332_design, int index, params string[] output_names)
		{
			if (output_names.Length == 0)
			{
				return;
			}
			Source_Control.Visibility = Visibility.Visible;
			design = si5332_design;
			// Set before the lookup, so the row layout is updated even if the lookup then finds
			// nothing and the whole control is collapsed.
			Number_Of_Outputs = Si5332Utils.Get_Num_Outputs_For_Bank(design.Config.Misc.Package_Type, Output_Index);
			Si5332ClockOutputConfig[] array = design.Config.Outputs.Find_By_Names(output_names);
			if (!array.Any())
			{
				base.Visibility = Visibility.Collapsed;
				return;
			}
			// Subscribed only once at least one output exists, so a collapsed bank does not react
			// to package changes.
			design.Config.Misc.Add_PropertyChanged_Weak_Handler(Misc_Config_PropertyChanged);
			Mode_Output_A.Bind(array[0]);
			Frequency_Output_A.Bind(design, array[0]);
			Init_Crosstalk_Indicator(Crosstalk_Output_A, array[0]);
			Label_Output_A.Content = array[0].User_Name;
			if (array.Length >= 2)
			{
				Mode_Output_B.Bind(array[1]);
				Frequency_Output_B.Bind(design, array[1]);
				Init_Crosstalk_Indicator(Crosstalk_Output_B, array[1]);
				Label_Output_B.Content = array[1].User_Name;
			}
			if (array.Length >= 3)
			{
				Mode_Output_C.Bind(array[2]);
				Frequency_Output_C.Bind(design, array[2]);
				Init_Crosstalk_Indicator(Crosstalk_Output_C, array[2]);
				Label_Output_C.Content = array[2].User_Name;
			}
			Source_Control.Bind(design, index, array);
			Settings_Control.Bind(design, array);
		}

		/// <summary>
		/// The indicator is hidden after the feature call no matter which output it belongs to.
		/// </summary>
		private void Init_Crosstalk_Indicator(ClockOutputCrosstalkIndicatorControl indicator, Si5332ClockOutputConfig output)
		{
			Si5332Utils.Enable_Not_Released_Feature();
			indicator.Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// Only Package_Type matters here; a new package can change how many outputs this bank has,
		/// e.g. dropping from 3 to 2 hides row C through the property callback.
		/// </summary>
		private void Misc_Config_PropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			if (args.PropertyName == "Package_Type")
			{
				Number_Of_Outputs = Si5332Utils.Get_Num_Outputs_For_Bank(design.Config.Misc.Package_Type, Output_Index);
			}
		}

		/// <summary>
		/// Any count other than 1, 2 or 3 leaves the current layout untouched.
		/// </summary>
		private void Update_Outputs_Visibility()
		{
			if (Number_Of_Outputs == 3)
			{
				Set_Grids_Visibility(Visibility.Collapsed, Visibility.Collapsed, Visibility.Visible);
				Set_Output_A_Visibility(Visibility.Visible);
				Set_Output_B_Visibility(Visibility.Visible);
				Set_Output_C_Visibility(Visibility.Visible);
				Set_Output_A_Visibility(Visibility.Visible);
				Set_Output_B_Visibility(Visibility.Visible);
				Set_Output_C_Visibility(Visibility.Visible);
			}
			else if (Number_Of_Outputs == 2)
			{
				Set_Grids_Visibility(Visibility.Collapsed, Visibility.Visible, Visibility.Collapsed);
				Set_Output_A_Visibility(Visibility.Visible);
				Set_Output_B_Visibility(Visibility.Visible);
				Set_Output_C_Visibility(Visibility.Collapsed);
			}
			else if (Number_Of_Outputs == 1)
			{
				Set_Grids_Visibility(Visibility.Visible, Visibility.Collapsed, Visibility.Collapsed);
				Set_Output_A_Visibility(Visibility.Visible);
				Set_Output_B_Visibility(Visibility.Collapsed);
				Set_Output_C_Visibility(Visibility.Collapsed);
			}
		}

		/// <summary>
		/// Each argument applies to both the left and right grid built for that output count, so
		/// exactly one pair is visible for a valid count.
		/// </summary>
		private void Set_Grids_Visibility(Visibility one_output, Visibility two_outputs, Visibility three_outputs)
		{
			Left_Grid_Three_Outputs.Visibility = three_outputs;
			Left_Grid_Two_Outputs.Visibility = two_outputs;
			Left_Grid_One_Output.Visibility = one_output;
			Right_Grid_Three_Outputs.Visibility = three_outputs;
			Right_Grid_Two_Outputs.Visibility = two_outputs;
			Right_Grid_One_Output.Visibility = one_output;
		}

		/// <summary>
		/// A visible row gets a fixed 31-pixel height; a hidden row uses Auto so its collapsed
		/// children shrink it to nothing.
		/// </summary>
		private void Set_Output_A_Visibility(Visibility visibility)
		{
			Label_Output_A.Visibility = visibility;
			Mode_Output_A.Visibility = visibility;
			Frequency_Output_A.Visibility = visibility;
			Crosstalk_Output_A.Visibility = visibility;
			Row_Output_A.Height = visibility == Visibility.Visible ? new GridLength(31.0) : new GridLength(1.0, GridUnitType.Auto);
		}

		private void Set_Output_B_Visibility(Visibility visibility)
		{
			Label_Output_B.Visibility = visibility;
			Mode_Output_B.Visibility = visibility;
			Frequency_Output_B.Visibility = visibility;
			Crosstalk_Output_B.Visibility = visibility;
			Row_Output_B.Height = visibility == Visibility.Visible ? new GridLength(31.0) : new GridLength(1.0, GridUnitType.Auto);
		}

		private void Set_Output_C_Visibility(Visibility visibility)
		{
			Label_Output_C.Visibility = visibility;
			Mode_Output_C.Visibility = visibility;
			Frequency_Output_C.Visibility = visibility;
			Crosstalk_Output_C.Visibility = visibility;
			Row_Output_C.Height = visibility == Visibility.Visible ? new GridLength(31.0) : new GridLength(1.0, GridUnitType.Auto);
		}
	}
}
