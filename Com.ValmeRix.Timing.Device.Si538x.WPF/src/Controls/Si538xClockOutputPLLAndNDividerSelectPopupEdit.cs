/*
 * A popup editor that shows which PLL and N divider a group of clock outputs use, and hosts a
 * selection control bound to those outputs each time the popup opens. Bind stores the outputs,
 * subscribes to their property changes and builds the caption. Each relevant change rebuilds the
 * caption and may close the popup. Design and N_Divider are read from the first bound output, so
 * at least one output must be bound before the caption is built.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Si538xClockOutputMode = Com.ValmeRix.Timing.Device.Data.ClockConfigMode;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
    public class Si538xClockOutputPLLAndNDividerSelectPopupEdit : PopupEditControlWithManager<Si538xClockOutputPLLAndNDividerSelectControl>, ISi538xBindClock, IBindClock<Si538xDesign>
    {
        // Methods

        public Si538xClockOutputPLLAndNDividerSelectPopupEdit()
        {
            // Subscribing here means the popup control is rebound with the current outputs on
            // every opening, not once at Bind time.
            this.Manager.BeforePopup += new EventHandler(this.Manager_BeforePopup);
        }

        public void Bind(Si538xDesign design, string clock_name)
        {
            Bind(design, new string[] { clock_name });
        }
        public void Bind(Si538xDesign design, params string[] clock_names)
        {
            // Find_By_Names resolves the names against the design's outputs, and the result goes
            // to the array overload below.
            Bind(design.Config.Outputs.Find_By_Names(clock_names));
        }
        public void Bind(params Si538xClockOutputConfig[] all_outputs)
        {
            // This must be assigned before Design is read on the next line, because Design reads
            // the first element; an empty array would throw there.
            __Si538xClockOutputs__ = all_outputs;

            // On P-like grades, every output in the design is observed, because changes on other
            // outputs can affect this caption. Otherwise only the bound outputs are observed. The
            // weak event manager keeps the outputs from holding this control alive.
            if (Design.Meta.Is_P_Like_Grade)
            {
                foreach (Si538xClockOutputConfig output in Design.Config.Outputs)
                {
                    // An empty property name subscribes to every property change; the handler
                    // filters by name.
                    PropertyChangedEventManager.AddHandler(output, this.Output_PropertyChanged, string.Empty);
                }
            }
            else
            {
                foreach (Si538xClockOutputConfig output in all_outputs)
                {
                    PropertyChangedEventManager.AddHandler(output, this.Output_PropertyChanged, string.Empty);
                }
            }
            RefreshButtonCaption();
        }
        private void Output_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Reason for Mode being observed: Input clock straight thru mode implies PLL is off.
            // Reason for PLL being observed: A PLL may be no longer available due to PLL power up state issue. So if the user change another output to a different PLL the N Divider list may have to grey out.
            // Reason for P being observed: An correct frequency may not be possible with the old N Divider. So if P change N Divider is re-calculated.
            if (e.PropertyName == Si538xClockOutputConfig.N_Divider_Key
                || e.PropertyName == Si538xClockOutputConfig.Mode_Key
                || e.PropertyName == Si538xClockOutputConfig.PLL_Key
                || e.PropertyName == "P_Integer"
                || e.PropertyName == ClockFrequency.Frequency_Key)
            {
                // The cast holds because only output configs are subscribed in Bind.
                Si538xClockOutputConfig changed_output = (Si538xClockOutputConfig)sender;
                RefreshButtonCaption();
                // Moving an output to a PLL other than C closes the popup, while a change to C
                // leaves it open.
                if (e.PropertyName == Si538xClockOutputConfig.PLL_Key && changed_output.PLL != Si538xPLLID.C)
                {
                    Manager.Hide();
                }

                if (e.PropertyName == Si538xClockOutputConfig.N_Divider_Key)
                {
                    Manager.Hide();
                }
            }
        }
        private void Manager_BeforePopup(object sender, EventArgs e)
        {
            Manager.Control.Bind(__Si538xClockOutputs__);
        }

        private void RefreshButtonCaption()
        {
            // If no bound output has a known mode, the caption becomes "?" and the control is
            // disabled.
            bool __Si538xClockOutputs__is_known = __Si538xClockOutputs__.Any(o => o.Mode != Si538xClockOutputMode.Null);
            bool has_PLL_parameter = __Si538xClockOutputs__.Any(o => o.PLL != null);
            bool is_assigned_to_ZDB = __Si538xClockOutputs__.Any(o => o.Is_Assigned_To_ZDB);
            bool uses_ZDB_N_Divider = __Si538xClockOutputs__.Any(o => o.N_Divider == ZDB_N_Index);
            // This is true only when the design enables ZDB and some bound output either is
            // assigned to ZDB or already uses the ZDB N divider.
            bool is_ZDB_Capable = Design.Meta.Is_ZDB_Enabled && (is_assigned_to_ZDB || uses_ZDB_N_Divider);
            bool have_child_using_gainCAL = Design.Meta.Is_Gen2_Mixed_PICAL_And_GAINCAL_Part && Design.Meta.Inner_Loop_Cal == InnerLoopCalibration.GainCal;
            bool EditControl_Input_Needed = false;
            if (__Si538xClockOutputs__is_known == false)
            {
                Caption = "?";
                this.IsEnabled = false;
            }
            else if (has_PLL_parameter == false)
            {
                Caption = "N/A";
                this.IsEnabled = true;
                EditControl_Input_Needed = true;
            }
            else // has_PLL_parameter
            {
                // The PLL comes from the first bound output that has one, and N from the first
                // bound output; the others are assumed to share its PLL.
                Si538xPLLID c0_PLL = __Si538xClockOutputs__.First(o => o.PLL != null).PLL.Value;
                string pll_name = Design.Meta.PLL_Name((int)c0_PLL);
                // PLLs other than the one that hosts multiple N dividers show only their name.
                if ((int)c0_PLL != Design.Meta.PLL_Index_That_Multiple_N_Dividers_Are_On) // If this PLL is any one of the PLL that do not support multiple N Dividers.
                {
                    this.IsEnabled = true;
                    Caption = pll_name;
                }
                else
                {
                    // With two PLLs available, PLL name "B" and N_Divider 1, the caption becomes
                    // "B, N1". With a single PLL the prefix is dropped, giving "N1".
                    Caption = Design.Meta.Num_PLLs_Avail > 1 ? pll_name + ", ": "";
                    if (is_ZDB_Capable)
                    {
                        Caption += "N" + ZDB_N_Index + " fixed.";
                        // The mode is always known in this branch, so editing is blocked only when
                        // an output is assigned to ZDB.
                        IsEnabled = !is_assigned_to_ZDB && __Si538xClockOutputs__is_known;
                    }
                    else
                    {
                        // A JESD204 output with no N divider gets the same "N/A" caption as the
                        // no-PLL case and flags that input is needed.
                        if (N_Divider == null && __Si538xClockOutputs__.Any(o => o.JESD204.Is_JESD))
                        {
                            Caption = "N/A";
                            EditControl_Input_Needed = true;
                        }
                        else
                        {
                            if (N_Divider == null)
                            {
                                Caption += Design.Meta.Num_PLLs_Avail > 1 ? "multiple Ns": "N/A";
                            }
                            else
                            {
                                Caption += "N" + N_Divider;
                            }
                        }
                        // This keeps the control disabled on mixed PICAL/GAINCAL parts that run
                        // gain calibration.
                        IsEnabled = !have_child_using_gainCAL;
                    }
                }
            }
            // Input_Needed is set only in the two "N/A" cases that set the flag above: no PLL, or
            // a JESD204 output without an N divider.
            Input_Needed = EditControl_Input_Needed;
        }

        private Si538xClockOutputConfig[] __Si538xClockOutputs__;
        private int? N_Divider // from the view of the control.
        {
            // Only the first output's divider is shown, even when several outputs are bound.
            get { return __Si538xClockOutputs__[0].N_Divider; }
        }
        private Si538xDesign Design
        {
            get { return __Si538xClockOutputs__[0].Design; }
        }
        private int ZDB_N_Index
        {
            // When the design has no ZDB this returns -1, so uses_ZDB_N_Divider is true only if an
            // output's N_Divider is -1.
            get { return Design.Config.ZDB == null? -1 : Design.Config.ZDB.N_Divider_Index; }
        }
        object IBindClock<Si538xDesign>.Tag
        {
            // The explicit interface member forwards to the control's own Tag property.
            get { return this.Tag; }
            set { this.Tag = value; }
        }
    }
}
