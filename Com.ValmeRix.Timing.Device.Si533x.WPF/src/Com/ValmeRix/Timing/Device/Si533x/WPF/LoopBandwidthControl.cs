/*
 * Combo box for choosing a Si533xLoopBandwidth for one profile of a Si533x design. Binding
 * resolves a named input configuration and watches it. Items are rebuilt when the mode key or one
 * other decoded property changes. An input that is OFF, or has input type NONE, gets an empty,
 * disabled list. Otherwise the combo binds to a property of the chosen profile with two bandwidth
 * options.
 */
using System;
using System.Linq.Expressions;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Si533xClockInputType = Com.ValmeRix.Timing.Device.Si533x.Data.Si533xClockInputModeID;

namespace Com.ValmeRix.Timing.Device.Si533x.WPF
{
    public class LoopBandwidthControl : ComboEditControl<Si533xLoopBandwidth>, IBindClock<Si533xDesign>
    {
        public LoopBandwidthControl()
        {
            Auto_Set_Input_Needed = false;
        }

        /// <summary>
        /// profile_index must be set before Bind, because Bind calls Update_Items, which reads it.
        /// Calling Bind directly leaves the index at its default of 0.
        /// </summary>
        public void Bind_Profile(Si533xDesign design, string clock_name, int index)
        {
            profile_index = index;
            Bind(design, clock_name);
        }

        public void Bind(Si533xDesign design, string clock_name)
        {
            var input = design.Config.Inputs[clock_name];

            if (input == null)
            {
                // Unknown input: nothing is stored and Update_Items never runs, so the combo keeps
                // its initial state.
                return;
            }

            clock_design = design;
            input_config = input;

            // Subscribed before the first Update_Items so that later mode changes rebuild the
            // items.
            input_config.Add_PropertyChanged_Weak_Handler(Input_OnPropertyChanged);

            Update_Items();
        }

        private void Input_OnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == ClockConfig.Mode_Key || args.PropertyName == EncodedStrings.Decode("NAAdsOQ2KkvDBP8qeEGkLAJbk++hb41az3STmDt/57w="))
            {
                Update_Items();
            }
        }

        protected override String Caption_For_None(ComboEditCaptionMode mode) { return EncodedStrings.Decode("UD8UoiBWMVu3/okLnAz0Rg=="); }

        protected override String Caption_For_Empty(ComboEditCaptionMode mode) { return EncodedStrings.Decode("UD8UoiBWMVu3/okLnAz0Rg=="); }

        private void Update_Items()
        {
            // Either condition alone empties the list. For example, mode OFF with a valid input
            // type still disables the combo.
            if (input_config.Mode == ClockConfigMode.OFF || input_config.Input_Type == Si533xClockInputType.NONE)
            {
                Init(new Si533xLoopBandwidth[] { }, false, false, null);
                IsEnabled = false;
            }
            else
            {
                // Profiles is indexed by the stored profile_index without a range check here.
                Si533xProfile profile = clock_design.Config.Misc.Profiles[profile_index];

                // Rebinds to the profile each time, offering MHz_1_6 and then x0p2.
                Bind(profile, EncodedStrings.Decode("97Xjz2+snWOhq+SpfT2fUA=="), new Si533xLoopBandwidth[] { Si533xLoopBandwidth.MHz_1_6, Si533xLoopBandwidth.x0p2 }, false, false);

                this.IsEnabled = true;
            }
        }

        /// <summary>
        /// Each of the two offered bandwidths gets a decoded caption, and anything else uses the
        /// base class caption.
        /// </summary>
        protected override string Caption_Fixed(ComboEditCaptionMode mode, Si533xLoopBandwidth item)
        {
            switch (item)
            {
                case Si533xLoopBandwidth.MHz_1_6: return EncodedStrings.Decode("U6r/IKnDkXIZpp5XVwDnzw==");
                case Si533xLoopBandwidth.x0p2: return EncodedStrings.Decode("T0KSTEvdgEgnsy9bBuHeRg==");
            }

            return base.Caption_Fixed(mode, item);
        }

        Si533xClockInputConfig input_config;

        Si533xDesign clock_design;
        int profile_index;

        object IBindClock<Si533xDesign>.Tag { get { return Tag; } set { Tag = value; } }
    }
}
