/*
 * A wizard page that binds the clock-inputs control to the current design each time it is shown.
 * It leaves Next enabled, while Ready_For_Calculation reports whether the configured inputs are
 * valid.
 */
using Com.ValmeRix.Timing.Device.SiMock2.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Wizard;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.SiMock2.WPF.CBPro.Pages
{
    /// <summary>
    /// Interaction logic for InputClocksPageControl.xaml
    /// </summary>
    public partial class InputClocksPageControl : SiMock2WizardPageControl
    {
        public InputClocksPageControl()
        {
            InitializeComponent();
            this.Sizes_To_Parent();
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            // The cast throws InvalidCastException if ClockInputsBox is not a
            // SiMock2ClockInputsControl. Binding on every Show keeps the control in step with
            // whatever Design the page holds now.
            SiMock2ClockInputsControl siMock2ClockInputsControl = (SiMock2ClockInputsControl)ClockInputsBox;
            siMock2ClockInputsControl.Bind(this.Design);

            this.Normal_Enable_State();
        }

        public override bool Ready_For_Calculation
        {
            get { return (this.Config.Inputs.Is_Valid); }
        }

        private void Normal_Enable_State()
        {
            this.Wizard.Set_Button_Enable(WizardButtonID.Next, true);
        }
    }
}
