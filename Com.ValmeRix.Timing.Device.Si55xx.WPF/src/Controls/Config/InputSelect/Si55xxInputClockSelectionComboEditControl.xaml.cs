/*
 * Fills a combo box with the names of the inputs that the design assigns to one PLL, then binds
 * its selection to an object property. Callers must use the PLL-aware Bind overload, because the
 * plain one throws.
 */
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using System;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.Data;

using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.InputSelect
{
    public class Si55xxInputClockSelectionComboEditControl : EnumComboEditControl<string>
    {
        #region Public Methods

        public Si55xxInputClockSelectionComboEditControl()
        {
        }

        public override void Bind(object obj, string property)
        {
            throw new Exception("Must call overload with Si55xxPLLID");
        }

        public void Bind(Si55xxDesign design, Si55xxPLLID pll_id, object obj, string property)
        {
            // Items are cleared first so that rebinding to another PLL does not keep the previous
            // PLL's input names.
            Clear_Items();
            foreach (Si55xxInputConfig input_config in design.Meta.Assigned_Inputs(pll_id))
            {
                Add(input_config.Name);
            }
            base.Bind(obj, property);
        }

        #endregion
    }
}
