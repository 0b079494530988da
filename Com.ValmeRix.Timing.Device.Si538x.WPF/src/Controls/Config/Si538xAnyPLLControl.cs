/*
 * Acts as a container that shows one of two PLL editors depending on whether the chosen PLL has a
 * 1 Hz input. It creates and swaps the child control only when the needed type changes, then binds
 * it. In the designer it binds itself to a sample design at PLL 0.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config
{
    public class Si538xAnyPLLControl : Grid
    {
        Control ActualControl;
        public Si538xAnyPLLControl ()
        {
            if (this.Is_Design_Time ())
            {
                Bind (Si538xDesign.Sample (), 0);
            }
        }
        public void Bind (Si538xDesign design, int pll_index)
        {
            // For example, if PLLs[2] has Has_1Hz_Input set, Bind(design, 2) uses the MCU loop
            // control, which binds to the whole design and ignores pll_index.
            Type ctrl_type = design.Config.PLLs[pll_index].Has_1Hz_Input ? typeof (Si5383MCULoopConfigControl) : typeof (Si538xPLLControl);
            // An existing child of the right type is reused and only rebound; of the two casts
            // below, only the one that matches the child's type calls Bind.
            if (ActualControl == null || ActualControl.GetType () != ctrl_type)
            {
                ActualControl = (Control)Activator.CreateInstance (ctrl_type);
                // NaN gives WPF automatic sizing, so the child fills the grid.
                ActualControl.Width = double.NaN;
                ActualControl.Height = double.NaN;
                // The old editor is removed before the new one is added, so the grid only ever
                // holds one child.
                this.Clear_Children ();
                Children.Add (ActualControl);
            }
            (ActualControl as Si5383MCULoopConfigControl)?.Bind (design);
            (ActualControl as Si538xPLLControl)?.Bind (design, pll_index);
        }
    }
}
