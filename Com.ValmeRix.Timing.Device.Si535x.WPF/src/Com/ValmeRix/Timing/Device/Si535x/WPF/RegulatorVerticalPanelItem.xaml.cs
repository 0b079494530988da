/*
 * Shows voltage, current and power readings for the single regulator chosen by the Regulator_ID
 * property. Setting the ID retitles the control. Init must store the API before any read.
 * Button_Read measures through that API on a worker thread, writes the three values into labels
 * and returns the measurement. On failure it shows the exception, clears the labels and returns
 * null, which the parent panel checks before it sums totals.
 */
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si535x.IO;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si535x.WPF
{
    /// <summary>
    /// Interaction logic for RegulatorVerticalPanelItem.xaml
    /// </summary>
    internal partial class RegulatorVerticalPanelItem : UserControl
    {
        #region INFRASTRUCTURE
        public RegulatorVerticalPanelItem()
        {
            this.InitializeComponent();
        }


        /// <summary>
        /// The ID is registered with a change callback, so any change, whether from XAML or code,
        /// reaches OnEvt_Changed_Value_1 and refreshes the title.
        /// </summary>
        public static readonly DependencyProperty Regulator_ID_Property =
          DependencyProperty.Register(
             "Regulator_ID",
             typeof(Si535xCEVB.RegulatorID),
             typeof(RegulatorVerticalPanelItem),
             new FrameworkPropertyMetadata(default(Si535xCEVB.RegulatorID), FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback((sender, e) =>
             {
                 ((RegulatorVerticalPanelItem)sender).OnEvt_Changed_Value_1(e);
             })));

        /// <remarks>Note that WPF haldes the change notifications for us. The user-provided settings are identified by their label.</remarks>
        [Description("Which regulator this is for."), Category("ValmeRix")]
        public Si535xCEVB.RegulatorID Regulator_ID
        {
            get
            {
                return (Si535xCEVB.RegulatorID)(this.GetValue(Regulator_ID_Property));
            }
            set
            {
                SetValue(Regulator_ID_Property, value);
            }
        }






        //-Back-refernce to the main Si5356API the GUI is based off of
        private Si535xAPI api;

        /// <summary>
        /// To be called once at the launch of the overall GUI start-up time
        /// </summary>
        public async void Init(Si535xAPI api)
        {
            this.api = api;
        }

        //callback that occurs when an even like 'Regulator_ID_Property' is changed!!! NICE!
        protected void OnEvt_Changed_Value_1(DependencyPropertyChangedEventArgs e)
        {
            Update_Title();
        }




        /// <summary>
        /// The title is the enum name with its prefix replaced, and a name without that prefix is
        /// shown unchanged.
        /// </summary>
        private void Update_Title()
        {
            //e.vg "RegulatorA" or "RegulatorB" ... etc ("C,D,E,F...)
            TextBlock_Title.Text = Regulator_ID.ToString().Replace("REGULATOR_", "Regulator");
        }

        #endregion

        #region Interface

        /// <summary>
        /// Reads back the current/power values of a given regulator
        /// </summary>
        public async System.Threading.Tasks.Task<RegulatorMeasurement> Button_Read()
        {
            try
            {
                // The measurement runs on a pool thread so the UI stays responsive, and the await
                // resumes on the calling UI thread before the labels are set. The API's CEVB is
                // cast to Si535xCEVB, so Init must have run first.
                var meas = await Task.Run(() => ((Si535xCEVB)api.CEVB).Measure_Regulator(Regulator_ID));

                NumericWithUnitsLabel_Voltage_Reg.Value_Double = meas.Voltage_Reg;
                NumericWithUnitsLabel_Current.Value_Double = meas.Current;
                NumericWithUnitsLabel_Power.Value_Double = meas.Power;
                return meas;


            }
            catch (Exception e)
            {
                Timing.WPF.Windows.MessageWindow.Do_Show_Ex_Messages_Dialog(e, "CallingMethod: Load_File(), use XLSX?", "");

                // Clearing all three labels to null keeps stale readings from standing beside a
                // failed read.
                NumericWithUnitsLabel_Voltage_Reg.Value_Double = null;
                NumericWithUnitsLabel_Current.Value_Double = null;
                NumericWithUnitsLabel_Power.Value_Double = null;
                // A null return is how callers learn that the read failed.
                return null;
            }
        }

        #endregion

        #region CONTROLLER

        private async void Button_Read_Click(object sender, EventArgs e)
        {
            // The result is discarded because Button_Read has already updated the labels.
            var unused = await Button_Read();
        }





        #endregion


    }






}
