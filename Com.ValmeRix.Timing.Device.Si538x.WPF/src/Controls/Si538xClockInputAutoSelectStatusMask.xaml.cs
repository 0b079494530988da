/*
 * Shows, for up to five clock inputs (rows A to E, indices 0 to 4), checkboxes that bind to each
 * input's deselect-on-LOS and deselect-on-OOF settings in a PLL configuration. The constructor
 * records each row's label and checkbox controls with their index in _inputs. Bind walks that list
 * in order. For each row, Bind_Input decides whether the row is shown, then binds or clears each
 * checkbox and greys its label. The input index is also passed as the grid row whose visibility is
 * set.
 */
namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

/// <summary>
/// <para/>Interaction logic for <see cref="Si538xClockInputAutoSelectStatusMask"/>.
/// </summary>
public partial class Si538xClockInputAutoSelectStatusMask: UserControl {
    #region Inputs
    struct Input {
        #region Data
        public int index;
        public TextBlock Name_Label;
        public SiCheckEdit OOF;
        public SiCheckEdit LOS;
        public TextBlock OOF_Label;
        public TextBlock LOS_Label;
        #endregion
    };

    class Inputs: List<Input> {
        public void Add(int index, TextBlock name_label, SiCheckEdit oof, SiCheckEdit los, TextBlock oof_label, TextBlock los_label) => Add(new Input() { index = index, Name_Label = name_label, OOF = oof, LOS = los, OOF_Label = oof_label, LOS_Label = los_label, });
    }
    #endregion

    #region Data
    /// <summary>
    /// One entry per input row, filled by the constructor; Bind relies on this list to reach every
    /// row.
    /// </summary>
    Inputs _inputs = new Inputs();
    #endregion

    public Si538xClockInputAutoSelectStatusMask() {
        InitializeComponent();
        _inputs.Add(0, Input_A_Name_Label, Input_A_OOF_CheckEdit, Input_A_LOS_CheckEdit, Input_A_OOF_Label, Input_A_LOS_Label);
        _inputs.Add(1, Input_B_Name_Label, Input_B_OOF_CheckEdit, Input_B_LOS_CheckEdit, Input_B_OOF_Label, Input_B_LOS_Label);
        _inputs.Add(2, Input_C_Name_Label, Input_C_OOF_CheckEdit, Input_C_LOS_CheckEdit, Input_C_OOF_Label, Input_C_LOS_Label);
        _inputs.Add(3, Input_D_Name_Label, Input_D_OOF_CheckEdit, Input_D_LOS_CheckEdit, Input_D_OOF_Label, Input_D_LOS_Label);
        _inputs.Add(4, Input_E_Name_Label, Input_E_OOF_CheckEdit, Input_E_LOS_CheckEdit, Input_E_OOF_Label, Input_E_LOS_Label);
    }
    #region Bind()
    public void Bind(Si538xPLLConfig pll_config)
    {
        foreach (Input input in _inputs)
        {
            Bind_Input(pll_config, input);
        }
    }

    void Bind_Input(Si538xPLLConfig pll_config, Input input)
    {
        int input_index = input.index;
        bool visible;
        // Inputs past the configuration's count are hidden without touching their controls. For
        // example, with three inputs, indices 3 and 4 are hidden.
        if (input_index >= pll_config.Inputs.Count)
        {
            visible = false;
        }
        else
        {
            Si538xClockInputPLLConfig clock_input = pll_config.Inputs[input_index];
            bool has_LOS = pll_config.Design.Meta.Supports_LOS(input_index);
            bool has_OOF = pll_config.Design.Meta.Supports_OOF(input_index);
            // The row is shown only if the design supports at least one of LOS or OOF on this
            // input, the input is assigned, and its clock is enabled.
            visible = (has_LOS || has_OOF) && clock_input.Assigned && clock_input.Clock.Is_Enabled;
            if (visible)
            {
                input.Name_Label.Text = clock_input.Name;

                Bind_Or_Clear(input.LOS, input.LOS_Label, has_LOS, clock_input, Si538xClockInputPLLConfig.Deselect_On_LOS_Key);

                // When the clock has no OOF support, the OOF box is unbound, unchecked and
                // disabled.
                if (clock_input.Clock.Supports_OOF)
                {
                    Bind_Or_Clear(input.OOF, input.OOF_Label, has_OOF && clock_input.Clock.OOF.Is_OOF_Enabled, clock_input, Si538xClockInputPLLConfig.Deselect_On_OOF_Key);

                    Si538xOOFConfig.InputConfig oof_input = pll_config.Design.Config.Monitor.OOF.Inputs[input_index];
                    // This replaces the enabled state and label colour that Bind_Or_Clear just
                    // set. The box stays enabled only if a fast or precision OOF monitor is on for
                    // this input, and a disabled label turns DarkGray rather than LightGray.
                    bool enabled = has_OOF && clock_input.Clock.OOF.Is_OOF_Enabled && (oof_input.Fast_OOF_Enable || oof_input.Precision_OOF_Enable);
                    input.OOF.IsEnabled = enabled;
                    input.OOF_Label.Foreground = new SolidColorBrush(enabled ? Colors.Black : Colors.DarkGray);
                }
                else
                {
                    Bind_Or_Clear(input.OOF, input.OOF_Label, false, null, null);
                }
            }
        }

        // Runs for hidden and shown rows alike, so a row hidden on an earlier Bind reappears once
        // its input qualifies.
        Set_Rows_Visibility(input_index, visible);
    }

    void Set_Rows_Visibility(int input_index, bool is_visible) => UIUtils.Set_Grid_Row_Visibility(this.ACS_Mask_Grid, input_index, is_visible, "Si538xAutomaticSyncMask->Set_Fields_Visibility");
    /// <summary>
    /// When bind is false, the editor is unbound before IsChecked is set to false, so the cleared
    /// value is set on a detached editor. The label colour follows bind.
    /// </summary>
    void Bind_Or_Clear(SiCheckEdit editor, TextBlock label, bool bind, object obj, string path)
    {
        if (bind)
        {
            editor.Bind(obj, path);
        }
        else
        {
            editor.Unbind();
            editor.IsChecked = false;
        }
        editor.IsEnabled = bind;
        label.Foreground = new SolidColorBrush(bind ? Colors.Black : Colors.LightGray);
    }
    #endregion
}
}
