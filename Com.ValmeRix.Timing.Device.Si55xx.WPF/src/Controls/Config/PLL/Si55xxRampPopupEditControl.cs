/*
 * Shows a ramp as a one-line caption that opens a popup holding the full ramp editor. The caption
 * and the input-needed flag follow every ramp change. The popup's editor is rebound to the current
 * ramp each time, just before it opens.
 */
using System;
using System.ComponentModel;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.PLL
{
    internal class Si55xxRampPopupEditControl : PopupEditControlWithManager<Si55xxRampControl>
    {
        private Si55xxPLLRampConfig Ramp;

        public Si55xxRampPopupEditControl()
        {
            Manager.BeforePopup += Manager_BeforePopup;
        }

        public void Bind(Si55xxPLLRampConfig ramp)
        {
            if (Ramp != null)
                Ramp.PropertyChanged -= Ramp_PropertyChanged;

            Ramp = ramp;
            Ramp.PropertyChanged += Ramp_PropertyChanged;

            Update_Caption();
        }

        private void Manager_BeforePopup(object sender, EventArgs e)
        {
            Manager.Control.Bind(Ramp);
        }

        private void Ramp_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Update_Caption();
        }

        private void Update_Caption()
        {
            Caption = Ramp.ToString();
            // Flags the caption when the ramp's check reports an error.
            Input_Needed = Ramp.Check(false).Has_Error;
        }
    }
}
