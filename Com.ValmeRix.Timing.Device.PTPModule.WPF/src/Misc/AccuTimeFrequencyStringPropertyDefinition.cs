/*
 * Chooses the editor a DevExpress property grid uses for each string row of a PTP module
 * configuration. For each row, MergeDefaultProperties checks the row path. Frequency rows get a
 * fixed combo of valid frequencies. Input pin priority rows get a combo of allowed priorities.
 * Every other row gets a plain text editor. Bind must supply the config and the grid before the
 * grid asks for editors, because the path checks read _config and a value outside the frequency
 * list is cleared through _grid.
 */
using Com.ValmeRix.Timing.Device.Data;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.PropertyGrid;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.PTPModule.WPF.Misc
{
    public class AccuTimeFrequencyStringPropertyDefinition : PropertyDefinition
    {

        private Com.ValmeRix.Timing.Device.PTPModule.Data.PTPModuleConfig _config;
        private Com.ValmeRix.Timing.WPF.Misc.DevExPropertyGridWithIndents _grid;

        public AccuTimeFrequencyStringPropertyDefinition()
        {
            this.Type = typeof(string);
            // Matches properties whose type is exactly string.
            this.TypeMatchMode = TypeMatchMode.Direct;
        }



        public void Bind(Com.ValmeRix.Timing.Device.PTPModule.Data.PTPModuleConfig config, Com.ValmeRix.Timing.WPF.Misc.DevExPropertyGridWithIndents grid)
        {
            this._config = config;
            this._grid = grid;
        }

        protected override void MergeDefaultProperties(RowData data)
        {
            // Get Default DevExpress Editor Settings
            base.MergeDefaultProperties(data);

            bool is_string_value = (data.ValueType == typeof(string));
            var freq_settings = Get_Valid_Frequencies(data.FullPath);
            var input_pin_priority_settings = Get_Valid_Input_Pin_Priorities_Settings(data.FullPath);

            // The frequency check comes first, so a row matching both lookups gets the frequency
            // list.
            if (is_string_value && freq_settings != null)
            {
                this.EditSettings = new ComboBoxEditSettings { ItemsSource = freq_settings, IsTextEditable = false, AllowRejectUnknownValues = true };
                this.EditSettings.NullText = "(NONE)";

                // If the current choice is not in the set, then set the option to NULL.
                if (data.Value != null && !freq_settings.Contains(data.Value))
                {
                    var ex = _grid.SetRowValueByRowPath(data.FullPath, null);
                }
            }
            else if (is_string_value && input_pin_priority_settings != null)
            {
                this.EditSettings = new ComboBoxEditSettings { ItemsSource = input_pin_priority_settings, IsTextEditable = false, AllowRejectUnknownValues = true };
                this.EditSettings.NullText = "(NONE)";
            }
            else
            {
                // Non-string rows and string rows with no restricted list are edited as free text.
                this.EditSettings = new TextEditSettings();
            }


        }


        private IEnumerable<string> Get_Valid_Input_Pin_Priorities_Settings(string row_path)
        {
            // With no PLLs configured the priority combo is not offered, even on an
            // Input_Pin_Priorities row.
            if (_config.PLLs.Count == 0)
                return null;


            var pll = _config.PLLs[0];
            if (row_path.Contains("Input_Pin_Priorities"))
                return _config.Input_Pin_Priorities;
            else
                return null;
        }


        private IEnumerable<string> Get_Valid_Frequencies(string row_path)
        {
            // FREQOUT rows are handled before the input count check, so they get their list even
            // when the module has no inputs.
            if (row_path.Contains("Frequencies_FREQOUT"))
            {
                return _config.Frequencies_FREQOUT;
            }

            // Without inputs, no output or input frequency lists are offered.
            if (_config.Module.Num_Inputs == 0)
                return null;

            var fist_input = _config.Input_Pins[0];


            // Output paths are tested before the general "Frequency" match, so an output row whose
            // path also contains "Frequency" takes the output branch.
            if (row_path.Contains("Outputs_Config.Output_Pins"))
            {
                int output_index = Com.ValmeRix.Timing.Device.PTPModule.Misc.PTPModuleUtils.Get_Pin_Index(row_path, 0);
                var out_pin = _config.Outputs_Config.Output_Pins[output_index];
                return _config.Frequencies_Output(out_pin.PLL);
            }
            else if (row_path.Contains("Frequency"))
            {
                // The zero-based index from the path becomes a one-based pin number; index 0
                // becomes 1.
                int input_pin_index = Com.ValmeRix.Timing.Device.PTPModule.Misc.PTPModuleUtils.Get_Pin_Index(row_path, 0) + 1;
                return _config.Frequencies_Input(input_pin_index);
            }


            return null;
        }



    }
}
