/*
 * Shows, as a popup edit's caption, which PLLs the bound input clock is assigned to, and hosts the
 * PLL select control for editing. Bind looks up the input by name and listens to that input's
 * per-PLL assignment entries, the input itself and the topology. Each of these changes reruns
 * Update, which recomputes the caption, the enabled state and Input_Needed. The hosted control is
 * bound to the input just before each popup opens, so it rebuilds its check boxes from the current
 * design.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Forms;
using Com.ValmeRix.Timing.Misc;

using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.Controls.Config.IO;
using Com.ValmeRix.Timing.Device.WPF.Controls.Freq_Plan;
using Com.ValmeRix.Timing.Device.WPF.Misc;

using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Inputs
{
    public class Si55xxClockInputPLLSelectPopupEdit : PopupEditControlWithManager<Si55xxClockInputPLLSelectControl>, ISi55xxBindClock, IBindClock<Si55xxDesign>
    {
        Si55xxDesign Design;
        Si55xxInputConfig Input;

        public Si55xxClockInputPLLSelectPopupEdit ()
            :
            base ()
        {
            this.Manager.BeforePopup += new EventHandler(Manager_BeforePopup);
        }

        public void Bind (Si55xxDesign design, string clock_name)
        {
            this.Design = design;

            this.Input = this.Design.Config.Inputs[clock_name];

            foreach (Si55xxPLLConfig pll in this.Design.Config.PLLs.Values)
            {
                pll.Inputs[clock_name].PropertyChanged += new PropertyChangedEventHandler(Clock_PLL_Config_PropertyChanged);
            }

            this.Input.PropertyChanged += new PropertyChangedEventHandler(Clock_PropertyChanged);
            this.Design.Config.Topology.PropertyChanged += new PropertyChangedEventHandler(Topology_PropertyChanged);

            this.Update ();
        }

        /// <summary>
        /// Explicit interface member that forwards to the control's own Tag.
        /// </summary>
        Object IBindClock<Si55xxDesign>.Tag
        {
            get { return this.Tag; }
            set { this.Tag = value; }
        }

        void Clock_PLL_Config_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.Update();
        }

        void Clock_PropertyChanged (object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the input's mode triggers a refresh; other input properties are
            // ignored here.
            if (e.PropertyName == ClockConfig.Mode_Key)
            {
                this.Update();
            }
        }

        void Manager_BeforePopup (object sender, EventArgs e)
        {
            // Rebinding on every open rebuilds the check list from the current assignments.
            this.Manager.Control.Bind(this.Input);
        }

        void Topology_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.Update();
        }

        void Update()
        {
            Si55xxInputConfig main_input = this.Design.Config.Inputs[this.Input.Name];

            // An input left out of the frequency plan shows "--", is disabled and is not flagged
            // as needed.
            if (!main_input.Include_In_Freq_Plan)
            {
                this.Caption = "--";

                this.IsEnabled = false;

                this.Input_Needed = false;

                return;
            }

            PelsaRel<String> assigned = main_input.PLLs_Assigned_To_Names();

            // With no PLL assigned, the caption reads Not Assigned and Input_Needed is raised
            // while editing stays open.
            if (assigned.Count == 0)
            {
                this.Caption = "Not Assigned";

                this.Input_Needed = true;

                this.IsEnabled = true;
            }
            else
            {
                this.Caption = assigned.Join(", ");

                this.Input_Needed = false;

                // Enabled only if more than one PLL is available for this input's index; for
                // example, a single available PLL leaves the editor disabled.
                this.IsEnabled = this.Design.Meta.Num_PLLs_Avail_For_Input(this.Input.Index) > 1;
            }
        }
        
    }
}
