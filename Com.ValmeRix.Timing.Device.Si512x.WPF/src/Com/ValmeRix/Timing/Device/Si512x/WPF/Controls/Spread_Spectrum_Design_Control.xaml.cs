/*
 * Popup edit control whose caption names the current spread-spectrum modulation type and whose
 * popup hosts a SpreadSpectrumSettingsControl. BindData keeps the design only if it is an
 * Si512xDesign, sets the caption and listens to the config. Each config change recomputes the
 * caption and closes the popup. The popup content is bound to the Misc config each time, just
 * before the popup opens.
 */
namespace Com.ValmeRix.Timing.Device.Si512x.WPF.Controls
{
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Device.Si512x.Data;
    using Com.ValmeRix.Timing.Device.Si512x.Misc;
    using Com.ValmeRix.Timing.WPF.Controls;
    using System;
    using System.ComponentModel;
    using System.Windows;
    using Com.ValmeRix.Timing.Device.Misc;

    public class SpreadSpectrumDesignControl : PopupEditControlWithManager<SpreadSpectrumSettingsControl>
    {
        private Si512xDesign _design;

        public SpreadSpectrumDesignControl()
        {
            // Subscribed in the constructor, so a popup opened before BindData runs hits the null
            // guard in Manager_BeforePopup.
            this.Manager.BeforePopup += this.Manager_BeforePopup;
        }

        public void BindData(ISingleDeviceDesign design)
        {
            this._design = design as Si512xDesign;
            // A design of any other type leaves _design null, so the caption stays as it was and
            // popups bind nothing.
            if (this._design == null)
            {
                return;
            }

            this.Bind_Panel_Contents();
            this._design.Config.Add_PropertyChanged_Weak_Handler(this.Config_PropertyChanged);
        }

        private void Config_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // There is no PropertyName filter: any config property change redraws the caption and
            // hides an open popup.
            this.Bind_Panel_Contents();
            this.Manager.Hide();
        }

        private void Manager_BeforePopup(object sender, EventArgs e)
        {
            if (this._design == null)
            {
                return;
            }

            this.Manager.Control.BindData(this._design.Config.Misc, Si512xMiscConfig.Spread_Spectrum_Modulation_Key);
        }

        private void Bind_Panel_Contents()
        {
            // Any value other than these three cases leaves Caption unchanged.
            switch (this._design.Config.Misc.Spread_Spectrum_Modulation_Type)
            {
                case Si512xSpreadSpectrumModulationType.Center_Spread_Mid:
                    this.Caption = "CENTER";
                    break;
                case Si512xSpreadSpectrumModulationType.Center_Spread_High:
                    this.Caption = "DOWN";
                    break;
                case Si512xSpreadSpectrumModulationType.Center_Spread_Low:
                    this.Caption = "UP";
                    break;
            }
        }
    }
}
