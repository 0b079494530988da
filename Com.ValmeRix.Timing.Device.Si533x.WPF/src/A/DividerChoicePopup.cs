/*
 * A popup editor whose caption shows the divider of the first bound output. When the popup opens,
 * it hands its outputs to a DividerChoiceControl. It listens to each bound output, and a change of
 * divider or mode refreshes the caption and closes the popup. If no output is enabled, the editor
 * shows a fixed caption and is disabled.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using System;
using System.ComponentModel;
using System.Linq;

namespace A
{
    public class DividerChoicePopup : PopupEditControlWithManager<DividerChoiceControl>, IOutputClockEditor, IBindClock<Si533xDesign>
    {
        private Si533xClockOutputConfig[] Outputs;
        private Si533xDesign Bound_Design;

        public DividerChoicePopup()
        {
            // The outputs are rebound on every opening, so the control reflects the current
            // outputs each time.
            Manager.BeforePopup += Manager_BeforePopup;
        }

        private DividerName? Divider => Outputs[0].Divider;

        public void Bind(Si533xDesign design, string clock_name)
        {
            Bind_Outputs(design, clock_name);
        }

        public void Bind_Outputs(Si533xDesign design, params string[] names)
        {
            // Clock names are looked up in the design's output list before binding.
            Bind_Outputs(design, design.Config.Outputs.Find_By_Names(names));
        }

        public void Bind_Outputs(Si533xDesign design, params Si533xClockOutputConfig[] configs)
        {
            Bound_Design = design;

            Outputs = configs;

            foreach (var i in configs)
            {
                PropertyChangedListener.Create(i, Output_PropertyChanged);
            }

            Update_Caption();
        }

        private void Output_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property changes are ignored, so the popup stays open for them.
            if (e.PropertyName == Si533xClockOutputConfig.Divider_Key || e.PropertyName == ClockConfig.Mode_Key)
            {
                Update_Caption();

                // Closing after a divider change means one click in the control both sets the
                // value and dismisses the popup.
                Manager.Hide();
            }
        }

        private void Manager_BeforePopup(object sender, System.EventArgs e)
        {
            Manager.Control.Bind_Outputs(Outputs);
        }

        void Update_Caption()
        {
            // For example, two outputs that are both Disabled give caption QVK.PL1 and a disabled
            // editor. If either output is Normal, the editor is enabled.
            if (!Outputs.Any(i => i.Mode != ClockConfigMode.Disabled))
            {
                Caption = QVK.PL1;
                IsEnabled = false;
            }
            else
            {
                // A null divider, meaning auto, shows QLF.VQI.
                Caption = Divider.HasValue ? Divider.Value.Name : QLF.VQI;
                IsEnabled = true;
            }
        }

        /// <summary>
        /// The interface's Tag is routed to this control's own Tag property.
        /// </summary>
        object IBindClock<Si533xDesign>.Tag { get => Tag; set => Tag = value; }
    }
}
