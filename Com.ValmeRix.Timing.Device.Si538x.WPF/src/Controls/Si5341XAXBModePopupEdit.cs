/*
 * Shows the design's XA/XB mode as a caption on a popup editor and keeps that caption current.
 * Bind stores the design, sets the caption straight away, then subscribes a weak handler to
 * property changes on the XA/XB config; each change recomputes the caption and hides the popup.
 * Just before the popup opens, its inner control is bound to the same config under the mode key.
 * Bind must therefore be called before the popup can be shown, since both paths read _design.
 */
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal;
using Com.ValmeRix.Timing.WPF.Controls;
using System;
using System.ComponentModel;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
    public class Si5341XAXBModePopupEdit : PopupEditControlWithManager<Si5341XAXBModeControl>
    {
        #region Data Members
        private Si538xDesign _design;
        #endregion

        #region Hooking
        public Si5341XAXBModePopupEdit()
        {
            this.Manager.BeforePopup += Manager_BeforePopup;
        }
        #endregion

        #region Methods

        #region Public
        public void Bind(Si538xDesign design)
        {
            _design = design;

            Update_Caption();

            // The handler does not check the property name, so any property change on the XA/XB
            // config refreshes the caption and closes the popup.
            _design.Config.XA_XB.Add_PropertyChanged_Weak_Handler(XAXB_PropertyChanged);
        }
        #endregion
        #region Private
        private void XAXB_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Update_Caption();

            // Hide the popup
            this.Manager.Hide();
        }
        /// <summary>
        /// The inner control is bound on every opening, so it edits the config of whichever design
        /// was last passed to Bind.
        /// </summary>
        private void Manager_BeforePopup(object sender, EventArgs e)
        {
            this.Manager.Control.Bind(_design.Config.XA_XB, Si538xXAXBConfig.Mode_Key);
        }
        /// <summary>
        /// Maps the current mode to display text; for example, ModeID.XTAL gives "Crystal".
        /// </summary>
        private void Update_Caption()
        {
            switch (_design.Config.XA_XB.Mode)
            {
                case Si538xXAXBConfig.ModeID.Internal:
                    Caption = "Embedded";
                    break;
                case Si538xXAXBConfig.ModeID.External:
                    Caption = "External";
                    break;
                case Si538xXAXBConfig.ModeID.States:
                    Caption = "Clock Inputs";
                    break;
                case Si538xXAXBConfig.ModeID.XTAL:
                    Caption = "Crystal";
                    break;
                default:
                    // Any mode outside the four handled ones throws rather than leaving a stale
                    // caption.
                    throw new Exception();
            }
        }
        #endregion

        #endregion
    }
}
