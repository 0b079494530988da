/*
 * Shows status register fields for a device under test and rereads them on request. Init unbinds
 * any earlier helper and stores the API and GUI helper. It then starts building a new status
 * helper over the API's DUT and reading it without awaiting, so Init returns before the first read
 * completes. Refresh queues a further read on the UI thread and needs Init to have run first.
 */
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using System;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using System.Windows.Controls;

namespace A
{
    /// <summary>
    /// Interaction logic for VoltagesStatus.xaml
    /// </summary>
    internal partial class VoltagesStatus : UserControl
    {
        private StatusRegisterFieldControlHelper _status_Helper;

        private IEVBGUIHelper _gui_Helper;

        private Si5332API _api;

        public VoltagesStatus()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Because this is async void, exceptions from construction or the first read cannot reach
        /// the caller; they are caught here and handed to EPK.IZ.
        /// </summary>
        private async void Create_Helper()
        {
            try
            {
                Status_Helper = new StatusRegisterFieldControlHelper(_api.DUT, null);
                await Status_Helper.Read();
            }
            catch (Exception ex)
            {
                EPK.IZ(SIA.ZZ(3024), IBL.XZ(ex));
            }
        }

        public StatusRegisterFieldControlHelper Status_Helper
        {
            get { return _status_Helper; }
            private set { _status_Helper = value; }
        }

        public void Init(Si5332API api, IEVBGUIHelper gui_Helper)
        {
            // Detaches the previous helper before it is replaced when Init is called again.
            Unbind_Helper();
            _api = api;
            _gui_Helper = gui_Helper;
            Create_Helper();
        }

        public void Refresh()
        {
            UIUtils.Run_On_UI_Thread_Async(Read_Status);
        }

        private async void Read_Status()
        {
            await Status_Helper.Read();
        }

        private void Unbind_Helper()
        {
            if (Status_Helper != null)
            {
                Status_Helper.Unbind();
            }
        }
    }
}
