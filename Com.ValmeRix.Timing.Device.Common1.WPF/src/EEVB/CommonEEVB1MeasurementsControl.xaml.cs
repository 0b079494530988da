/*
 * Groups three measurement panels for one board: power control, current measurement and a misc
 * panel. The control can be created empty from XAML and bound later, or built and bound in one
 * step with a helper and board. Bind passes both helper and board to the first two panels, but the
 * board alone to the misc panel.
 */
using Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB.Internal;
using Com.ValmeRix.Timing.Device.IO;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Turandot.Channel;
using Com.ValmeRix.Timing.Device.Common1.IO;

// ********* ********* ********* ********* ********* ********* ********* *********
namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB {
    /// <summary>
    /// Interaction logic for CommonEEVB1MeasurementsControl.xaml
    /// </summary>
    public partial class CommonEEVB1MeasurementsControl : UserControl {
        /// ****************************************************************************
        public CommonEEVB1MeasurementsControl()
         : base() {
            InitializeComponent();
        } // ctor()
        /// ****************************************************************************
        public CommonEEVB1MeasurementsControl(IEEVBGUIHelper helper, ICommonEEVB1 eevb)
         : this() {
            // Chaining to this() guarantees InitializeComponent has created the child panels
            // before Bind reaches into them.
            Bind(helper, eevb);
        }
        /// ****************************************************************************
        public void Bind(IEEVBGUIHelper helper, ICommonEEVB1 eevb) {
            this.PowerControl.Bind(helper, eevb);
            this.CurrentMsr.Bind(helper, eevb);

            // Misc takes only the board; the helper is not passed to it.
            this.Misc.Bind(eevb);
        }
    } // class
} // namespace
