/*
 * Drives the clock-output format editor. Bind stores the shared format and outputs, fills the
 * format, swing, IO voltage, common-mode and impedance combos, and subscribes to crystal and
 * output changes that rebuild the format list. User selections then pass through the
 * SelectedItemChanged handlers, which call the Update_ methods. Each Update_ method coerces the
 * format to a legal value, rebinds its combo and reruns Evaluate_Visibility. Bind_Count is raised
 * while Bind runs, so those handlers ignore the selection changes that its own rebinding fires.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
    public partial class Si538xClockOutputFormatControl : UserControl
    {
        Si538xClockOutputFormat Format;
        Si538xClockOutputConfig[] Outputs;
        /// <summary>
        /// Nonzero only while Bind is filling the combos; the selection handlers return early then,
        /// so programmatic rebinds don't reset IO_Voltage or start cascaded updates.
        /// </summary>
        int Bind_Count;
        /// <summary>
        /// Keeps Loaded from attaching the combo handlers a second time; Unloaded clears it so the
        /// next Loaded attaches them again.
        /// </summary>
        bool Handlers_Are_Hooked;
        /// <summary>
        /// Legal LVCMOS impedance values from the latest Update_Impedance; null until that first
        /// runs, which Evaluate_Visibility checks for.
        /// </summary>
        double[] iio_values;
        /// <summary> Default Constructor. </summary>
        public Si538xClockOutputFormatControl()
        {
            InitializeComponent();

            Loaded += new RoutedEventHandler( Si538xClockOutputFormatControl_Loaded );
            Unloaded += new RoutedEventHandler( Si538xClockOutputFormatControl_Unloaded );
        }
        private void Si538xClockOutputFormatControl_Loaded(object sender, RoutedEventArgs e)
        {
            if ( !Handlers_Are_Hooked )
            {
                Combo_Format.SelectedItemChanged += new EventHandler( Combo_Format_SelectedItemChanged );
                Combo_Swing_Mode.SelectedItemChanged += new EventHandler(Combo_Swing_Mode_SelectedItemChanged);
                Combo_IO_Voltage.SelectedItemChanged += new EventHandler(Combo_IO_Voltage_SelectedItemChanged);
                Handlers_Are_Hooked = true;
            }
        }

        private void Si538xClockOutputFormatControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Combo_Format.SelectedItemChanged -= new EventHandler(Combo_Format_SelectedItemChanged);
            Combo_Swing_Mode.SelectedItemChanged -= new EventHandler(Combo_Swing_Mode_SelectedItemChanged);
            Combo_IO_Voltage.SelectedItemChanged -= new EventHandler(Combo_IO_Voltage_SelectedItemChanged);
            Handlers_Are_Hooked = false;
        }

        public void Bind( Si538xDesign design, Si538xClockOutputFormat format, params Si538xClockOutputConfig[] shared_outputs )
        {
            Format = format;
            Outputs = shared_outputs;
            // Raised before any combo is rebound and lowered after, so handler calls triggered by
            // these binds are ignored.
            Bind_Count++;

                {
                    Combo_Format.Bind( Format );
                    Combo_Swing_Mode.Bind( Format, "Value" );
                    // IO voltage is coerced before swing, common mode and impedance are refreshed,
                    // the same order the IO-voltage handler follows.
                    Update_IO_Voltage();
                    Update_IO_Voltage_Swing();
                    Update_Common_Mode();
                    Update_Impedance();
                }

                Bind_Count--;

            // Crystal settings may be absent; when present, a change of crystal mode or manual Gm
            // rebinds the format combo.
            if ( design.Config.XA_XB != null )
                design.Config.XA_XB.PropertyChanged += new PropertyChangedEventHandler(XA_XB_PropertyChanged);

            Link_Support.ToolTip = Si538xUIUtils.Driver_Tooltip( design );

            UIUtils.Edit_TextBlock_Substring( Tip_LVDS_1V8, "538X", design.Part_Name, false );
            // A frequency change on the output likewise rebinds the format combo.
            format.Output.PropertyChanged += new PropertyChangedEventHandler(Output_PropertyChanged);
        }

        private void XA_XB_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ( e.PropertyName == "Crystal_Oscillator_Mode" || e.PropertyName == "Crystal_Oscillator_Manual_Gm" )
                Combo_Format.Bind( Format );
        }

        private void Output_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ( e.PropertyName == ClockFrequency.Frequency_Key )
                Combo_Format.Bind( Format );
        }

        private void Combo_Format_SelectedItemChanged(object sender, EventArgs e)
        {
            if ( Bind_Count > 0 )
                return;
            // Zeroing the voltage makes Update_IO_Voltage pick the recommended voltage for the new
            // format whenever 0 is not one of its legal values.
            Format.IO_Voltage = 0;
            Update_IO_Voltage();
        }

        private void Combo_Swing_Mode_SelectedItemChanged(object sender, EventArgs e)
        {
            if ( Bind_Count > 0 )
                return;
            Update_Common_Mode();
            Update_Impedance();
        }

        private void Combo_IO_Voltage_SelectedItemChanged(object sender, EventArgs e)
        {
            if ( Bind_Count > 0 )
                return;
            Update_Common_Mode();
            Update_Impedance();
            Update_IO_Voltage_Swing();
        }

        private void Link_Support_Click(object sender, RoutedEventArgs e)
        {
            SiApp.Engine.Launch_Support();
        }

        private void Update_IO_Voltage()
        {
            var values = Format.IO_Voltage_Values;
            // An empty list leaves the current voltage untouched; otherwise an illegal value is
            // replaced, e.g. 0 checked against {1.8, 2.5, 3.3} becomes IO_Voltage_Recommended.
            if ( values.Count() > 0 )
                if ( !values.Contains( Format.IO_Voltage ) )
                    Format.IO_Voltage = Format.IO_Voltage_Recommended;

            Combo_IO_Voltage.Bind( Format, "IO_Voltage", values, false, false );
            Evaluate_Visibility();
        }

        private void Update_IO_Voltage_Swing()
        {
            Combo_Voltage_Swing.Bind( Format, "Voltage_Swing", Format.Voltage_Swing_Values, false, false );
            Evaluate_Visibility();
        }

        private void Update_Common_Mode()
        {
            // The common-mode combo holds just the one computed voltage, preselected, and
            // Evaluate_Visibility keeps it disabled, so it only displays the value.
            Combo_Voltage_Common_Mode.Init( new double[] { Format.Voltage_Common_Mode_For_Custom_Differential.Voltage }, 
                                           autosort: false, editable: false, selected_item: Format.Voltage_Common_Mode_For_Custom_Differential.Voltage );
            Evaluate_Visibility();
        }

        private void Update_Impedance()
        {
            iio_values = Format.Legal_LVCMOS_Impedance_Values.ToArray();
            // An illegal impedance falls back to the smallest legal one, e.g. 7 checked against
            // {2, 4, 6} becomes 2; an empty list leaves the value as is.
            if ( iio_values.Any() && !iio_values.Contains( Format.LVCMOS_Impedance ) )
                Format.LVCMOS_Impedance = iio_values.Min();

            Combo_Impedance.Bind( Format, "LVCMOS_Impedance", iio_values, false, false );
            Evaluate_Visibility();
        }

        private void Evaluate_Visibility()
        {
            // Differential Related
            UIUtils.Set_Visible( Format.Mode == OutputModeID.Differential,  Grid_Swing_Mode, Grid_Common_Mode, Tip_Freq_Ignored );
            // This call overrides the previous one for Grid_Common_Mode and Tip_Freq_Ignored, so
            // they show only in Differential mode when the swing mode is neither MANUAL_LVEL nor
            // CNT_CM.
            UIUtils.Set_Visible( Format.Mode == OutputModeID.Differential && Format.Voltage_Swing_Mode != Si538xVoltageSwingMode.MANUAL_LVEL &&
                    Format.Voltage_Swing_Mode != Si538xVoltageSwingMode.CNT_CM, Grid_Common_Mode, Tip_Freq_Ignored );

            // CMOS Related
            UIUtils.Set_Visible( Format.Mode == OutputModeID.CMOS || Format.Mode == OutputModeID.CMOS2, 
                                Grid_IO_Voltage );
            // The impedance label appears only when there is a choice to make, that is more than
            // one legal impedance value.
            UIUtils.Set_Visible( ( Format.Mode == OutputModeID.CMOS || Format.Mode == OutputModeID.CMOS2 ) && ( iio_values != null && iio_values.Length > 1 ), 
                                Label_IO_Impedance );

            // LEVEL_TRANSLATOR Related
            UIUtils.Set_Visible( Format.Mode == OutputModeID.LEVEL_TRANSLATOR && Format.IO_Voltage.ToString() == "3.3", 
                                Tip_LVDS_3p3V_JITT );

            // LVDS Related
            UIUtils.Set_Visible( Format.Mode == OutputModeID.LVDS, 
                                Tip_LVDS_1V8 );

            UIUtils.Set_Visible( Format.Mode == OutputModeID.Differential, Tip_Synthesized_CMOS );

            Combo_Voltage_Swing.IsEnabled = Format.Voltage_Swing_Mode != Si538xVoltageSwingMode.CNT_CM;
            Combo_IO_Voltage.IsEnabled = Format.Mode != OutputModeID.Off;
            Combo_Voltage_Common_Mode.IsEnabled = false;
            // Impedance is editable only once an IO voltage above zero is set.
            Combo_Impedance.IsEnabled = Format.IO_Voltage > 0;
            // The format cannot be changed while any shared output is assigned to ZDB.
            Combo_Format.IsEnabled = Outputs.Count( output => output.Is_Assigned_To_ZDB ) == 0;
        }
    }
}
