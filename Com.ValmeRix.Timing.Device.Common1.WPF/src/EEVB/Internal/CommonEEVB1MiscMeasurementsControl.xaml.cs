/*
 * A WPF panel that takes single readings from a bound evaluation board on button clicks: external
 * voltage, external current, temperature, and DC test bus voltage and current. Each click handler
 * awaits Set_Numeric with the display control and a function that performs the board read. Bind
 * must run before any button is used, since every read goes through EVB. Bind also hides grid rows
 * according to the board revision.
 */
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB.Internal
{
    /// <summary>
    /// EEVB1 miscellaneous measurements control
    /// </summary>
    public partial class CommonEEVB1MiscMeasurementsControl : CommonEEVB1UserControl
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public CommonEEVB1MiscMeasurementsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Binds EVB to GUI
        /// </summary>
        /// <param name="board">Instance of EVB</param>
        public override void Bind(Com.ValmeRix.Timing.Device.IO.IEVB board)
        {
            // Runs first so that EVB is set before Board_Revision is read below.
            base.Bind(board);

            // Revision 3 and later relabel the DC bus row and hide row 3; older boards hide rows 1
            // and 2 instead (for example, revision 2 loses rows 1 and 2).
            if (EVB.Board_Revision >= 3)
            {
                DCBLabel.Content = "DC Test Bus";
                UIUtils.Set_Grid_Row_Visibility(MainGrid, 3, false /*Disable*/);
            }
            else
            {
                UIUtils.Set_Grid_Row_Visibility(MainGrid, 1, false /*Disable*/);
                UIUtils.Set_Grid_Row_Visibility(MainGrid, 2, false /*Disable*/);
            }
        }

        private double Read_External_Voltage()
        {
            return this.EVB.Measure_External_Voltage();
        }

        private async void Button_Read_Ext_Voltage_Click(object sender, RoutedEventArgs e)
        {
            await this.Set_Numeric(this.Ext_Voltage_Value, this.Read_External_Voltage);
        }

        private async void Button_Read_Ext_Current_Click(object sender, RoutedEventArgs e)
        {
            // Both checkbox states are read at click time and captured by the lambda.
            bool option1 = this.Ext_Current_Option_1.GetChecked();
            bool option2 = this.Ext_Current_Option_2.GetChecked();
            // The flag passed is true if either option is checked; for example, only option 2
            // checked gives true.
            await this.Set_Numeric(this.Ext_Current_Value, () => this.EVB.Measure_External_Current(option1 | option2));
        }

        private double Read_Temperature()
        {
            return this.EVB.Read_Temperature();
        }

        private async void Button_Read_Ext_Temp_Click(object sender, RoutedEventArgs e)
        {
            await this.Set_Numeric(this.Temperature_Value, this.Read_Temperature);
        }

        private double Read_DCB_Voltage() {
            // Voltage and current both use Measure_DC_TestBus and differ only in the MeasureMode
            // argument.
            return this.EVB.Measure_DC_TestBus(CommonEEVB1.MeasureMode.Voltage);
        }

        private async void Button_Read_DCB_Current_Click(object sender, RoutedEventArgs e)
        {
            await this.Set_Numeric(this.DCB_Current_Value, this.Read_DCB_Current);
        }

        private double Read_DCB_Current()
        {
            return this.EVB.Measure_DC_TestBus(CommonEEVB1.MeasureMode.Current);
        }

        private async void Button_Read_DCB_Voltage_Click(object sender, RoutedEventArgs e)
        {
            await this.Set_Numeric(this.DCB_Voltage_Value, this.Read_DCB_Voltage);
        }
    }
}
