using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
    /// <summary>
    /// The PLL picker of the clock inputs view (Si538xClockInputsControl.PLL_Picker): the clock input chosen in its
    /// list has the PLLs it feeds ticked below it (Si538xClockInputPLLSelectControl).
    /// </summary>
    public class Si538xClockInputPLLPicker : StackPanel
    {
        private readonly ComboBox Clock_Combo = new ComboBox();
        private readonly Si538xClockInputPLLSelectControl PLL_Select = new Si538xClockInputPLLSelectControl();
        private Si538xDesign Design;

        public Si538xClockInputPLLPicker()
        {
            Children.Add(Clock_Combo);
            Children.Add(PLL_Select);
            Clock_Combo.SelectionChanged += (sender, e) => On_Clock_Selected();
        }

        /// <summary>Lists the design's clock inputs; choosing one binds the PLL ticks to it.</summary>
        public void Bind_On_Clock_Selected_Action(Si538xDesign design)
        {
            Design = design;
            var clock_names = new System.Collections.Generic.List<string>();
            foreach (Si538xClockInputConfig input in design.Config.Inputs)
                clock_names.Add(input.Name);
            Clock_Combo.ItemsSource = clock_names;
            Clock_Combo.SelectedIndex = Clock_Combo.Items.Count > 0 ? 0 : -1;
            On_Clock_Selected();
        }

        private void On_Clock_Selected()
        {
            var clock_name = Clock_Combo.SelectedItem as string;
            PLL_Select.SetVisible(clock_name != null);
            if (clock_name != null)
                PLL_Select.Bind(Design, clock_name);
        }
    }
}
