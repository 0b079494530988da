/*
 * Groups the five regulator items A to E and hands each one the shared API. Reading all of them in
 * turn fills in the total current and total power, but only when every single read succeeds.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si535x.IO;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si535x.WPF
{

    /// <summary>
    /// Interaction logic for RegulatorsVerticalPanel.xaml
    /// </summary>
    internal partial class RegulatorsVerticalPanel: UserControl
    {

        #region INFRASTRUCTURE
        public RegulatorsVerticalPanel()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Each child needs its API from Init before it can read, and the parameterless constructor
        /// leaves them without one.
        /// </summary>
        public RegulatorsVerticalPanel(Si535xAPI api) : this()
        {

            RegulatorA.Init(api);
            RegulatorB.Init(api);
            RegulatorC.Init(api);
            RegulatorD.Init(api);
            RegulatorE.Init(api);
        }





        #endregion

        #region CONTROLLER
        private async void Button_Read_All_Click(object sender, RoutedEventArgs e)
        {
            await Button_Read_All_Click();
        }




        public async System.Threading.Tasks.Task Button_Read_All_Click()
        {
            RegulatorMeasurement a, b, c, d, e;
            // The reads are awaited one after another, so measurements reach the board one at a
            // time.
            a = await RegulatorA.Button_Read();
            b = await RegulatorB.Button_Read();
            c = await RegulatorC.Button_Read();
            d = await RegulatorD.Button_Read();
            e = await RegulatorE.Button_Read();
            // If any read failed, the totals keep their previous values rather than showing a
            // partial sum.
            if (a == null || b == null || c == null || d == null || e == null)
                return;
            NumericWithUnitsLabel_Total_Current.Value_Double = (a.Current + b.Current + c.Current + d.Current + e.Current);
            NumericWithUnitsLabel_Total_Power.Value_Double = (a.Power + b.Power + c.Power + d.Power + e.Power);
        }

        #endregion

    
    }


}
