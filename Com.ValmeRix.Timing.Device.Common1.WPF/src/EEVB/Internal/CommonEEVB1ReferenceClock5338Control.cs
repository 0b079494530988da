/*
 * Provides a WPF control that programs the board's Si5338 reference clock from a profile file.
 * Browse stores a chosen path in Text_Profile_File and enables Program. Program checks that the
 * file exists, then sets the REF_CLK regulator level and calls Program_Ref_Clock_5338, each on a
 * background task. Afterwards it clears the status and re-enables the button. The frequency
 * counter sub-control is bound together with the board API.
 */
namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB.Internal
{
    using System;
    using System.IO;
    using System.Threading.Tasks;
    using Com.ValmeRix.Timing.Device.Common1.API;
    using Com.ValmeRix.Timing.Device.Logging;
    using Com.ValmeRix.Timing.Device.Misc;
    using Com.ValmeRix.Timing.Device.WPF.Misc;
    using Com.ValmeRix.Timing.WPF.Windows;

    public partial class CommonEEVB1ReferenceClock5338Control : CommonEEVB1UserControl
    {
        public CommonEEVB1ReferenceClock5338Control()
        {
            this.InitializeComponent();
        }

        public override void Bind(ICommonEEVBAPI1 api)
        {
            base.Bind(api.EVB);

            // [CommonEEVB1FrequencyCounterControl] sub-control
            this.FrequencyCounter.Bind(api);
            // The status is cleared so nothing shows until a file is chosen or programmed.
            this.Text_Status.Text = string.Empty;
        }

        private void Button_Browse_OnClick(object sender, EventArgs e)
        {
            // Open Si5338 profile
            var file = TimingUIUtils.Open_NVM_File("5338");
            // An empty or null result from the dialog leaves the stored path and the Program
            // button as they were.
            if (string.IsNullOrEmpty(file))
            {
                return;
            }

            // Reference Clock Si5338 Profile file path
            this.Text_Profile_File.Text = file;
            this.Text_Status.Text = string.Empty;
            this.Button_Program.IsEnabled = true;
        }

        private async void Button_Program_OnClick(object sender, EventArgs e)
        {
            var file = this.Text_Profile_File.Text;
            // The button stays disabled while the awaits run, so a second click cannot start
            // another programming pass.
            this.Button_Program.IsEnabled = false;
            this.Text_Status.Text = "Programming Si53x";
            if (!File.Exists(file))
            {
                MessageWindow.Do_Show_Error_Dialog($"Invalid file path: {file} does not exists on local PC!", "", "");
                return;
            }

            // The regulator is set and awaited before programming starts, and each step uses
            // Task.Run so the UI thread stays free.
            try
            {
                // Enable Si53x programming power
                await Task.Run(
                    () =>
                    {
                        var regulatorLevel = Com.ValmeRix.Timing.Device.Common1.IO.CommonEEVB1.RegulatorVoltageID.VOUT300_6MHz_2300MHz;
                        this.EVB.Set_Voltage_Regulator_Level(Com.ValmeRix.Timing.Device.Common1.IO.CommonEEVB1.RegulatorID.REF_CLK, regulatorLevel, true, false);
                    });

                // Program Si53x
                await Task.Run(
                    () =>
                    {
                        this.EVB.Program_Ref_Clock_5338(file);
                    });
            }
            catch
            {
                // Any failure in either step is logged here and does not reach the caller; control
                // then falls through to reset the UI.
                TimingUtils.Log(LogSource.APP, "Failed to Program %s");
            }

            // This runs after both success and a caught failure, returning the control to its idle
            // state.
            this.Text_Status.Text = string.Empty;
            this.Button_Program.IsEnabled = true;
        }
    }
}
