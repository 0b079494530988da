/*
 * Shows one spare-GPIO measurement circuit on the EVB, with a checkbox for its logic level and a
 * combo for its direction. The caller passes a 1-based index and a direction array shared between
 * controls; this control reads and writes slot index-1. Capture reads the pin level into the
 * checkbox. The checkbox and combo handlers push user changes to the device and restore the
 * previous UI state when the call fails.
 */
namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB
{
    using Com.ValmeRix.Timing.Device.WPF;
    using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
    using Com.ValmeRix.Timing.Device.Common1.API;
    using Com.ValmeRix.Timing.Device.Common1.IO;
    using Com.ValmeRix.Timing.Device.Common1.WPF;
    using Com.ValmeRix.Timing.WPF.Controls;
    using Com.ValmeRix.Timing.Misc;
    using Com.ValmeRix.Timing.Device.Misc;
    using System;

    internal partial class CommonEEVB1VoltageMeasurementControl: CommonEEVB1UserControl
    {
        public static string COMBO_EDIT_INPUT  = "INPUT";
        public static string COMBO_EDIT_OUTPUT = "OUTPUT";

        /// <summary>
        /// Reentrancy counter: while it is above zero, both change handlers return at once, so UI
        /// changes made by Capture or by a revert are not sent back to the device.
        /// </summary>
        int calls_capture = 0;

        string [] types_vdzs;
        readonly int measurement_index;

    public CommonEEVB1VoltageMeasurementControl(ICommonEEVBAPI1 api, int index, string[] types)
    {
        InitializeComponent();
        Bind(api);
            measurement_index = index;
            types_vdzs        = types;

        text_block.Text = "VMeas" + index.ToString();
        check_state.IsEnabled = false;
            // The index is 1-based, so VMeas1 reads types[0]; an index of 0, or one past the array
            // length, throws here.
            combo_edit_type.Init(new string[] { COMBO_EDIT_INPUT, COMBO_EDIT_OUTPUT }, false, false, types_vdzs[measurement_index - 1]);
    }

    public void Capture(bool show_error_if_caught)
    {
        calls_capture++;
        try
        {
            check_state.IsChecked = this.EVB.Read_Spare_GPIO(measurement_index) == SignalState.Logic1;
            // The checkbox stays disabled until the first successful read, so the user cannot
            // toggle a level that was never read.
            check_state.IsEnabled = true;
        }
        catch (Exception ex)
        {
            if (show_error_if_caught) Show_Error_Message(ex, "Unable to read state of spare GPIO " + measurement_index.ToString());
        }
        calls_capture--;
        }

        void Check_State_CheckChanged(object sender, EventArgs e)
    {
        if (this.calls_capture > 0) return;
        calls_capture++;
        try
        {
            this.EVB.Set_Spare_GPIO(measurement_index, check_state.IsChecked ? SignalState.Logic1 : SignalState.Logic0);
        }
        catch (Exception ex)
        {
            Show_Error_Message(ex, "Unable to set state of measurement circuit " + measurement_index.ToString() + " to " + check_state.IsChecked.ToSignalState());
            // Flipping the box back raises this handler again, but the counter is still raised, so
            // that call returns without a second write.
            check_state.IsChecked = !check_state.IsChecked;
        }
        calls_capture--;
    }

        void Button_Refresh_Click(object sender, EventArgs e)
    {
        Capture(true);
        }

   void Combo_Edit_Type_ItemChanged(object sender, EventArgs e)
        {
            
            if (this.calls_capture > 0) return;
            calls_capture++;
            try
            {
                this.EVB.Configure_Spare_GPIO(measurement_index, 
                                              (combo_edit_type.Selection.Item == COMBO_EDIT_INPUT) 
                                              ? SignalDirection.Input : SignalDirection.Output);

                // The shared array changes only after the device accepts the new direction, which
                // keeps it in step with the hardware.
                types_vdzs[measurement_index - 1] = combo_edit_type.Selection.Item;
                
            }
            catch (Exception ex)
            {
                Show_Error_Message(ex, "Unable to set state of measurement circuit " + measurement_index.ToString() + " to " + combo_edit_type.Selection.Item);

                // Because there are only two choices, the opposite of the rejected one is taken as
                // the prior setting; Init re-selects it while the guard is still raised.
                string restore = (combo_edit_type.Selection.Item == COMBO_EDIT_INPUT) ? COMBO_EDIT_OUTPUT : COMBO_EDIT_INPUT;

                combo_edit_type.Init(new string[] { COMBO_EDIT_INPUT, COMBO_EDIT_OUTPUT }, false, false, restore);

                types_vdzs[measurement_index - 1] = restore;
            }
            calls_capture--;

        }
    }
}
