/*
 * Base class for radio-popup editors that pick a clock's configuration mode. It binds to a named
 * input or output clock of a design. Subclasses supply which modes are offered and their labels,
 * and this class uses each mode's enum name as its caption.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.OPN;
using Com.ValmeRix.Timing.Device.WPF;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
    public abstract class ClockConfigModeControl:EnumRadioPopupEditControl2<ClockConfigMode>,IBindClock,IBindClock<ISingleDeviceDesign>
    {
        public ISingleDeviceDesign Design { get; protected set; }
        public IClockConfig Clock { get; private set; }

        public ClockConfigModeControl()
        {
            Popup_Width = 300;
        }
        public void Bind(ISingleDeviceDesign design, string clock_name)
        {
            Design = design;
            var c = Design.Meta.Input_Or_Output(clock_name);
            // An unknown name hides the control instead of throwing. Design is still replaced, but
            // Clock keeps whatever it held before.
            this.SetVisible(c != null);
            if (c != null)
            {
                Bind((IClockConfig)c);
            }
        }
        public virtual void Bind(IClockConfig clock)
        {
            Clock = clock;            
            // Binds the editor to the clock's mode property, the one named by
            // ClockConfig.Mode_Key.
            Bind(clock, ClockConfig.Mode_Key);
        }

        protected override string Value_Caption(ClockConfigMode mode)
        {
            return mode.ToString();
        }

        object IBindClock<ISingleDeviceDesign>.Tag
        {
            get => Tag;
            set => Tag = value;
        }
    }
}
