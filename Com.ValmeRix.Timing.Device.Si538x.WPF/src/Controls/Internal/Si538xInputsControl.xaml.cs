/*
 * Binds an inputs panel to a Si538xDesign by running the base class Bind, then wiring each
 * monitoring checkbox to its input indices. Per-input checkboxes take one index each, combined
 * ones take both indices 0 and 1, and the SMBus timeout checkbox takes none.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Service;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Validation;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Factory;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal
{
    [DesignTimeVisible(false)] // Define this to false so the Designer implicitly ignores the control and all derived classes where this attribute is not overridden.
    internal partial class Si538xInputsControl : Si538xINTRUserControl
    {
        public Si538xInputsControl()
        {
            this.InitializeComponent();
        }

        public override void Bind(Si538xDesign design)
        {
            // Base binding runs first, before any checkbox is wired.
            base.Bind(design);
            // LOS and OOF each get one checkbox per input, index 0 and index 1.
            Bind_LOS(this.checkboxMON_INPUT_LOS_0, 0);
            Bind_LOS(this.checkboxMON_INPUT_LOS_1, 1);
            Bind_OOF(this.checkboxMON_INPUT_OOF_0, 0);
            Bind_OOF(this.checkboxMON_INPUT_OOF_1, 1);
            // LOL and holdover history each use a single checkbox covering inputs 0 and 1.
            Bind_LOL(this.checkboxMON_INPUT_LOL, 0, 1);
            Bind_HOFR(this.checkboxMON_INPUT_HOLD_HIST, 0, 1);
            Bind_SMBUS_TIMEOUT(this.checkboxMON_SMBUS_TIMEOUT);
        }
    }
}
