/*
 * A WPF control for the embedded Si5346 reference clock that programs the clock from a chosen
 * project file, soft-resets it and shows its status registers. Bind first drops any earlier
 * binding. It then builds a status-register helper on the Si5346 driver, attaches it to
 * Panel_Status and the Read button, and reads once. Programming is enabled only when the file
 * selector reports an opened file. A program pass ends by clicking Read so that the status panel
 * refreshes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB.Internal;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB.Internal
{
    public partial class CommonEEVB1ReferenceClock5346Control : CommonEEVB1UserControl
    {

        #region Constructor(s)

        public CommonEEVB1ReferenceClock5346Control()
        {
            this.InitializeComponent();
            this.Status_Display.Text = string.Empty;
            this.Project_File_Select.SelectionChanged += this.Project_File_Select_Control_OnSelectionChanged;
        }

        #endregion

        #region Public Properties

        public Device.WPF.Misc.StatusRegisterFieldControlHelper Status_Helper { get; private set; }

        #endregion

        #region Public Methods

        public override void Bind(ICommonEEVBAPI1 api)
        {
            // Unbinding first releases the previous status helper before Status replaces it with
            // one for the new API.
            this.Unbind();
            base.Bind(api);
            this.Status();
        }

        #endregion

        #region Public Methods

        public override void Unbind()
        {
            base.Unbind();
            // The helper is null on the first Bind, since Bind calls Unbind before Status has ever
            // created a helper.
            if (this.Status_Helper != null)
            {
                this.Status_Helper.Unbind();
            }
        }

        #endregion

        #region Private Methods

        private void Project_File_Select_Control_OnSelectionChanged(object sender, Device.WPF.Controls.ProjectFileSelectControl.SelectionChangedEventArgs selectionChangedEventArgs)
        {
            // Any other Result leaves programming disabled. The old status text is cleared because
            // it described the previous selection.
            this.Button_Program.IsEnabled = this.Project_File_Select.Project_Info.Result == OpenFileResultID.Opened;
            this.Status_Display.Text = string.Empty;
        }

        private async void Button_Program_OnClick(object sender, EventArgs e)
        {
            var filename = this.Project_File_Select.Project_Info.Filename;
            this.Button_Program.IsEnabled = false;
            this.Status_Display.Text = "Programming...";

            // The file is checked again here because it may have been moved or deleted after it
            // was selected.
            if (!System.IO.File.Exists(filename))
            {
                MessageWindow.Do_Show_Error_Dialog($"EEVB Project File '{filename}' Does Not Exist", "", "");
                return;
            }

            await this.Run_Task_With_Catch("EEVB Program_5346() Error", () =>
            {
                this.EVB.Program_Ref_Clock_5346(filename);
            });
            // Button_Read was handed to the status helper in Status, so this click runs the
            // register read wired up there.
            this.Button_Read.PerformClick();

            this.Status_Display.Text = "Programming OK";
            this.Button_Program.IsEnabled = true;
        }

        private async void Button_Soft_Reset_OnClick(object sender, RoutedEventArgs e)
        {
            var dut = this.API.EEVB.Embedded_DUT_Driver(Device.Common1.IO.CommonEEVB1.EmbeddedDUT.Si5346);

            await TaskHelper.Run_Task("EEVB Soft_Reset() Error", () => dut.DUT.Soft_Reset());
        }

        private async void Status()
        {
            this.Status_Helper = new Device.WPF.Misc.StatusRegisterFieldControlHelper(this.API.EEVB.Embedded_DUT_Driver(Device.Common1.IO.CommonEEVB1.EmbeddedDUT.Si5346).DUT, null);
            this.Status_Helper.Bind(this.Panel_Status);
            this.Status_Helper.Bind_Read(this.Button_Read);
            // Status is async void, so Bind returns before this first read completes.
            await this.Status_Helper.Read();
        }

        #endregion

    }
}
