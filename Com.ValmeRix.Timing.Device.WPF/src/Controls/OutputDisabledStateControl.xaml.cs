/*
 * Radio-style choice of an output's disabled state, limited by the driver's format mode. Bind ties
 * each option to one OutputDisabledStateID value of the same property, hides HI, and subscribes to
 * the driver format object's PropertyChanged. Visibility is then recomputed on any property change
 * of that object.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Free.Misc;


namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
    /// <summary>
    /// Interaction logic for OutputDisabledStateControl.xaml
    /// </summary>
    public partial class OutputDisabledStateControl: UserControl
    {
        public OutputDisabledStateControl()
        {
            InitializeComponent();
        }

        private GenericBinding Disabled_State_Member;
        private GenericBinding Format_Mode_Member;
        private OutputModeID Format_Mode => Format_Mode_Member.Get<OutputModeID>();
        private OutputDisabledStateID Disabled_State => Disabled_State_Member.Get<OutputDisabledStateID>();
        private bool Is_CMOS => Format_Mode == OutputModeID.CMOS || Format_Mode == OutputModeID.LCPECL_CMOS;

        /// <summary>
        /// Both bindings are required, and the driver format object must implement
        /// INotifyPropertyChanged because it is cast to that interface for the subscription.
        /// </summary>
        public void Bind(GenericBinding disabled_state_member, GenericBinding driver_format_mode_member)
        {
            if (disabled_state_member == null || driver_format_mode_member == null)
            {
                throw new ArgumentNullException();
            }

            Disabled_State_Member = disabled_state_member;
            Format_Mode_Member = driver_format_mode_member;

            HI.Visibility = Visibility.Collapsed;

            // Each option writes its own enum value to the shared disabled-state property.
            HZ.Bind(disabled_state_member.Object, disabled_state_member.Property, OutputDisabledStateID.HiZ);
            LL.Bind(disabled_state_member.Object, disabled_state_member.Property, OutputDisabledStateID.FullLowLow);
            LC.Bind(disabled_state_member.Object, disabled_state_member.Property, OutputDisabledStateID.LowLowWhenDisabledSet);

            ((INotifyPropertyChanged)driver_format_mode_member.Object).PropertyChanged += Driver_Format_Object_PropertyChanged;

            // Sets LC's visibility once for the initial format and state.
            Update_Visibility();
        }

        private void Driver_Format_Object_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Update_Visibility();
        }

        /// <summary>
        /// LC is shown only for a format that is neither CMOS nor LCPECL_CMOS while
        /// LowLowWhenDisabledSet is already the selected state; for example, CMOS with that state
        /// hides it.
        /// </summary>
        private void Update_Visibility()
        {
            bool cmos_index = Format_Mode == OutputModeID.CMOS || Format_Mode == OutputModeID.LCPECL_CMOS;
            LC.SetVisible(!cmos_index && Disabled_State == OutputDisabledStateID.LowLowWhenDisabledSet);
        }
    }
}
