/*
 * Shows and edits the skew of one clock output. Bind_To_Output stores the output, watches it
 * through a weak handler and calls Bind_Output_Mode_Skew, which runs again whenever Skew_Ps or the
 * mode changes. In Normal mode on a design that is not master, the entry is unbound and both
 * fields show their null text. Otherwise the entry is bound to Skew_Ps and the label shows the
 * scaled step count.
 */
namespace Com.ValmeRix.Timing.Device.Si5332.WPF
{
	using Com.ValmeRix.Timing.Device.Si5332.Data;
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Controls;
	using Com.ValmeRix.Timing.WPF.Controls;

	internal partial class Output_Skew_Control: UserControl
	{
		private Si5332ClockOutputConfig output;

        public Output_Skew_Control()
        {
            InitializeComponent();
            // Null values show as --- in both the label and the entry.
            Output_Skew_Display_Label.Null_Text = "---";
			Output_Skew_Entry_Control.Null_Text = "---";
        }

        public void Bind_To_Output( Si5332ClockOutputConfig output )
        {
            this.output = output;
			output.Add_PropertyChanged_Weak_Handler( Output_Clock_PropertyChanged );
			Output_Skew_Entry_Control.Bind( this.output , nameof( Si5332ClockOutputConfig.Skew_Ps ) );
			Bind_Output_Mode_Skew( );
        }

		private void Output_Clock_PropertyChanged( object sender , PropertyChangedEventArgs args )
		{
			if( args.PropertyName == nameof( Si5332ClockOutputConfig.Skew_Ps ) || args.PropertyName == Com.ValmeRix.Timing.Device.Data.ClockConfig.Mode_Key )
			{
				Bind_Output_Mode_Skew( );
			}
        }

        private void Bind_Output_Mode_Skew( )
        {
            if( output.Mode == Com.ValmeRix.Timing.Device.Data.ClockConfigMode.Normal && !output.Design.Is_Master )
            {
                Output_Skew_Display_Label.Value_Double = null;
				Output_Skew_Entry_Control.Unbind( );
				Output_Skew_Entry_Control.Value = null;
                Output_Skew_Entry_Control.Input_Needed = false;
                return;
            }
			Output_Skew_Entry_Control.Bind( output , nameof( Si5332ClockOutputConfig.Skew_Ps ) );
			// The value is Skew_Steps times 35, divided by 1e12. For example, 4 steps gives 140 /
			// 1e12, which is 1.4e-10.
			Output_Skew_Display_Label.Value_Double = output.Skew_Steps * 35 / 1000000000000D/*1e12*/;
		}
	}
}
