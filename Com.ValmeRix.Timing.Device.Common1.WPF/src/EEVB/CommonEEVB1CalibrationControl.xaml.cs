/*
 * Hosts six child calibration controls for an EEVB board and lets the user export its EEPROM
 * calibration report. Bind passes one IEVB to the base control and then to every child, so they
 * all work on the same board. Each of the two export buttons asks for a file name and passes it to
 * Save_Report with CSV or HTML format. Save_Report writes the file through the EVB the base
 * control exposes, then opens it.
 */
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using MISC = Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB
{
    /// <summary>
    /// Interaction logic for CommonEEVB1CalibrationControl.xaml
    /// </summary>
    public partial class CommonEEVB1CalibrationControl : CommonEEVB1UserControl
    {
        #region Constructor
        public CommonEEVB1CalibrationControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Chains to the parameterless constructor so InitializeComponent creates the XAML children
        /// before Bind reaches them.
        /// </summary>
        public CommonEEVB1CalibrationControl(IEVB evb)
            :
            this()
        {
            Bind(evb);
        }
        #endregion
        #region Bind 

        public override void Bind(IEVB evb)
        {
            // The base is bound first, and only then is the same evb handed to each of the six
            // child controls below.
            base.Bind(evb);
            MISC.Trace.Source_EEVB_UI.Write("CommonEEVB1CalButton_Evb.Bind");
            Evb_DigipotCalibrationControl1.Bind(evb);
            Evb_InternalVoltageCalibrationControl1.Bind(evb);
            Evb_ExternalVoltageCalibrationControl1.Bind(evb);
            Evb_ExternalCurrentCalibrationControl1.Bind(evb);
            Evb_InternalCurrentCalibrationControl1.Bind(evb);
            Evb_VoltageDividersCalibrationControl1.Bind(evb);
        }
        #endregion Bind 
        #region Button_Create_CSV_Click
        private void Button_Create_CSV_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "csv files (*.CSV)|*.CSV|All files (*.*)|*.*";
            dlg.FileName = "EEVB_1_Cal_report.csv";
            // A null dialog result counts as cancel through GetValueOrDefault(false), so nothing
            // is written unless the user confirms a file name.
            if (dlg.ShowDialog2().GetValueOrDefault(false))
                Save_Report(dlg.FileName, LineOutputFormat.CSV);
        }
        #endregion
        #region Button_Create_HTML_Click
        private void Button_Create_HTML_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "html files (*.HTML)|*.HTML|All files (*.*)|*.*";
            dlg.FileName = "EEVB_1_Cal_report.html";
            if (dlg.ShowDialog2().GetValueOrDefault(false))
                Save_Report(dlg.FileName, LineOutputFormat.HTML);
        }
        #endregion
        #region Save_Report
        private void Save_Report(string full_path, LineOutputFormat format)
        {
            try
            {
                // The report is written before it is launched, so a failed write never opens a
                // file. An exception from either call is caught and shown in a message window
                // instead of reaching the click handler.
                EVB.Save_Eeprom_Report(full_path, format);
                UIUtils.Launch_URL(full_path, false);
            }
            catch (Exception ex)
            {
                MessageWindow.Do_Show_Ex_Messages_Dialog("EEVB 1 CAL Button Evb error:", ex, "", "", "");
            }
        }
        #endregion
    }
}
