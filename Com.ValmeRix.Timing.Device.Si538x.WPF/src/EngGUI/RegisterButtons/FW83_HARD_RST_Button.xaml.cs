/*
 * Defines a register-bit button that writes the HW83_RST_REG field and then waits for the device
 * to come back in the After_Write hook. After the write it pauses and logs progress against the
 * USB connection. It then polls the DUT for readiness and throws an exception if the device never
 * reports ready.
 */
using System.Threading;

using U = Com.ValmeRix.Timing.WPF.Misc.UIUtils;

using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;

using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.WPF.Misc;

using DL = Com.ValmeRix.Timing.Device.Logging.TimingLogger;


namespace Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.RegisterButtons
{
    /// <summary>
    /// Interaction logic for FW83_HARD_RST_Button.xaml
    /// </summary>
    public class FW83_HARD_RST_Button : WriteRegisterBitButton
    {
        public FW83_HARD_RST_Button()
        {
           Description = "Reset MCU (forces reboot from flash).";

           Setting_Name = Si5380Field.HW83_RST_REG.ToString();
        }

        protected override void After_Write()
        {
            Si538xDUT dut = API.DUT as Si538xDUT;
            // A DUT that is not an Si538xDUT skips the whole wait without any error.
            if ( dut == null )
            {
                return;
            }

            // A fixed one-second pause comes before the first readiness check.
            Thread.Sleep(1000);

            DL.OnMiscMessage(
                API.USB,
                "Testing USB"
                );

            // Called with 90*1000 (90000) and 500. A false result leads to the exception below, so
            // the success message is logged only after the device reports ready.
            bool ready = dut.Wait_For_Device_Ready(
                90*1000,
                500
                );

            if ( ! ready )
            {
                throw new System.Exception(
                    "Timeout waiting for USB Device reset."
                    );
            }

            DL.OnMiscMessage(
                API.USB,
                "Successfully reconnected with Device."
                );
        }
    }

}
