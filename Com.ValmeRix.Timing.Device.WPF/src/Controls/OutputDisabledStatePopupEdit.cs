/*
 * Shows an output's disabled state as a caption with a popup for editing it. Bind stores the two
 * bindings and the clock config, subscribes to changes of the disabled-state binding and of the
 * config, and refreshes the display. Bind has to run before the popup opens, because
 * Manager_BeforePopup passes the same bindings on to the popup control. Every change from either
 * source runs Update_Display, which enables the control only while the output mode is not OFF and
 * sets the caption and the input-needed mark from the format mode and the disabled state.
 */
using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.DepProp;
using System;
using System.ComponentModel;
namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
    public class OutputDisabledStatePopupEdit : PopupEditControlWithManager<OutputDisabledStateControl>
    {
        private Com.ValmeRix.Timing.WPF.Misc.GenericBinding Disabled_State_Member;
        private Com.ValmeRix.Timing.WPF.Misc.GenericBinding Format_Mode_Member;
        private ClockConfig Output;
        private OutputModeID Format_Mode
        {
            get
            {
                return Format_Mode_Member.OZ<OutputModeID>();
            }
        }
        private OutputDisabledStateID Disabled_State
        {
            get
            {
                return Disabled_State_Member.OZ<OutputDisabledStateID>();
            }
        }
        private bool Is_CMOS
        {
            get
            {
                // Both LVCMOS and CMOS count as CMOS here; every other format mode takes the
                // non-CMOS branch in Update_Display.
                return Format_Mode == OutputModeID.MODE_LVCMOS || Format_Mode == OutputModeID.MODE_CMOS;
            }
        }
        public OutputDisabledStatePopupEdit()
        {
            base.Manager.BeforePopup += new EventHandler(Manager_BeforePopup);
        }
        public void Bind(Com.ValmeRix.Timing.WPF.Misc.GenericBinding disabled_state_member, Com.ValmeRix.Timing.WPF.Misc.GenericBinding driver_format_mode_member, ClockConfig output)
        {
            this.Disabled_State_Member = disabled_state_member;
            this.Format_Mode_Member = driver_format_mode_member;
            this.Output = output;
            disabled_state_member.Add_Changed_Handler(new EventHandler<PropertyChangedEventArgs>(Disabled_State_Obj_PropertyChanged));
            PropertyChangedListener.Create(output, new EventHandler<PropertyChangedEventArgs>(Clock_Object_PropertyChanged));
            this.Update_Display();
        }
        private void Manager_BeforePopup(object sender, EventArgs e)
        {
            base.Manager.Control.Bind(this.Disabled_State_Member, this.Format_Mode_Member);
        }
        private void Disabled_State_Obj_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change of the disabled state closes any open popup before the caption is
            // refreshed.
            base.Manager.Hide();
            this.Update_Display();
        }
        private void Clock_Object_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.Update_Display();
        }
        private void Update_Display()
        {
            base.IsEnabled = (this.Output.Mode != ClockConfigMode.OFF);
            bool flag = base.IsEnabled;
            if (flag)
            {
                // Input is marked as needed in only two cases: a CMOS mode with TRISTATE, or a
                // non-CMOS mode with DISABLED_LO. For example, CMOS with DISABLED_LO gives false,
                // so the caption shows the state's own text.
                if (!this.Is_CMOS || this.Disabled_State != OutputDisabledStateID.TRISTATE)
                {
                    if (!this.Is_CMOS)
                    {
                        flag = (this.Disabled_State == OutputDisabledStateID.DISABLED_LO);
                    }
                    else
                    {
                        flag = false;
                    }
                }
                else
                {
                    flag = true;
                }
            }
            else
            {
                flag = false;
            }
            bool flag2 = flag;
            UIElementDepProps.SetInput_Needed(base.Combo, flag2);
            // The caption checks a disabled control first, then the input-needed text, and
            // otherwise shows the current disabled state as text.
            if (!base.IsEnabled)
            {
                base.Caption = JEK.ZZ(45499);
            }
            else if (flag2)
            {
                base.Caption = JEK.ZZ(19896);
            }
            else
            {
                base.Caption = TimingUtils.ToString(this.Disabled_State_Member.OZ<OutputDisabledStateID>());
            }
        }
    }
}
