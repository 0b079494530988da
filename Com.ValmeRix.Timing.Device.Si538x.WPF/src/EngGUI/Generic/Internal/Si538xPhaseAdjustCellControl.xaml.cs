/*
 * One cell of a phase-adjust panel, tied to a single clock output of a Si538xDUT. Update_UI stores
 * the DUT and output index and titles the cell "Mi" plus the index; it must run before either
 * button is used, because the click handlers read both fields. Both buttons go through
 * Process_Button_Click, which reads the output's Mi numerator and denominator and its input-tune
 * settings. On a zero value or a failed range check it shows an error dialog; otherwise it writes
 * 1 to the trigger setting for that direction.
 */
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using AGL = A.AGL;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.Generic.Internal
{
    /// <summary>
    /// Interaction logic for Si538xPhaseAdjustCellControl.xaml
    /// </summary>
    internal partial class Si538xPhaseAdjustCellControl : UserControl
    {
        /// <summary>
        /// Defaults to true. WPF runs the change callback only when the value actually changes, so
        /// Rect_Top_Border keeps the visibility its XAML gives it until the property is set to a
        /// different value.
        /// </summary>
        public static DependencyProperty Show_Top_Border_Property = DependencyProperty.Register("Show_Top_Border", typeof(System.Boolean), typeof(Si538xPhaseAdjustCellControl), new FrameworkPropertyMetadata(true, new PropertyChangedCallback((d, e) => ((Si538xPhaseAdjustCellControl)d).On_Properties_Changed(e))));

        [global::System.ComponentModel.Description("")]
        [global::System.ComponentModel.Category("ValmeRix")]
        public System.Boolean Show_Top_Border
        { get { return (System.Boolean)GetValue(Show_Top_Border_Property); } set { SetValue(Show_Top_Border_Property, value); } }

        public Si538xPhaseAdjustCellControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Example: clockOutputIndex 3 makes the title Mi3, and later clicks read Mi3_Den, Mi3_Num,
        /// CLK_3_INPUT_TUNE_EN and CLK_3_INPUT_TUNE_STEP.
        /// </summary>
        public void Update_UI(Si538xDUT dut, int clockOutputIndex)
        {
            DUT = dut;
            Clock_Output_Index = clockOutputIndex;

            TB_Title.Text = "Mi" + clockOutputIndex.ToString();
        }

        private void Button_INC_Click(object sender, RoutedEventArgs e)
        {
            Process_Button_Click(Direction.INC); ;
        }

        private void Button_DEC_Click(object sender, RoutedEventArgs e)
        {
            Process_Button_Click(Direction.DEC);
        }

        protected void On_Properties_Changed(DependencyPropertyChangedEventArgs e)
        {
            Rect_Top_Border.SetVisible(Show_Top_Border);
        }

        // ------- Private ----------------------------------------------------------------------------

        private void Process_Button_Click(Direction direction)
        {
            try
            {
                // The checks run in a fixed order and the first failure throws, so no later
                // setting is read and nothing is written to the DUT.
                var denominatorValue = DUT.Read_Setting("Mi" + Clock_Output_Index.ToString() + "_Den");
                if(denominatorValue == 0)
                {// 0 value triggers ago-level validation failure, so protect for it
                    throw new AGL("Mi{0}_Den not valid. Must be != 0 (for clockOut {0})", Clock_Output_Index, Clock_Output_Index, direction);
                }

                var numeratorValue = DUT.Read_Setting("Mi" + Clock_Output_Index.ToString() + "_Num");
                if(numeratorValue == 0)
                {// 0 value triggers ago-level validation failure, so protect for it
                    throw new AGL("Mi{0}_Num not valid. Must be != 0 (for clockOut {0})", Clock_Output_Index, Clock_Output_Index, direction);
                }
                // Both values are known to be non-zero by this point.
                var fr = new RationalFraction(numeratorValue, denominatorValue);

                // Tuning must be enabled and a step must be set. A zero in either stops the click
                // before any range check.
                if(DUT.Read_Setting("CLK_" + Clock_Output_Index.ToString() + "_INPUT_TUNE_EN") == 0)
                {
                    throw new AGL("Input tuning is not enabled for CLK_{0} ({1})", Clock_Output_Index, direction);
                }
                if(DUT.Read_Setting("CLK_" + Clock_Output_Index.ToString() + "_INPUT_TUNE_STEP") == 0)
                {
                    throw new AGL("Input tuning step is not set for CLK_{0} ({1})", Clock_Output_Index, direction);
                }

                if(direction == Direction.DEC)
                {// decrement
                    // DEC is refused when this expression over the fraction is zero or less; INC
                    // is refused when GA of fr.SZ() is 4095 or more. Both messages include the
                    // fraction formatted by ToDividerString.
                    if(RationalFraction.GA(RationalFraction.PZ(fr.QZ(), RationalFraction.OA(10))) <= 0)
                    {
                        throw new AGL("Cannot retune CLK_{0} by 1 LSB decrement.\nValid tuning range is {1}", Clock_Output_Index, fr.ToDividerString((RationalFraction.HOL)1, 16));
                    }
                }
                else if(4095 - RationalFraction.GA(fr.SZ()) <= 0)
                {// increment
                    throw new AGL("Cannot retune CLK_{0} by 1 LSB increment.\nValid tuning range is {1}", Clock_Output_Index, fr.ToDividerString((RationalFraction.HOL)1, 16));
                }
                // Reached only when every check has passed. The name ends in the enum name, so a
                // decrement on output 3 writes 1 to CLK_3_INPUT_TUNE_TRIGGER_DEC.
                DUT.Write_Setting("CLK_" + Clock_Output_Index.ToString() + "_INPUT_TUNE_TRIGGER_" + direction.ToString(), 1);
            }
            catch(Exception ex)
            {
                // Every exception from the reads, checks or write ends here. A failure shows a
                // dialog titled "INC Error" or "DEC Error" instead of escaping the click handler.
                MessageWindow.Do_Show_Error_Dialog(ex.Message, direction.ToString() + " Error", "");
            }
        }

        // ------- Fields -----------------------------------------------------------------------------

        private Si538xDUT DUT;
        /// <summary>
        /// Both fields are set only by Update_UI; before that call, DUT is null and the index is 0.
        /// </summary>
        private int Clock_Output_Index;

        // ------- Enums ------------------------------------------------------------------------------

        private enum Direction
        {
            INC, DEC
        }
    }
}
