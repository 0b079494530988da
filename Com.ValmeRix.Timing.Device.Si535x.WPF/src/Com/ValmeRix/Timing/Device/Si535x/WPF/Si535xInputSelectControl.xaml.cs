/*
 * Sets up an input-selection panel for an Si535x design. LOAD stores the design, hands it to the
 * child controls, and shows or collapses sub-controls according to the part ID and the number of
 * inputs. It then subscribes to every input config, so any later property change re-runs
 * UpdateInputVisibility. That method reads the stored design field, so LOAD must run before any
 * input change is handled. Si535xHeaderTBK is a label that meets the bind interface with an empty
 * Bind.
 */
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpf.Editors;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si535x.WPF.Controls.Feature;

namespace Com.ValmeRix.Timing.Device.Si535x.WPF
{
    public partial class Si535xInputSelectControl : UserControl
    {
        private Si535xDesign m_design;

        public Si535xInputSelectControl()
        {
            InitializeComponent();
        }

        public void LOAD(Si535xDesign m_design)
        {
            this.m_design = m_design;

            Si535xClockGeneratorSREService.SetClockTable(m_design, rm_clock_table);

            m_input_select_control.SetDesign(m_design, "NUMINS_PIN");
            m_VCXO_ramping_expanded_control.SetDesign(m_design);
            m_spread_spectrum_control.SetDesign(m_design);
            // Only Si5345 and Si5348 show the VCXO ramping control; every other part collapses it.
            if (m_design.Part_ID == PartID.Si5345 || m_design.Part_ID == PartID.Si5348)
                m_VCXO_ramping_expanded_control.Visibility = Visibility.Visible;
            else
                m_VCXO_ramping_expanded_control.Visibility = Visibility.Collapsed;

            // With a single input, the label, combo and panel all collapse. The next line still
            // reads Inputs[0], so at least one input is assumed.
            if (m_design.Config.Inputs.Count < 2)
            {
                m_input_select_tbk.Visibility = System.Windows.Visibility.Collapsed;
                m_input_select_combo.Visibility = System.Windows.Visibility.Collapsed;
                m_input_select_panel.Visibility = System.Windows.Visibility.Collapsed;
            }
            m_input_control.R_Slider(m_design.Config.Inputs[0], Si535xClockInputConfig.Load_Capacitance_Key);

            foreach (Si535xClockInputConfig cfg in m_design.Config.Inputs)
            {
                // Every input is watched, not just the first, because the select control depends
                // on the input count as well as the first input's mode.
                cfg.Add_PropertyChanged_Weak_Handler(this.Input_PropertyChanged);
            }
            UpdateInputVisibility();
            // Once the placeholder has been replaced it is gone, so a second LOAD leaves the first
            // part ID in the text.
            txtPartID.Text = txtPartID.Text.Replace("XXXXX", m_design.Part_ID.ToString());

            m_REF_Doubler_Property_Control.Visibility = m_design.Part_ID == PartID.Si5347 || m_design.Part_ID == PartID.Si5344 ? Visibility.Visible : Visibility.Collapsed;

            m_REF_Freq_Property_Control.Visibility = (m_design.Part_ID == PartID.Si5348 || m_design.Part_ID == PartID.Si5345) ? Visibility.Visible : Visibility.Collapsed;

            m_si535xPhaseLockedLoopControl.Visibility = m_design.Part_ID == PartID.Si5349 || m_design.Part_ID == PartID.Si5346 ? Visibility.Visible : Visibility.Collapsed;
        }

        private void Input_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            UpdateInputVisibility();
        }

        private void UpdateInputVisibility()
        {
            if (m_design.Config.Inputs.Items.Count() < 2)
            {
                m_input_select_control.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                m_input_select_control.Visibility = System.Windows.Visibility.Visible;
            }

            // m_INSD and m_input_control are shown in turn: FIXEDCLOCK on input 0 shows m_INSD and
            // hides m_input_control, and any other mode does the reverse.
            m_INSD.Visibility = m_design.Config.Inputs[0].Mode == ClockConfigMode.FIXEDCLOCK ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            m_input_control.Visibility = m_design.Config.Inputs[0].Mode == ClockConfigMode.FIXEDCLOCK ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
        }
    }


    internal class Si535xHeaderTBK : Label, IBindClock<Si535xDesign>
    {
        public void Bind(Si535xDesign design, string clock_name)
        {
        }
    }
}
