/*
 * Provides a combo editor for a clock output's Px value. Init must be called before use. It stores
 * the output, subscribes to its property changes and sets the control's state. When Px or Mode
 * changes, the binding is rebuilt. In DCO mode the control is disabled with no choices; otherwise
 * it is bound to Px with the fixed choices 1 through 63.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.WPF.Controls;
using System.ComponentModel;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF
{
    public partial class PxToFrequencyComboEdit : ComboEditControl<uint>
    {
        const string Px_PropertyName = "Px";

        Si5332ClockOutputConfig output;
        readonly uint[] Use_Range_Function_Range;

        public PxToFrequencyComboEdit() {
            // Enumerable.Range(1, 63) starts at 1 and yields 63 values, so the choices run from 1
            // to 63 inclusive and 0 is never offered.
            Use_Range_Function_Range = Enumerable.Range(1, 63).Select(i => (uint)i).ToArray();
        }

        public void Init(Si5332ClockOutputConfig output) {

            this.output = output;

            output.Add_PropertyChanged_Weak_Handler(Output_PropertyChanged);

            Set_Bindings_And_Values();
        }

        void Output_PropertyChanged(object sender, PropertyChangedEventArgs args) {
            
            // A Mode change can switch the control between disabled and bound, and a Px change
            // rebinds it so it shows the new value.
            if ((args.PropertyName == Px_PropertyName) 
                || args.PropertyName == ClockConfig.Mode_Key)
                {
                Set_Bindings_And_Values();
            }
                
        }

        /// <summary>
        /// The empty and none cases both show the caption "None".
        /// </summary>
        protected override string Caption_For_Empty(ComboEditCaptionMode mode) { return "None"; }
        protected override string Caption_For_None(ComboEditCaptionMode mode) { return "None"; }

        void Set_Bindings_And_Values() {

            // Unbind runs first so the previous binding is dropped before either branch sets up
            // the new state.
            Unbind();

            if (output.Mode == ClockConfigMode.DCO)
            {
                IsEnabled = false;
                Init(new uint[0], false, false, null);
            }
            else
            {
                IsEnabled = true;
                Bind(output, Px_PropertyName, Use_Range_Function_Range, false, false);
            }
        }
    }
}
