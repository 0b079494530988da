/*
 * Shows a clock input's mode as a caption and opens Si512xClockModeEdit in a popup run by the base
 * class's Manager. Bind resolves the clock name to an Si512xClockInputConfig in the design's meta
 * data, hides the control when there is none, sets the caption and subscribes to the config's
 * property changes. Before each opening the popup's editor is rebound to that config. Any later
 * property change refreshes the caption and closes the popup.
 */
using System.Windows;
using Com.ValmeRix.Timing.Device.Si512x.Data;
using Com.ValmeRix.Timing.Device.Si512x.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Si512xPart = Com.ValmeRix.Timing.Device.Si512x.Misc.Si512xPart;
using NotifyPropertyChanged = Com.ValmeRix.Timing.Misc.NotifyPropertyChanged;
using Com.ValmeRix.Timing.Device.Data;

namespace A
{
	internal class Si512xClockModePopupEdit : PopupEditControlWithManager<Si512xClockModeEdit>, IBindClock, IBindClock<Com.ValmeRix.Timing.Device.Data.ISingleDeviceDesign>
    {
        private Si512xDesign si512x_design;

        private Si512xClockInputConfig input_config;

        public Si512xClockModePopupEdit()
        {
            // The editor is rebound on every opening, so it always edits the config found by the
            // latest Bind.
            base.Manager.BeforePopup += new EventHandler(Manager_BeforePopup);
        }

        public void Bind(Com.ValmeRix.Timing.Device.Data.ISingleDeviceDesign design, string clock_name)
        {
            // A design that is not an Si512xDesign leaves the method before any lookup or
            // visibility change.
            si512x_design = design as Si512xDesign;
            if (si512x_design == null)
            {
                return;
            }
            input_config = (si512x_design as Com.ValmeRix.Timing.Device.Si512x.Data.Si512xDesign).Meta.Input_Or_Output(clock_name) as Si512xClockInputConfig;
            // The control is visible only when the lookup yields an Si512xClockInputConfig. Any
            // other result, including null, hides it and ends Bind here.
            WPFExtensionMethods.SetVisible(this, input_config != null);
            if (input_config == null)
            {
                return;
            }
            Update_Caption();
            ((NotifyPropertyChanged)input_config).Add_PropertyChanged_Weak_Handler(Clock_Mode_PropertyChanged);
        }

        /// <summary>
        /// This fires for any property of the config, not only the mode. Hiding after the refresh
        /// means a choice in the editor closes the popup.
        /// </summary>
        private void Clock_Mode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Update_Caption();
            base.Manager.Hide();
        }

        private void Manager_BeforePopup(object sender, EventArgs e)
        {
            base.Manager.Control.Bind(input_config, Si512xClockInputConfig.Input_Mode_Key);
        }

        private void Update_Caption()
        {
            if (input_config == null)
            {
                return;
            }
            switch (input_config.Input_Mode)
            {
                case Si512xClockInputConfig.Si512xClockInputMode.Unused:
                    base.Caption = XUZ.ZZ(7311);
                    break;
                case Si512xClockInputConfig.Si512xClockInputMode.CLK_In:
                    base.Caption = XUZ.ZZ(8455);
                    break;
                case Si512xClockInputConfig.Si512xClockInputMode.X_In:
                    base.Caption = XUZ.ZZ(8440);
                    break;
                // Any mode outside the three handled values throws instead of leaving the caption
                // unchanged.
                default:
                    throw new Exception(XUZ.ZZ(8906));
            }
        }

        /// <summary>
        /// The explicit interface property forwards to the element's own Tag.
        /// </summary>
        object IBindClock<Com.ValmeRix.Timing.Device.Data.ISingleDeviceDesign>.Tag
        {
            get
            {
                return base.Tag;
            }
            set
            {
                base.Tag = value;
            }
        }
    }
}
