/*
 * Lets the user pick the frequency-select control method for a group of outputs, using three radio
 * buttons and an IDIV entry. Bind_Output needs at least one output, and the first one drives
 * everything: the radio binder edits its method, and only it is watched for changes. When its
 * method or divider changes, the handler copies the method to the rest of the group, matches it
 * with outputs outside the group on the same divider, and then refreshes which controls are
 * enabled.
 */
namespace Com.ValmeRix.Timing.Device.Si5332.WPF
{
	using Com.ValmeRix.Timing.Device.FrequencyPlan;
	using Com.ValmeRix.Timing.Device.Si5332.Data;
	using Com.ValmeRix.Timing.Device.Si5332.IO;
	using Com.ValmeRix.Timing.WPF.Misc;
	using System;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows.Controls;

	/// <summary>Interaction logic for Output_Selection_Control.xaml</summary>
	public partial class Output_Selection_Control: UserControl
	{
		/// <summary>
		/// This is a re-entry guard. Assigning methods inside the handler raises further change
		/// events on the first output, and those return at once while the count is above zero.
		/// </summary>
		private int Use_Count;

		private Si5332ClockOutputConfig[] Outputs;

		private RadioButtonWithTextWrapBinder<Si5332FunctionControlMethod> Output_Selection_Binder = new RadioButtonWithTextWrapBinder<Si5332FunctionControlMethod>( );
		
		public Output_Selection_Control( )
		{
            InitializeComponent();
            Output_Selection_Binder.Add( RB_Divider , Si5332FunctionControlMethod.Register_Controlled );
			Output_Selection_Binder.Add( RB_Fractional_Divider , Si5332FunctionControlMethod.Input_Pin_Controlled );
			Output_Selection_Binder.Add( RB_Integer_Divider , Si5332FunctionControlMethod.Controlled_By_IDIV );
		}
		
		private Si5332Design Design => Outputs[ 0 ].Design;

        public void Bind_Output( params Si5332ClockOutputConfig[] outputs )
		{
			Outputs = outputs;
			Output_Selection_Binder.Bind( Outputs[ 0 ] , nameof( Si5332ClockOutputConfig.Frequency_Select_Control_Method ) );
			foreach( var output in outputs )
			{
				// The first pass always matches, so the weak handler is attached to the first
				// output only.
				if( output == Outputs.First( ) )
				{
					output.Add_PropertyChanged_Weak_Handler( Output_Clock_PropertyChanged );
					break;
				}
			}
            IDIV_Entry_Control.Bind_To_Output( Si5332PinControlledSelection.P0 , outputs );
			UI_Update( );
		}

		private void Output_Clock_PropertyChanged( object sender , PropertyChangedEventArgs propertyChangedEventArgs )
		{
			if( Use_Count > 0 )
			{
				return;
			}
			Use_Count++;
			if( propertyChangedEventArgs.PropertyName == nameof( Si5332ClockOutputConfig.Frequency_Select_Control_Method ) ||
				propertyChangedEventArgs.PropertyName == Si5332ClockOutputConfig.Divider_Key )
			{
				foreach( var output in Outputs.Skip( 1 ) )
				{
					output.Frequency_Select_Control_Method = Outputs[ 0 ].Frequency_Select_Control_Method;
				}
				// After a divider change, the group takes its method from an output outside the
				// group on that divider. After a method change, the method is pushed out to those
				// outputs instead.
				if( propertyChangedEventArgs.PropertyName == Si5332ClockOutputConfig.Divider_Key )
				{
					Capture_Divider_Control_Method( );
				}
				else
				{
					Capture_Output_Control_Method( Outputs[ 0 ] );
				}
                UI_Update( );
			}
			Use_Count--;
		}

		private void Capture_Divider_Control_Method( )
		{
			// The first matching output outside the group is used. With no match, the group keeps
			// its current method.
			var source = Design.Config.Outputs.Items.FirstOrDefault( output => !Outputs.Contains( output ) && output.Divider == Outputs[ 0 ].Divider );
			if( source == null )
			{
				return;
			}
			foreach( var output in Outputs )
			{
				output.Frequency_Select_Control_Method = source.Frequency_Select_Control_Method;
			}
		}

		private void Capture_Output_Control_Method( Si5332ClockOutputConfig config )
		{
			foreach( var item in Design.Config.Outputs.Items.Where( o => !Outputs.Contains( o ) && o.Divider == Outputs[ 0 ].Divider ) )
			{
				item.Frequency_Select_Control_Method = config.Frequency_Select_Control_Method;
			}
		}
		
		private void UI_Update( )
		{
			bool enable = !string.IsNullOrEmpty( Outputs[ 0 ].Divider?.Name );
			Enable_UI( enable );
			// This runs after Enable_UI, so this line alone sets the IDIV entry's final state.
			IDIV_Entry_Control.IsEnabled = Outputs[ 0 ].Frequency_Select_Control_Method == Si5332FunctionControlMethod.Controlled_By_IDIV;
		}

		private void Enable_UI( bool enable )
		{
			RB_Divider.IsEnabled = enable;
			RB_Fractional_Divider.IsEnabled = enable;
			RB_Integer_Divider.IsEnabled = enable;
			IDIV_Entry_Control.IsEnabled = enable;
        }
	}
}
