/*
 * A window that binds its toolbar to the API's USB link and its logger, then binds the
 * free-running control to a new Si5332C design and the API.
 */
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Misc;

using PartID = Com.ValmeRix.Timing.Device.Misc.PartID;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF
{
    public partial class Si5332WPFManualControlGUIFreerunningsImpl : Window
    {
        private Si5332API mAPI;
        
        public Si5332WPFManualControlGUIFreerunningsImpl(Si5332API api)
        {
            InitializeComponent();

            this.mAPI = api;

            tlbButtons.Bind(mAPI.USB, tlbTimingLogger);

            Si5332FreerunningsUserControl.Bind(new Si5332.Data.Si5332Design(PartID.Si5332C), mAPI);
        }
    }
}
