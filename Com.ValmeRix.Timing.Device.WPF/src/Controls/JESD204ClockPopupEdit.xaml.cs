/*
 * Popup edit field for a clock's pair configuration. The closed field shows a caption, enabled
 * state and input-needed flag computed by Refresh, and each popup opening rebinds the hosted
 * JESD204ClockControl to the current config. Bind listens to both the config and its design's
 * output collection so the caption stays current, and it detaches from the previous config when
 * rebound.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.WPF.Controls;
using System;
using System.Linq;
using System.Windows;

namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
    public class JESD204ClockPopupEdit : PopupEditControlWithManager<JESD204ClockControl>, Device.WPF.Misc.IBindClock, Device.WPF.Misc.IBindClock<ISingleDeviceDesign>
    {
        public JESD204ClockPopupEdit()
        {
            // Rebinding on every opening rebuilds the inner control from the config as it stands
            // at that moment.
            this.Manager.BeforePopup += Manager_BeforePopup;
        }

        public static DependencyProperty Binding_Target_Property = DependencyProperty.Register(nameof(Binding_Target), typeof(BindingTargetID), typeof(JESD204ClockPopupEdit), new FrameworkPropertyMetadata(BindingTargetID.JESD204));
        [System.ComponentModel.Category("ValmeRix"), System.ComponentModel.Description("This is used when Bind(design, clock_name) is called, which will be the case when auto bound via the IBindClock system.")]
        public BindingTargetID Binding_Target
        {
            get { return (BindingTargetID)GetValue(Binding_Target_Property); }
            set { SetValue(Binding_Target_Property, value); }
        }

        public void Bind(ISingleDeviceDesign design, string clock_name)
        {
            IDesignClockOutputConfig clock = design.Config.Outputs[clock_name];
            IClockPairConfig config;
            // Binding_Target picks which pair config of the named output is edited. Any value
            // other than JESD204 falls through to One_PPS.
            switch (Binding_Target)
            {
                case BindingTargetID.JESD204: config = clock.JESD204; break;
                case BindingTargetID.OnePPS:
                default: config = clock.One_PPS; break;
            }

            this.Bind(config);
        }

        private IClockPairConfig config;
        public void Bind(IClockPairConfig config)
        {
            // Unsubscribing first keeps a previously bound config or design from refreshing this
            // control after it has moved on.
            if (this.config != null)
            {
                //Cleanup from prior config.
                {
                    this.config.Design.Config.Outputs.PropertyChanged -= Clocks_PropertyChanged;
                    this.config.PropertyChanged -= Config_PropertyChanged;
                }
            }

            this.config = config;

            // A null config hides the control and subscribes to nothing, so no handler can later
            // reach Refresh with a null config.
            if (config == null)
            {
                this.Visibility = Visibility.Collapsed;
                return;
            }
            else
                this.Visibility = Visibility.Visible;

            this.config.Design.Config.Outputs.PropertyChanged += Clocks_PropertyChanged;
            this.config.PropertyChanged += Config_PropertyChanged;
            Refresh();
        }
        private void Config_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) { Refresh(); }
        private void Clocks_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.Manager.Hide(); // must close the popup, as the prior config may be inaccessible.

            Refresh();
        }
        private void Manager_BeforePopup(object sender, EventArgs e)
        {
            this.Manager.Control.Bind(config);
        }

        private void Refresh()
        {
            if (!(config.Supports_JESD || config.Supports_SYSCLK_1PPS))
            {
                this.Caption = "Unsupported";
                this.IsEnabled = false;
                this.Input_Needed = false;
            }
            else
            {
                this.Caption = config.Label_Short;
                this.IsEnabled = true;
                // Input is flagged only for per-SYSCLK 1PPS sharing whose selected SYSCLK the
                // parent does not support. Single-group 1PPS and non-1PPS configs never flag it.
                this.Input_Needed = this.config.Is_1PPS && !this.config.One_PPS_Is_Single_Group && !this.config.Parent_Supported(this.config.SYSCLK);
            }
        }
        /// <summary>
        /// This explicit implementation forwards the interface's Tag to the element's own Tag.
        /// </summary>
        object Device.WPF.Misc.IBindClock<ISingleDeviceDesign>.Tag { get { return Tag; } set { Tag = value; } }

        public enum BindingTargetID
        {
            JESD204,
            OnePPS
        }
    }
}
