/*
 * Provides a window for working out a common multiple of two clock frequencies and running a PPM
 * delta search. The constructor binds seven ClockFrequency objects to their text-entry controls
 * and registers each one with a shared expression evaluator under a control name. Click handlers
 * read those objects: one derives the two main inputs from the desired and max values, and another
 * runs Do_Calc. Do_Calc fills two rows of result boxes through Populate_Answer, and Do_Update
 * enables or disables the range inputs to match the No Range check box.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Microsoft.Win32;
using Globals = A.YPK;
using AutoStartStopwatch = Com.ValmeRix.Timing.Misc.AutoStopwatch;

namespace Com.ValmeRix.Timing.Device.WPF.Windows
{
    /// <summary>
    /// Interaction logic for LeastCommonMultipleToolWindow.xaml
    /// </summary>
    public partial class LeastCommonMultipleToolWindow : Window
    {
        #region Constructor and Destructor

        public LeastCommonMultipleToolWindow()
        {
            InitializeComponent();

            // Field initializers have already run here, so every ClockFrequency and the evaluator
            // exist before they are bound and registered; each call passes a distinct name.
            Init_Frequency_UserControl(_freq1, FrequencyTextEntryControl_Frequency_1, "Frequency_1");
            Init_Frequency_UserControl(_freq2, FrequencyTextEntryControl_Frequency_2, "Frequency_2");
            Init_Frequency_UserControl(_desiredFreq1, FrequencyTextEntryControl_Desired_Frequency_1, "Desired_Frequency_1");
            Init_Frequency_UserControl(_desiredFreq2, FrequencyTextEntryControl_Desired_Frequency_2, "Desired_Frequency_2");
            Init_Frequency_UserControl(_maxFreq1, FrequencyTextEntryControl_Max_Frequency_1, "Max_Frequency_1");
            Init_Frequency_UserControl(_maxFreq2, FrequencyTextEntryControl_Max_Frequency_2, "Max_Frequency_2");
            Init_Frequency_UserControl(_rangeFreq, FrequencyTextEntryControl_Range_Freq, "Range_Freq");

            // This value is cast to ulong and passed as the last argument of both PPM_Delta_Search
            // calls in Do_Calc.
            SpinEditControl_Range_Freq.Value = 5;

            _freq1.Frequency_User = CalcCommon.FREQ_DEFAULT;
            _freq2.Frequency_User = CalcCommon.FREQ_DEFAULT;
            _maxFreq2.Frequency_User = CalcCommon.FREQ_DEFAULT;
            _rangeFreq.Frequency_User = CalcCommon.FREQ_DEFAULT;

            // Stays hidden until the first Do_Calc writes the timing text and shows it.
            Run_Answer.Visibility = Visibility.Hidden;

        } //End of constructor 

        private void Init_Frequency_UserControl(ClockFrequency clockFrequency,
            FrequencyTextEntryControl control, string controlName)
        {
            clockFrequency.Frequency_User = CalcCommon.FREQ_DEFAULT;
            control.Bind(clockFrequency);
            __clockFreqToControlName.Add(controlName, clockFrequency);
        }

        #endregion //End of Constructor and Destructor

        #region Private Members

        /// <summary>
        /// Is built to reject zero frequencies and to accept divider expressions;
        /// Init_Frequency_UserControl adds each bound input to it by name.
        /// </summary>
        private FrequencyInputsExpressionEvaluator __clockFreqToControlName = new FrequencyInputsExpressionEvaluator(requireNonZeroFreq: true, allowDividerExpr: true);

        private ClockFrequency _freq1 = new ClockFrequency();
        private ClockFrequency _freq2 = new ClockFrequency();
        private ClockFrequency _desiredFreq1 = new ClockFrequency();
        private ClockFrequency _desiredFreq2 = new ClockFrequency();
        private ClockFrequency _maxFreq1 = new ClockFrequency();
        private ClockFrequency _maxFreq2 = new ClockFrequency();
        private ClockFrequency _rangeFreq = new ClockFrequency();

        #endregion //End of Private Members

        #region Event Handlers

        private void Button_Set_Via_Desired_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Sets Frequency 1 to desired1 / desired2 (100 / 4 gives 25) and Frequency 2 to
                // desired1 / max1. If the second line throws, the first assignment is kept.
                _freq1.Frequency_User = (_desiredFreq1.Frequency / _desiredFreq2.Frequency).ToString();
                _freq2.Frequency_User = (_desiredFreq1.Frequency / _maxFreq1.Frequency).ToString();
            }
            catch (Exception ex)
            {
                MessageWindow.Do_Show_Ex_Messages_Dialog("", ex);
            }
        }

        private void Button_Calc_Click(object sender, RoutedEventArgs e)
        {
            Do_Calc();
        }

        private void Check_No_Range_Checked(object sender, RoutedEventArgs e)
        {
            Do_Update();
        }

        private void Check_No_Range_Unchecked(object sender, RoutedEventArgs e)
        {
            Do_Update();
        }

        private void Button_Open_Log_Folder_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any failure to open the folder is reported in a dialog instead of being thrown.
                Process.Start(Globals.Top_Folder);
            }
            catch (Exception ex)
            {
                MessageWindow.Do_Show_Ex_Messages_Dialog("", ex);
            }
        }

        #endregion //End of Event Handlers

        #region Private Methods

        private void Do_Calc()
        {
            // Set before both calculations so that they run with the same setting; an
            // indeterminate check box counts as off.
            CalcContext.Verbose = CheckEdit_Verbose.IsChecked.GetValueOrDefault(false);

            //First compute the Binary Tree LCM
            RationalFraction binTreeLcm = null;

            try
            {
                // If this throws, binTreeLcm stays null, so Populate_Answer clears the first
                // result row to empty text.
                binTreeLcm = CalcContext.LCM(_freq1.Frequency, _freq2.Frequency);
            }
            catch (Exception ex)
            {
                MessageWindow.Do_Show_Ex_Stack_Traces_Dialog("", ex);
            }

            Populate_Answer(binTreeLcm, TextBox_Answer_Hex, TextBox_Answer_Freq,
                TextBox_Answer_Dec, TextBox_Answer_Ratio, TextBox_Answer_Mult, "");

            CalcResult calcResult = null;
            // The elapsed time is read only after the try/catch below, so it also includes any
            // time spent in the error dialog.
            AutoStartStopwatch stopWatchTargetedSearch = new AutoStartStopwatch(true);
                        
            string labelPrefix = "";

            try
            {
                // With No Range checked, null replaces the max and range frequencies; Do_Update
                // disables those same two inputs in that state.
                if(CheckEdit_No_Range.IsChecked.GetValueOrDefault(false))
                {
                    calcResult = CalcContext.PPM_Delta_Search(_freq1.Frequency, _freq2.Frequency, null, null,
                        (ulong)SpinEditControl_Range_Freq.Value);
                }
                else
                {
                    calcResult = CalcContext.PPM_Delta_Search(_freq1.Frequency, _freq2.Frequency, _maxFreq2.Frequency, _rangeFreq.Frequency,
                        (ulong)SpinEditControl_Range_Freq.Value);
                }

                // Set only once the search returns. After an exception it is reset to empty, but a
                // null result with no exception fills every min box with this label.
                labelPrefix = "PPM Delta";
            }
            catch (Exception ex)
            {
                MessageWindow.Do_Show_Ex_Stack_Traces_Dialog("", ex);
                labelPrefix = "";
            }

            TimeSpan tsTargetedSearch = stopWatchTargetedSearch.Elapsed;

            Run_Answer.Text = @"Targeted search: " + tsTargetedSearch.TotalMilliseconds.ToString("F3") + " milliseconds";

            Run_Answer.Visibility = Visibility.Visible;

            // Guards against a failed search, where calcResult is still null.
            Populate_Answer(calcResult == null ? null : calcResult.SmallestMult, TextBox_Answer_Min_Hex, TextBox_Answer_Min_Freq,
                TextBox_Answer_Min_Dec, TextBox_Answer_Min_Ratio, TextBox_Answer_Min_Mult, labelPrefix);
        }

        private void Populate_Answer(RationalFraction ans,
            TextBox tbHex, TextBox tbFreq, TextBox tbDecimal, TextBox tbRatio, TextBox tbMult,
            string labelPrefix)
        {
            // When there is no answer, all five boxes show only the label prefix, which may be
            // empty.
            if(ans == null)
            {
                tbHex.Text = tbFreq.Text = tbDecimal.Text = tbRatio.Text = tbMult.Text = labelPrefix;
                return;
            }

            tbHex.Text = ans.ToFreqString(RationalFraction.FormatMode.HexDouble);
            // The ratio and mult boxes show the two inputs in hex, not values taken from ans.
            tbRatio.Text = _freq1.Frequency.ToFreqString(RationalFraction.FormatMode.HexDouble);
            tbMult.Text = _freq2.Frequency.ToFreqString(RationalFraction.FormatMode.HexDouble);

            // Shows ans divided by each input frequency: with ans 60, Frequency 1 of 12 and
            // Frequency 2 of 20, the boxes read "5.00000" and "3.00000".
            tbFreq.Text = ((double)(ans / _freq1.Frequency)).ToString("F5");
            tbDecimal.Text = ((double)(ans / _freq2.Frequency)).ToString("F5");
        }

        private void Do_Update()
        {
            // Both inputs are enabled only while No Range is unchecked, and an indeterminate state
            // counts as unchecked. This is called only from the check handlers.
            FrequencyTextEntryControl_Range_Freq.IsEnabled = FrequencyTextEntryControl_Max_Frequency_2.IsEnabled =
                CheckEdit_No_Range.IsChecked.GetValueOrDefault(false) == false;
        }

        #endregion //End of Private Methods
    }
}
