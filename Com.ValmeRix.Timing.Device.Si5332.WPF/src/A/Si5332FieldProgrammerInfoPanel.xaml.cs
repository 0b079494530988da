/*
 * Panel that hands a field-programmer device API to its embedded control, shows the board's MCU
 * serial number, then starts an activation refresh. The parameterless constructor only builds the
 * XAML, so UQ must be called before data appears.
 */
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using System;
using System.Windows;
using System.Windows.Controls;

namespace A
{
    internal partial class Si5332FieldProgrammerInfoPanel : EVBUserControl
    {
        public Si5332FieldProgrammerInfoPanel()
        {
            InitializeComponent();
        }

        public Si5332FieldProgrammerInfoPanel(FieldProgrammerDeviceAPI api) : this()
        {
            UQ(api);
        }

        public void UQ(FieldProgrammerDeviceAPI api)
        {
            EPK.BZ("{CBE13E78-9FC8-43B3-A042-39B4B2C17B76}");

            // Inject common UC dependecy
            fieldProgrammerControl.Set_VBC(api);
            serialNumberTextBox.Text = api.Board.MCU_Board_Serial_Number;

            // The task is discarded rather than awaited, so UQ returns before the refresh
            // completes.
            var _ = Refresh(EVBControlRefreshReason.Activation);
        }

        public override async System.Threading.Tasks.Task Refresh(EVBControlRefreshReason reason)
        {
            // Refreshing is delegated entirely to the embedded control.
            await fieldProgrammerControl.Refresh(reason);
        }
    }
}
