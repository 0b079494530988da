/*
 * Field programmer info panel that shows the MCU board serial number once it is bound to a field
 * programmer API. It also hands the API to an ID register control. Bind stores the API, fills
 * both, then starts a first-access refresh. Later refreshes simply forward to the ID register
 * control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;

using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.Generic;

using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Log = Com.ValmeRix.Timing.Misc.Log;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.FieldProgrammer
{
    /// <summary>
    /// Interaction logic for Si538xFieldProgrammerInfoControl.xaml
    /// </summary>
    public partial class Si538xFieldProgrammerInfoControl : EVBUserControl
    {
        private FieldProgrammerDeviceAPI API;

        public Si538xFieldProgrammerInfoControl()
            : base()
        {
            InitializeComponent();
        }

        public Si538xFieldProgrammerInfoControl(
            FieldProgrammerDeviceAPI api
            ) : this()
        {
            Bind(api);
        }

        public void Bind(FieldProgrammerDeviceAPI api)
        {
            Log.Debug("Bind");

            API = api;

            IDRegControl.Bind(api);
            MCUSerialEdit.Text = API.Board.MCU_Board_Serial_Number;

            // The refresh task is discarded rather than awaited. Bind returns before the refresh
            // finishes, and any exception from it is not seen here.
            _ = Refresh(EVBControlRefreshReason.First_Access);
        }

        public override async Task Refresh(EVBControlRefreshReason reason)
        {
            await IDRegControl.Refresh(reason);
        }

    }
}
