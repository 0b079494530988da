/*
 * A popup edit control that shows a one-line caption summarising a spread spectrum profile, and
 * hosts a ControlPane in its popup. Bind stores the profile, computes the caption, then subscribes
 * to the profile and its config so the caption tracks later changes. Just before the popup opens,
 * the hosted pane is configured with the same profile, so Bind must run before the popup can be
 * opened.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Data.SpreadSpectrum;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.DepProp;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.UI.ConfigPanes.SpreadSpectrum
{
    class ControlDisEditControl : PopupEditControlWithManager<ControlPane>
    {
        /// <summary>
        /// Null until Bind runs; the caption and the popup setup both read it.
        /// </summary>
        Si5332SpreadSpectrumProfile _profile;
        Si5332Design _design;

        public ControlDisEditControl()
        {
            // Subscribed once here, so the pane is configured again with the current profile every
            // time the popup opens.
            Manager.BeforePopup += Manager_BeforePopup;
        }

        void Manager_BeforePopup(object sender, System.EventArgs e)
        {
            Manager.Control.Config_HD_WC_PC(_profile);
        }

        void Update_Caption()
        {
            // With no spread direction the caption is fixed and the control is disabled; returning
            // early skips the modulation and enable texts.
            if (_profile.Direction == Si5332SpreadSpectrumDirection.None)
            {
                Caption = "Control Not Enabled";
                IsEnabled = false;
                return;
            }

            IsEnabled = true;

            string format = "{0} {1}";
            // Center spread gets one label and any other non-None direction gets the other; these
            // match the ControlDropDown captions.
            string dir_mode = _profile.Direction == Si5332SpreadSpectrumDirection.Center_Spread ? "INT9143_C" : "INT9143_D";

            // For example, a modulation M with center spread gives "M INT9143_C".
            Caption = string.Format(
                format,
                _profile.Modulation,
                dir_mode);

            // The default-enabled state is added only in HD_WC, the only state in which
            // ControlPane shows its Enabled_Control editor.
            if (_profile.Config.Control_State == Si5332SpreadSpectrumControlState.HD_WC)
            {
                string enabled = _profile.Default_Enabled ? "Enabled" : "Disabled";
                Caption = string.Concat(Caption, ", ", enabled);
            }
        }

        public void Bind(Si5332Design design, Si5332SpreadSpectrumProfile profile)
        {
            _design = design;
            _profile = profile;

            // The first caption is computed here because the handlers only fire on later changes.
            Update_Caption();

            _profile.Config.Add_PropertyChanged_Weak_Handler(Config_PropertyChanged);
            _profile.Add_PropertyChanged_Weak_Handler(Profile_PropertyChanged);
        }

        void Config_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Only a change of Control_State alters the caption, because it decides whether the
            // enable text is added.
            if (args.PropertyName == nameof(_profile.Config.Control_State))
            {
                Update_Caption();
            }
        }

        void Profile_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Any profile change refreshes the caption, since direction, modulation and
            // Default_Enabled all appear in it.
            Update_Caption();
        }
    }
}
