/*
 * Radio-choice popup that edits an input's buffer mode, offering internal 50 Ω termination or high
 * impedance. Bind attaches to the input's Buffer_Mode_Key property and listens for any input
 * change, after which the editable state and caption are recomputed. While the input is unbound or
 * Unused, the captions read "--" and the control is disabled; it is also disabled when the input
 * is secondary CMOS only.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Misc;

using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Controls.Config.IO;

using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using ClockMode = Com.ValmeRix.Timing.Device.Data.ClockConfigMode;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Inputs
{
    public class Si55xxInputBufferControl : EnumRadioPopupEditControl<Si55xxInputBufferMode?>
    {
        public Si55xxInputBufferControl ()
            :
            base ()
        {
            // Each entry pairs an enum value with a full label, a short caption and a tooltip.
            this.Add(Si55xxInputBufferMode.Internal_Termination, "50 Ω Internal Termination", "50 Ω ITerm", toolTip: "The input has internal termination. This is the most common setting.");
            this.Add(Si55xxInputBufferMode.High_Impedance, "High Impedance (Transmission Line)", "High Z", toolTip: "A clock input that comes over a high impedance transmission line (e.g. a printed daughter card) may require no termination or external termination. " +
                                                                                                                      "This setting disables the devices internal termination resistors, allowing external termination if desired.");
        }

        bool Has_External_Termination
        {
            get
            {
                // False before Bind, which guards the caption overrides, and false whenever the
                // input's mode is Unused.
                return this.Input != null && this.Input.Mode != ClockMode.Unused;
            }
        }

        Si55xxInputConfig Input;

        public void Bind (Si55xxInputConfig input)
        {
            // Input is set before the base Bind so that the caption overrides can see it if that
            // call renders a caption.
            this.Input = input;

            this.Bind(input, Si55xxInputConfig.Buffer_Mode_Key);

            input.PropertyChanged += new PropertyChangedEventHandler(Input_PropertyChanged);

            this.Update_Editable_State();
        }

        void Input_PropertyChanged (object sender, PropertyChangedEventArgs e)
        {
            // Refreshes on every input property change, since the mode affects both the enabled
            // state and the caption.
            this.Update_Editable_State();

            this.Refresh_Caption();
        }

        void Update_Editable_State ()
        {
            // Enabled only for a used input that is not secondary CMOS only; for example, an
            // Unused input is disabled and shows "--".
            this.IsEnabled = this.Has_External_Termination && !this.Input.Is_Secondary_CMOS_Only;
        }

        protected override string Caption_No_Selection (Si55xxInputBufferMode? value)
        {
            if (!this.Has_External_Termination)
            {
                return "--";
            }

            return base.Caption_No_Selection(value);
        }

        protected override string Caption_Selection(Si55xxInputBufferMode? value)
        {
            if (!this.Has_External_Termination)
            {
                return "--";
            }

            return base.Caption_Selection(value);
        }

        
    }
}
