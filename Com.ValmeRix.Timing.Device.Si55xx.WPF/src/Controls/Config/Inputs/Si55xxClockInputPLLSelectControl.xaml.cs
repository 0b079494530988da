/*
 * Builds the popup body that lists one check box per PLL in the design and lets the user assign
 * the bound input clock to each PLL. Bind wires change listeners, removes the previous check boxes
 * and rebuilds the list. PLLs that support input assignment get a live check box; the rest are
 * shown beside a lock icon whose tooltip gives the reason. Each check box carries its PLL in Tag,
 * which the edit handler and Update_Editable_States both read back, and changes to the input or
 * topology rerun Update_Editable_States.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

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

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Inputs
{
    /// <summary>
    /// Interaction logic for Si55xxClockInputPLLSelectControl.xaml
    /// </summary>
    public partial class Si55xxClockInputPLLSelectControl : UserControl
    {
        /// <summary>
        /// Input being edited, set by Bind; it must be set before any handler or the Design getter
        /// runs, since they dereference it.
        /// </summary>
        Si55xxInputConfig Input;

        Si55xxDesign Design { get { return this.Input.Design; } }

        public Si55xxClockInputPLLSelectControl()
        {
            InitializeComponent ();
        }

        /// <summary>
        /// Check boxes built by the last Bind, in PLL order; Update_Editable_States walks this
        /// list, locked ones included.
        /// </summary>
        List<SiCheckEdit> Checks = new List<SiCheckEdit>();

        public void Bind (Si55xxInputConfig input)
        {
            this.Input = input;

            input.PropertyChanged += new PropertyChangedEventHandler(Input_PropertyChanged);

            // Listen to topology config changes (as the Triple_Loop affects which PLLs can be edited).
            this.Design.Config.Topology.PropertyChanged += new PropertyChangedEventHandler(Topology_PropertyChanged);

            // Detach handlers from the previous check boxes so a rebind does not leave old boxes
            // writing assignments.
            foreach (SiCheckEdit check in this.Checks)
            {
                check.EditValueChanged -= new EventHandler<DevExpress.Xpf.Editors.EditValueChangedEventArgs>(Check_EditValueChanged);
            }

            this.Checks.Clear ();

            this.StackPanel.Children.Clear ();

            foreach (Si55xxPLLConfig pll in this.Design.Config.PLLs.Values)
            {
                SiCheckEdit check = new SiCheckEdit ();

                check.Content = pll.User_Name;
                check.Tag = pll;

                this.Checks.Add (check);

                if (pll.Is_Feature_Available(Si55xxPLLFeature.InputClockAssignment))
                {
                    // Only assignable PLLs get their current state and an edit handler; locked
                    // ones stay display-only.
                    check.IsChecked = pll.Inputs[this.Input.Name].Assigned;

                    check.EditValueChanged += new EventHandler<DevExpress.Xpf.Editors.EditValueChangedEventArgs>(Check_EditValueChanged);

                    this.StackPanel.Children.Add(check);
                }
                else
                {
                    // Locked PLL: the check box and a lock icon sit in one horizontal row, with
                    // the icon's tooltip explaining why assignment is off.
                    StackPanel panel = new StackPanel ();

                    panel.Orientation = Orientation.Horizontal;

                    panel.Children.Add (check);

                    LockedImageSmallControl control = new LockedImageSmallControl ();

                    control.ToolTip = pll.Reason_Input_Clock_Assignment_Disabled();

                    control.SetMarginLeft(5);

                    panel.Children.Add(control);

                    this.StackPanel.Children.Add(panel);
                }
            }

            // Runs after the list is built so the first enablement pass sees every check box.
            this.Update_Editable_States ();
        }

        void Check_EditValueChanged (object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            SiCheckEdit check = (SiCheckEdit)sender;

            Si55xxPLLConfig pll = (Si55xxPLLConfig)check.Tag;

            // Writes the new checked state into this PLL's assignment entry for the input, keyed
            // by the input name.
            pll.Inputs[this.Input.Name].Assigned = (bool)check.GetChecked ();
        }

        void Topology_PropertyChanged (object sender, PropertyChangedEventArgs e)
        {
            this.Update_Editable_States ();
        }

        void Input_PropertyChanged (object sender, PropertyChangedEventArgs e)
        {
            this.Update_Editable_States ();
        }

        void Update_Editable_States ()
        {
            foreach (SiCheckEdit check in this.Checks)
            {
                Si55xxPLLConfig pll = (Si55xxPLLConfig)check.Tag;

                // PLL A is special: with a ZDB input in a triple-loop topology its box stays
                // enabled only while checked, so it can be cleared but not newly set. Otherwise a
                // box is enabled when checked or when the PLL supports assignment; for example, an
                // unchecked box for a PLL without the feature is disabled.
                if (pll.ID == Si55xxPLLID.A)
                {
                    if (this.Input.Is_ZDB && this.Design.Config.Topology.Triple_Loop)
                    {
                        check.IsEnabled = check.IsChecked == true;
                        continue;
                    }
                }
                
                check.IsEnabled = check.IsChecked == true || pll.Is_Feature_Available(Si55xxPLLFeature.InputClockAssignment);
            }
        }
    }
}
