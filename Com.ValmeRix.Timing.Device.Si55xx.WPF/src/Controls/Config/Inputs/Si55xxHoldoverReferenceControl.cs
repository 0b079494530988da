/*
 * Combo box for choosing an input's holdover reference type. Bind attaches it to an input and
 * rebuilds the choices and enabled state whenever the inputs, PLL R or topology configuration
 * raises PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Inputs
{
    public class Si55xxHoldoverReferenceControl : EnumComboEditControl<Si55xxHoldoverReferenceType?>
    {
        Si55xxInputConfig Input;

        public Si55xxHoldoverReferenceControl()
        {
        }

        public void Bind(Si55xxInputConfig input)
        {
            Input = input;
            Reset_Internal();

            // Every Bind adds these handlers, and any property change on the three sources
            // rebuilds the list.
            Input.Design.Config.Inputs.PropertyChanged += Data_PropertyChanged;
            Input.PLL_Config(Si55xxPLLID.R).PropertyChanged += Data_PropertyChanged;
            Input.Design.Config.Topology.PropertyChanged += Data_PropertyChanged;
        }

        void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Reset_Internal();
        }

        void Reset_Internal()
        {
            Clear_Items();

            int nhold = Input.Design.Meta.Assigned_Inputs(Si55xxPLLID.R, true).Count();

            // "Auto" is offered only when more than one input is counted for PLL R. Two inputs
            // give Auto, OPER and NCO, while one gives OPER and NCO.
            if (nhold > 1)
                Add(Si55xxHoldoverReferenceType.AUTO, "Auto");
            Add(Si55xxHoldoverReferenceType.OPER, Si55xxHoldoverReferenceType.OPER.ToDescription());
            Add(Si55xxHoldoverReferenceType.NCO, Si55xxHoldoverReferenceType.NCO.ToDescription());

            Caption_Disabled = "Auto";
            Use_Caption_Disabled = true;

            // The selection is bound after the items exist, so the current Holdover_Reference_Type
            // can match one of them.
            Bind(Input, nameof(Si55xxInputConfig.Holdover_Reference_Type));

            Update_Enabled();
        }

        bool Allow_Change
        {
            get
            {
                var inp = Input;
                // A null Input or a false or null flag yields false, which disables the control.
                return inp?.Can_Be_Holdover_Reference == true;
            }
        }

        void Update_Enabled()
        {
            IsEnabled = Allow_Change;
        }
    }
}
