/*
 * Hosts the Si5332 clock-input multiprofile editor. Bind builds one BackingVM for the design, asks
 * it to show, then fills in the instruction text and the help tooltip. BackingVM gives the base
 * MultiprofileEditorController this view's profile panel and NVM usage control, and builds one
 * pin-controlled row control per profile.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Multiprofile;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Controls;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.WPF;
using Com.ValmeRix.Timing.WPF.DepProp;
using System.Windows;
using Com.ValmeRix.Timing.Device.Si5332;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF
{
    /// <summary>
    /// Interaction logic for Si5332ClockInputListEditorRow.xaml
    /// </summary>
    internal partial class Si5332ClockInputListEditorRow : UserControl
    {
        private BackingVM vm;

        public Si5332ClockInputListEditorRow()
        {
            InitializeComponent();
        }

        public void Bind(Si5332Design design)
        {
            // The controller is created only on the first Bind and reused by later calls, so it
            // keeps the design it was first given even if a later call passes a different one.
            if (vm == null)
            {
                vm = new BackingVM(this, design);
            }
            vm.Show();

            // The wording follows the pin count: with 2 GPIOs it reads "There are 2 device GPIO
            // pins to select the active profile.", and with 1 it says "device GPIO pin".
            Txt_Instructions.Text = "There are "
                + $"{design.Config.Profiles.Num_Config_GPIOs} {(design.Config.Profiles.Num_Config_GPIOs == 1 ? "device GPIO pin" : "device GPIO pins")}"
                + " to select the active profile.";

            Help_Tooltip.ToolTip = "To delete or reorder rows below, first select the row(s).  Then click the right button to display the context menu.  To edit the i_x and o_x labels, click on the label text itself to open an editor box.  "
                + "To configure the device GPIO pins below, first select the cells on a row and right-click to enable the menu.";
        }
    }

    internal class BackingVM : MultiprofileEditorController<Si5332Design>
    {
        private readonly Si5332ClockInputListEditorRow view;

        public BackingVM(Si5332ClockInputListEditorRow view_, Si5332Design design) : base(design)
        {
            view = view_;
        }

        protected override StackPanel Panel_Profiles
        {
            get { return view.Panel_Profiles; }
        }

        public override void Update_NVM_Usage_Control()
        {
            view.NVM_Control.Update(Design);
        }

        /// <summary>
        /// Every profile passed in must be an Si5332DesignProfile; any other type makes this cast
        /// throw InvalidCastException.
        /// </summary>
        protected override IMultiprofileRowControl Create_Row_Control(IDesignProfile profile)
        {
            return new MultiprofilePinControlledProfileRowControl(this, (Si5332DesignProfile)profile);
        }
    }
}
